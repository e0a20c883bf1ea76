/*
 * Picks the current scene and level, builds the Story or Versus Unity scene from that choice, and
 * advances, replays and unlocks levels. The static Scenes, SceneIndex and LevelIndex fields keep
 * the position across scene loads. NextLevel or TargetLevel move the indices and start an
 * asynchronous load, and Start on the new scene's instance reads the same indices to create the
 * art, level and balls. The inspector Custom fields override that position.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;
    public static Scene[] Scenes;
    public static int SceneIndex, LevelIndex;
    /// <summary>
    /// One-based: a value above zero selects scene CustomSceneIndex - 1, while 0 or -1 leaves
    /// SceneIndex as it is.
    /// </summary>
    public int CustomSceneIndex = -1;
    /// <summary>
    /// Zero-based, unlike CustomSceneIndex: any value of 0 or more is used as LevelIndex directly.
    /// </summary>
    public int CustomLevelIndex = -1;
    /// <summary>
    /// A zero byte keeps the ball ID already held in PlayerManager, and CustomBall_2P works the
    /// same way.
    /// </summary>
    public byte CustomBall_1P = 0;
    public byte CustomBall_2P = 0;

    [HideInInspector]
    public GameObject LevelObj;

    public static Scene NowScene
    {
        get { return Scenes[SceneIndex]; }
    }

    public static Level NowLevel
    {
        get { return Scenes[SceneIndex].Levels[LevelIndex]; }
    }

    void Start()
    {
        Instance = this;

        if (Scenes == null) LoadScenes();

        if (CustomSceneIndex > 0) SceneIndex = CustomSceneIndex - 1;

        if (CustomLevelIndex >= 0) LevelIndex = CustomLevelIndex;

        if (CustomBall_1P > 0) PlayerManager.BallID1 = CustomBall_1P;

        if (CustomBall_2P > 0) PlayerManager.BallID2 = CustomBall_2P;

        // Only the Story and Versus scene names trigger setup; any other name leaves LevelObj
        // unset.
        switch (Application.loadedLevelName)
        {
            case "Story":
                InitSceneStory();
                break;
            case "Versus":
                InitSceneVersus();
                break;
        }
    }

    /// <summary>
    /// When the LevelEditor object already has children, that hierarchy is used as the level and
    /// nothing else is created, not even the scene art, bottle texture or ball.
    /// </summary>
    void InitSceneStory()
    {
        //编辑器模式, 返回值.
        if (GameObject.Find("LevelEditor").transform.childCount > 0)
        {
            LevelObj = GameObject.Find("LevelEditor");
            return;
        }
        Level level = GetNowLevel();
        //Load Scene.
        Instantiate(ResourceManager.GetResource(level.SceneID), Vector3.zero, Quaternion.identity);

        //Load Level.
        LevelObj = Instantiate(ResourceManager.GetResource(level.Name), Vector3.zero, Quaternion.identity) as GameObject;

        SetBottle(level);
        //Load Ball.
        GameObject ball = PoolManager.GetObject(level.BallID);
        ball.transform.SetParent(GameObject.FindGameObjectWithTag("Ball").transform);
        ball.transform.localPosition = Vector3.zero;
        ball.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The scene art and bottle texture always come from the scene's first level, whatever
    /// LevelIndex is. PlayerManager gives player i the i-th child of this same Ball holder, so the
    /// order in which the balls are attached matters.
    /// </summary>
    void InitSceneVersus()
    {
        Scene scene = Scenes[SceneIndex];
        Level level = scene.Levels[0];

        //Load Scene.
        Instantiate(ResourceManager.GetResource(level.SceneID), Vector3.zero, Quaternion.identity);

        SetBottle(level);

        //Load Ball.
        Transform trans_ball = GameObject.FindGameObjectWithTag("Ball").transform;
        GameObject ball_1 = PoolManager.GetObject(PlayerManager.BallID1);
        ball_1.transform.SetParent(trans_ball);
        ball_1.transform.localPosition = Vector3.zero;
        ball_1.transform.localScale = Vector3.one;

        if (PlayerManager.BallID2 > 0)
        {
            GameObject ball_2 = PoolManager.GetObject(PlayerManager.BallID2);
            ball_2.transform.SetParent(trans_ball);
            ball_2.transform.localPosition = Vector3.zero;
            ball_2.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Builds three scenes numbered 1 to 3, and each one is handed the full level array.
    /// </summary>
    public static void LoadScenes()
    {
        Level[] levels = Persistence.LoadLevel();
        Scene[] scenes = new Scene[3];
        for (int i = 0, len = scenes.Length; i < len; i++)
        {
            scenes[i] = new Scene(i + 1, levels);
        }

        Scenes = scenes;
    }

    /// <summary>
    /// For example, LevelIndex 4 in a 5-level scene becomes level 0 of the next scene. If neither
    /// move is possible, the indices stay the same and the current level is loaded again.
    /// </summary>
    public static void NextLevel()
    {
        if (LevelIndex + 1 < NowScene.Levels.Count)
        {
            LevelIndex++;
        }
        else if (SceneIndex + 1 < Scenes.Length)
        {
            SceneIndex++;
            LevelIndex = 0;
        }

        TargetLevel();
    }

    public static Level GetNowLevel()
    {
        Scene scene = Scenes[SceneIndex];
        Level level = scene.Levels[LevelIndex];
        return level;
    }

    /// <summary>
    /// Versus levels set PlayerManager's static options before the load, so the new
    /// PlayerManager.Start sees a human against the AI over 10 turns. Any other mode loads nothing.
    /// </summary>
    public static void TargetLevel()
    {
        Level level = GetNowLevel();

        if (level.Mode == GameMode.Story)
        {
            Application.LoadLevelAsync("Story");
        }
        else if (level.Mode == GameMode.Versus)
        {
            PlayerManager.GamePlays = new PlayerType[] { PlayerType.Human, PlayerType.AI };
            Data.UsersInfo.AILevel = level.AILevel;
            PlayerManager.BallID1 = level.BallID;
            PlayerManager.BallID2 = level.AIBallID;
            PlayerManager.GameTurnNumber = 10;
            Application.LoadLevelAsync("Versus");
        }
    }

    /// <summary>
    /// Uses the same two tests as NextLevel, so it is true exactly when NextLevel would change an
    /// index.
    /// </summary>
    public static bool ExistNextLevel()
    {
        bool exist = false;

        if (LevelIndex + 1 < NowScene.Levels.Count)
        {
            exist = true;
        }
        else if (SceneIndex + 1 < Scenes.Length)
        {
            exist = true;
        }

        return exist;
    }

    /// <summary>
    /// Slides the bottle texture by 0, 0.35 or 0.7 for Scene01 to Scene03. Because sharedMaterial
    /// is changed, every renderer using it shows the new offset. Any other scene ID leaves the
    /// offset as it was.
    /// </summary>
    void SetBottle(Level level)
    {
        string sceneID = level.SceneID;
        Material mat_bottle = GameObject.FindGameObjectWithTag("Bottle").GetComponent<MeshRenderer>().sharedMaterial;
        switch (sceneID)
        {
            case "Scene01":
                mat_bottle.mainTextureOffset = new Vector2(0, 0);
                break;
            case "Scene02":
                mat_bottle.mainTextureOffset = new Vector2(0.35f, 0);
                break;
            case "Scene03":
                mat_bottle.mainTextureOffset = new Vector2(0.7f, 0);
                break;
        }
    }

    /// <summary>
    /// 依靠编辑器拓扑出来的顺序ID处理-编辑器直接编辑的时候存储的顺序ID无效.
    /// 使用时判断返回-1.
    /// </summary>
    public static int GetLevelIndex(Level lv)
    {
        if (Scenes == null) LoadScenes();

        int lvIndex = -1;

        // Returns the level's index inside the first scene that holds its ID, without saying which
        // scene that was, or -1 when no scene holds it.
        for (int i = 0, len = Scenes.Length; i < len; i++)
        {
            Level[] levels = Scenes[i].Levels.ToArray();
            for (int j = 0, len1 = levels.Length; j < len1; j++)
            {
                if (levels[j].ID == lv.ID)
                {
                    lvIndex = j;
                    break;
                }
            }

            if (lvIndex >= 0) break;
        }

        return lvIndex;
    }

    /// <summary>
    /// Within this class, LevelObj is set only by InitSceneStory. The method resets every Gear and
    /// Rotater in that hierarchy, including the root.
    /// </summary>
    public void ResetLevel()
    {
        Transform trans = LevelObj.transform;
        Gear[] gears = trans.GetComponentsInChildren<Gear>();
        if (gears != null)
        {
            for (int i = 0, len = gears.Length; i < len; i++)
            {
                gears[i].Reset();
            }
        }

        Rotater[] rotaters = trans.GetComponentsInChildren<Rotater>();
        if (rotaters != null)
        {
            for (int i = 0, len = rotaters.Length; i < len; i++)
            {
                rotaters[i].Reset();
            }
        }
    }

    public static void UnlockLevel()
    {
        Data.UserInfo userInfo = Data.UsersInfo;
        // Progress moves only when the furthest unlocked level is finished. For example, saved
        // level 2 of a 4-level scene becomes level 3, and level 3 becomes level 0 of the next
        // scene.
        if (SceneIndex == userInfo.Scene && LevelIndex == userInfo.Level)
        {
            if (LevelIndex + 1 < Scenes[SceneIndex].Levels.Count)
            {
                userInfo.Level = LevelIndex + 1;
            }
            else
            {
                userInfo.Scene = SceneIndex + 1;
                userInfo.Level = 0;
            }
        }

        Level level = NowLevel;
        string sceneID = level.SceneIDUnlock;
        if (sceneID != null && sceneID != string.Empty)
        {
            // The last character is read as the scene count, so Scene02 gives 2. It only ever
            // raises SceneCount, and a non-digit character makes int.Parse throw.
            int sceneCount = int.Parse(sceneID.Substring(sceneID.Length - 1, 1));
            if (userInfo.SceneCount < sceneCount)
            {
                userInfo.SceneCount = sceneCount;
            }
        }

        if (level.BallIDUnlock != null && level.BallIDUnlock != string.Empty)
        {
            Ball ball = BallManager.FingBall(level.BallIDUnlock);
            // This check keeps BallIDs free of duplicates when the same level is cleared again.
            if (!userInfo.BallIDs.Contains(ball.ID))
            {
                userInfo.BallIDs.Add(ball.ID);
            }
        }
    }
}
