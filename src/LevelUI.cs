/*
 * Builds and drives the scene-and-level selection screen from a UI transform: a scene carousel
 * with page dots and previous/next buttons, then one horizontal level list per scene. The
 * constructor reads LevelManager.Scenes, caches the UI nodes, builds the scene view and then one
 * LevelBar per scene. The handlers write the navigation state to LevelManager.SceneIndex and
 * LevelManager.LevelIndex, and StartGame hands off through LevelManager.TargetLevel. Lock state is
 * derived from Data.UsersInfo.Scene and Data.UsersInfo.Level. Whether the Buttons object is active
 * tells the handlers if the scene view or a level list is on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelUI
{
    private Transform UITran;
    private MenuUI MenuUI;
    private Scene[] Scenes;
    private NumberAtlas GoldNumber, SceneNumber;
    private SceneItem SceneNow, SceneLast;
    private UISprite[] SceneIndexs;
    private GameObject Buttons;
    private UIPlayTween TweenSceneLight, TweenBtnStart;
    private LevelBar[] LevelBars;
    private UIPlayTween TweenLevelList, TweenLevelLight;

    /// <summary>
    /// InitSceneViewUI must run before InitLevelListUI, because it assigns TweenBtnStart and every
    /// LevelBar receives that tween in its constructor.
    /// </summary>
    public LevelUI(Transform uiTran, MenuUI menuUI)
    {
        UITran = uiTran; MenuUI = menuUI;
        Scenes = LevelManager.Scenes;
        GoldNumber = UITran.Find("GoldNum").GetComponent<NumberAtlas>();
        GoldNumber.SetNumber(Data.UsersInfo.Gold);
        TweenLevelList = UITran.Find("LevelView/LevelList").GetComponent<UIPlayTween>();
        TweenLevelLight = UITran.Find("LevelView/Light").GetComponent<UIPlayTween>();
        InitSceneViewUI();
        InitLevelListUI();
    }

    private void InitSceneViewUI()
    {
        SceneNumber = UITran.Find("SceneNum").GetComponent<NumberAtlas>();
        SceneNow = new SceneItem(UITran.Find("SceneView/SceneList/SceneNow"));
        SceneLast = new SceneItem(UITran.Find("SceneView/SceneList/SceneLast"));
        Buttons = UITran.Find("SceneView/SceneList/Buttons").gameObject;
        TweenSceneLight = UITran.Find("SceneView/Light").GetComponent<UIPlayTween>();
        TweenBtnStart = UITran.Find("Btn_Start").GetComponent<UIPlayTween>();
        // The dots must exist before ChangeScene runs, because ChangeScene recolours them through
        // SelectSceneIndex.
        InitSceneIndex();
        // Opens on the scene LevelManager already holds; SceneLast is shown before the index is
        // written, so at first both items display that same scene.
        ChangeScene(LevelManager.SceneIndex);
        //Button
        UIEventListener.Get(UITran.Find("SceneView/SceneList/Buttons/Btn_Next").gameObject).onClick = delegate
        {
            // ChangeScene wraps out-of-range values, so next on the last scene goes to the first
            // and previous on the first goes to the last.
            ChangeScene(LevelManager.SceneIndex + 1);
        };
        UIEventListener.Get(UITran.Find("SceneView/SceneList/Buttons/Btn_Last").gameObject).onClick = delegate
        {
            ChangeScene(LevelManager.SceneIndex - 1);
        };
        // Tapping the centred scene opens its level list, but only if that scene is unlocked.
        UIEventListener.Get(UITran.Find("SceneView/SceneList/SceneNow").gameObject).onClick = delegate
        {
            SelectScene();
        };
        UIController.RegisteredCallBack(UITran.Find("Btn_Back").gameObject, delegate
        {
            BackSceneView();
        }, AudioList.UI_Button);
        UIController.RegisteredCallBack(UITran.Find("Btn_Start").gameObject, delegate
        {
            StartGame();
        }, AudioList.UI_Menu);
    }

    /// <summary>
    /// Creates one pooled dot per scene under SceneView/SceneIndexs and keeps their sprites in
    /// SceneIndexs, in scene order.
    /// </summary>
    private void InitSceneIndex()
    {
        Transform sceneIndexs = UITran.Find("SceneView/SceneIndexs");
        SceneIndexs = new UISprite[Scenes.Length];
        // The dots spread over 140 units centred on zero: with 3 scenes the step is 70, giving -70,
        // 0 and 70; with 9 it is 17.5. A single scene's dot sits at 0.
        float interval = 140f / (SceneIndexs.Length - 1);
        for (int i = 0, length = SceneIndexs.Length; i < length; i++)
        {
            GameObject index = PoolManager.GetObject(PrefabKey.UI.SceneIndex);
            index.transform.SetParent(sceneIndexs);
            index.transform.localPosition = new Vector3(SceneIndexs.Length > 1 ? interval * i - 70 : 0, 0, 0);
            index.transform.localScale = Vector3.one;
            index.name = "index" + i;
            index.SetActive(true);
            SceneIndexs[i] = index.GetComponent<UISprite>();
        }
    }
    
    /// <summary>
    /// Leve View Controller
    /// </summary>
    #region LevelUI_Controller
    private void InitLevelListUI()
    {
        // LevelBars[i] is built from Scenes[i], so SelectScene can match a bar to
        // LevelManager.SceneIndex by its position.
        LevelBars = new LevelBar[Scenes.Length];
        Transform levelList = UITran.Find("LevelView/LevelList");
        for (int i = 0, l = LevelBars.Length; i < l; i++)
        {
            LevelBars[i] = new LevelBar(levelList,Scenes[i],TweenBtnStart,MenuUI);
        }
    }
    #endregion

    /// <summary>
    /// 场景选择
    /// </summary>
    #region SceneChooseView_Control
    private void ChangeScene(int index)
    {
        // Any index at or above the scene count becomes 0 and any negative index becomes the last
        // scene: with 5 scenes, 5 becomes 0 and -1 becomes 4.
        if (index >= Scenes.Length) { index = 0; }
        if (index < 0) { index = Scenes.Length - 1; }
        SelectSceneIndex(index);
        // The on-screen scene number is one-based.
        SceneNumber.SetNumber(index + 1);
        SceneNow.Show(index);
        // SceneLast must be shown before the next line overwrites LevelManager.SceneIndex, because
        // it displays the scene being left.
        SceneLast.Show(LevelManager.SceneIndex);
        LevelManager.SceneIndex = index;
        AudioManager.Play(AudioList.UI_Swtich, 1);
    }

    private void SelectScene()
    {
        // A scene whose index is above Data.UsersInfo.Scene is locked (the same test SceneItem
        // uses), so tapping it does nothing.
        if (LevelManager.SceneIndex > Data.UsersInfo.Scene) { return; }
        SceneNow.mGo.SetActive(false);
        SceneLast.Show(LevelManager.SceneIndex);
        // Hiding Buttons also records that the level view is open; BackSceneView reads
        // Buttons.activeSelf to decide what Back does.
        Buttons.SetActive(false);
        UIController.Show(TweenLevelList);
        UIController.Show(TweenLevelLight);
        UIController.Show(TweenBtnStart);
        UIController.Hide(TweenSceneLight);
        // Only the bar for the current scene is activated, and activating it selects a level and
        // scrolls to that level.
        for (int i = 0, l = LevelBars.Length; i < l; i++)
        {
            LevelBars[i].SetActive(LevelManager.SceneIndex == i);
        }
        AudioManager.Play(AudioList.UI_Menu, 1);
    }

    private void SelectSceneIndex(int page)
    {
        // Gives the dot at page the SceneIndex_2 sprite and every other dot SceneIndex_1.
        for (int i = 0, l = SceneIndexs.Length; i < l; i++)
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

    private void BackSceneView()
    {
        // While Buttons is visible the scene view is on screen, so Back returns to the main menu
        // through MenuUI; otherwise it undoes SelectScene and restores the scene view.
        if (Buttons.activeSelf) { MenuUI.SetVisible(true); }
        else
        {
            Buttons.SetActive(true);
            SceneNow.Show(LevelManager.SceneIndex);
            UIController.Hide(TweenLevelList);
            UIController.Hide(TweenLevelLight);
            UIController.Show(TweenSceneLight);
            UIController.Hide(TweenBtnStart);
        }
    }

    private void StartGame()
    {
        // Starts the level only while the start tween's direction is Forward; SelectLevel,
        // SelectScene and BackSceneView show or hide that tween as a level becomes selectable or
        // not.
        if (TweenBtnStart.playDirection == AnimationOrTween.Direction.Forward)
        {
            LevelManager.TargetLevel();
        }
    }
    #endregion

    #region UI ITEM
    /// <summary>
    /// Wraps one scene card (picture, shadow copy and lock icon); LevelUI keeps two of them,
    /// SceneNow and SceneLast, and refreshes both through Show.
    /// </summary>
    public class SceneItem
    {
        public GameObject mGo;
        private UIPlayTween Tween;
        private UISprite Border;
        private UISprite BorderShadow;
        private UISprite SpriteScene;
        private UISprite SpriteShadow;
        private GameObject Lock;

        /// <summary>
        /// 构造函数 UI架
        /// </summary>
        public SceneItem(Transform ui)
        {
            mGo = ui.gameObject;
            Tween = ui.GetComponent<UIPlayTween>();
            Border = ui.GetComponent<UISprite>();
            BorderShadow = ui.Find("Shadow").GetComponent<UISprite>();
            SpriteScene = ui.Find("Scene").GetComponent<UISprite>();
            SpriteShadow = ui.Find("Shadow/Scene").GetComponent<UISprite>();
            Lock = ui.Find("Lock").gameObject;
            // The card starts with its lock hidden until Show applies the real lock state.
            Lock.SetActive(false);
        }

        /// <summary>
        /// 根据index进行切换关卡
        /// 左右移动的动画效果
        /// </summary>
        public void Show(int index)
        {
            // The index must lie within LevelManager.Scenes; the scene's Name is used as the
            // sprite name for both the picture and its shadow.
            string SceneName = LevelManager.Scenes[index].Name;
            SpriteScene.spriteName = SceneName;
            SpriteShadow.spriteName = SceneName;
            // A scene is locked when its index is above Data.UsersInfo.Scene: with Scene = 2,
            // indices 0 to 2 are open and 3 is locked.
            ShowLock(index > Data.UsersInfo.Scene);
            UIController.Show(Tween);
        }

        private void ShowLock(bool isLock)
        {
            Lock.SetActive(isLock);
            // Locked cards are tinted ColorTool.Black and both shadow sprites are disabled;
            // unlocked cards are white, with their shadows re-enabled and set to
            // ColorTool.WhiteTran.
            Border.color = isLock ? ColorTool.Black : ColorTool.White;
            SpriteScene.color = isLock ? ColorTool.Black : ColorTool.White;
            BorderShadow.enabled = !isLock;
            SpriteShadow.enabled = !isLock;
            if (!isLock)
            {
                BorderShadow.color = ColorTool.WhiteTran;
                SpriteShadow.color = ColorTool.WhiteTran;
            }
        }
    }

    /// <summary>
    /// One scene's horizontally scrolling level list, built once inside a pooled scroll view, plus
    /// a row of page dots; LevelUI shows only the bar of the selected scene.
    /// </summary>
    public class LevelBar
    {
        private Transform UITran;
        private Scene Scene;
        private List<Level> levels;
        private UIPlayTween TweenBtnStart;
        private MenuUI MenuUI;
        private UIProgressBar ScrollBar;
        private Transform ScrollTran;
        private LevelItem[] LevelItems;
        private GameObject IndexObj;
        private UISprite[] LevelIndexs;
        private SpringPanel Spring;
        /// <summary>
        /// Step is the negative spacing between items, and LimitX is the scroll target for the item
        /// three from the end: 10 levels give (10 - 3) * -190 = -1330.
        /// </summary>
        private int LimitX;
        private const int Step = -190;

        public LevelBar(Transform ui,Scene scene, UIPlayTween btn, MenuUI menuUI)
        {
            UITran = ui; Scene = scene; levels = scene.Levels;
            TweenBtnStart = btn; MenuUI = menuUI;
            ScrollTran = PoolManager.GetObject(PrefabKey.UI.ScrollView).transform;
            ScrollTran.SetParent(UITran); ScrollTran.localPosition = Vector3.zero; ScrollTran.localScale = Vector3.one;
            UIScrollView LevelScrollView = ScrollTran.GetComponent<UIScrollView>();
            ScrollBar = ScrollTran.GetComponent<UIProgressBar>();
            LevelScrollView.horizontalScrollBar = ScrollBar;
            // When a drag ends, the lit page dot is recomputed from the scroll bar value.
            LevelScrollView.onDragFinished = SelectLevelIndex;
            LevelItems = new LevelItem[levels.Count];
            for (int i = 0, l = LevelItems.Length; i < l; i++)
            {
                // Copying i gives each click handler its own index; the for variable is a single
                // shared variable, so capturing it directly would give every handler its final
                // value.
                int index = i;
                LevelItems[i] = new LevelItem(ScrollTran, levels[i], i);
                UIEventListener.Get(LevelItems[i].ItemObj).onClick = delegate
                {
                    SelectLevel(index);
                };
            }
            Spring = ScrollTran.GetComponent<SpringPanel>();
            LimitX = (LevelItems.Length - 3) * Step;
            InitLevelIndex();
        }

        public void SelectLevel(int index)
        {
            // Shows the selection circle, reset to no rotation, only on the chosen item.
            for (int i = 0, l = LevelItems.Length; i < l; i++)
            {
                LevelItem item = LevelItems[i];
                Transform circle = item.Circle;
                if (i == index)
                {
                    circle.localRotation = Quaternion.identity;
                    circle.gameObject.SetActive(true);
                }
                else
                {
                    circle.gameObject.SetActive(false);
                }
            }
            // The start button is shown only for an unlocked level, which is what lets StartGame
            // proceed; LevelManager.LevelIndex below is written even for a locked level.
            if (LevelItems[index].isLock) { UIController.Hide(TweenBtnStart); }
            else { UIController.Show(TweenBtnStart); }
            LevelManager.LevelIndex = index;
            AudioManager.Play(AudioList.UI_Button, 1);

        }

        public void SetActive(bool active)
        {
            ScrollTran.gameObject.SetActive(active);
            IndexObj.SetActive(active);
            if (active)
            {
                int index = 0;
                // Only in the scene whose Index equals Data.UsersInfo.Scene + 1 does the stored
                // Level choose the initial selection; every other scene opens on level 0.
                if (Data.UsersInfo.Scene + 1 == Scene.Index)
                {
                    index = Data.UsersInfo.Level;
                }
                SelectLevel(index);
                // The scroll target is index * -190, capped at LimitX: with 10 levels, index 2
                // gives -380, while index 8 gives -1520, which is past -1330 and becomes -1330.
                int targetX = index * Step > LimitX ? index * Step : LimitX;
                Spring.target = new Vector3(targetX, 0);
                // LevelBar is not a MonoBehaviour, so the coroutine runs on MenuUI.
                MenuUI.StartCoroutine(UseSpring(Spring));
            }
        }
        /// <summary>
        /// 弹簧效果
        /// </summary>
        private System.Collections.IEnumerator UseSpring(SpringPanel Spring)
        {
            // The SpringPanel is enabled only after a 0.1-second wait, after SetActive has already
            // set its target.
            yield return new WaitForSeconds(0.1f);
            Spring.enabled = true;
        }

        private void InitLevelIndex()
        {
            IndexObj = new GameObject("LevelIndexs");
            Transform indexs = IndexObj.transform;
            indexs.SetParent(UITran);
            indexs.localPosition = new Vector3(0, -100, 0);
            indexs.localScale = Vector3.one;
            for (int i = 0, l = indexs.childCount; i < l; i++) { indexs.GetChild(i).gameObject.SetActive(false); }
            // The dot count comes from this bar's own scene.
            int levelCount = levels.Count;
            // One dot per four levels, rounded up: 10 levels give 3 dots and 8 give 2.
            LevelIndexs = new UISprite[levelCount % 4 == 0 ? levelCount / 4 : levelCount / 4 + 1];
            int interval = 33;
            // Dots are centred 33 units apart; with 3 dots firstX is 33, giving -33, 0 and 33.
            // Integer division truncates, so with 4 dots firstX is 49 and the dots sit at -49,
            // -16, 17 and 50.
            int firstX = (LevelIndexs.Length - 1) * interval / 2;
            for (int i = 0, l = LevelIndexs.Length; i < l; i++)
            {
                GameObject index = PoolManager.GetObject(PrefabKey.UI.LevelIndex);
                index.transform.SetParent(indexs);
                index.transform.localPosition = new Vector3(interval * i - firstX, 0, 0);
                index.transform.localScale = Vector3.one;
                index.name = "index" + i;
                index.SetActive(true);
                LevelIndexs[i] = index.GetComponent<UISprite>();
            }
        }

        private void SelectLevelIndex()
        {
            int page = 0;
            for (int i = 0, l = LevelIndexs.Length; i < l; i++)
            {
                // Picks the first dot whose share of the track reaches the scroll bar value: with
                // 3 dots and a value of 0.5, dot 0 covers up to 0.333 and dot 1 up to 0.667, so
                // dot 1 is lit. If no dot matches, page stays 0.
                if ((float)(i + 1) / LevelIndexs.Length >= ScrollBar.value)
                {
                    page = i; break;
                }
            }
            for (int i = 0, l = LevelIndexs.Length; i < l; i++)
            {
                if (i == page)
                {
                    LevelIndexs[i].spriteName = "LevelIndex_2";
                }
                else
                {
                    LevelIndexs[i].spriteName = "LevelIndex_1";
                }
            }
            AudioManager.Play(AudioList.UI_Swtich, 1);
        }

    }

    /// <summary>
    /// Builds one pooled level tile in the scroll view and records whether it is locked; LevelBar
    /// keeps the tile's root object and its selection circle.
    /// </summary>
    public class LevelItem
    {
        public GameObject ItemObj;
        public Transform Circle;
        public bool isLock;
        private const int Start = 290;
        private const int Step = 190;
        private const int Height = 16;

        /// <summary>
        /// 构造函数 根据内容创宿
        /// </summary>
        public LevelItem(Transform ScrollTran, Level Lv, int index)
        {
            Transform item = PoolManager.GetObject(PrefabKey.UI.LevelItem).transform;
            item.SetParent(ScrollTran);
            item.localScale = Vector3.one;
            // Tiles sit 190 units apart starting at -290, all raised by 16: index 0 is at -290, 1
            // at -100 and 2 at 90.
            item.localPosition = new Vector3(index * Step - Start, Height, 0);
            item.name = "level_" + index;
            item.Find("LevelNum").GetComponent<NumberAtlas>().SetNumber(index + 1);
            item.Find("BallNum").GetComponent<NumberAtlas>().SetNumber(Lv.BallLimit);
            ItemObj = item.gameObject;
            ItemObj.SetActive(true);
            Circle = item.Find("Circle");
            Circle.gameObject.SetActive(false);
            // When the level names an unlock ball that the player does not own yet, a pooled model
            // of that ball is placed in the Unlock icon, scaled by 40, moved to the NGUI layer and
            // given a Rotater.
            if (Lv.BallIDUnlock != null && Lv.BallIDUnlock != string.Empty)
            {
                Ball ball = BallManager.FingBall(Lv.BallIDUnlock);
                if (!Data.UsersInfo.BallIDs.Contains(ball.ID))
                {
                    Transform icon = item.Find("Unlock");
                    icon.gameObject.SetActive(true);
                    GameObject BallRes = PoolManager.GetObject(ball.ID);
                    BallRes.transform.SetParent(icon);
                    BallRes.transform.localPosition = new Vector3(0, 8, 0);
                    BallRes.transform.localRotation = Quaternion.identity;
                    BallRes.transform.localScale = new Vector3(40, 40, 40);
                    BallRes.layer = LayerMask.NameToLayer("NGUI");
                    BallRes.AddComponent<Rotater>().Angle = new Vector3(0, 30, 0);
                    BallRes.SetActive(true);
                }
            }
            //---**************************关卡解锁****************************0
            if (Data.UsersInfo.Scene == Lv.SceneIndex - 1)
            {
                isLock = Data.UsersInfo.Level < index;
            }
            if (isLock)
            {
                item.Find("LevelNum").gameObject.SetActive(false);
                item.Find("BallNum").gameObject.SetActive(false);
                item.Find("BallIcon").gameObject.SetActive(false);
                item.Find("Lock").gameObject.SetActive(true);
            }
            else
            {
                item.Find("Lock").gameObject.SetActive(false);
                // An unlocked Versus level shows the Boss marker in place of the level number,
                // ball count and ball icon.
                if (Lv.Mode == GameMode.Versus)
                {
                    item.Find("Boss").gameObject.SetActive(true);
                    item.Find("LevelNum").gameObject.SetActive(false);
                    item.Find("BallNum").gameObject.SetActive(false);
                    item.Find("BallIcon").gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion
}
