/*
 * Result panel shown one second after GSM raises GameOver, for both versus play (LevelIndex 0) and
 * level play. The constructor picks the Versus or Level board and the one- or two-player layout,
 * wires Exit, Reset and Next, and in level play prepares a scene-unlock panel. ShowReportDelay
 * fills in the scores and marks winner, loser or draw. In versus play it then pays gold. In level
 * play it treats player 1 scoring above player 2 as a win that unlocks the next level. It ends by
 * showing the panel and saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReportVersusUI {
    private MainUI MainUI;
    private Transform UITran;
    private PlayerManager PlayerManager;
    private UIPlayTween Tween;

    private NumberAtlas Gold;
    private NumberAtlas Score1P;
    private NumberAtlas Score2P;
    private UISprite Icon1P;
    private UISprite Icon2P;
    private GameObject IconDraw;

    private int score1;
    private int score2;

    private bool isVersus;
    private bool isLock;

    //结果显示延时
    private const int Delay = 1;

    public ReportVersusUI(Transform ui, MainUI mainUI) {
        this.MainUI = mainUI;
        UITran = ui;
        Tween = UITran.GetComponent<UIPlayTween>();
        PlayerManager = global::PlayerManager.Instance;
        // LevelIndex 0 means versus play; any other value means level play.
        isVersus = LevelManager.LevelIndex == 0;

        if (isVersus) {
            UITran.Find("Board/Versus").gameObject.SetActive(true);
            Gold = UITran.Find("Board/Versus/Gold/Num").GetComponent<NumberAtlas>();
            // PlayTypes.Length picks the layout, while ShowReportDelay branches on Players.Length.
            // Score2P, the icons and IconDraw are only looked up in the two-player layout.
            if (PlayerManager.PlayTypes.Length == 1) {
                UITran.Find("Board/Versus/One").gameObject.SetActive(true);
                Score1P = UITran.Find("Board/Versus/One/Num").GetComponent<NumberAtlas>();
            } else {
                UITran.Find("Board/Versus/Two").gameObject.SetActive(true);
                Score1P = UITran.Find("Board/Versus/Two/1PScore").GetComponent<NumberAtlas>();
                Score2P = UITran.Find("Board/Versus/Two/2PScore").GetComponent<NumberAtlas>();
                Icon1P = UITran.Find("Board/Versus/Two/1PIcon").GetComponent<UISprite>();
                Icon2P = UITran.Find("Board/Versus/Two/2PIcon").GetComponent<UISprite>();
                IconDraw = UITran.Find("Board/Versus/Two/DrawIcon").gameObject;
                // Label for the second player: Score_2P for a Guest, Score_Com otherwise.
                UITran.Find("Board/Versus/Two/2P").GetComponent<UISprite>().spriteName = (PlayerManager.Players[1].Type == PlayerType.Guest) ? "Score_2P" : "Score_Com";
            }
        } else {
            UITran.Find("Board/Level").gameObject.SetActive(true);
            Score1P = UITran.Find("Board/Level/Two/1PScore").GetComponent<NumberAtlas>();
            Score2P = UITran.Find("Board/Level/Two/2PScore").GetComponent<NumberAtlas>();
            Icon1P = UITran.Find("Board/Level/Two/1PIcon").GetComponent<UISprite>();
            Icon2P = UITran.Find("Board/Level/Two/2PIcon").GetComponent<UISprite>();
            IconDraw = UITran.Find("Board/Level/Two/DrawIcon").gameObject;

            //解锁界面相关
            InitUnlock();
        }


        #region 控制按钮事件


        //退出游戏
        UIController.RegisteredCallBack(UITran.Find("Board/Buttons/Btn_Exit").gameObject, delegate {
            Application.LoadLevelAsync("Menu");
        }, AudioList.UI_Button);

        //重置游戏
        UIController.RegisteredCallBack(UITran.Find("Board/Buttons/Btn_Reset").gameObject,delegate {
            Application.LoadLevelAsync(Application.loadedLevel);
        }, AudioList.UI_Button);

        //转到
        UIController.RegisteredCallBack(UITran.Find("Board/Buttons/Btn_Next").gameObject, delegate {
            LevelManager.NextLevel();
        }, AudioList.UI_Button);

        #endregion

        // ShowReport runs from GSM.GameOver; this subscription keeps the instance in use even
        // though MainUI never stores it.
        GSM.GameOver += new GameOver(ShowReport);
    }

    /// <summary>
    /// 初始化解锁界面
    /// </summary>
    private void InitUnlock() {
        Level nowLevel = LevelManager.NowLevel;
        string sceneID = nowLevel.SceneIDUnlock;
        if (sceneID != null && sceneID != string.Empty) {//解锁场景
            // The scene number is the last character of the ID, parsed as a digit. An ID ending in
            // 3 gives 3, which stays locked while UsersInfo.SceneCount is below 3. The ID is also
            // used as the sprite name and in the unlock text.
            int sceneIndex = int.Parse(sceneID.Substring(sceneID.Length - 1, 1));
            if (Data.UsersInfo.SceneCount < sceneIndex) {//未解锁
                isLock = true;
                UISprite UIScene = UITran.Find("Unlock/Scene").GetComponent<UISprite>();
                UIScene.spriteName = sceneID;
                UIScene.gameObject.SetActive(true);
                //解锁提示信息
                UITran.Find("Unlock/Text").GetComponent<UILabel>().text = string.Format(Internation.GetProperty("UnlockScene"), sceneID);
            }
        }

        if (isLock) {
            UIController.RegisteredCallBack(UITran.Find("Unlock/Btn_Yes").gameObject, delegate {
                UITran.Find("Board").gameObject.SetActive(true);
                UITran.Find("Board").GetComponent<TweenPosition>().enabled = true;
                UITran.Find("Unlock").GetComponent<TweenPosition>().enabled = true;
            }, AudioList.UI_Button);
        }
    }

    private void ShowReport(bool isWin) {
        GSM.Instance.GamePlay = false;
        MainUI.StartCoroutine(ShowReportDelay(isWin));
    }

    private IEnumerator ShowReportDelay(bool isWin) {

        yield return new WaitForSeconds(Delay);
        AndroidAPI.Invoke("ShowInterstitialAdsInGame");

        Player[] players = PlayerManager.Players;
        // score2 is set only with two or more players; otherwise it keeps its previous value,
        // which is 0 on first use.
        score1 = players[0].Sum;
        Score1P.SetNumber(score1);
        if (players.Length > 1) {
            score2 = players[1].Sum;
            Score2P.SetNumber(score2);

            // A draw hides both icons and shows IconDraw; both a player-2 win and a draw play the
            // lose sound.
            if (score1 > score2) {//玩家1胜利
                Icon1P.spriteName = "Win";
                Icon2P.spriteName = "Lost";
                AudioManager.Play(AudioList.Game_Win, 1);
            } else if (score1 < score2) {//玩家2胜利
                Icon1P.spriteName = "Lost";
                Icon2P.spriteName = "Win";
                AudioManager.Play(AudioList.Game_Lost, 1);
            } else {//平局
                Icon1P.gameObject.SetActive(false);
                Icon2P.gameObject.SetActive(false);
                IconDraw.gameObject.SetActive(true);
                AudioManager.Play(AudioList.Game_Lost, 1);
            }
        }

        if (isVersus) {
            // Versus play pays gold from player 1's score by integer division: 157 points with a
            // GoldRatio of 10 gives 15 gold.
            int gold = score1 / GSM.Instance.Setting.GoldRatio;
            Gold.SetNumber(gold);
            Data.UsersInfo.Gold += gold;
        } else {
            UITran.Find("Board/Level/SceneNum").GetComponent<NumberAtlas>().SetNumber(LevelManager.SceneIndex + 1);
            UITran.Find("Board/Level/LevelNum").GetComponent<NumberAtlas>().SetNumber(LevelManager.LevelIndex + 1);
            UITran.Find("Board/Level").gameObject.SetActive(true);
            //判断界面显示
            if (score1 > score2) {
                UITran.Find("Board/Buttons/Btn_Reset").gameObject.SetActive(false);
                UITran.Find("Board/Buttons/Btn_Next").gameObject.SetActive(LevelManager.ExistNextLevel());
                LevelManager.UnlockLevel();
                if (isLock) {
                    UITran.Find("Board").gameObject.SetActive(false);
                    UITran.Find("Unlock").gameObject.SetActive(true);
                }
            }
        }

        // SaveData runs after the gold payout and UnlockLevel, so both are stored.
        UIController.Show(Tween);
        Data.SaveData();
    }
}
