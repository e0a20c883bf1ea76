/*
 * Result panel for story levels, shown one second after ShowReport is called. On a win it hides
 * retry and buy, offers Next when a next level exists and unlocks the level. If this level grants
 * a ball the user lacks, it first shows an unlock panel. On a loss it offers retry and, when GSM
 * quotes a relive price above 0, a buy button that spends gold to call GSM.Relive. Every button
 * goes through an isPress latch, so only one action starts per showing, and progress is saved at
 * the end of each report.
 */
using UnityEngine;
using System.Collections;
using System;


public class ReportStoryUI {
    private StoryUI StoryUI;
    private Transform UITran;
    private UIPlayTween TweenWin;
    private GameObject BtnExit;
    private GameObject BtnReset;
    private GameObject BtnNext;
    private GameObject BtnBuyBall;

    private UISprite UIBowling;
    private GameObject UIGameOver;
    private GameObject UIWin;

    private NumberAtlas BuyGold;
    /// <summary>
    /// Price quoted by GSM.ReliveGold for the current loss; BuyBall compares against and deducts
    /// this stored value.
    /// </summary>
    private int ReliveGold;

    /// <summary>
    /// True when the level's unlock ball is not yet owned; a win then shows the Unlock panel before
    /// the board.
    /// </summary>
    private bool isLock;
    /// <summary>
    /// Set by the first button click and cleared by ShowReport or by closing the not-enough-gold
    /// prompt, so a second click before then does nothing.
    /// </summary>
    private bool isPress;

    private const int Delay = 1;

    public ReportStoryUI(Transform uiTran, StoryUI storyUI) {
        UITran = uiTran;
        StoryUI = storyUI;
        TweenWin = UITran.GetComponent<UIPlayTween>();
        BtnExit = UITran.Find("Board/Buttons/Btn_Exit").gameObject;
        BtnReset = UITran.Find("Board/Buttons/Btn_Reset").gameObject;
        BtnNext = UITran.Find("Board/Buttons/Btn_Next").gameObject;
        BtnBuyBall = UITran.Find("Board/Buttons/Btn_Buy").gameObject;

        UIBowling = UITran.Find("Board/Bowling").GetComponent<UISprite>();
        UIGameOver = UITran.Find("Board/GameOver").gameObject;
        UIWin = UITran.Find("Board/Win").gameObject;
        BuyGold = UITran.Find("Board/Buttons/Btn_Buy/Gold").GetComponent<NumberAtlas>();
        UITran.Find("Board/SceneNum").GetComponent<NumberAtlas>().SetNumber(LevelManager.SceneIndex + 1);
        UITran.Find("Board/LevelNum").GetComponent<NumberAtlas>().SetNumber(LevelManager.LevelIndex + 1);

        //退出游戏
        UIEventListener.Get(BtnExit).onClick = delegate (GameObject btn) {
            if (!isPress) {
                isPress = true;
                UIController.AnimationCallBack(btn, delegate {
                    Application.LoadLevelAsync("Menu");
                });
                AudioManager.Play(AudioList.UI_Button, 1);
            }
        };
        //重置游戏
        UIEventListener.Get(BtnReset).onClick = delegate (GameObject btn) {
            if (!isPress) {
                isPress = true;
                UIController.AnimationCallBack(btn, delegate {
                    Application.LoadLevelAsync(Application.loadedLevel);
                });
                AudioManager.Play(AudioList.UI_Button, 1);
            }
        };
        //进入下一关
        UIEventListener.Get(BtnNext).onClick = delegate (GameObject btn) {
            if (!isPress) {
                isPress = true;
                UIController.AnimationCallBack(btn, delegate {
                    LevelManager.NextLevel();
                });
                AudioManager.Play(AudioList.UI_Button, 1);
            }
        };
        //购买球
        UIEventListener.Get(BtnBuyBall).onClick = delegate (GameObject btn) {
            if (!isPress) {
                isPress = true;
                UIController.AnimationCallBack(btn, delegate {
                    BuyBall();
                });
                AudioManager.Play(AudioList.UI_Menu, 1);
            }
        };

        InitUnlock();
    }

    /// <summary>
    /// 初始化解锁界面
    /// </summary>
    private void InitUnlock() {
        Level nowLevel = LevelManager.NowLevel;
        // A null or empty BallIDUnlock means the level grants no ball.
        if (nowLevel.BallIDUnlock != null && nowLevel.BallIDUnlock != string.Empty) { //解锁保龄球
            Ball ball = BallManager.FingBall(nowLevel.BallIDUnlock);
            if (!Data.UsersInfo.BallIDs.Contains(ball.ID)) {
                isLock = true;
                Transform UIBall = UITran.Find("Unlock/Ball");
                UIBall.gameObject.SetActive(true);
                //加载球
                GameObject ballObj = PoolManager.GetObject(ball.ID);
                ballObj.transform.SetParent(UIBall);
                ballObj.transform.localPosition = Vector3.zero;
                ballObj.transform.localRotation = Quaternion.identity;
                ballObj.transform.localScale = Vector3.one;
                ballObj.layer = LayerMask.NameToLayer("NGUI");
                ballObj.SetActive(true);
                //解锁提示信息
                UITran.Find("Unlock/Text").GetComponent<UILabel>().text = string.Format(Internation.GetProperty("UnlockBowling"), ball.Display);
            }
        }
        if (isLock) {
            // Btn_Yes brings Board back and enables the TweenPosition on both Board and Unlock to
            // swap the panels.
            UIController.RegisteredCallBack(UITran.Find("Unlock/Btn_Yes").gameObject, delegate {
                UITran.Find("Board").gameObject.SetActive(true);
                UITran.Find("Board").GetComponent<TweenPosition>().enabled = true;
                UITran.Find("Unlock").GetComponent<TweenPosition>().enabled = true;
            }, AudioList.UI_Button);
        }
    }

    /// <summary>
    /// 显示记分界面
    /// </summary>
    /// <param name="isWin">是否为胜利状态</param>
    public void ShowReport(bool isWin) {
        // GamePlay is switched off at once, and isPress is cleared so the buttons respond again
        // for this showing.
        GSM.Instance.GamePlay = false;
        isPress = false;
        StoryUI.StartCoroutine(ShowReportDelay(isWin));
    }

    private IEnumerator ShowReportDelay(bool isWin) {

        yield return new WaitForSeconds(Delay);

        AndroidAPI.Invoke("ShowInterstitialAdsInGame");

        if (isWin) {//胜利

            //显示控制按钮
            BtnReset.SetActive(false);
            // Next is offered only when LevelManager reports a following level.
            BtnNext.SetActive(LevelManager.ExistNextLevel());
            BtnBuyBall.SetActive(false);

            UIWin.SetActive(true);
            UIGameOver.SetActive(false);
            UIBowling.spriteName = "Icon_Win";

            // With a new ball to show, Board is hidden behind the Unlock panel until Btn_Yes is
            // pressed.
            if (isLock) {
                UITran.Find("Board").gameObject.SetActive(false);
                UITran.Find("Unlock").gameObject.SetActive(true);
            }
        } else {//失败

            //显示控制按钮
            BtnReset.SetActive(true);
            BtnNext.SetActive(false);

            UIWin.SetActive(false);
            UIGameOver.SetActive(true);
            UIBowling.spriteName = "Icon_Lost";


            //显示 状态按钮
            ReliveGold = GSM.Instance.ReliveGold();
            // A price of 0 or less hides the buy button.
            if (ReliveGold > 0) {
                BtnBuyBall.SetActive(true);
                BuyGold.SetNumber(ReliveGold);
            } else {
                BtnBuyBall.SetActive(false);
            }
        }

        //动画显示
        UIController.Show(TweenWin);
        //播放音效
        AudioManager.Play(isWin ? AudioList.Game_Win : AudioList.Game_Lost, 1);

        //解锁关卡
        if (isWin) {
            // UnlockLevel runs before SaveData, so the unlock is written in the same save.
            LevelManager.UnlockLevel();
        }

        Data.SaveData();
    }

    /// <summary>
    /// 购买保龄球
    /// </summary>
    private void BuyBall() {
        // With too little gold, the prompt's close callback clears isPress so the player can try
        // again, and nothing is spent.
        if (Data.UsersInfo.Gold < ReliveGold) { //金币不足
            PromptUI.Show(Internation.GetProperty("GoldNotEnough"), delegate {
                isPress = false;
            });
        } else {//金币充足
            // With enough gold, the price is deducted, GSM.Relive is called and the report tween
            // is hidden.
            Data.UsersInfo.Gold -= ReliveGold;
            GSM.Instance.Relive();
            UIController.Hide(TweenWin);
        }
    }
}
