/*
 * Small helpers over NGUI tweens and clicks. Show and Hide play a tween forward or backward. A
 * registered button replaces any earlier onClick, plays its own UIPlayTween forward, runs the
 * callback, and then plays the optional clip through AudioManager.
 */
using UnityEngine;

//UI控制
public static class UIController {
	/// <summary>
	/// 正向播放动画显示
	/// </summary>
	public static void Show(UIPlayTween tween){
		tween.Play(true);
	}

	/// <summary>
	/// 反向播放动画隐藏
	/// </summary>
	public static void Hide(UIPlayTween tween){
		tween.Play(false);
	}

	/// <summary>
	/// 注册按钮点击事件
	/// </summary>
	public static void RegisteredCallBack(GameObject obj, EventDelegate.Callback callback, AudioClip clip = null){
		UIEventListener.Get(obj).onClick = delegate(GameObject sender){
			AnimationCallBack(obj, callback);
			if(clip != null) AudioManager.Play(clip, 1);
		};
	}

	/// <summary>
	/// 播放按钮动画后回调
	/// </summary>
	public static void AnimationCallBack(GameObject obj, EventDelegate.Callback callback){
		UIPlayTween tween = obj.GetComponent<UIPlayTween>();
		if(tween != null) tween.Play(true);
		if(callback != null) callback();
	}
}
