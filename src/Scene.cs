/*
 * Gathers the levels whose SceneIndex matches the given index, sorts them by ID, and names the
 * scene after the first one's SceneID.
 */
using System.Collections.Generic;

public class Scene {
    public int Index;
    public string Name;
    public List<Level> Levels;

    public Scene(int index, Level[] lvs) {
        Index = index;
        Levels = new List<Level>();
        for (int i = 0, l = lvs.Length; i < l; i++) {
            Level lv = lvs[i];
            if (lv.SceneIndex == this.Index) {
                Levels.Add(lv);
            }
        }

        Levels.Sort(delegate (Level l1, Level l2) { 
            return l1.ID.CompareTo(l2.ID);
        });
        //名称.
        Name = Levels[0].SceneID;
    }
}
