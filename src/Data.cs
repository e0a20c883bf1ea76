/*
 * Holds the player's save as the static UsersInfo, which stays null until LoadData runs. LoadData
 * reads UserInfo.xml from persistentDataPath or, when there is none, builds new-player defaults.
 * SaveData writes the whole object back, creating the folder first.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 玩家存档: persistentDataPath/UserInfo.xml (XmlSerializer).
/// </summary>
public static class Data {
    public static UserInfo UsersInfo;

    /// <summary>
    /// Starts with '/' because it is appended straight to persistentDataPath.
    /// </summary>
    const string FileName = "/UserInfo.xml";

    public class UserInfo {
        public int Scene;           //已解锁的最高场景 (从0开始)
        public int Level;           //该场景已解锁的最高关卡 (从0开始)
        public int SceneCount;      //娱乐模式开放的场景数 (从1开始)
        public int Gold;            //金币
        public List<byte> BallIDs;  //拥有的保龄球
        public AILevel AILevel;     //AI难度
        public int Help;            //教程进度, 0 = 未开始
        public bool BGM;            //背景音乐
        public bool Sound;          //音效
    }

    /// <summary>
    /// 读取存档, 没有存档时使用新玩家的默认值.
    /// </summary>
    public static void LoadData() {
        string path = Application.persistentDataPath + FileName;
        if (File.Exists(path)) {
            using (FileStream fs = File.OpenRead(path)) {
                // A saved file replaces all defaults; fields absent from it keep the type's own
                // values: 0, false or null.
                UsersInfo = (UserInfo)new XmlSerializer(typeof(UserInfo)).Deserialize(fs);
            }
            return;
        }

        // 默认值不放在字段初始化里: XmlSerializer 会向已有的 List 追加元素.
        UserInfo info = new UserInfo();
        info.Scene = 0;
        info.Level = 0;
        info.SceneCount = 1;
        info.Gold = 50;
        info.BallIDs = new List<byte> { 1, 2 }; //至少两个球, 选球切换需要
        info.AILevel = AILevel.Normal;
        info.Help = 0;
        info.BGM = true;
        info.Sound = true;
        UsersInfo = info;
    }

    public static void SaveData() {
        Directory.CreateDirectory(Application.persistentDataPath);
        // File.Create truncates an existing save.
        using (FileStream fs = File.Create(Application.persistentDataPath + FileName)) {
            new XmlSerializer(typeof(UserInfo)).Serialize(fs, UsersInfo);
        }
    }
}
