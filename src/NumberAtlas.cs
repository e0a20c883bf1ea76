/*
 * Shows an integer as a centred row of digit sprites on children named "0", "1" and so on. Missing
 * children are created, each sprite is set to "Num_" plus its digit, and children beyond the
 * current digit count are hidden.
 */
using UnityEngine;

//图集数字：用子物体的数字精灵显示一个数
public class NumberAtlas : MonoBehaviour {
	public int Number;						//当前显示的数字

	private const float Width = 30f;		//每位数字的宽度

	/// <summary>
	/// 设置显示的数字
	/// </summary>
	public void SetNumber(int number){
		Number = number;
		string digits = number.ToString();
		Transform mTran = transform;
		for(int i = 0; i < digits.Length; i++){
			Transform child = mTran.Find(i.ToString());
			if(child == null){
				GameObject go = new GameObject(i.ToString());
				go.AddComponent<UISprite>();
				child = go.transform;
				child.SetParent(mTran, false);
				child.localScale = Vector3.one;
			}
			// Digits are 30 apart around the centre: three digits sit at x -30, 0 and 30.
			child.localPosition = new Vector3((i - (digits.Length - 1) / 2f) * Width, 0, 0);
			child.GetComponent<UISprite>().spriteName = "Num_" + digits[i];
			child.gameObject.SetActive(true);
		}
		//隐藏多余的数位
		for(int i = 0; i < mTran.childCount; i++){
			Transform child = mTran.GetChild(i);
			int index;
			if(int.TryParse(child.name, out index) && index >= digits.Length) child.gameObject.SetActive(false);
		}
	}
}
