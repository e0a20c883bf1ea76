/*
 * Sends the ball back into a forward roll whenever it collides with this board.
 */
using UnityEngine;

//用于阻挡地板上的球偏离军道
//使小球溜出地板时改变方向回到地板中
public class DuckBoardTrigger : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
        if (other.transform.CompareTag("Ball"))
        {
            BallControl.Instance.ForwardRoll();
        }
    }
}
