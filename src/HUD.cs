/*
 * Keeps named UI children placed over world targets. Display shows or hides an item and keeps one
 * follow entry per item, updating its target and offset on repeat calls. Update repositions every
 * active item each frame and drops destroyed ones.
 */
using UnityEngine;
using System.Collections.Generic;

//跟随物体显示的HUD
public class HUD : MonoBehaviour {
	class Follow {
		public Transform Item;
		public Transform Target;
		public Vector2 Offset;
	}

	private List<Follow> Follows = new List<Follow>();

	/// <summary>
	/// 在目标上方显示名为name的子物体，返回该子物体
	/// </summary>
	public Transform Display(Transform target, HUDType type, string name, Transform parent, Vector2 offset, bool active){
		Transform item = (parent != null ? parent : transform).Find(name);
		item.gameObject.SetActive(active);
		Follow follow = Follows.Find(f => f.Item == item);
		if(follow == null){
			follow = new Follow();
			follow.Item = item;
			Follows.Add(follow);
		}
		follow.Target = target;
		follow.Offset = offset;
		Locate(follow);
		return item;
	}

	void Update(){
		Follows.RemoveAll(f => f.Item == null);
		for(int i = 0; i < Follows.Count; i++){
			if(Follows[i].Item.gameObject.activeSelf) Locate(Follows[i]);
		}
	}

	//放到目标位置加偏移处
	void Locate(Follow f){
		if(f.Target == null) return;
		// Only the target's world x is followed, scaled by 100: target x 0.3 with offset (10, 50)
		// gives (40, 50, 0).
		f.Item.localPosition = new Vector3(f.Target.position.x * 100 + f.Offset.x, f.Offset.y, 0);
	}
}
