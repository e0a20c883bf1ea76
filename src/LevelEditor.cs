/*
 * Edits a list of Level records in the editor: it copies the current level to the end or to an
 * offset position, deletes the current level, and renumbers IDs from 1. Every method uses
 * Levels[LevelIndex] when Level is null, and each one leaves LevelIndex and Level pointing at the
 * new selection.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 关卡编辑器
/// </summary>
public class LevelEditor : MonoBehaviour {
	public Level[] Levels;
	public Level Level;
	public int LevelIndex;

	public static Scene[] Scenes;
	public static int SceneIndex;

	public bool Log = true;

	public static Scene SceneNow { get { return Scenes[SceneIndex]; } }

	public Transform[] GetChildren(){ return GetChildren(transform); }

	/// <summary>
	/// 获取物体子对象
	/// </summary>
	public Transform[] GetChildren(Transform mTran){
		Transform[] trans = new Transform[mTran.childCount];
		for(int i = 0, length = trans.Length; i < length; i++){
			trans[i] = mTran.GetChild(i);
		}
		return trans;
	}

	/// <summary>
	/// 关卡中添加新关卡
	/// </summary>
	public void AddNewLevel(){
		if(Level == null) Level = Levels[LevelIndex];

		// The copy takes the next ID after the last one, so adding it at the end needs no
		// renumbering.
		Level level = new Level(Levels.Length + 1, (int)Level.Mode, Level.Name, (int)Level.AILevel, Level.AIBallID, Level.BallLimit, Level.BallID, Level.BallIDUnlock, Level.SceneID, Level.SceneIDUnlock);
		Level[] levels = new Level[Levels.Length + 1];
		for(int i = 0, length = Levels.Length; i < length; i++){
			levels[i] = Levels[i];
		}
		levels[levels.Length - 1] = level;
		Levels = levels;
		LevelIndex = Levels.Length - 1;
		Level = level;
	}

	/// <summary>
	/// 关卡中添加新关卡
	/// </summary>
	public void AddNewLevel(int addition){
		if(Level == null) Level = Levels[LevelIndex];
		
		// The offset is relative to the selection. With LevelIndex 2, an addition of 1 inserts at
		// position 3 and an addition of 0 inserts before the current level. An index below 0 or
		// above Count makes List.Insert throw.
		int index = LevelIndex + addition;
		List<Level> levels = new List<Level>();
		levels.AddRange(Levels);
		Level level = new Level(index+1, (int)Level.Mode, Level.Name, (int)Level.AILevel, Level.AIBallID, Level.BallLimit, Level.BallID, Level.BallIDUnlock, Level.SceneID, Level.SceneIDUnlock);
		levels.Insert(index, level);
		for(int i = 0, length = levels.Count; i < length; i++){
			levels[i].ID = i+1;
		}
		Levels = levels.ToArray();
		LevelIndex = index;
		Level = level;
	}

	/// <summary>
	/// 删除关卡
	/// </summary>
	public void DeleteLevel(){
		if(Level == null) Level = Levels[LevelIndex];
		// The last level stays, as every other call needs a current level.
		if(Levels.Length <= 1) return;
		
		List<Level> levels = new List<Level>();
		levels.AddRange(Levels);
		levels.RemoveAt(LevelIndex);
		for(int i = 0, length = levels.Count; i < length; i++){
			levels[i].ID = i+1;
		}
		Levels = levels.ToArray();
		// Deleting the last entry moves the selection back to the new last level.
		if(LevelIndex >= Levels.Length) LevelIndex = Levels.Length - 1;
		Level = Levels[LevelIndex];
	}

	/// <summary>
	/// 获取关卡当前游戏模式下序号
	/// </summary>
	public string GetLevelNum(){
		if(Level == null) Level = Levels[LevelIndex];

		int sceneIndex = Level.SceneIndex;
		int start = 0;
		for(int i = 0, length = Levels.Length; i < length; i++){
			if(sceneIndex == Levels[i].SceneIndex){
				start = i;
				break;
			}
		}
		// The number is counted from the first level that has the same SceneIndex. For example, if
		// scene 2 starts at position 3, then LevelIndex 4 gives "[2-2]".
		return string.Format("[{0}-{1}]", sceneIndex, LevelIndex - start + 1);
	}
}
