/*
 * Sets every shared static event and GSM callback to null on Awake, so a new scene starts with no
 * handlers left from an earlier one.
 */
using UnityEngine;

/// <summary>
/// 委托管理，场景切换前释放事件委托,给GSM设置委托
/// </summary>
public class DelegateManager : MonoBehaviour {
	void Awake(){
		Bottle.KnockDownEvent = null;
		BottleMachineEvent.FallEndEvent = null;
		BottleMachineEvent.DownEndEvent = null;
		BottleMachineEvent.LiftEndEvent = null;
		BottleMachineEvent.ClearEndEvent = null;
		GSM.ScorePrompt = null;
		GSM.GameOver = null;
		GSM.NextTurn = null;
		BallControl.PitchEvent = null;
		BallControl.MotionEvent = null;
	}
}
