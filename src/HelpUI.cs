/*
 * Steps a first-run tutorial whose progress is the saved Data.UsersInfo.Help counter. Step 0 shows
 * the first tip with ball control locked, 1 shows the second tip, 2 frees the ball, 3 pauses time
 * and audio for the last tip, and 4 restores play and saves. Clicking either panel's background
 * advances the counter through PassHelp, while ShowUI moves from 2 to 3 once the rolled ball
 * passes z 5. Counters above 3 skip the whole tutorial.
 */
using UnityEngine;

/// <summary>
/// 教程UIView
/// </summary>
public class HelpUI
{
    Transform UITran;
    BallControl BallCtl;
    Transform HelpPanel1;
    Transform HelpPanel2;

    const int HelpStep = 3;

    bool Active = true;

    public HelpUI(Transform ui)
    {
        // A counter of exactly 3 still runs, so a save stopped at the last tip shows it again.
        if (Data.UsersInfo.Help > HelpStep)
        {
            Active = false;
            return;
        }

        UITran = ui;
        UITran.gameObject.SetActive(true);
        BallCtl = GameObject.FindGameObjectWithTag("Ball").GetComponent<BallControl>();
        HelpPanel1 = UITran.Find("Help1");
        HelpPanel2 = UITran.Find("Help2");

        UITran.Find("Help1/BtnText").GetComponent<UILabel>().text = Internation.GetProperty("Help0");
        UITran.Find("Help2/BtnText").GetComponent<UILabel>().text = Internation.GetProperty("Help0");

        UIEventListener.Get(UITran.Find("Help1/MaskUI/Bg").gameObject).onClick = (sender) =>
        {
            PassHelp();
        };
        UIEventListener.Get(UITran.Find("Help2/MaskUI/Bg").gameObject).onClick = (sender) =>
        {
            PassHelp();
        };
        Help();
    }

    /// <summary>
    /// 检测球出屏后  跳过该环节
    /// </summary>
    public void ShowUI()
    {
        if (Active && Data.UsersInfo.Help == 2)
        {
            if (BallCtl.isRoll)
            {
                if (BallCtl.mTran.position.z >= 5)
                {
                    // Help is set to 3 before calling Help(), so the switch there picks the pause
                    // step.
                    Data.UsersInfo.Help = 3;
                    Help();
                }
            }
        }
    }

    /// <summary>
    /// 显示教程 
    /// </summary>
    public void Help()
    {
        // Step 2 has no case, so nothing is shown while the player throws.
        switch (Data.UsersInfo.Help)
        { 
            case 0:
                //禁止玩家操作保龄球
                BallCtl.canControl = false;
                HelpPanel1.gameObject.SetActive(true);
                HelpPanel1.Find("HelpText").GetComponent<UILabel>().text = Internation.GetProperty("Help1");
                break;
            case 1:
                HelpPanel2.gameObject.SetActive(true);
                HelpPanel2.Find("HelpText").GetComponent<UILabel>().text = Internation.GetProperty("Help2");
                break;
            case 3:
                BallCtl.canControl = false;
                Time.timeScale = 0;
                HelpPanel1.gameObject.SetActive(true);
                HelpPanel1.Find("HelpText").GetComponent<UILabel>().text = Internation.GetProperty("Help3");
                AudioManager.PauseAll();
                break;
        }
    }

    /// <summary>
    /// 跳过某个环节
    /// </summary>
    void PassHelp()
    {
        HelpPanel1.gameObject.SetActive(false);
        HelpPanel2.gameObject.SetActive(false);

        // The counter advances before the switch, so each case is the step being entered: 1 shows
        // the second tip, 2 hands control back, and 4 ends the tutorial.
        Data.UsersInfo.Help++;
        switch (Data.UsersInfo.Help)
        {
            case 1:
                Help();
                break;
            case 2:
                BallCtl.canControl = true;
                break;
            case 4:
                Time.timeScale = 1;
                BallCtl.canControl = true;
                AudioManager.SwitchSound();
                Data.SaveData();
                break;
            default:
                break;
        }
        AudioManager.Play(AudioList.UI_Button, 1);
    }
}
