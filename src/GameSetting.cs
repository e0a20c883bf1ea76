/*
 * Stores a per-ball gold value array alongside a single gold ratio.
 */
using UnityEngine;

public class GameSetting {
    public int[] BallGold;
    public int GoldRatio;    

    public GameSetting(int[] golds, int ratio) {
        BallGold = golds;
        GoldRatio = ratio;
    }       
}
