//预制体对象池key
public class PrefabKey
{	
	/// <summary>
	/// String keys for the scene prefabs, matched by the string overload of
	/// ResourceManager.GetResource.
	/// </summary>
	public class Scene
    {
     public const string  Scene01="Scene01";
     public const string  Scene02="Scene02";
     public const string  Scene03="Scene03";
	}

	/// <summary>
	/// Byte keys share one switch in ResourceManager.GetObject with the other byte groups, so
	/// values across UI, Bowling and Effect must stay distinct.
	/// </summary>
	public class UI
	{
     public const byte  LevelIndex=150;
     public const byte  LevelItem=151;
     public const byte  SceneIndex=152;
     public const byte  SceneSetting=153;
     public const byte  Number=154;
     public const byte  NumberLast=155;
     public const byte  ScoreBorder=156;
     public const byte  ScoreBorderLast=157;
     public const byte  ScrollView=158;
	}

	public class Bowling
	{
     /// <summary>
     /// Leading zeros are plain decimal in C#, so 008 is 8.
     /// </summary>
     public const byte  Bowling_01=001;
     public const byte  Bowling_02=002;
     public const byte  Bowling_03=003;
     public const byte  Bowling_04=004;
     public const byte  Bowling_05=005;
     public const byte  Bowling_06=006;
     public const byte  Bowling_07=007;
     public const byte  Bowling_08=008;
     public const byte  Bowling_09=009;
     public const byte  Bowling_10=010;
	}

	public class Effect
	{
     public const byte  Hit=050;
	}

}
