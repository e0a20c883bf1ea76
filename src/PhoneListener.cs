/*
 * Relays the phone's back key (Escape) and app pauses to static listeners. Awake clears both, so
 * each new scene's subscribers replace the old scene's.
 */
using UnityEngine;

//手机按键与暂停监听
public class PhoneListener : MonoBehaviour {
	public delegate void PhoneEvent();

	public static PhoneEvent BackEvent;			//返回键
	public static PhoneEvent PauseEvent;		//程序暂停

	void Awake(){
		//新场景开始时清除旧场景的事件
		BackEvent = null;
		PauseEvent = null;
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape) && BackEvent != null) BackEvent();
	}

	void OnApplicationPause(bool pause){
		if(pause && PauseEvent != null) PauseEvent();
	}
}
