/*
 * Drives one shared prompt panel, and Init must run before anything else to find its label and
 * buttons and hide it. Show and Choise fill the label and open the panel, with the No button shown
 * only for Choise. They then replace the button click handlers, so a press hides the panel and
 * calls the latest callback.
 */
using UnityEngine;

//提示框
public static class PromptUI {
	public delegate void ChoiseCallback(bool yes);

	private static GameObject Panel;
	private static UILabel Text;
	private static GameObject BtnYes;
	private static GameObject BtnNo;

	/// <summary>
	/// 初始化提示框并隐藏
	/// </summary>
	public static void Init(Transform panel){
		Panel = panel.gameObject;
		Text = panel.Find("Text").GetComponent<UILabel>();
		BtnYes = panel.Find("Btn_Yes").gameObject;
		BtnNo = panel.Find("Btn_No").gameObject;
		Panel.SetActive(false);
	}

	/// <summary>
	/// 显示提示，只有确定按钮
	/// </summary>
	public static void Show(string text, EventDelegate.Callback callback){
		Open(text, false);
		// Assigning onClick, rather than adding to it, drops the handler left by any earlier
		// prompt on this button.
		UIEventListener.Get(BtnYes).onClick = delegate(GameObject sender){
			Panel.SetActive(false);
			if(callback != null) callback();
		};
	}

	/// <summary>
	/// 显示选择框，确定或取消
	/// </summary>
	public static void Choise(string text, ChoiseCallback callback){
		Open(text, true);
		UIEventListener.Get(BtnYes).onClick = delegate(GameObject sender){
			Panel.SetActive(false);
			if(callback != null) callback(true);
		};
		UIEventListener.Get(BtnNo).onClick = delegate(GameObject sender){
			Panel.SetActive(false);
			if(callback != null) callback(false);
		};
	}

	static void Open(string text, bool choise){
		Text.text = text;
		BtnYes.SetActive(true);
		BtnNo.SetActive(choise);
		Panel.SetActive(true);
	}
}
