/*
 * Handles the player's throw. Pressing the mouse grabs the ball, and while it is held it follows
 * the pointer sideways within a fixed lane and records recent pointer positions. Releasing turns
 * the averaged drag into forward and sideways speed through curves. During the roll, one more
 * press and release adds a sideways curve from the same record. RunBall caps speed, spins the
 * child meshes and ends the roll at MaxDis. PitchEvent and MotionEvent report the throw and the
 * curve, and ResetBall returns the ball to its start.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallControl : MonoBehaviour
{
	public delegate void BallEvent(Vector3 pos, Vector3 power);

	public static BallEvent PitchEvent;

	public static BallEvent MotionEvent;

	public static BallControl Instance;

	public Transform mTran;

	private Rigidbody rigid;

	private Transform[] BallTrans;

	private bool GetBall;

	public bool isRoll;

	private bool isMotion;

	private bool canMotion;

	public ConstantForce Force;

	private float SpeedZ;

	private float SpeedX;

	private float RotateSpeedZ;

	private float RotateSpeedX;

	/// <summary>
	/// Holds up to RecordCount pointer positions in pixels, oldest first, and GetOffset clears it.
	/// </summary>
	private LinkedList<Vector2> Records = new LinkedList<Vector2>();

	private int ScreenWidth;

	private int ScreenHeight;

	private Vector3 InitPosition;

	private const float BaseX = 0.15f;

	private const int BaseZ = 4;

	private const float BaseMotion = 0.3f;

	private const int RecordCount = 5;

	private const float MinDrag = 0.02f;

	private const float Left = -0.4f;

	private const float Width = 0.8f;

	public const float MaxDis = 14.5f;

	private const float MaxHorizontal = 3f;

	private const float MinY = 0.1f;

	private const float MaxY = 0.75f;

	private const float MinX = 0.05f;

	private const float MaxX = 0.95f;

	private const float MoveYLimit = 0.002f;

	private const int SoundMin = 1;

	private const int SoundMax = 5;

	private const int AngleMin = 10;

	/// <summary>
	/// Maps the averaged horizontal drag per sample, as a fraction of screen width, to sideways
	/// speed. Drags below 0.01 give zero, so small drift does not curve the throw.
	/// </summary>
	private AnimationCurve PitchX = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.01f, 0f), new Keyframe(0.02f, BaseX), new Keyframe(0.06f, 0.3f));

	/// <summary>
	/// Drag 0 gives a speed of 3.2, drag 0.05 gives 4 and drag 0.15 gives 8.
	/// </summary>
	private AnimationCurve PitchZ = new AnimationCurve(new Keyframe(0f, 3.2f), new Keyframe(0.05f, BaseZ), new Keyframe(0.15f, 8f));

	private AnimationCurve PitchMotion = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.02f, BaseMotion), new Keyframe(0.1f, BaseMotion * 3));

	public bool canControl = true;

	private void Start()
	{
		Instance = this;
		mTran = transform;
		rigid = mTran.GetComponent<Rigidbody>();
		BallTrans = new Transform[mTran.childCount];
		for (int i = 0; i < mTran.childCount; i++)
		{
			BallTrans[i] = mTran.GetChild(i);
		}
		InitPosition = mTran.position;
		Force = GetComponent<ConstantForce>();
		ScreenWidth = Screen.width;
		ScreenHeight = Screen.height;
	}

	private void Update()
	{
		// A time scale of zero pauses all input and movement.
		if (Time.timeScale != 0f)
		{
			if (isRoll)
			{
				RunBall();
			}
			else if (canControl)
			{
				if (!GetBall && Input.GetMouseButtonDown(0))
				{
					HoldBall();
				}
				else if (GetBall && Input.GetMouseButtonUp(0))
				{
					PitchBall();
				}
				// Outside the region CheckOut accepts, the ball neither follows the pointer nor
				// records it.
				if (GetBall && CheckOut())
				{
					MoveBall();
				}
			}
		}
	}

	private void HoldBall()
	{
		GetBall = true;
	}

	private void PitchBall()
	{
		GetBall = false;
		Vector2 offset = GetOffset();
		// Average upward drag of 0.02 screen height per sample or less cancels the throw. The ball
		// stays in place and can be grabbed again.
		if (offset.y > MinDrag)
		{
			SpeedZ = PitchZ.Evaluate(offset.y);
			// Mirrors the curve for leftward drags, so an offset.x of -0.02 gives -0.15.
			SpeedX = ((offset.x > 0f) ? PitchX.Evaluate(offset.x) : -PitchX.Evaluate(-offset.x));
			PitchBall(new Vector3(SpeedX, 0f, SpeedZ));
		}
	}

	public void PitchBall(Vector3 power)
	{
		isRoll = true;
		canMotion = true;
		GetBall = false;
		ApplyPower(power);
		PitchEvent?.Invoke(mTran.position, power);
		AudioManager.Keep(AudioList.Game_Roll);
	}

	public void ApplyPower(Vector3 power)
	{
		rigid.velocity = Force.force = Vector3.zero;
		rigid.velocity = power;
		// The constant force pushes forward with the launch speed, while RunBall caps z velocity
		// at SpeedZ, so the ball holds its speed instead of slowing.
		Force.force = new Vector3(0f, 0f, rigid.velocity.z);
		SpeedZ = power.z;
		SpeedX = power.x;
		RotateSpeedZ = power.z * 60f;
		// Sideways speed spins the ball eight times faster per unit than forward speed.
		RotateSpeedX = power.x * 480f;
	}

	private void MoveBall()
	{
		// Stops the sideways follow when the pointer has moved up more than 0.2% of screen height
		// since the last record, so an upward throw gesture does not drag the ball.
		if (CanMove())
		{
			Vector3 mousePosition = Input.mousePosition;
			// Maps a pointer fraction of 0 to 1 onto x from -0.4 to 0.4, so the screen centre
			// gives 0.
			float x = Mathf.Clamp(mousePosition.x / ScreenWidth, 0f, 1f) * Width + Left;
			mTran.position = new Vector3(x, mTran.position.y, 0f);
		}
		// Records even when no move happens, so the throw still measures the upward drag.
		AddRecord();
	}

	private void RunBall()
	{
		Vector3 velocity = rigid.velocity;
		// Forward speed never exceeds the launch speed, and sideways speed is held within ±3.
		float z = Mathf.Min(velocity.z, SpeedZ);
		float x = Mathf.Clamp(velocity.x, -MaxHorizontal, MaxHorizontal);
		rigid.velocity = new Vector3(x, velocity.y, z);
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < mTran.childCount; i++)
		{
			BallTrans[i].Rotate(new Vector3(RotateSpeedZ * deltaTime, 0f, RotateSpeedX * deltaTime), Space.World);
		}
		if (mTran.position.z >= MaxDis)
		{
			isRoll = false;
			canControl = false;
			AudioManager.Stop(AudioList.Game_Roll);
		}
		// After the ball reaches MaxDis, or once a curve has been applied, further curve input is
		// ignored.
		if (!canMotion || !canControl)
		{
			return;
		}
		if (isMotion)
		{
			AddRecord();
		}
		if (!isMotion && Input.GetMouseButtonDown(0))
		{
			isMotion = true;
		}
		else if (isMotion && Input.GetMouseButtonUp(0))
		{
			isMotion = false;
			canMotion = false;
			canControl = false;
			Vector2 offset = GetOffset();
			// Adds the curve to the current sideways speed, so an offset.x of 0.02 adds 0.3.
			// ApplyPower then resets the velocity and the forward force from the current values.
			SpeedX += ((offset.x > 0f) ? PitchMotion.Evaluate(offset.x) : -PitchMotion.Evaluate(-offset.x));
			ApplyPower(new Vector3(SpeedX, rigid.velocity.y, rigid.velocity.z));
			MotionEvent?.Invoke(mTran.position, rigid.velocity);
		}
	}

	private bool CheckOut()
	{
		Vector3 mousePosition = Input.mousePosition;
		float y = mousePosition.y / ScreenHeight;
		float x = mousePosition.x / ScreenWidth;
		return y > MinY && y < MaxY && x > MinX && x < MaxX;
	}

	private void AddRecord()
	{
		Vector3 mousePosition = Input.mousePosition;
		Records.AddLast(new Vector2(mousePosition.x, mousePosition.y));
		if (Records.Count > RecordCount)
		{
			Records.RemoveFirst();
		}
	}

	private bool CanMove()
	{
		if (Records.Count == 0)
		{
			return true;
		}
		Vector2 last = Records.Last.Value;
		Vector2 vector = Input.mousePosition;
		// Only upward movement is limited; downward movement gives a negative value and always
		// passes.
		return (vector.y - last.y) / ScreenHeight < MoveYLimit;
	}

	/// <summary>
	/// Returns the mean step between consecutive records as fractions of screen size. For example,
	/// y values 100, 120 and 140 on a 1000-pixel screen sum to 40 over 2 steps, giving 0.02. With
	/// fewer than two records it returns zero.
	/// </summary>
	private Vector2 GetOffset()
	{
		Vector2 vector = Vector2.zero;
		LinkedList<Vector2>.Enumerator enumerator = Records.GetEnumerator();
		if (enumerator.MoveNext())
		{
			Vector2 current = enumerator.Current;
			int count = 0;
			float x = 0f;
			float y = 0f;
			while (enumerator.MoveNext())
			{
				Vector2 next = enumerator.Current;
				x += next.x - current.x;
				y += next.y - current.y;
				current = next;
				count++;
			}
			Records.Clear();
			if (count > 0)
			{
				x = x / ScreenWidth / count;
				y = y / ScreenHeight / count;
				vector = new Vector2(x, y);
			}
		}
		return vector;
	}

	public void ResetBall()
	{
		isRoll = false;
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;
		mTran.position = InitPosition;
		mTran.rotation = Quaternion.identity;
		Force.force = Vector3.zero;
	}

	private void OnCollisionEnter(Collision collision)
	{
		float magnitude = collision.relativeVelocity.magnitude;
		// Impacts slower than 1 make no sound. Volume is magnitude/5, so an impact of 2.5 plays at
		// 0.5.
		if (magnitude < SoundMin)
		{
			return;
		}
		string tag = collision.transform.tag;
		if (tag == "DuckBoard")
		{
			AudioManager.Play(AudioList.Game_HitBottle, magnitude / SoundMax);
		}
		else
		{
			if (tag != "Obstacle")
			{
				return;
			}
			GSM.Instance.OutTurn(2f);
			// When the ball heads within 10 degrees of straight forward, an impulse sized by the
			// impact speed pushes it away from the obstacle's side.
			if (Vector3.Angle(rigid.velocity, Vector3.forward) < AngleMin)
			{
				if (collision.transform.position.x < mTran.position.x)
				{
					rigid.AddForce(Vector3.right * magnitude, ForceMode.Impulse);
				}
				else
				{
					rigid.AddForce(Vector3.left * magnitude, ForceMode.Impulse);
				}
			}
			AudioManager.Play(AudioList.Game_HitBottle, magnitude / SoundMax);
		}
	}

	/// <summary>
	/// Removes sideways and vertical velocity and raises the forward force by 30%.
	/// </summary>
	public void ForwardRoll()
	{
		rigid.velocity = new Vector3(0f, 0f, rigid.velocity.z);
		Force.force = new Vector3(0f, 0f, Force.force.z * 1.3f);
	}
}
