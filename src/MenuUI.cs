/*
 * Sets up the main menu. Start builds the story, versus and main-menu controllers from child
 * nodes, sets up the shared prompt, turns the phone back event into an exit confirmation, and asks
 * Android to show a banner ad. SetVisible forwards to the main-menu controller.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour
{
    Transform mTran;
    MainMenuUI MainMenuUI;

    void Start()
    {
        mTran = transform;

        //故事界面
        LevelUI levelUI = new LevelUI(mTran.Find("Main/StoryMenu"), this);
        //娱乐界面
        VersusMenuUI versusUI = new VersusMenuUI(mTran.Find("Main/VersusMenu"), this);
        //主菜单界面
        MainMenuUI = new MainMenuUI(mTran);

        PromptUI.Init(mTran.Find("Main/Prompt"));

        //处理返回事件
        PhoneListener.BackEvent += delegate()
        {
            // The prompt passes the player's answer to ExitGame, and only a true answer quits.
            PromptUI.Choise(Internation.GetProperty("ExitGame"), ExitGame);
        };
        //请求显示横幅广告
        AndroidAPI.Invoke("ShowBannerAD");
    }

    /// <summary>
    /// 显示或隐藏菜单
    /// </summary>
    /// <param name="visible"></param>
    public void SetVisible(bool visible)
    {
        //通知主菜单显示
        MainMenuUI.SetVisible(visible);
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    /// <param name="isChoise"></param>
    void ExitGame(bool isChoise)
    {
        if (isChoise)
        {
            Application.Quit();
        }
    }
}
