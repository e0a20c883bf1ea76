/*
 * Drives the main menu panel: the Story and Versus buttons each open their own submenu and hide
 * the menu, MoreGame calls the Android bridge, and two toggles flip the stored music and sound
 * flags and update their button sprites. SetVisible(true) is the way back to the menu and closes
 * both submenus.
 */
using UnityEngine;

public class MainMenuUI
{
    private Transform UITran;
    private UIPlayTween TweenMainMenu;
    private GameObject StoryMenu, VersusMenu;
    private UISprite SpriteMusic;
    private UISprite SpriteSound;
    public MainMenuUI(Transform ui)
    {
        UITran = ui.Find("Main/MainMenu");
        TweenMainMenu = UITran.GetComponent<UIPlayTween>();
        StoryMenu = ui.Find("Main/StoryMenu").gameObject;
        VersusMenu = ui.Find("Main/VersusMenu").gameObject;
        // Both submenus start hidden, and each button below activates at most one of them.
        StoryMenu.SetActive(false);
        VersusMenu.SetActive(false);
        UIEventListener.Get(UITran.Find("Bar/Buttons/Story").gameObject).onClick = delegate
        {
            StoryMenu.SetActive(true);
            VersusMenu.SetActive(false);
            SetVisible(false);
            AudioManager.Play(AudioList.UI_Menu, 1);
        };
        UIEventListener.Get(UITran.Find("Bar/Buttons/Versus").gameObject).onClick = delegate
        {
            StoryMenu.SetActive(false);
            VersusMenu.SetActive(true);
            SetVisible(false);
            AudioManager.Play(AudioList.UI_Menu, 1);
        };
        UIEventListener.Get(UITran.Find("Bar/Buttons/MoreGame").gameObject).onClick = delegate
        {
            AndroidAPI.Invoke("ShowMoreGame");
            AudioManager.Play(AudioList.UI_Menu, 1);
        };

        SpriteMusic = UITran.Find("Btn_Music/Button").GetComponent<UISprite>();
        SpriteSound = UITran.Find("Btn_Sound/Button").GetComponent<UISprite>();
        // Each button's sprite is chosen from its saved flag, with the suffix on or off.
        SpriteMusic.spriteName = "BtnMusci_" + (Data.UsersInfo.BGM ? "on" : "off");
        SpriteSound.spriteName = "BtnSound_" + (Data.UsersInfo.Sound ? "on" : "off");
        UIController.RegisteredCallBack(UITran.Find("Btn_Music").gameObject, delegate
        {
            SwitchMusic();
        }, AudioList.UI_Button);
        UIController.RegisteredCallBack(UITran.Find("Btn_Sound").gameObject, delegate
        {
            SwitchSound();
        }, AudioList.UI_Button);
        // SwitchBGM is called once here, as it is after each music toggle, with the stored BGM
        // flag already in place.
        AudioManager.SwitchBGM();
    }

    public void SetVisible(bool visible)
    {
        // Showing the menu always closes both submenus; hiding it leaves them as they are.
        if (visible)
        {
            UIController.Show(TweenMainMenu);
            StoryMenu.SetActive(false);
            VersusMenu.SetActive(false);
        }
        else { UIController.Hide(TweenMainMenu); }
    }

    private void SwitchMusic()
    {
        Data.UsersInfo.BGM = !Data.UsersInfo.BGM;
        SpriteMusic.spriteName = "BtnMusci_" + (Data.UsersInfo.BGM ? "on" : "off");
        AudioManager.SwitchBGM();
    }

    private void SwitchSound()
    {
        // Toggling sound changes only the stored flag and the sprite; unlike the music toggle, no
        // AudioManager call follows.
        Data.UsersInfo.Sound = !Data.UsersInfo.Sound;
        SpriteSound.spriteName = "BtnSound_" + (Data.UsersInfo.Sound ? "on" : "off");
    }
}
