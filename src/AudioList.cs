/*
 * Static holders for the game's sound clips. They stay empty until ResourceManager.Init fills
 * them. Bottle, HelpUI and MenuWinUI pass them to AudioManager.Play.
 */
using UnityEngine;

public class AudioList
{
     public static AudioClip  BallFall;
     public static AudioClip  Game_HitBall;
     public static AudioClip  Game_HitBottle;
     public static AudioClip  Game_HitFloor;
     public static AudioClip  Game_Lost;
     public static AudioClip  Game_Machine;
     public static AudioClip  Game_Miss;
     public static AudioClip  Game_Roll;
     public static AudioClip  Game_Strike;
     public static AudioClip  Game_Win;
     public static AudioClip  UI_Button;
     public static AudioClip  UI_Menu;
     public static AudioClip  UI_Swtich;
}
