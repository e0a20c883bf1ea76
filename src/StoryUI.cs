/*
 * Drives the story-mode HUD under the "Main" child. Start wires the win menu, report and help
 * panels, shows the scene and level numbers one-based (stored index 0 shows as 1), and subscribes
 * to the game-over and pause events. Update copies GSM's ball and bottle counts to the number
 * displays every frame, and GameOver hands the result to the report panel.
 */
using UnityEngine;

/// <summary>
/// 故事模式界面
/// </summary>
public class StoryUI : MonoBehaviour
{
    Transform mTran;
    GSM GSM;

    MenuWinUI MenuWinUI;
    ReportStoryUI ReportStoryUI;
    HelpUI HelpUI;

    //球数值
    NumberAtlas BallCount;
    //瓶子数值
    NumberAtlas BottleCount;

    void Start()
    {
        //获取本体
        mTran = transform.Find("Main");
        // GSM is the shared game-state instance, and Update reads its counts each frame.
        GSM = GSM.Instance;

        //初始化数据
        BallCount = mTran.Find("BallCount/Num").GetComponent<NumberAtlas>();
        BottleCount = mTran.Find("BottleCount/Num").GetComponent<NumberAtlas>();

        MenuWinUI = new MenuWinUI(mTran);
        ReportStoryUI = new ReportStoryUI(mTran.Find("Report"), this);
        HelpUI = new HelpUI(mTran.Find("Help"));

        PromptUI.Init(mTran.Find("Prompt"));

        //获得当前场景
        mTran.Find("LevelNum/Scene").GetComponent<NumberAtlas>().SetNumber(LevelManager.SceneIndex + 1);
        //获得当前关卡
        mTran.Find("LevelNum/Level").GetComponent<NumberAtlas>().SetNumber(LevelManager.LevelIndex + 1);

        GSM.GameOver +=  GameOver;

        PhoneListener.PauseEvent += delegate()
        {
            MenuWinUI.Pause();
        };
    }

    void Update()
    {
        //时刻刷新剩余数量
        BallCount.SetNumber(GSM.BallCount);
        BottleCount.SetNumber(GSM.BottleCount);
        //显示帮助界面
        HelpUI.ShowUI();
    }

    /// <summary>
    /// 游戏场景结束
    /// </summary>
    /// <param name="isWin">是否胜利</param>
    void GameOver(bool isWin)
    {
        // isWin comes from GSM's GameOver event, which Start subscribes to.
        ReportStoryUI.ShowReport(isWin);
    }
}
