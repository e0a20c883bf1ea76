/*
 * Plays a computer-controlled turn. ControlBall waits ThinkTime seconds, and if
 * OperManager.AutoOperation() returns false it picks a random standing bottle and slides the ball
 * to that bottle's x over MoveTime seconds. iTween then calls PitchBall, which sets a random
 * forward speed, and Update drives the ball each frame until it passes BallControl.MaxDis.
 */
using UnityEngine;

public class AIPlayer : MonoBehaviour
{
	private Transform BallTran;

	private Rigidbody BallRigid;

	private Bottle[] Bottles;

	private OperationManager OperManager;

	private bool isRun;

	private float SpeedZ;

	private float SpeedX;

	private float RotateSpeed;

	private const float ThinkTime = 1f;

	private const float MoveTime = 0.5f;

	private void Start()
	{
		BallTran = GameObject.FindGameObjectWithTag("Ball").transform;
		BallRigid = BallTran.GetComponent<Rigidbody>();
		Bottles = GSM.Instance.Bottles;
		OperManager = OperationManager.Instance;
	}

	private void Update()
	{
		if (isRun)
		{
			RunBall();
		}
	}

	public void ControlBall()
	{
		StartCoroutine(ThinkWait());
	}

	private System.Collections.IEnumerator ThinkWait()
	{
		yield return new WaitForSeconds(ThinkTime);
		if (!OperManager.AutoOperation())
		{
			SetTarget();
		}
	}

	private void SetTarget()
	{
		Bottle bottle = Bottles[Random.Range(0, Bottles.Length)];
		// Keeps redrawing until a bottle with isFall false comes up, so it relies on at least one
		// bottle still standing.
		while (bottle.isFall)
		{
			bottle = Bottles[Random.Range(0, Bottles.Length)];
		}
		// The "oncomplete" hook names PitchBall by string on this object, so that method must stay
		// public and keep its name.
		iTween.MoveTo(BallTran.gameObject, iTween.Hash("position", new Vector3(bottle.mTran.position.x, BallTran.position.y, 0f), "time", MoveTime, "easetype", iTween.EaseType.linear, "oncomplete", "PitchBall", "oncompletetarget", gameObject));
	}

	public void PitchBall()
	{
		SpeedZ = Random.Range(4f, 6f);
		SpeedX = 0f;
		// For example, SpeedZ 5 gives a spin of 150 degrees per second about world x.
		RotateSpeed = SpeedZ * 30f;
		isRun = true;
		AudioManager.Keep(AudioList.Game_Roll);
		Logger.INFO($"AI:Normal > Speed:{SpeedZ:f2}");
	}

	private void RunBall()
	{
		// Velocity is overwritten every frame, so friction and collisions cannot slow the ball
		// until it stops at MaxDis.
		BallRigid.velocity = new Vector3(SpeedX, 0f, SpeedZ);
		BallTran.Rotate(new Vector3(RotateSpeed * Time.deltaTime, 0f, 0f), Space.World);
		if (BallTran.position.z >= BallControl.MaxDis)
		{
			isRun = false;
			AudioManager.Stop(AudioList.Game_Roll);
		}
	}
}
