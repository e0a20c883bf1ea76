/*
 * Drives the in-game bowling scoreboard. It builds one numbered header per turn and one ScoreBar
 * of ScoreCells per player, then reacts to two GSM events. NextTurn moves focus to the active
 * player and turn, slides the board with a SpringPanel and, with two players, shows whose go it is
 * above the ball. ScorePrompt flashes a result sprite for two seconds. MainUI owns the instance,
 * calls ShowUI every frame and runs its coroutines, since GameUI is not a MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameUI {

    private Transform UITran;
    private MainUI MainUI;
    private PlayerManager playerManager;

    private UISprite[] NumberBars;
    private ScoreBar[] ScoreBars;

    private SpringPanel SpringBar;
    private UISprite OnymText;
    private UIPlayTween OnymTween;
    private const float OnymTime = 2f;
    private HUD HUD;

    /// <summary>
    /// Layout constants shared by the turn headers and the score cells: each turn is Step units
    /// wide, the last one is StepLast wider, and StartY is the board's resting y.
    /// </summary>
    private const int Step = 90;
    private const int StepLast = 20;
    /// <summary>
    /// Clamp range for the board's x in LocateScoreBoard; MinX2 is the stop used only for six-turn
    /// games on their last turn.
    /// </summary>
    private int MinX = -241;
    private int MaxX =  161;
    private int MinX2 = 118;
    private const int StartPos = 161;
    private const int StartY = 51;

    //  初始化
    public GameUI(Transform mTran, MainUI mainui) {
        UITran = mTran;
        MainUI = mainui;
        playerManager = PlayerManager.Instance;

        #region 初始化记分栏

        //初始化数字条
        NumberBars = new UISprite[playerManager.TurnNumber];

        //初始化玩家信息条
        Transform NumBoard = UITran.Find("ScoreBoard/Board/Numbers");
        // Header x is i * Step, plus StepLast for the last one, minus 380. With 10 turns that
        // gives -380 for the first and 9*90+20-380 = 450 for the last, whose object comes from its
        // own pool id.
        for (int i = 0, max = NumberBars.Length - 1; i <= max; i++){
            byte id = (i == max) ? (byte)(POOLID.SceneLast) : (byte)(POOLID.Scene);
            Transform Number = PoolManager.GetObject(id).transform;
            Number.SetParent(NumBoard);
            Number.localPosition = new Vector3(i * Step + ((i == max) ? StepLast : 0) - 380, StartY - 78 , 0);
            Number.localScale = Vector3.one;
            Number.gameObject.SetActive(true);
            Number.Find("SceneNum").GetComponent<NumberAtlas>().SetNumber(i + 1);
            NumberBars[i] = Number.GetComponent<UISprite>();
        }

        // ScoreBars[i] pairs Players[i] with the scene nodes PlayerName{i+1} and
        // Board/Player{i+1}, so the scene needs one of each per player.
        ScoreBars = new ScoreBar[playerManager.Players.Length];

        //显示玩家名称
        for(int i = 0,max = ScoreBars.Length;i < max; i++) {
            GameObject playerName = UITran.Find("ScoreBoard/PlayerName" + (i + 1)).gameObject;
            playerName.SetActive(true);
            ScoreBars[i] = new ScoreBar(playerManager.Players[i], UITran.Find("ScoreBoard/Board/Player" + (i + 1)), playerName);
        }

        //玩家数超过1开启 2P对战模式 否则 开启等级模式
        if(playerManager.Players.Length > 1) {
            // Players[1] decides the label on the second name plate: a Guest shows 2P, any other
            // type shows Com.
            PlayerType playerType = playerManager.Players[1].Type;
            if(playerType == PlayerType.Guest) {//2P模式
                UITran.Find("ScoreBoard/PlayerName2/2P").gameObject.SetActive(true);
            }else{//COM模式
                UITran.Find("ScoreBoard/PlayerName2/Com").gameObject.SetActive(true);
            }
        }

        // The SpringPanel starts disabled; LocateScoreBoard sets its target and turns it on each
        // time the board must move.
        SpringBar = UITran.Find("ScoreBoard/Board").gameObject.AddComponent<SpringPanel>();
        SpringBar.enabled = false;

        HUD = UITran.Find("HUD").GetComponent<HUD>();

        // NextTurn(0, 0) runs straight after subscribing so turn 0 and player 0 start focused. It
        // uses ScoreBars, NumberBars, SpringBar and HUD, so it must stay below their setup.
        GSM.NextTurn += new NextTurn(NextTurn);
        NextTurn(0, 0);

        #endregion
        #region 统计提示

        OnymTween = UITran.Find("Onym").GetComponent<UIPlayTween>();
        OnymText = UITran.Find("Onym/Text").GetComponent<UISprite>();
        GSM.ScorePrompt += new ScorePrompt(ScorePrompt);
        #endregion

        // LevelIndex 0 is treated as versus play by ReportVersusUI, so the scene and level numbers
        // are shown only in level play, both one-based.
        if (LevelManager.LevelIndex != 0) {
            mTran.Find("LevelNum").gameObject.SetActive(true);
            mTran.Find("LevelNum/Scene").GetComponent<NumberAtlas>().SetNumber(LevelManager.SceneIndex + 1);
            mTran.Find("LevelNum/Level").GetComponent<NumberAtlas>().SetNumber(LevelManager.LevelIndex + 1);
        }
    }

    /// <summary>
    /// 刷新记分数据
    /// </summary>
    public void ShowUI() {
        // Called every frame from MainUI.Update; each ScoreCell returns early once its total is
        // shown.
        for (int i = 0, max = ScoreBars.Length; i < max; i++) {
            ScoreBars[i].ShowUI();
        }
    }
    /// <summary>
    /// 将记分栏 通过SpringPanel定位到指定位置
    /// </summary>
    private void LocateScoreBoard(int pos, int strength = 8) {
        // Only x moves and y stays StartY. The x is clamped to [MinX, MaxX], so a request of 611
        // lands at 161 and -300 at -241.
        SpringBar.target = new Vector3(Mathf.Clamp(pos, MinX, MaxX), StartY, 0);
        SpringBar.strength = strength;
        SpringBar.enabled = true;
    }

    /// <summary>
    /// 统计得分标识
    /// </summary>
    /// <param name="player">进行判定的玩家</param>
    /// <param name="turnNumber">进行判定的回合</param>
    private void ScorePrompt(Player player, int turnNumber, int hitArray) {
        // The prompt comes from the Turn at turnNumber and the turns before it. Inside the strike
        // branch a later match overwrites an earlier one, so Turkey replaces Double, which
        // replaces Strike.
        Turn[] turns = player.Turns;
        Turn turn = turns[turnNumber];
        string Prompt = string.Empty;

        if (turn.Sign == Sign.STRIKE) {
            Prompt = "Strike";
            if (turnNumber >= 1){
                if (turns[turnNumber - 1].Sign == Sign.STRIKE){
                    Prompt = "Double";
                    if (turnNumber >= 2){
                        if (turns[turnNumber - 2].Sign == Sign.STRIKE){
                            Prompt = "Turkey";
                        }
                    }
                }
            }
            // In the last turn a strike can come on ball 2 or 3. On ball 2 it is Double if the
            // first ball was 10, and Turkey if the previous turn was also a strike. On ball 3 it
            // is Double if the second ball was 10, and Turkey if the first was too. If these
            // checks fail, the result from the previous turns stays.
            if(turn.isLastTurn && turn.Index > 1) {
                if(turn.Index == 2) {
                    if (turn.First == 10) {
                        Prompt = "Double";
                        if (turns[turnNumber - 1].Sign == Sign.STRIKE) {
                            Prompt = "Turkey";
                        }
                    }
                }else if(turn.Index == 3) {
                    if (turn.Second == 10) {
                        Prompt = "Double";
                        if (turn.First == 10) {
                            Prompt = "Turkey";
                        }                        
                    }
                }
            }
            AudioManager.Play(AudioList.Game_Strike, 1);
        } else if (turn.Sign == Sign.SPARE) {
            Prompt = "Spare";
        } else if (turn.Index == 1 && turn.First == 0) {
            Prompt = "Guttet";
            AudioManager.Play(AudioList.Game_Miss, 1);
        } else if ((turn.Index == 2 && turn.Second == 0) || (turn.Index == 3 && turn.Third == 0)) {
            Prompt = "Miss";
            AudioManager.Play(AudioList.Game_Miss, 1);
        }

        // The sprite name is Onym_ plus the prompt, for example Onym_Turkey. Each prompt shown
        // starts its own hide coroutine, which runs OnymTime seconds.
        if (Prompt != string.Empty) {
            OnymText.spriteName = "Onym_" + Prompt;
            OnymTween.tweenGroup = 0;
            UIController.Show(OnymTween);
            MainUI.StartCoroutine(HidePromptUI());
        }
    }

    /// <summary>
    /// 延时隐藏提示元素
    /// </summary>
    private IEnumerator HidePromptUI() {
        yield return new WaitForSeconds(OnymTime);
        UIController.Hide(OnymTween);
    }

    /// <summary>
    /// 开始新的回合
    /// </summary>
    /// <param name="turn">启动的回合ID</param>
    /// <param name="player">需要打开的玩家ID</param>
    private void NextTurn(int turn, int player) {
        #region 显示玩家信息

        // The bar whose index equals player gets focus and all others lose it; a player index out
        // of range leaves every bar unfocused.
        for (int i = 0, max = ScoreBars.Length; i < max; i++) {
            if(player == i) {
                ScoreBars[i].SetFocus(true);
            }else {
                ScoreBars[i].SetFocus(false);
            }
        }

        #endregion
        #region 显示回合信息

        for (int i = 0, max = NumberBars.Length; i < max; i++) {
            if (turn == i) {
                NumberBars[i].color = Color.white;
            } else {
                NumberBars[i].color = Color.gray;
            }
        }
        #endregion
        #region 弹出框
        // The board only scrolls when there are six or more turns. Each turn past 5 shifts it one
        // Step left: turn 6 gives (6-5)*-90+161 = 71, turn 8 gives -109, and turns 0 to 5 all
        // clamp to 161.
        if(playerManager.TurnNumber >= 6) {
            int pos = (turn - 5) * -Step + StartPos;
            // With 10 turns the last turn would give -199, but the wider last cell needs the far
            // stop MinX (-241). With 6 turns the last turn would give 161 and is pulled to MinX2
            // (118).
            if (playerManager.TurnNumber == 10 && turn == 9){
                pos = MinX;
            }
            if (playerManager.TurnNumber == 6 && turn == 5){
                pos = MinX2;
            }
            LocateScoreBoard(pos);
        }
        #endregion

        if(playerManager.Players.Length > 1) {
            // In multiplayer a Dialog HUD is attached to the ball with offset (0, 150). All its
            // children are hidden first, then exactly one label is shown.
            Transform Dialog = HUD.Display(BallControl.Instance.mTran, HUDType.Scale, "Dialog", null, new Vector2(0f, 150f), true).GetChild(0);
            for (int i = 0, max = Dialog.childCount; i < max; i++) {
                Dialog.GetChild(i).gameObject.SetActive(false);
            }
            if (playerManager.Player.Type == PlayerType.Guest) {
                // A Guest current player shows 1P at PlayerIndex 0 and 2P otherwise; any non-Guest
                // shows COM.
                Dialog.Find(playerManager.PlayerIndex == 0 ? "1P" : "2P").gameObject.SetActive(true);
            } else {
                Dialog.Find("COM").gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// One player's row: it owns a ScoreCell per Turn of that player plus the player's name plate,
    /// and forwards redraw and focus calls to them.
    /// </summary>
    public class ScoreBar {

        public Player Player;
        public Turn[] Turns;
        private ScoreCell[] ScoreCells;
        private UISprite NameBg;

        public ScoreBar(Player player, Transform Bar, GameObject playerName) {
            Player = player;
            NameBg = playerName.GetComponent<UISprite>();
            Turns = Player.Turns;
            ScoreCells = new ScoreCell[Turns.Length];

            //初始化每个元素
            for (int i = 0, max = Turns.Length - 1; i <= max; i++) {
                // Cells use the same x formula as the turn headers, so cell i sits under header i;
                // the last cell comes from the ScoreLast pool.
                byte id = (i == max) ? (byte)POOLID.ScoreLast : (byte)POOLID.Score;
                Transform Cell = PoolManager.GetObject(id).transform;
                Cell.SetParent(Bar);
                Cell.localPosition = new Vector3(i * Step + ((i == max) ? StepLast : 0) - 380, StartY - 78, 0);
                Cell.localScale = Vector3.one;
                Cell.gameObject.SetActive(true);
                ScoreCells[i] = new ScoreCell(Cell);
            }
        }

        /// <summary>
        /// 刷新UI显示
        /// </summary>
        public void ShowUI() {
            for (int i = 0, max = Turns.Length; i < max; i++) {
                ScoreCells[i].ShowUI(Turns[i]);
            }
        }

        /// <summary>
        /// 设置为当前焦点
        /// </summary>
        /// <param name="set">If set to <c>true</c> set.</param>
        public void SetFocus(bool set) {
            NameBg.spriteName = (set) ? "PlayerBg_" : "PlayerBg";
            for (int i = 0, max = ScoreCells.Length; i < max; i++) {
                ScoreCells[i].SetFocus(set);
            }
        }
    }
    /// <summary>
    /// One frame cell: it draws each ball's pins or sign as it arrives and the frame total once
    /// known, then stops updating.
    /// </summary>
    public class ScoreCell {
        /// <summary>
        /// Latched true once the total is drawn; ShowUI then returns at once, so later changes to
        /// that Turn are not shown.
        /// </summary>
        private bool isFin;
        private UISprite Cell;
        private NumberAtlas First;
        private NumberAtlas Second;
        private NumberAtlas Third;
        private NumberAtlas Total;
        private UISprite SignFirst;
        private UISprite SignSecond;
        private UISprite SignThrid;
        private string BgName;

        public ScoreCell(Transform uiTran) {
            Cell = uiTran.GetComponent<UISprite>();
            First = uiTran.Find("First").GetComponent<NumberAtlas>();
            Second = uiTran.Find("Second").GetComponent<NumberAtlas>();
            // Third-ball slots are optional; when the cell has no Third or SignThird child these
            // fields stay null.
            Third = (uiTran.Find("Third") == null) ? null : uiTran.Find("Third").GetComponent<NumberAtlas>();
            Total = uiTran.Find("Total").GetComponent<NumberAtlas>();

            SignFirst = uiTran.Find("SignFirst").GetComponent<UISprite>();
            SignSecond = uiTran.Find("SignSecond").GetComponent<UISprite>();
            SignThrid = (uiTran.Find("SignThird") == null) ? null : uiTran.Find("SignThird").GetComponent<UISprite>();
            // The sprite name at creation is kept as the unfocused background. SetFocus derives
            // the focused name from it, so toggling goes Bg to Bg_ and back without stacking
            // underscores.
            BgName = Cell.spriteName;
        }

        /// <summary>
        /// 刷新UI显示
        /// </summary>
        public void ShowUI(Turn turn) {
            if (isFin) {
                return;
            }
            // Only the slot for the current ball (turn.Index 1, 2 or 3) is written: a Normal sign
            // shows the pin count and any other sign shows its sprite. An Index outside 1..3
            // writes no slot.
            Sign sign = turn.Sign;
            if (turn.Index == 1) {
                if (sign == Sign.Normal) {
                    SetNumber(First, turn.First);
                } else {
                    SetSprite(sign, SignFirst);
                }
            } else if (turn.Index == 2) {
                if (sign == Sign.Normal) {
                    SetNumber(Second, turn.Second);
                } else {
                    SetSprite(sign, SignSecond);
                }
            } else if (turn.Index == 3) {
                if (sign == Sign.Normal) {
                    SetNumber(Third, turn.Third);
                } else {
                    SetSprite(sign, SignThrid);
                }
            }
            // The total is drawn once Turn has worked it out; -1 means not yet, and 0 is a real
            // total (an all-gutter frame).
            if (turn.isFinish && turn.Total >= 0) {
                SetNumber(Total, turn.Total);
                isFin = true;
            }
        }

        /// <summary>
        /// Signs outside these four cases keep the sprite's current name, but the sprite is still
        /// made visible.
        /// </summary>
        private void SetSprite(Sign sign, UISprite sprite) {
            switch (sign) {
                case Sign.STRIKE:
                    sprite.spriteName = "sign_strike";
                    break;
                case Sign.Guttet:
                    sprite.spriteName = "sign_guttet";
                    break;
                case Sign.SPARE:
                    sprite.spriteName = "sign_spare";
                    break;
                case Sign.MISS:
                    sprite.spriteName = "sign_miss";
                    break;
            }
            sprite.gameObject.SetActive(true);
        }

        private void SetNumber(NumberAtlas num, int number) {
            num.SetNumber(number);
            num.gameObject.SetActive(true);
        }

        /// <summary>
        /// 设置为当前焦点
        /// </summary>
        public void SetFocus(bool set) {
            Cell.spriteName = (set) ? BgName + "_" : BgName;
        }

    }
}
