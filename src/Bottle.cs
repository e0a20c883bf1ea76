/*
 * Watches one bowling pin every 0.2 seconds and pushes it over with an impulse torque once it
 * leaves a narrow upright band. It raises the shared KnockDownEvent a single time when the pin
 * leans far enough to count as fallen. Collisions play ball, pin or floor sounds scaled by impact
 * speed, and ball hits spawn a pooled particle effect. Start records the pose that ResetBottle and
 * Stand restore, and isFall is the state shared by the check, the effect and the reset.
 */
using UnityEngine;

/// <summary>
/// 保龄球瓶组件
/// </summary>
public class Bottle : MonoBehaviour
{
    /// <summary>
    /// 全局静态事件委托
    /// </summary>
    public static KnockDownEvent KnockDownEvent;
    /// <summary>
    /// 保龄球瓶的序号
    /// </summary>
    public int Index;
    /// <summary>
    /// 物体根节点对象
    /// </summary>
    [HideInInspector]
    public GameObject mGo;
    /// <summary>
    /// 物体的Transform组件
    /// </summary>
    [HideInInspector]
    public Transform mTran;
    /// <summary>
    /// 物体的Rigidbody组件
    /// </summary>
    [HideInInspector]
    public Rigidbody rigid;
    /// <summary>
    /// 为true时,认为该瓶子已被打到
    /// </summary>
    public bool isFall=false;
	/// <summary>
	/// Starting pose captured once in Start and restored by ResetBottle and Stand.
	/// </summary>
	Vector3 InitPosition;
	Quaternion InitRotation;

	/// <summary>
	/// 撞击声下限,低于此值不播放声音
	/// </summary>
    const int SoundMin = 2;
    /// <summary>
    /// 撞击声上限
    /// </summary>
    const int SoundMax = 10;
    /// <summary>
    /// 瓶子倒下时的扭力,可调整, 使瓶子倒下的效果更好
    /// </summary>
    const int Torque = 60;
	/// <summary>
	/// 不显示撞击效果的最低速度
	/// </summary>
    const float HitSpeed = 0.1f;
	/// <summary>
	/// 当高度低于-0.01时, 就会使被小球撞到的瓶子扭力增加
	/// </summary>
	const float Height = -0.01f;
    /// <summary>
    /// 当瓶子位置Z大于等于此值时, 为瓶子增加扭力
    /// </summary>
    const float Distance = 15f;
    /// <summary>
    /// 瓶子的站立的检测时间
    /// </summary>
    const float Rate = 0.2f;
    /// <summary>
    ///正常范围(270)  角度等于270时瓶子直立,  低于270  表示瓶子左倾, 高于270 右倾
    /// </summary>
    const int AngleMin = 267;
    /// <summary>
    /// 如果瓶子角越过正常范围, 则认为该瓶子已倒
    /// 并在 < 260, >280 时触发瓶子到下事件KnockDownEvent
    /// </summary>
    const int AngleMax = 273;

	void Start ()
    {
        mGo = gameObject;
        mTran = transform;
        rigid = mTran.GetComponent<Rigidbody>();
        InitPosition = mTran.position;
        InitRotation = mTran.localRotation;
        // The first check runs immediately, then every Rate (0.2) seconds.
        InvokeRepeating("CheckStand", 0, Rate);
    }

    void CheckStand()
    {
        // Example: a pin leaning to 265 is outside 267–273, so it gets the torque push but is not
        // yet fallen. At 255 it also passes the below-260 test, so isFall is set and the event
        // fires once, since later checks skip this block.
        float mAngle = mTran.rotation.eulerAngles.x;

        //如果该瓶子还没倒
        if (!isFall)
        {
            //如果瓶子X轴旋转角度处于正常范围边缘，或者高度低于指定值， 或者 瓶子的位置ZZ大于指定值
            if (mAngle < AngleMin || mAngle > AngleMax || mTran.position.y < Height || mTran.position.z >= Distance)
            {
                //为倒下操作瓶子增加旋转力
                rigid.AddTorque(new Vector3(0, 0, mTran.position.x > 0 ? Torque : -Torque), ForceMode.Impulse);
            }
            //倾斜角度大于指定范围  则认为该瓶子已倒
            if (mAngle < 260 || mAngle > 280)
            {
                //  则认为该瓶子已倒
                isFall = true;
                //触发倒下事件
                if (KnockDownEvent != null)
                {
                    KnockDownEvent.Invoke(this);
                }
            }
        }
        //瓶子倒下之后会有息布摇摆现象  在一定时间内为瓶子增加旋转力
        if (isFall && mAngle > 240 && mAngle < 300)
        {
            rigid.AddTorque(new Vector3(0, 0, mTran.position.x > 0 ? Torque : -Torque), ForceMode.Impulse);
        }
    }

    /// <summary>
    /// 碰撞检测,根据碰撞速度 播放不同类型的声音
    /// </summary>
    /// <param name="collision"></param>
    void OnCollisionEnter(Collision collision)
    {
        float mSpeed = collision.relativeVelocity.magnitude;
        // Impacts below 2 are silent. Volume is speed over 10, so a speed of 5 plays at 0.5.
        if (mSpeed >= SoundMin)
        {
            switch (collision.transform.tag)
            {
                case Tag.Ball:
                    //ball则播放不同体积的不同声音
                    HitEffect(collision.contacts[0].point, mSpeed);
                    AudioManager.Play(AudioList.Game_HitBall, mSpeed / SoundMax);
                    break;
                case Tag.Bottle:
                    //瓶子
                    AudioManager.Play(AudioList.Game_HitBottle, mSpeed / SoundMax);
                    break;
                case Tag.Floor:
                    //地板
                    AudioManager.Play(AudioList.Game_HitFloor, mSpeed / SoundMax);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 重置该瓶子
    /// </summary>
    public void ResetBottle()
    {
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;
		mTran.position = InitPosition;
		mTran.localRotation = InitRotation;

        // The pin is left asleep and kinematic, so it stays put until isKinematic is turned off,
        // as BeHit does.
        rigid.Sleep();
        rigid.isKinematic = true;
        isFall = false;
        mGo.SetActive(true);
    }

	/// <summary>
	/// 使该瓶子直立
	/// </summary>
	public void Stand()
	{
		// Unlike ResetBottle, this keeps isFall, the kinematic flag and the active state as they
		// are.
		mTran.position = InitPosition;
		mTran.localRotation = InitRotation;
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        rigid.Sleep();
    }

    /// <summary>
    /// 小球撞击瓶子时播放撞击特效
    /// </summary>
    /// <param name="point">撞击位置</param>
    /// <param name="speed">撞击力度</param>
    public void HitEffect(Vector3 point, float speed)
    {
		// Skipped for fallen pins and for pins moving slower than 0.1.
		if (!isFall && rigid.velocity.magnitude>=HitSpeed)
        {
            Transform mHit = PoolManager.GetObject(PrefabKey.Effect.Hit).transform;
            mHit.transform.position = point + new Vector3(0, 0, Rate);
            // Sizes scale with impact speed: at 6 the main burst is 0.5 and the child burst is
            // 0.375.
            mHit.GetComponent<ParticleSystem>().startSize = speed / 12f;
            mHit.transform.GetChild(0).GetComponent<ParticleSystem>().startSize = speed / 16f;
            mHit.gameObject.SetActive(true);
            // Handed back to PoolManager with a 2 second delay.
            PoolManager.TimingCollect(2f, mHit.gameObject);
        }
    }

    /// <summary>
    /// 用于道具技能，使该瓶子受到一个冲力
    /// </summary>
    public void BeHit()
    {
        // Kinematic must be dropped first, because AddForce has no effect on a kinematic body.
        rigid.isKinematic = false;
        rigid.AddForce(Vector3.forward * 200f, ForceMode.Acceleration);
    }
}
