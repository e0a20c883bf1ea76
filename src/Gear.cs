/*
 * Moves the object through the Positions points in one of two ways. In Curve mode, iTween runs the
 * whole path. In Beeline mode, FixedUpdate steps the object in straight lines toward one target
 * point at a time, and MoveNext picks each next point by the loop type. In Beeline mode, a
 * StartTime countdown delays movement, both at start and after Reset. Start turns the component
 * off when there are no points, which keeps FixedUpdate from running.
 */
using UnityEngine;
using System.Collections;

public class Gear : MonoBehaviour
{
    public Trajectory Trajectory;
    
    public iTween.LoopType LoopType = iTween.LoopType.pingPong;
    public iTween.EaseType EaseType = iTween.EaseType.linear;
    public float Speed;
    public float MoveTime;
    public float Delay;
    
    public float StartTime;
    private float LastTime;
    
    public Vector3[] Positions;

    private Transform mTran;
    private Vector3 TargetPos;
    private int Index;
    private float FixedTime;
    /// <summary>
    /// The snap threshold: once the object is within 0.015 units of the target, it is set exactly
    /// on the target and the next point is chosen.
    /// </summary>
    private const float MinDistance = 0.015f;
    private bool isForward = true;

    void Start()
    {
        if (Positions == null || Positions.Length == 0)
        {
            enabled = false;
        }
        else
        {
            mTran = transform;
            // The step length uses this value, cached once at Start.
            FixedTime = Time.fixedDeltaTime;
            if (Trajectory == Trajectory.Curve)
            {
                CurveMotion();
            }
            else if (Trajectory == Trajectory.Beeline)
            {
                BeelineMotion();
            }
        }
    }
    void CurveMotion()
    {
        if (Positions == null || Positions.Length == 0) return;
        // A positive Speed makes iTween move at that speed; otherwise MoveTime sets the time for
        // the whole path.
        iTween.MoveTo(gameObject, iTween.Hash("path", Positions, Speed > 0 ? "speed" : "time", Speed > 0 ? Speed : MoveTime,
            "delay", Delay, "movetopath", false, "looptype", LoopType, "easetype", EaseType));
    }
    void BeelineMotion()
    {
        // The countdown runs down in FixedUpdate; for example, StartTime 1 with a fixed step of
        // 0.02 waits 50 steps before moving.
        LastTime = StartTime;
        // The object starts on the first point and heads for the second.
        mTran.position = Positions[0];
        MoveNext();
    }
    void FixedUpdate()
    {
        if (LastTime > 0)
        {
            LastTime -= FixedTime;
            if (LastTime <= 0)
                LastTime = 0;
            // The step that reaches zero still returns, so movement begins on the following fixed
            // step.
            return;
        }
        if (Trajectory == Trajectory.Beeline)
        {
            // Each fixed step moves Speed * fixedDeltaTime toward the target, e.g. 2 * 0.02 = 0.04
            // units, along the world-space path, and stops on the target rather than past it.
            Vector3 velocity = Vector3.ClampMagnitude(TargetPos - mTran.position, Speed * FixedTime);
            mTran.Translate(velocity, Space.World);
            if (Vector3.Distance(TargetPos, mTran.position) <= MinDistance)
            {
                // Snapping onto the target keeps small overshoots from adding up over many
                // segments.
                mTran.position = TargetPos;
                MoveNext();
            }
        }
    }
    void MoveNext()
    {
        if (isForward)
            Index++;
        else
            Index--;

        // Past the last point, loop wraps to the first point, pingPong turns back to the
        // second-last point (4 points: index 4 becomes 2), and any other loop type stays on the
        // last point.
        if (Index >= Positions.Length)
        {
            if (LoopType == iTween.LoopType.loop)
                Index = 0;
            else if (LoopType == iTween.LoopType.pingPong)
            {
                Index = Positions.Length - 2;
                // The next MoveNext now decrements, walking the path back toward index 0.
                isForward = false;
            }
            else
                Index = Positions.Length - 1;
        }
        // In pingPong, going below the first point turns forward again toward index 1 (or stays on
        // index 0 when there is only one point).
        if (Index < 0 && LoopType == iTween.LoopType.pingPong)
        {
            Index = Positions.Length > 1 ? 1 : 0;
            isForward = true;
        }
        // With a non-looping type, this stays on the last point, so the object rests there.
        TargetPos = Positions[Index];
    }
    public	void Reset()
    {
        // A coroutine is needed because the Curve branch waits after stopping the tween.
        StartCoroutine(TweenReset());
    }

    IEnumerator TweenReset()
    {
        if (Trajectory == Trajectory.Curve)
        {
            iTween.Stop(gameObject);
            // The new path tween only starts after this short pause following the stop.
            yield return new WaitForSeconds(0.01f);
            CurveMotion();
        }
        else if (Trajectory == Trajectory.Beeline)
        {
            // Direction, index and delay are all reset, so the walk restarts exactly as in
            // BeelineMotion.
            isForward = true;
            Index = 0;
            LastTime = StartTime;
            mTran.position = Positions[0];
            MoveNext();
        }
    }
    void OnDrawGizmosSelected()
    {
        if (Positions != null && Positions.Length > 1)
        {
            if (Trajectory == Trajectory.Curve)
                iTween.DrawPathGizmos(Positions, Color.red);
            else
                iTween.DrawLineGizmos(Positions, Color.red);


            for (int i = 0, max = Positions.Length; i < max; i++)
            {
                // A small wire sphere marks each point.
                Gizmos.DrawWireSphere(Positions[i], 0.05f);
            }
        }
    }
}
