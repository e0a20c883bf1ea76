/*
 * Loads every prefab and sound clip once at startup into the static PrefabList and AudioList
 * slots, then loads saved data and the language table, and hands prefabs out by key. Byte keys
 * cover effects, UI and pins. String keys cover scenes and fall back to loading a level prefab by
 * name from Resources. Assignments go by array position, so each folder's contents and the order
 * Resources.LoadAll returns them decide which asset lands in which slot.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// 标记加载游戏资源原始数据,在游戏中消除重复使用Resources.Load(string path);
    /// </summary>
    static bool IsInitSetting = false;
 
	/// <summary>
	/// Unity calls this by itself when the game loads, with no scene object needed; the flag keeps
	/// a second call from reloading.
	/// </summary>
	[RuntimeInitializeOnLoadMethod()]
	static void Init()
	{
		if ( !IsInitSetting )
		{
			// Indices 0 to 9 are read directly, so a folder with fewer assets throws
			// IndexOutOfRangeException here and the rest of Init never runs.
			GameObject[] aBowling = Resources.LoadAll<GameObject>( "Prefabs/Bowlings" );
			PrefabList.Bowling.Bowling_01 = aBowling[0];
			PrefabList.Bowling.Bowling_02 = aBowling[1];
			PrefabList.Bowling.Bowling_03 = aBowling[2];
			PrefabList.Bowling.Bowling_04 = aBowling[3];
			PrefabList.Bowling.Bowling_05 = aBowling[4];
			PrefabList.Bowling.Bowling_06 = aBowling[5];
			PrefabList.Bowling.Bowling_07 = aBowling[6];
			PrefabList.Bowling.Bowling_08 = aBowling[7];
			PrefabList.Bowling.Bowling_09 = aBowling[8];
			PrefabList.Bowling.Bowling_10 = aBowling[9];
			
			GameObject[] aTerrains = Resources.LoadAll<GameObject>( "Prefabs/Scenes" );
			PrefabList.Scene.Scene01 = aTerrains[0];
			PrefabList.Scene.Scene02 = aTerrains[1];
			PrefabList.Scene.Scene03 = aTerrains[2];

			GameObject[] aUIs = Resources.LoadAll<GameObject>("Prefabs/UI");
			PrefabList.UI.LevelIndex = aUIs[0];
			PrefabList.UI.LevelItem = aUIs[1];
			PrefabList.UI.Number = aUIs[2];
			PrefabList.UI.NumberLast = aUIs[3];
			PrefabList.UI.SceneIndex = aUIs[4];
			PrefabList.UI.SceneSetting = aUIs[5];
			PrefabList.UI.ScoreBorder = aUIs[6];
			PrefabList.UI.ScoreBorderLast = aUIs[7];
			PrefabList.UI.ScrollView = aUIs[8];

			GameObject[] aEffects = Resources.LoadAll<GameObject>("Prefabs/Effects");
			PrefabList.Effect.Hit = aEffects[0];

			AudioClip[] aGame = Resources.LoadAll<AudioClip>("AudioClip/Game");
			AudioList.BallFall = aGame[0];
			AudioList.Game_HitBall = aGame[1];
			AudioList.Game_HitBottle = aGame[2];
			AudioList.Game_HitFloor = aGame[3];
			AudioList.Game_Lost = aGame[4];
			AudioList.Game_Machine = aGame[5];
			AudioList.Game_Miss = aGame[6];
			AudioList.Game_Roll = aGame[7];
			AudioList.Game_Strike = aGame[8];
			AudioList.Game_Win = aGame[9];

			AudioClip[] aUI = Resources.LoadAll<AudioClip>("AudioClip/UI");
			AudioList.UI_Button = aUI[0];
			AudioList.UI_Menu = aUI[1];
			AudioList.UI_Swtich = aUI[2];
			// Frees loaded assets that nothing refers to; the clips and prefabs kept here stay
			// held by the static fields.
			Resources.UnloadUnusedAssets();
			// The flag is set before Data.LoadData and Internation.LoadLanguage, so a failure in
			// those still leaves the assets marked loaded.
			IsInitSetting = true;
			Data.LoadData();
			Internation.LoadLanguage();
			Logger.INFO("加载游戏配置");
		}
    }

	public static GameObject GetResource(byte key)
	{
		return GetObject(key);
	}

	public static GameObject GetResource(string key)
	{
		return GetObject(key);
	}

	/// <summary>
	/// Returns null for any byte that matches no PrefabKey constant.
	/// </summary>
	static GameObject GetObject(byte key)
	{
		GameObject aObject = null;
		switch (key)
		{
				case PrefabKey.Effect.Hit:
				aObject = PrefabList.Effect.Hit;
				break;
				case PrefabKey.UI.LevelIndex:
				aObject = PrefabList.UI.LevelIndex;
				break;
				case PrefabKey.UI.LevelItem:
				aObject = PrefabList.UI.LevelItem;
				break;
				case PrefabKey.UI.SceneIndex:
				aObject = PrefabList.UI.SceneIndex;
				break;
				case PrefabKey.UI.SceneSetting:
				aObject = PrefabList.UI.SceneSetting;
				break;
				case PrefabKey.UI.Number:
				aObject = PrefabList.UI.Number;
				break;
				case PrefabKey.UI.NumberLast:
				aObject = PrefabList.UI.NumberLast;
				break;
				case PrefabKey.UI.ScoreBorder:
				aObject = PrefabList.UI.ScoreBorder;
				break;
				case PrefabKey.UI.ScoreBorderLast:
				aObject = PrefabList.UI.ScoreBorderLast;
				break;
				case PrefabKey.UI.ScrollView:
				aObject = PrefabList.UI.ScrollView;
				break;

				case PrefabKey.Bowling.Bowling_01:
				aObject = PrefabList.Bowling.Bowling_01;
				break;
				case PrefabKey.Bowling.Bowling_02:
				aObject = PrefabList.Bowling.Bowling_02;
				break;
				case PrefabKey.Bowling.Bowling_03:
				aObject = PrefabList.Bowling.Bowling_03;
				break;
				case PrefabKey.Bowling.Bowling_04:
				aObject = PrefabList.Bowling.Bowling_04;
				break;
				case PrefabKey.Bowling.Bowling_05:
				aObject = PrefabList.Bowling.Bowling_05;
				break;
				case PrefabKey.Bowling.Bowling_06:
				aObject = PrefabList.Bowling.Bowling_06;
				break;
				case PrefabKey.Bowling.Bowling_07:
				aObject = PrefabList.Bowling.Bowling_07;
				break;
				case PrefabKey.Bowling.Bowling_08:
				aObject = PrefabList.Bowling.Bowling_08;
				break;
				case PrefabKey.Bowling.Bowling_09:
				aObject = PrefabList.Bowling.Bowling_09;
				break;
				case PrefabKey.Bowling.Bowling_10:
				aObject = PrefabList.Bowling.Bowling_10;
				break;

				default:
				break;
		}
		return aObject;
	}

	static GameObject GetObject(string key)
	{
		GameObject aObject = null;
		switch (key)
		{
				case PrefabKey.Scene.Scene01:
				aObject = PrefabList.Scene.Scene01;
				break;
				case PrefabKey.Scene.Scene02:
				aObject = PrefabList.Scene.Scene02;
				break;
				case PrefabKey.Scene.Scene03:
				aObject = PrefabList.Scene.Scene03;
				break;
				default:
				break;
		}
		// A key other than the three scene names is treated as a level prefab name under
		// Prefabs/Levels. The as cast gives null when nothing is found or the asset is not a
		// GameObject. The result is not stored in PrefabList, so repeat calls load again.
		if (aObject == null)
		{
			aObject = Resources.Load ("Prefabs/Levels/" + key) as GameObject;
		}
		return aObject;
	}
}
