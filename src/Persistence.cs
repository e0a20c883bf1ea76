/*
 * Loads level, ball and setting tables from comma-separated text resources through ReadTable, then
 * turns each row into objects by field position. Recorded throws (Operation arrays) are read as
 * XML from a bundled resource or from the save folder, and written back to the save folder. Each
 * XML call uses a fresh serializer.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 数据读取: 关卡, 保龄球, 游戏设置来自 Resources 文本 (逗号分隔, 首行为表头);
/// 投球操作为 XML (XmlSerializer, 根节点 ArrayOfOperation).
/// </summary>
public static class Persistence {
    const string OperationFile = "/Operation.xml";

    /// <summary>
    /// Level.txt: ID,Mode,Name,AILevel,AIBallID,BallLimit,BallID,BallIDUnlock,SceneID,SceneIDUnlock
    /// </summary>
    public static Level[] LoadLevel() {
        // Fields are taken by position and parsed directly, so a row with fewer than ten fields or
        // a bad number throws.
        List<string[]> rows = ReadTable("Level");
        Level[] levels = new Level[rows.Count];
        for (int i = 0, l = levels.Length; i < l; i++) {
            string[] f = rows[i];
            levels[i] = new Level(int.Parse(f[0]), int.Parse(f[1]), f[2], int.Parse(f[3]), byte.Parse(f[4]),
                int.Parse(f[5]), byte.Parse(f[6]), f[7], f[8], f[9]);
        }
        return levels;
    }

    /// <summary>
    /// Ball.txt: ID,Name,Display
    /// </summary>
    public static Ball[] LoadBall() {
        List<string[]> rows = ReadTable("Ball");
        Ball[] balls = new Ball[rows.Count];
        for (int i = 0, l = balls.Length; i < l; i++) {
            string[] f = rows[i];
            balls[i] = new Ball(byte.Parse(f[0]), f[1], f[2]);
        }
        return balls;
    }

    /// <summary>
    /// GameSetting.txt: Key,Values... 行 "BallGold,20,40,80" 与 "GoldRatio,10".
    /// </summary>
    public static GameSetting LoadGameSetting() {
        int[] golds = new int[0];
        int ratio = 0;
        // Unknown keys are ignored and a repeated key keeps its last row. A missing key leaves an
        // empty price list or a ratio of 0. "BallGold,20,40,80" gives [20, 40, 80].
        foreach (string[] f in ReadTable("GameSetting")) {
            switch (f[0]) {
                case "BallGold":
                    golds = new int[f.Length - 1];
                    for (int i = 0; i < golds.Length; i++) {
                        golds[i] = int.Parse(f[i + 1]);
                    }
                    break;
                case "GoldRatio":
                    ratio = int.Parse(f[1]);
                    break;
            }
        }
        return new GameSetting(golds, ratio);
    }

    /// <summary>
    /// 随包的投球操作 Resources/Operation.xml, 没有时返回 null.
    /// </summary>
    public static Operation[] LoadOperationAsset() {
        TextAsset asset = Resources.Load<TextAsset>("Operation");
        if (asset == null) return null;
        using (StringReader reader = new StringReader(asset.text)) {
            return (Operation[])Serializer().Deserialize(reader);
        }
    }

    /// <summary>
    /// 玩家记录的投球操作, 文件不存在时返回 null.
    /// </summary>
    public static Operation[] LoadOperation() {
        string path = Application.persistentDataPath + OperationFile;
        if (!File.Exists(path)) return null;
        using (FileStream fs = File.OpenRead(path)) {
            return (Operation[])Serializer().Deserialize(fs);
        }
    }

    public static void SaveOperation(Operation[] opers) {
        Directory.CreateDirectory(Application.persistentDataPath);
        // Creates the folder if needed and overwrites any earlier record.
        using (FileStream fs = File.Create(Application.persistentDataPath + OperationFile)) {
            Serializer().Serialize(fs, opers);
        }
    }

    static XmlSerializer Serializer() {
        return new XmlSerializer(typeof(Operation[]));
    }

    /// <summary>
    /// 读取文本表: 跳过表头与空行, 每行按逗号拆分 (空字段为空字符串).
    /// </summary>
    static List<string[]> ReadTable(string name) {
        // Splitting on '\n' and trimming each line also removes '\r', so CRLF text reads the same.
        // The first line is always dropped as the header, and fields inside a line are not
        // trimmed.
        string[] lines = Resources.Load<TextAsset>(name).text.Split('\n');
        List<string[]> rows = new List<string[]>();
        for (int i = 1; i < lines.Length; i++) {
            string line = lines[i].Trim();
            if (line.Length == 0) continue;
            rows.Add(line.Split(','));
        }
        return rows;
    }
}
