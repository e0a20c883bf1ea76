using UnityEngine;

public class Rotater : MonoBehaviour
{
    public Vector3 Angle;
    Transform mTran;
    Quaternion quater;
    public Space Space = Space.Self;
    // Use this for initialization
    void Start()
    {
        mTran = transform;
        // The starting rotation is kept so Reset can restore it.
        quater = mTran.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Angle is in degrees per second about each axis.
        mTran.Rotate(Angle * Time.deltaTime, Space);
    }
    public void Reset()
    {
        mTran.rotation = quater;
    }
}
