/*
 * Each frame, sets the camera's pitch to Angle and places it Height above the lane, Dis behind the
 * ball, with z clamped between -Dis and DisMax; a ball at 14.5 gives 13.3, clamped to 11.5.
 */
using UnityEngine;

public class CameraContrl : MonoBehaviour
{
	public float Height = 1.1f;

	public float Dis = 1.2f;

	public float DisMax = 11.5f;

	public float Angle = 16f;

	private Transform mTran;

	private Transform Target;

	private void Start()
	{
		mTran = transform;
		Target = GameObject.FindGameObjectWithTag("Ball").transform;
	}

	private void Update()
	{
		mTran.rotation = Quaternion.Euler(new Vector3(Angle, 0f, 0f));
		float z = Mathf.Clamp(Target.position.z - Dis, -Dis, DisMax);
		mTran.position = new Vector3(0f, Height, z);
	}
}
