/*
 * Static slots for prefab assets, null until ResourceManager.Init assigns them by position from
 * the loaded folders. They are reached through ResourceManager.GetResource with the matching
 * PrefabKey.
 */
using UnityEngine;
/// <summary>
/// 存有游戏资源的原始数据
/// </summary>
public class PrefabList
{	
	public class Scene
    {
       public static GameObject  Scene01;
       public static GameObject  Scene02;
       public static GameObject  Scene03;
	}

	public class UI
	{
      /// <summary>
      /// Field order follows the index order used in Init, not the PrefabKey numbering.
      /// </summary>
      public static GameObject  LevelIndex;
      public static GameObject  LevelItem;
      public static GameObject  Number;
      public static GameObject  NumberLast;
      public static GameObject  SceneIndex;
      public static GameObject  SceneSetting;
      public static GameObject  ScoreBorder;
      public static GameObject  ScoreBorderLast;
      public static GameObject  ScrollView;
	}

	public class Bowling
	{
      /// <summary>
      /// Filled from Prefabs/Bowlings indices 0 to 9, in this order.
      /// </summary>
      public static GameObject  Bowling_01;
      public static GameObject  Bowling_02;
      public static GameObject  Bowling_03;
      public static GameObject  Bowling_04;
      public static GameObject  Bowling_05;
      public static GameObject  Bowling_06;
      public static GameObject  Bowling_07;
      public static GameObject  Bowling_08;
      public static GameObject  Bowling_09;
      public static GameObject  Bowling_10;
	}

	public class Effect
	{
      public static GameObject  Hit;
	}

}
