/*
 * Runs one pin-clearing cycle as a coroutine, one second per step, and raises a static event after
 * each step. FallEndEvent comes at 1 s. ClearEndEvent comes at 2 s, once every fallen pin in
 * GSM.Instance.Bottles is deactivated. When reset is true, DownEndEvent comes at 3 s, after the
 * standing pins are stood again. LiftEndEvent ends the cycle at 3 s, or 4 s with reset.
 */
using UnityEngine;
using System.Collections;

//球道清理台事件
public class BottleMachineEvent {
	public delegate void MachineEvent();

	public static MachineEvent FallEndEvent;		//球瓶倒地结束
	public static MachineEvent ClearEndEvent;		//清扫倒地球瓶结束
	public static MachineEvent DownEndEvent;		//放下剩余球瓶结束
	public static MachineEvent LiftEndEvent;		//清理台升起，工作完成
}

//保龄球道清理台（摆瓶机）
public class BottleMachine : MonoBehaviour {
	private const float Step = 1f;					//每个步骤的时长

	/// <summary>
	/// 开始一轮清理：清走倒地的球瓶，reset为true时扶正剩余球瓶
	/// </summary>
	public void HandleBottles(bool reset){
		StartCoroutine(Work(reset));
	}

	IEnumerator Work(bool reset){
		AudioManager.Play(AudioList.Game_Machine, 1);

		//等待球瓶静止
		yield return new WaitForSeconds(Step);
		// An event with no subscribers is null, hence the checks.
		if(BottleMachineEvent.FallEndEvent != null) BottleMachineEvent.FallEndEvent();

		//清走倒地的球瓶
		yield return new WaitForSeconds(Step);
		Bottle[] bottles = GSM.Instance.Bottles;
		for(int i = 0; i < bottles.Length; i++){
			if(bottles[i].isFall) bottles[i].gameObject.SetActive(false);
		}
		if(BottleMachineEvent.ClearEndEvent != null) BottleMachineEvent.ClearEndEvent();

		//扶正剩余球瓶
		if(reset){
			yield return new WaitForSeconds(Step);
			for(int i = 0; i < bottles.Length; i++){
				if(!bottles[i].isFall) bottles[i].Stand();
			}
			if(BottleMachineEvent.DownEndEvent != null) BottleMachineEvent.DownEndEvent();
		}

		//升起清理台
		yield return new WaitForSeconds(Step);
		if(BottleMachineEvent.LiftEndEvent != null) BottleMachineEvent.LiftEndEvent();
	}
}
