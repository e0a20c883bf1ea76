/*
 * Trigger zone that reacts to the ball entering it. It starts the countdown in Versus mode, or
 * passes 2 to OutTurn in Story mode.
 */
using UnityEngine;

//用于检测球是否到了可以开始掷球的时间范围内
public class ReachTrigger : MonoBehaviour
{
    void Start()
    {
        if (GSM.Instance.Mode == GameMode.Story)
        {
            // Story mode moves the zone to z 14.5 before any ball arrives.
            transform.position = new Vector3(0, 0, 14.5f);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(Tag.Ball))
        {
            //在对战模式下调用开始倒计时方法,在剧情模式下调用结束回合方法
            if (GSM.Instance.Mode == GameMode.Versus)
            {
                GSM.Instance.StartCountTime();
            }
            else if (GSM.Instance.Mode == GameMode.Story)
            {
                GSM.Instance.OutTurn(2f);
            }
        }
    }
}
