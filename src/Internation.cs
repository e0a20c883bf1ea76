/*
 * Loads key=value lines from the Language text resource into a dictionary that GetProperty reads,
 * falling back to the key itself. Until LoadLanguage runs, every lookup returns its key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 多语言文本: Resources/Language.txt, 每行 key=value.
/// </summary>
public static class Internation {
    static Dictionary<string, string> Properties = new Dictionary<string, string>();

    public static void LoadLanguage() {
        Properties = new Dictionary<string, string>();
        string[] lines = Resources.Load<TextAsset>("Language").text.Split('\n');
        for (int i = 0; i < lines.Length; i++) {
            string line = lines[i].Trim();
            int index = line.IndexOf('=');
            // Lines without '=', or starting with it, are skipped. A repeated key keeps its last
            // value, and the value is everything after the first '='.
            if (index <= 0) continue;
            Properties[line.Substring(0, index)] = line.Substring(index + 1);
        }
    }

    /// <summary>
    /// 没有该键时返回键本身.
    /// </summary>
    public static string GetProperty(string key) {
        string value;
        return Properties.TryGetValue(key, out value) ? value : key;
    }
}
