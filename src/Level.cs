/*
 * Describes one level: game mode, AI level and ball types, ball limit, and scene plus unlock
 * strings. The constructor casts the integer mode and AI level straight to their enums and derives
 * the scene index from the scene ID.
 */
using UnityEngine;
using System;

public class Level {
    public int ID;
    public GameMode Mode;
    public string Name;
    public int BallLimit;
    public AILevel AILevel;
    public byte BallID; //玩家球类型.
    public byte AIBallID;//敌人球类型.
    public string BallIDUnlock;
    public string SceneID;
    public string SceneIDUnlock;
    public int SceneIndex;

    public Level(int id, int mode, string name, int ailv, byte aiBallID, int ballLimit,
         byte ballID, string ballIDUnlock, string sceneID, string sceneIDUnlock) {
        ID = id;
        Mode = (GameMode)mode;
        Name = name;
        AILevel = (AILevel)ailv;
        AIBallID = aiBallID;
        BallLimit = ballLimit;
        BallID = ballID;
        BallIDUnlock = ballIDUnlock;
        SceneID = sceneID;
        SceneIDUnlock = sceneIDUnlock;
        // Only the final character of SceneID is parsed, so "A03" yields 3. An empty ID or a
        // non-digit ending throws, and an index above 9 cannot be expressed.
        SceneIndex = Int32.Parse(SceneID.Substring(SceneID.Length - 1, 1)); //解析获取场景索引, A01-A02-A03-A04
    }
}
