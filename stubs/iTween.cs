// A small replacement for iTween, written from the game's callers: MoveTo along a position or a path, linear only.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }
    public enum EaseType { linear }

    private Hashtable args;
    private Vector3[] points;
    private float duration, delay, elapsed;
    private LoopType loopType;

    // Keys compare case-insensitively, like iTween's.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        tween.delay = tween.args.Contains("delay") ? Convert.ToSingle(tween.args["delay"]) : 0f;
        tween.loopType = tween.args.Contains("looptype") ? (LoopType)tween.args["looptype"] : LoopType.none;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    /// <summary>
    /// Draws straight lines between the points, where iTween draws the curved path.
    /// </summary>
    public static void DrawPathGizmos(Vector3[] path, Color color)
    {
        DrawLineGizmos(path, color);
    }

    public static void DrawLineGizmos(Vector3[] line, Color color)
    {
        Gizmos.color = color;
        for (int i = 1; i < line.Length; i++) Gizmos.DrawLine(line[i - 1], line[i]);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (points == null) Begin();
        float p = duration > 0 ? (elapsed - delay) / duration : 1f;
        if (loopType == LoopType.loop) p %= 1f;
        else if (loopType == LoopType.pingPong) p = Mathf.PingPong(p, 1f);
        else if (p >= 1f)
        {
            transform.position = points[points.Length - 1];
            enabled = false;
            Destroy(this);
            if (args.Contains("oncomplete"))
            {
                GameObject receiver = args["oncompletetarget"] as GameObject;
                (receiver != null ? receiver : gameObject).SendMessage((string)args["oncomplete"]);
            }
            return;
        }
        transform.position = PointAt(p);
    }

    // The move starts from where the object is once the delay has passed.
    void Begin()
    {
        // The path is walked as straight segments starting at its first point. iTween by default
        // curves through the points and first moves from the current position to the path's start.
        points = args.Contains("path") ? (Vector3[])args["path"] : new[] { transform.position, (Vector3)args["position"] };
        if (args.Contains("speed"))
            duration = Length() / Convert.ToSingle(args["speed"]);
        else
            duration = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
    }

    float Length()
    {
        float length = 0f;
        for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
        return length;
    }

    // The point at fraction p of the path's length, along straight lines between its points.
    Vector3 PointAt(float p)
    {
        float left = p * Length();
        for (int i = 1; i < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (left <= segment && segment > 0f) return Vector3.Lerp(points[i - 1], points[i], left / segment);
            left -= segment;
        }
        return points[points.Length - 1];
    }
}
