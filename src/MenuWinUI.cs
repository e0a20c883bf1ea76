/*
 * Builds the in-game pause menu: the pause button freezes time and audio and shows the menu. From
 * there the player resumes, restarts the level, returns to the Menu scene, or toggles music and
 * sound. Continue, Reset and Exit go through a local registration that accepts one click until
 * Pause clears isPress again, while the pause, music and sound buttons use UIController's
 * registration. The sprites mirror the saved BGM and Sound settings.
 */
using UnityEngine;

public class MenuWinUI
{
    Transform UITran;
    UIPlayTween TweenWin;
    UISprite SpriteMusic;
    UISprite SpriteSound;
    /// <summary>
    /// Set by the first guarded click and cleared only in Pause.
    /// </summary>
    private bool isPress;

    public MenuWinUI(Transform uiTran)
    {
        UITran = uiTran;
        TweenWin = UITran.Find("Menu").GetComponent<UIPlayTween>();
        SpriteMusic = UITran.Find("Menu/Btn_Music").GetComponent<UISprite>();
        SpriteSound = UITran.Find("Menu/Btn_Sound").GetComponent<UISprite>();
        SpriteMusic.spriteName = "BtnMusci_" + (Data.UsersInfo.BGM ? "on" : "off");
        SpriteSound.spriteName = "BtnSound_" + (Data.UsersInfo.Sound ? "on" : "off");


        UIController.RegisteredCallBack(UITran.Find("BtnPause").gameObject, () =>
        {
            Pause();
        }, AudioList.UI_Menu);

        RegisteredCallBack(UITran.Find("Menu/Btn_Continue").gameObject, () =>
        {
            Back();
        }, AudioList.UI_Button);

        RegisteredCallBack(UITran.Find("Menu/Btn_Reset").gameObject, () =>
        {
            Reset();
        }, AudioList.UI_Button);

        RegisteredCallBack(UITran.Find("Menu/Btn_Exit").gameObject, () =>
        {
            Exit();
        }, AudioList.UI_Button);

        UIController.RegisteredCallBack(UITran.Find("Menu/Btn_Music").gameObject, () =>
        {
            SwitchMusic();
        }, AudioList.UI_Button);

        UIController.RegisteredCallBack(UITran.Find("Menu/Btn_Sound").gameObject, () =>
        {
            SwitchSound();
        }, AudioList.UI_Button);
    }

    private void RegisteredCallBack(GameObject sender, EventDelegate.Callback callback, AudioClip clip = null)
    {
        UIEventListener.Get(sender).onClick = (btn) =>
        {
            if (!isPress)
            {
                isPress = true;
                // The callback runs via UIController.AnimationCallBack with the button, and the
                // sound plays at full volume only when a clip was given.
                UIController.AnimationCallBack(btn, callback);
                if (clip)
                {
                    AudioManager.Play(clip, 1);
                }
            }
        };
    }

    /// <summary>
    /// 暂停游戏
    /// </summary>
    public void Pause()
    {
        // Ignored unless a game is in progress, so the menu cannot open outside play.
        if (GSM.Instance.GamePlay)
        {
            isPress = false;
            UIController.Show(TweenWin);
            Time.timeScale = 0;
            AudioManager.PauseAll();
        }
    }

    /// <summary>
    /// 回到游戏
    /// </summary>
    void Back()
    {
        Time.timeScale = 1;
        UIController.Hide(TweenWin);
        AudioManager.SwitchSound();
    }

    /// <summary>
    /// 重玩当前关
    /// </summary>
    void Reset()
    {
        // Time scale is global and survives a scene load, so it is restored to 1 before loading,
        // or the next scene would start frozen.
        Time.timeScale = 1;
        Application.LoadLevelAsync(Application.loadedLevel);
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    void Exit()
    {
        Time.timeScale = 1;
        Application.LoadLevelAsync("Menu");
    }

    /// <summary>
    /// 开关游戏背景音乐
    /// </summary>
    void SwitchMusic()
    {
        Data.UsersInfo.BGM = !Data.UsersInfo.BGM;
        SpriteMusic.spriteName = "BtnMusci_" + (Data.UsersInfo.BGM ? "on" : "off");
        AudioManager.SwitchBGM();
    }

    /// <summary>
    /// 开关游戏音效
    /// </summary>
    void SwitchSound()
    {
        Data.UsersInfo.Sound = !Data.UsersInfo.Sound;
        // Unlike SwitchMusic, no AudioManager call follows here; Back calls
        // AudioManager.SwitchSound when the menu closes.
        SpriteSound.spriteName = "BtnSound_" + (Data.UsersInfo.Sound ? "on" : "off");
    }
}
