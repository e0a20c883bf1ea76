/*
 * Runs the versus-mode setup menu. The constructor caches UI nodes, wires the ball, opponent,
 * turn, scene-scroll, back and start buttons, and lays out the page dots. Ball choices are indices
 * into BallManager.BallsUnlock that SwitchBall keeps apart, and Opp says whether player 2 is
 * absent, human or computer. The scroll list reports the centred scene through ChoiseCallback,
 * which records SceneIndex. StartGame copies the choices into PlayerManager, then either loads the
 * Versus scene or, against the computer, opens the nested AISetting panel, whose Yes button loads
 * it.
 */
using UnityEngine;

/// <summary>
/// 娱乐模式菜单
/// </summary>
public class VersusMenuUI
{
    //菜单UI
    MenuUI MenuUI;
    //玩家选择
    int BallIndex2 = -1;
    /// <summary>
    /// Player 1's index into BallManager.BallsUnlock, starting at 0. BallIndex2 above starts at -1,
    /// meaning player 2 has no ball until SwitchPlayer moves to Player or Computer.
    /// </summary>
    int BallIndex1;
    Transform UITran;
    //场景列表
    Scene[] Scenes;
    //Num 原子图集控制器
    NumberAtlas GoldNumber;
    AISetting AISet;

    //球Object
    GameObject Ball1;
    /// <summary>
    /// Ball1 and Ball2 are display slots; SwitchBall treats a slot's first child as its current
    /// ball model and swaps it for the new one.
    /// </summary>
    GameObject Ball2;

    /// <summary>
    /// Starts at the enum's zero value. SwitchPlayer cycles it between NoPlayer and Computer, and
    /// StartGame reads it to build the player list and to choose between loading the scene and
    /// opening the AI panel.
    /// </summary>
    Opponent Opp;

    /// <summary>
    /// 场景索引(0-Scenes.length)
    /// </summary>
    public int SceneIndex;

    /// <summary>
    /// Assigned only when there are at least two scenes, like Btn_Next and Btn_Last; with one scene
    /// all three stay null.
    /// </summary>
    ScrollScale SS;
    /// <summary>
    /// One card per scene, SceneCount long; each card owns one turn button and circle per turn
    /// option, and ChoiseTurn updates them all together.
    /// </summary>
    SceneSetting[] SceneSettings;

    /// <summary>
    /// Index into Turns: 0 picks 10 turns, 1 picks 6, 2 picks 3.
    /// </summary>
    int TurnIndex = 0;
    //下一个场景按钮
    GameObject Btn_Next;
    //上一个场景按钮
    GameObject Btn_Last;
    //场景索引图标
    UISprite[] SceneIndexs;

    //回合数数组
    int[] Turns = new int[]{ 10, 6, 3 };

    public VersusMenuUI(Transform uiTran, MenuUI menuUI)
    {
        UITran = uiTran;
        MenuUI = menuUI;
        Scenes = LevelManager.Scenes;
        //获取金币数量的控制器
        GoldNumber = UITran.Find("GoldNum").GetComponent<NumberAtlas>();
        GoldNumber.SetNumber(Data.UsersInfo.Gold);
        //初始化AI设置UI
        AISet = new AISetting(UITran.Find("AISetting"), this);
        //选球界面初始化
        Ball1 = UITran.Find("1P/Ball").gameObject;
        Ball2 = UITran.Find("2P/Ball").gameObject;
        
        Ball1.SetActive(true);
        //1P登场球普通切换
        UIEventListener.Get(UITran.Find("1P/Next").gameObject).onClick = delegate(GameObject sender)
        {
            // Passing BallIndex2 keeps player 1 off player 2's ball; the 2P handlers pass
            // BallIndex1 for the reverse.
            SwitchBall(Ball1, ref BallIndex1, BallIndex2, 1);
        };

        UIEventListener.Get(UITran.Find("1P/Last").gameObject).onClick = delegate(GameObject sender)
        {
            SwitchBall(Ball1, ref BallIndex1, BallIndex2, -1);
        };
        //2P登场球个性化切换
        UIEventListener.Get(UITran.Find("2P/NextBall").gameObject).onClick = delegate(GameObject sender)
        {
            SwitchBall(Ball2, ref BallIndex2, BallIndex1, 1);
        };
        UIEventListener.Get(UITran.Find("2P/LastBall").gameObject).onClick = delegate(GameObject sender)
        {
            SwitchBall(Ball2, ref BallIndex2, BallIndex1, -1);
        };
        //2P的类型选择
        UIEventListener.Get(UITran.Find("2P/NextPlayer").gameObject).onClick = delegate(GameObject sender)
        {
            SwitchPlayer(1);
        };
        UIEventListener.Get(UITran.Find("2P/LastPlayer").gameObject).onClick = delegate(GameObject sender)
        {
            SwitchPlayer(-1);
        };

        //获取场景滚动的父物体
        Transform ScrollTran = UITran.Find("SceneView/SceneList/Center");
        //初始化场景列表与对应的回合设置
        SceneSettings = new SceneSetting[Data.UsersInfo.SceneCount];
        // Reads Scenes[i] for each of the SceneCount cards, so LevelManager.Scenes must hold at
        // least SceneCount entries.
        for (int i = 0, max = SceneSettings.Length; i < max; i++)
        {
            //记录列表场景设置
            SceneSettings[i] = new SceneSetting(ScrollTran, Scenes[i], i);

            // Three turn options, matching the three entries of Turns, so each card's Turn node
            // needs at least three children.
            for (int j = 0; j < 3; j++)
            {
                //定义临时变量
                int temp = j;
                //添加回合选择
                UIEventListener.Get(SceneSettings[i].Turns[j]).onClick = delegate(GameObject sender)
                {
                    // temp is a fresh copy per iteration; a for loop shares one j across
                    // iterations, so capturing j directly would give every handler 3, the value j
                    // has after the loop.
                    ChoiseTurn(temp);
                };
            }
        }

        //当场景个数大于1时，开启左右选择按钮
        if (SceneSettings.Length > 1)
        {
            SS = ScrollTran.GetComponent<ScrollScale>();
            SS.Init();

            //滚动结束后的事件
            SS.OnStartItemChange = ChoiseCallback;
            Btn_Next = UITran.Find("SceneView/Buttons/Btn_Next").gameObject;
            Btn_Last = UITran.Find("SceneView/Buttons/Btn_Last").gameObject;
            UIEventListener.Get(Btn_Next).onClick = delegate(GameObject sender)
            {
                // True steps the list to the next item and false to the previous; the new centre
                // item then reaches ChoiseCallback.
                SS.ChoiseItem(true);
            };
            UIEventListener.Get(Btn_Last).onClick = delegate(GameObject sender)
            {
                SS.ChoiseItem(false);
            };
        }
        else
        {
            //默认禁用左右选择按钮
            UITran.Find("SceneView/Buttons/Btn_Next").gameObject.SetActive(false);
            UITran.Find("SceneView/Buttons/Btn_Last").gameObject.SetActive(false);
        }
        //返回按钮事件
        UIController.RegisteredCallBack(UITran.Find("Btn_Back").gameObject, delegate()
        {
            BackSceneView();
        }, AudioList.UI_Button);
        //开始按钮事件
        UIController.RegisteredCallBack(UITran.Find("Btn_Start").gameObject, delegate()
        {
            //开始游戏
            StartGame();
        }, AudioList.UI_Menu);
        //初始化场景进度索引
        InitSceneIndex();
    }

    /// <summary>
    /// Lays the dots out across a 140-unit strip from x = -70 to 70, then highlights the dot for
    /// the scene stored in LevelManager.
    /// </summary>
    private void InitSceneIndex()
    {
        //获取父节点
        Transform Parent = UITran.Find("SceneView/SceneIndexs");

        SceneIndexs = new UISprite[Data.UsersInfo.SceneCount];

        //1~2个场景时，将其放在中间
        if (SceneIndexs.Length <= 2)
        {
            // One or two dots split the strip into Length + 1 gaps so they sit inside it: two dots
            // give Step = 140 / 3 ≈ 46.7 and x ≈ -23.3 and 23.3, and one dot sits at x = 0. Zero
            // scenes also land here and create no dots.
            float Step = 140.0f / (SceneIndexs.Length + 1);
            for (int i = 0, max = SceneIndexs.Length; i < max; i++)
            {
                // Each dot comes from the pool. Scale is reset after SetParent, which otherwise
                // keeps the world scale rather than taking the parent's.
                GameObject obj = PoolManager.GetObject(PrefabKey.UI.SceneIndex);
                obj.transform.SetParent(Parent);
                obj.transform.localPosition = new Vector3(Step * (i + 1) - 70, 0, 0);
                obj.transform.localScale = Vector3.one;
                obj.name = "index" + i;
                obj.SetActive(true);

                SceneIndexs[i] = obj.GetComponent<UISprite>();
            }
        }
        //其他则全部贴边
        else
        {
            // Three or more dots span the whole strip: four dots give Step = 140 / 3 ≈ 46.7 and x
            // = -70, -23.3, 23.3, 70.
            float Step = 140.0f / (SceneIndexs.Length - 1);
            for (int i = 0, max = SceneIndexs.Length; i < max; i++)
            {
                GameObject obj = PoolManager.GetObject(PrefabKey.UI.SceneIndex);
                obj.transform.SetParent(Parent);
                obj.transform.localPosition = new Vector3(Step * i - 70, 0, 0);
                obj.transform.localScale = Vector3.one;
                obj.name = "index" + i;
                obj.SetActive(true);

                SceneIndexs[i] = obj.GetComponent<UISprite>();
            }
        }
        SelectSceneIndex(LevelManager.SceneIndex);
    }
    /// <summary>
    /// 切换玩家球
    /// </summary>
    /// <param name="BallObj">目标切换物体</param>
    /// <param name="otherIndex">禁用索引</param>
    void SwitchBall(GameObject BallObj, ref int ballIndex, int otherIndex, sbyte offset)
    {
        //记录当前索引
        int NowIndex = ballIndex;
        //获取可用的球对象
        Ball[] balls = BallManager.BallsUnlock;

        // Always steps at least once. It wraps at both ends and skips the index held by the other
        // player, so both players never share a ball unless only one is unlocked. An otherIndex of
        // -1 skips nothing.
        do
        {
            //切换球
            ballIndex += offset;

            //如果超出 进行索引归零
            if (ballIndex >= balls.Length)
            {
                ballIndex = 0;
            }
            //如果为负值 进行末尾定索引
            else if (ballIndex < 0)
            {
                ballIndex = balls.Length - 1;
            }
        }
        while (ballIndex == otherIndex && balls.Length > 1);

        //检测是否重选相同球
        if(ballIndex == NowIndex)
        {
            // The loop can come back to where it started, which leaves nothing to do and plays no
            // sound: with two balls, player 1 on 0 and player 2 on 1, stepping forward reaches 1,
            // skips it, wraps and ends on 0.
            return;
        }
        //生成新的球
        GameObject newBall = PoolManager.GetObject(balls[ballIndex].ID);

        //获取原来的球
        GameObject poolBall = BallObj.transform.GetChild(0).gameObject;

        //隐藏原来的球
        poolBall.transform.parent = null;
        poolBall.SetActive(false);

        //进行父子关系调整
        newBall.transform.SetParent(BallObj.transform);
        //临时调整球的位置
        newBall.transform.localPosition = Vector3.zero;
        // Local position, rotation and scale are reset after reparenting so the new ball sits at
        // the slot's origin, unrotated and at unit scale.
        newBall.transform.localRotation = Quaternion.identity;
        newBall.transform.localScale = Vector3.one;
        newBall.layer = LayerMask.NameToLayer("NGUI");

        newBall.SetActive(true);
        AudioManager.Play(AudioList.UI_Button);
    }

    /// <summary>
    /// 切换玩家类型
    /// </summary>
    void SwitchPlayer(sbyte value)
    {
        // This is enum arithmetic. Going past Computer wraps to NoPlayer, and going below NoPlayer
        // wraps to Computer.
        Opp += value;
        if (Opp > Opponent.Computer)
        {
            Opp = Opponent.NoPlayer;
        }
        else if (Opp < Opponent.NoPlayer)
        {
            Opp = Opponent.Computer;
        }
        
        Transform P2 = UITran.Find("2P");
        switch (Opp)
        {
            // NoPlayer hides the ball arrows, shows the no-ball placeholder and sets BallIndex2 to
            // -1, so player 1 can then step onto any ball.
            case Opponent.NoPlayer:
                P2.Find("2P").gameObject.SetActive(false);
                P2.Find("Com").gameObject.SetActive(false);
                P2.Find("NoPlayer").gameObject.SetActive(true);

                P2.Find("NoBall").gameObject.SetActive(true);
                P2.Find("NextBall").gameObject.SetActive(false);
                P2.Find("LastBall").gameObject.SetActive(false);
                BallIndex2 = -1;
                Ball2.SetActive(false);
                break;
            case Opponent.Player:
                P2.Find("2P").gameObject.SetActive(true);
                P2.Find("Com").gameObject.SetActive(false);
                P2.Find("NoPlayer").gameObject.SetActive(false);
                P2.Find("NoBall").gameObject.SetActive(false);
                P2.Find("NextBall").gameObject.SetActive(true);
                P2.Find("LastBall").gameObject.SetActive(true);
                // On first entry player 2 gets a ball by stepping forward from -1, which lands on
                // index 0, or on 1 if player 1 holds 0. The Computer case differs only in showing
                // the Com label instead of 2P.
                if (BallIndex2 == -1) 
                {
                    SwitchBall(Ball2, ref BallIndex2, BallIndex1, 1);
                }
                Ball2.SetActive(true);
                break;
            case Opponent.Computer:
                P2.Find("2P").gameObject.SetActive(false);
                P2.Find("Com").gameObject.SetActive(true);
                P2.Find("NoPlayer").gameObject.SetActive(false);
                P2.Find("NoBall").gameObject.SetActive(false);
                P2.Find("NextBall").gameObject.SetActive(true);
                P2.Find("LastBall").gameObject.SetActive(true);
                if (BallIndex2 == -1) 
                {
                    SwitchBall(Ball2, ref BallIndex2, BallIndex1, 1);
                }
                Ball2.SetActive(true);
                break;
        }
        AudioManager.Play(AudioList.UI_Button);
    }

    /// <summary>
    /// 选择回合
    /// </summary>
    /// <param name="index"></param>
    void ChoiseTurn(int index)
    {
        // Re-picking the current turn only plays the click. A new pick moves the circle on every
        // scene card, so all cards agree.
        if (index != TurnIndex)
        {
            TurnIndex = index;
            for (int i = 0, max = SceneSettings.Length; i < max; i++)
            {
                SceneSettings[i].ChoiseTurns(TurnIndex);
            }
        }
        AudioManager.Play(AudioList.UI_Button);
    }

    /// <summary>
    /// 选择场景索引
    /// </summary>
    /// <param name="page"></param>
    void SelectSceneIndex(int page)
    {
        // The matching dot gets SceneIndex_2 and every other dot SceneIndex_1; a page outside the
        // range leaves all dots on SceneIndex_1.
        for (int i = 0, max = SceneIndexs.Length; i < max; i++)
        {
            if (i == page)
            {
                SceneIndexs[i].spriteName = "SceneIndex_2";
            }
            else
            {
                SceneIndexs[i].spriteName = "SceneIndex_1";
            }
        }
    }

    #region 场景列表的响应事件

    /// <summary>
    /// Called by the scroll list with the newly centred item. The stored SceneIndex is what both
    /// StartGame paths copy into LevelManager.SceneIndex.
    /// </summary>
    void ChoiseCallback(GameObject sender, int index)
    {
        // Hides Last on the first scene and Next on the last: with two scenes, index 0 shows only
        // Next and index 1 only Last.
        if (index <= 0)
        {
            Btn_Last.SetActive(false);
            Btn_Next.SetActive(true);
        }
        else if (index >= Data.UsersInfo.SceneCount - 1)
        {
            Btn_Last.SetActive(true);
            Btn_Next.SetActive(false);
        }
        else
        {
            Btn_Last.SetActive(true);
            Btn_Next.SetActive(true);
        }

        //记录场景索引
        SceneIndex = index;
        SelectSceneIndex(index);
        AudioManager.Play(AudioList.UI_Swtich);
    }

    #endregion

    #region 菜单的按钮响应事件

    void BackSceneView()
    {
        MenuUI.SetVisible(true);
    }

    void StartGame()
    {
        // Player 1 is always human. A second entry is added only when there is an opponent: human
        // for Player, computer for Computer.
        if (Opp == Opponent.NoPlayer)
        {
            PlayerManager.GamePlays = new PlayerType[] { PlayerType.Human };
        }
        else
        {
            PlayerManager.GamePlays = new PlayerType[]
            {
                PlayerType.Human,
                Opp == Opponent.Player ? PlayerType.Human : PlayerType.Computer,
            };
        }
        Ball[] balls = BallManager.BallsUnlock;
        PlayerManager.BallID1 = balls[BallIndex1].ID;
        // BallID2 is written only when player 2 has a ball; otherwise PlayerManager keeps its
        // earlier value.
        if (BallIndex2 >= 0)
        {
            PlayerManager.BallID2 = balls[BallIndex2].ID;
        }

        //设置游戏回合数
        PlayerManager.GameTurnNumber = Turns[TurnIndex];

        //当对战对象为电脑时
        if (Opp == Opponent.Computer)
        {
            // Against the computer, the scene is loaded later by the AI panel's Yes button;
            // otherwise the chosen scene loads now at level 0.
            AISet.SetVisible(true);
        }
        //否则直接开始游戏场景
        else
        {
            LevelManager.SceneIndex = SceneIndex;
            LevelManager.LevelIndex = 0;
            Application.LoadLevelAsync("Versus");
        }
    }
    #endregion

    /// <summary>
    /// 场景设置
    /// </summary>
    class SceneSetting
    {
        /// <summary>
        /// Turns[i] is the i-th child of the card's Turn node, and Circles[i] is that child's first
        /// child, the selection marker.
        /// </summary>
        public GameObject[] Turns;
        public GameObject[] Circles;

        /// <summary>
        /// Cards sit 600 units apart along x, so card 2 is at x = 1200.
        /// </summary>
        const int Step = 600;

        public SceneSetting(Transform ScrollTran, Scene scene, int index)
        {
            //生成一份场景设置
            Transform obj = PoolManager.GetObject(PrefabKey.UI.SceneSetting).transform;
            obj.SetParent(ScrollTran);
            obj.localScale = Vector3.one;
            obj.localPosition = new Vector3(index * Step, 0, 0);
            obj.name = "scene_" + index;
            obj.gameObject.SetActive(true);
            //设置场景
            obj.Find("Scene").GetComponent<UISprite>().spriteName = scene.Name;
            obj.Find("Level/Num").GetComponent<NumberAtlas>().SetNumber(scene.Index);
            //记录回合数
            Transform turns = obj.Find("Turn");
            Turns = new GameObject[turns.childCount];
            Circles = new GameObject[turns.childCount];
            for (int i = 0, max = Circles.Length; i < max; i++)
            {
                Turns[i] = turns.GetChild(i).gameObject;
                Circles[i] = turns.GetChild(i).GetChild(0).gameObject;
            }
        }

        /// <summary>
        /// 显示圆圈
        /// </summary>
        public void ChoiseTurns(int index)
        {
            // Only the circle at index is shown; an index outside the range hides them all.
            for (int i = 0, max = Circles.Length; i < max; i++)
            {
                if (index == i)
                {
                    Circles[i].SetActive(true);
                }
                else
                {
                    Circles[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// AI设置界面
    /// </summary>
    class AISetting
    {
        VersusMenuUI VersusUI;
        Transform UITran;
        //背景板动画
        UIPlayTween Tween;
        //选择提升器
        UIPlayTween BorderTween;
        //滚动弹簧
        SpringPanel Spring;
        //是否已经点击
        bool isPress = false;

        /// <summary>
        /// Builds the AI difficulty panel: four level buttons, Yes to load the match, No to close
        /// the panel, and a spring that slides the selector.
        /// </summary>
        public AISetting(Transform ui, VersusMenuUI versusUI)
        {
            UITran = ui;
            VersusUI = versusUI;
            Tween = UITran.Find("Bg2").GetComponent<UIPlayTween>();
            Spring = UITran.Find("Border").GetComponent<SpringPanel>();
            BorderTween = UITran.Find("Border/Icon").GetComponent<UIPlayTween>();
            //同步到上次记录
            Located();
            //AI选项
            UIEventListener.Get(UITran.Find("Easy").gameObject).onClick = delegate(GameObject btn)
            {
                ChoiseAILevel(btn, AILevel.Easy);
            };
            UIEventListener.Get(UITran.Find("Normal").gameObject).onClick = delegate(GameObject btn)
            {
                ChoiseAILevel(btn, AILevel.Normal);
                
            };
            UIEventListener.Get(UITran.Find("Hard").gameObject).onClick = delegate(GameObject btn)
            {
                ChoiseAILevel(btn, AILevel.Hard);
            };
            UIEventListener.Get(UITran.Find("Crazy").gameObject).onClick = delegate(GameObject btn)
            {
                ChoiseAILevel(btn, AILevel.Crazy);
            };
            //Yes-No
            UIEventListener.Get(UITran.Find("Yes").gameObject).onClick = delegate(GameObject btn)
            {
                // Set before the button animation plays. From then on ChoiseAILevel ignores level
                // clicks, so the level cannot change after Yes.
                isPress = true;
                AudioManager.Play(AudioList.UI_Button);
                UIController.AnimationCallBack(btn, delegate(){
                    StartGame();
                });
            };
            //关闭确定
            UIController.RegisteredCallBack(UITran.Find("No").gameObject, delegate()
            {
                SetVisible(false);
            }, AudioList.UI_Button);
        }

        /// <summary>
        /// 同步到上次记录
        /// </summary>
        void Located()
        {
            // Matches the child whose name equals the saved level's enum name, so a saved Hard
            // selects the child named Hard and the spring starts there; with no match nothing is
            // selected.
            string level = Data.UsersInfo.AILevel.ToString();
            for (int i = 0, max = UITran.childCount; i < max; i++)
            {
                Transform obj = UITran.GetChild(i);
                if (obj.name == level)
                {
                    ChoiseAILevel(obj.gameObject,Data.UsersInfo.AILevel);
                    break;
                }
            }
        }

        /// <summary>
        /// 选择AI等级
        /// </summary>
        /// <param name="target">选项对象</param>
        void ChoiseAILevel(GameObject target, AILevel lv)
        {
            if (isPress)
            {
                return;
            }
            // Saves the level to UsersInfo at once, then springs the panel toward the chosen
            // option's local position; the border icon is shown only for Normal.
            Data.UsersInfo.AILevel = lv;
            Spring.target = target.transform.localPosition;
            Spring.enabled = true;
            if (lv == AILevel.Normal)
            {
                UIController.Show(BorderTween);
            }
            else
            {
                UIController.Hide(BorderTween);
            }
        }

        #region 显示与隐藏
        /// <summary>
        /// 显示或隐藏AI设置面板
        /// </summary>
        public void SetVisible(bool visible)
        {
            if (visible)
            {
                UIController.Show(Tween);
                UITran.gameObject.SetActive(true);
            }
            else
            {
                UIController.Hide(Tween);
                UITran.gameObject.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// 开始游戏
        /// </summary>
        void StartGame()
        {
            // Loads the outer menu's chosen scene at level 0. The player list, balls and turn
            // count were already stored by the outer StartGame.
            LevelManager.SceneIndex = VersusUI.SceneIndex;
            LevelManager.LevelIndex = 0;
            Application.LoadLevelAsync("Versus");
        }
    }
}
