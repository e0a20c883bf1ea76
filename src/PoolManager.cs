/*
 * Pools instantiated prefabs by byte id. GetObject reactivates the newest pooled object for an id,
 * or instantiates a fresh one and records its id. TimingCollect later deactivates the object and
 * files it back under that id. Its delay runs as a coroutine on one hidden object, which is made
 * on first use and kept across scene loads. Only objects that GetObject instantiated are ever
 * pooled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//对象池
public static class PoolManager {
	private static Dictionary<byte, List<GameObject>> Pool = new Dictionary<byte, List<GameObject>>();	//已回收的物体
	private static Dictionary<GameObject, byte> IDs = new Dictionary<GameObject, byte>();				//物体对应的ID
	private static PoolTimer Timer;

	/// <summary>
	/// 取出一个物体，有回收的就复用，没有就新建
	/// </summary>
	public static GameObject GetObject(byte id){
		List<GameObject> list;
		if(Pool.TryGetValue(id, out list)){
			while(list.Count > 0){
				GameObject obj = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				//跳过切换场景时被销毁的物体
				if(obj == null) continue;
				obj.SetActive(true);
				return obj;
			}
		}
		GameObject newObj = (GameObject)Object.Instantiate(ResourceManager.GetResource(id));
		IDs[newObj] = id;
		return newObj;
	}

	/// <summary>
	/// 经过一段时间后回收物体
	/// </summary>
	public static void TimingCollect(float seconds, GameObject obj){
		if(Timer == null){
			GameObject go = new GameObject("PoolManager");
			Object.DontDestroyOnLoad(go);
			Timer = go.AddComponent<PoolTimer>();
		}
		Timer.StartCoroutine(Collect(seconds, obj));
	}

	static IEnumerator Collect(float seconds, GameObject obj){
		yield return new WaitForSeconds(seconds);
		if(obj == null) yield break;
		obj.SetActive(false);
		byte id;
		if(!IDs.TryGetValue(obj, out id)) yield break;
		List<GameObject> list;
		if(!Pool.TryGetValue(id, out list)){
			list = new List<GameObject>();
			Pool[id] = list;
		}
		// Stops one object being queued twice when it gets two timed collects.
		if(!list.Contains(obj)) list.Add(obj);
	}
}

//对象池计时用的隐藏组件
public class PoolTimer : MonoBehaviour {
}
