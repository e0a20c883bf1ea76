/*
 * Treats each child as a page and shifts this transform so the current page sits at local x zero.
 * The current page is shown at full size and the others at 0.8. Init must run once the children
 * exist. ChoiseItem moves one page, stops at either end, and fires the event only if the page
 * changed.
 */
using UnityEngine;
using System.Collections.Generic;

//缩放滚动列表：当前页正常大小，其他页缩小
public class ScrollScale : MonoBehaviour {
	public delegate void OnItemChange(GameObject item, int index);

	public OnItemChange OnStartItemChange;		//切换页时的事件

	private const float Other = 0.8f;			//非当前页的缩放

	private List<Transform> Pages = new List<Transform>();
	private int Index;

	/// <summary>
	/// 以子物体为页，回到第一页
	/// </summary>
	public void Init(){
		Pages.Clear();
		for(int i = 0; i < transform.childCount; i++){
			Pages.Add(transform.GetChild(i));
		}
		Index = 0;
		Layout();
	}

	/// <summary>
	/// 选择下一页或上一页
	/// </summary>
	public void ChoiseItem(bool next){
		int old = Index;
		Index = Mathf.Clamp(Index + (next ? 1 : -1), 0, Pages.Count - 1);
		Layout();
		if(Index != old && OnStartItemChange != null) OnStartItemChange(Pages[Index].gameObject, Index);
	}

	//移动到当前页并设置缩放
	void Layout(){
		if(Pages.Count == 0) return;
		Vector3 pos = transform.localPosition;
		// Moving this transform by minus the page's x centres that page; for example, a page at x
		// 600 puts this transform at x -600.
		transform.localPosition = new Vector3(-Pages[Index].localPosition.x, pos.y, pos.z);
		for(int i = 0; i < Pages.Count; i++){
			Pages[i].localScale = (i == Index) ? Vector3.one : Vector3.one * Other;
		}
	}
}
