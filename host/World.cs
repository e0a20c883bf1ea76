// Unity's part of the game, built in code: the project settings (tags, layers), the asset database
// (prefabs and clips, blank where they are art) and the four scene files in build order.
// N("A/B/C", comps) finds or creates each segment under the scene roots (or the prefab being built);
// a segment written "!Name" starts inactive.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class World
{
    /// <summary>
    /// Top-level transforms of the scene being built; when no prefab is open, N looks up and adds
    /// first segments here.
    /// </summary>
    static readonly List<Transform> roots = new List<Transform>();
    /// <summary>
    /// When set, N builds beneath this transform instead of the scene roots. Prefab sets it, and
    /// Assets and every scene build reset it to null.
    /// </summary>
    static Transform under;

    /// <summary>
    /// Tags are added only when missing. Layers are appended from the current count, so entries
    /// already present stay put. When the list starts aligned, each name lands at its array index,
    /// for example "Ball" at 8 and "NGUI" at 10. The empty strings hold unused indices.
    /// </summary>
    public static void Register()
    {
        foreach (string t in new[] { "Untagged", "MainCamera", "Ball", "Bottle", "Machine", "Floor", "DuckBoard", "Obstacle" })
            if (!Engine.Tags.Contains(t)) Engine.Tags.Add(t);
        string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ball", "Baffle", "NGUI" };
        for (int i = Engine.Layers.Count; i < layers.Length; i++) Engine.Layers.Add(layers[i]);

        // Prefabs are built while Engine.BuildingAssets is raised, and it is lowered before the
        // scenes are registered.
        Engine.BuildingAssets = true;
        Assets();
        Engine.BuildingAssets = false;

        // Scenes are registered in build order: Load, Menu, Story, Versus. Each builder runs only
        // when the engine invokes the registered action.
        Scene("Load", Load);
        Scene("Menu", Menu);
        Scene("Story", () => Game(GameMode.Story));
        Scene("Versus", () => Game(GameMode.Versus));
    }

    static void Assets()
    {
        // "D2" pads to two digits, so the ball prefabs are Bowling_01 to Bowling_10.
        for (int i = 1; i <= 10; i++) Prefab("Prefabs/Bowlings/Bowling_" + i.ToString("D2"));
        for (int i = 1; i <= 3; i++) Prefab("Prefabs/Scenes/Scene0" + i);
        // Prefab leaves the new level as the parent for N, so an obstacle made right after it goes
        // inside that level. Only Level03, Level06 and Level07 get one.
        for (int i = 1; i <= 12; i++)
        {
            Prefab("Prefabs/Levels/Level" + i.ToString("D2"));
            if (i == 3) Obstacle("Block", 0.3f, 8, new Vector3(0.15f, 0.3f, 0.15f));
            // The gear runs a straight path between x -0.4 and 0.4, at height 0.15 and z 9.
            if (i == 6) Obstacle("Gear", -0.4f, 9, new Vector3(0.15f, 0.3f, 0.15f), typeof(Gear))
                .S<Gear>(g => { g.Trajectory = Trajectory.Beeline; g.Speed = 1; g.Positions = new[] { new Vector3(-0.4f, 0.15f, 9), new Vector3(0.4f, 0.15f, 9) }; });
            if (i == 7) Obstacle("Rotater", -0.2f, 7, new Vector3(0.3f, 0.3f, 0.06f), typeof(Rotater)).S<Rotater>(r => r.Angle = new Vector3(0, 90, 0));
        }
        // Spark becomes a child of the Hit prefab because Prefab has just set the parent.
        Prefab("Prefabs/Effects/Hit", typeof(ParticleSystem)); N("Spark", typeof(ParticleSystem));

        // An empty path has no segments, so Sp puts the sprite on the prefab root itself.
        Prefab("Prefabs/UI/LevelIndex"); Sp("", "LevelIndex_1");
        Prefab("Prefabs/UI/LevelItem"); Sp("", "LevelItem"); Num("LevelNum"); Num("BallNum"); Sp("!Circle", "Circle"); N("!Unlock"); Sp("BallIcon", "BallIcon"); N("!Lock"); N("!Boss");
        foreach (string n in new[] { "Number", "NumberLast" }) { Prefab("Prefabs/UI/" + n); Sp("", n); Num("SceneNum"); }
        Prefab("Prefabs/UI/SceneIndex"); Sp("", "SceneIndex_1");
        Prefab("Prefabs/UI/SceneSetting"); Sp("Scene", "Scene01"); Num("Level/Num");
        // Turn0 gets an active Circle; Turn1 and Turn2 get inactive ones.
        for (int i = 0; i < 3; i++) Sp("Turn/Turn" + i + (i == 0 ? "/Circle" : "/!Circle"), "Circle");
        foreach (string n in new[] { "ScoreBorder", "ScoreBorderLast" })
        {
            Prefab("Prefabs/UI/" + n); Sp("", n); Num("!First"); Num("!Second"); Sp("!SignFirst", "sign_strike"); Sp("!SignSecond", "sign_spare");
            // Only the last frame's border gets a third number and sign.
            if (n == "ScoreBorderLast") { Num("!Third"); Sp("!SignThird", "sign_strike"); }
            Num("!Total");
        }
        Prefab("Prefabs/UI/ScrollView", typeof(UIScrollView), typeof(UIProgressBar), typeof(SpringPanel)).S<SpringPanel>(s => s.enabled = false);
        // Cleared so later N calls do not nest under ScrollView.
        under = null;

        // Clips carry only a name and are registered under their resource path.
        foreach (string n in new[] { "BallFall", "Game_HitBall", "Game_HitBottle", "Game_HitFloor", "Game_Lost", "Game_Machine", "Game_Miss", "Game_Roll", "Game_Strike", "Game_Win" })
            Resources.Add("AudioClip/Game/" + n, new AudioClip { name = n });
        foreach (string n in new[] { "UI_Button", "UI_Menu", "UI_Swtich" })
            Resources.Add("AudioClip/UI/" + n, new AudioClip { name = n });
    }

    static void Load()
    {
        for (int i = 1; i <= 5; i++) N("UI/Main/Loading/!Point" + i, typeof(UISprite));
        // UI already exists from the loop above, so N reuses it and only adds LoadUI.
        N("UI", typeof(LoadUI));
    }

    static void Menu()
    {
        N("LevelManager", typeof(LevelManager));
        N("BallManager", typeof(BallManager));

        string m = "UI/Main/MainMenu/";
        N("UI/Main/MainMenu", typeof(UIPlayTween)); L(m + "Bar/Buttons/", "Story", "Versus", "MoreGame");
        Sp(m + "Btn_Music/Button", "BtnMusci_on"); Sp(m + "Btn_Sound/Button", "BtnSound_on");

        string s = "UI/Main/StoryMenu/";
        Num(s + "GoldNum"); Num(s + "SceneNum");
        N(s + "LevelView/!LevelList", typeof(UIPlayTween)); N(s + "LevelView/!Light", typeof(UIPlayTween));
        // SceneNow is active and SceneLast starts inactive; both get the same border, shadow,
        // scene and lock children.
        foreach (string n in new[] { "SceneView/SceneList/SceneNow/", "SceneView/SceneList/!SceneLast/" })
        {
            Sp(s + n, "SceneBorder", typeof(UIPlayTween)); Sp(s + n + "Shadow", "SceneBorder");
            Sp(s + n + "Scene", "Scene01"); Sp(s + n + "Shadow/Scene", "Scene01"); Sp(s + n + "!Lock", "Lock");
        }
        L(s + "SceneView/SceneList/Buttons/", "Btn_Next", "Btn_Last");
        N(s + "SceneView/Light", typeof(UIPlayTween)); N(s + "SceneView/SceneIndexs");
        N(s + "!Btn_Start", typeof(UIPlayTween)); N(s + "Btn_Back");

        string v = "UI/Main/VersusMenu/", a = v + "!AISetting/";
        Num(v + "GoldNum");
        N(a + "!Bg2", typeof(UIPlayTween));
        N(a + "Border", typeof(SpringPanel)).S<SpringPanel>(p => p.enabled = false); N(a + "Border/!Icon", typeof(UIPlayTween));
        string[] ai = { "Easy", "Normal", "Hard", "Crazy" };
        // The four difficulty buttons sit at local y 90, 30, -30 and -90.
        for (int i = 0; i < ai.Length; i++) At(N(a + ai[i]), 0, 90 - 60 * i, 0);
        L(a, "Yes", "No");
        Layer(N(v + "1P/Ball/Bowling_01"), "NGUI"); L(v + "1P/", "Next", "Last");
        L(v + "2P/", "!2P", "!Com", "NoPlayer", "NoBall", "!NextBall", "!LastBall", "NextPlayer", "LastPlayer");
        Layer(N(v + "2P/!Ball/Bowling_02"), "NGUI");
        N(v + "SceneView/SceneList/Center", typeof(ScrollScale)); L(v + "SceneView/Buttons/", "Btn_Next", "!Btn_Last");
        N(v + "SceneView/SceneIndexs"); L(v, "Btn_Back", "Btn_Start");

        Prompt();
        // MenuUI is added only after its whole subtree is built.
        N("UI", typeof(MenuUI));
        N("PhoneListener", typeof(PhoneListener));
    }

    static void Game(GameMode mode)
    {
        N("DelegateManager", typeof(DelegateManager));
        N("LevelManager", typeof(LevelManager));
        // Three story levels, in the column order given for Level.txt in Persistence.LoadLevel,
        // all with mode 1. The sixth value is 3 for the first level and 2 for the others.
        if (mode == GameMode.Story) N("LevelEditor", typeof(LevelEditor)).S<LevelEditor>(e => e.Levels = new[] {
            new Level(1, 1, "Level01", 0, 0, 3, 1, "", "Scene01", ""),
            new Level(2, 1, "Level02", 0, 0, 2, 2, "Bowling_03", "Scene01", ""),
            new Level(3, 1, "Level03", 0, 0, 2, 3, "Bowling_04", "Scene01", ""),
        });
        // Versus has one human player and ten turns.
        if (mode == GameMode.Versus) N("PlayerManager", typeof(PlayerManager)).S<PlayerManager>(p => { p.PlayTypes = new[] { PlayerType.Human }; p.TurnNumber = 10; });
        // The ball sits at height 0.11, its collider radius, so its lowest point is at y 0.
        GameObject ball = At(N("Ball", typeof(Rigidbody), typeof(ConstantForce), typeof(SphereCollider), typeof(BallControl)), 0, 0.11f, 0);
        Tag(ball, "Ball"); Layer(ball, "Ball"); ball.S<Rigidbody>(r => r.mass = 7).S<SphereCollider>(c => c.radius = 0.11f);
        N("GSM", typeof(GSM), typeof(OperationManager), typeof(AIPlayer)).S<GSM>(g => g.Mode = mode).S<OperationManager>(o => o.Skin = new GUISkin());

        // One material shared by all ten pins.
        Material pin = new Material();
        // Pins form a triangle. Row is the largest r with r(r+1)/2 ≤ i, so rows hold 1, 2, 3 and 4
        // pins. x centres each row with pins 0.305 apart, and z steps back 0.264 per row. For
        // example, i = 4 is row 2, slot 1, giving x 0 and z 14.528; i = 6 is row 3, slot 0, giving
        // x -0.4575 and z 14.792.
        for (int i = 0, row = 0; i < 10; i++)
        {
            while ((row + 1) * (row + 2) / 2 <= i) row++;
            int index = i + 1;
            GameObject b = At(N("Bottles/Bottle" + index, typeof(Rigidbody), typeof(CapsuleCollider), typeof(MeshCollider), typeof(MeshRenderer), typeof(Bottle)),
                (i - row * (row + 1) / 2 - row / 2f) * 0.305f, 0.19f, 14f + row * 0.264f);
            b.transform.rotation = Quaternion.Euler(270, 0, 0);
            // Index runs from 1 to 10. The capsule is the active pin collider; the mesh collider
            // is added disabled.
            Tag(b, "Bottle").S<Bottle>(x => x.Index = index).S<Rigidbody>(r => { r.mass = 1.5f; r.drag = 0.5f; r.isKinematic = false; })
                .S<CapsuleCollider>(c => { c.radius = 0.06f; c.center = new Vector3(0, 0, -0.08f); }).S<MeshCollider>(c => { c.radius = 0.06f; c.enabled = false; })
                .S<MeshRenderer>(r => r.sharedMaterial = pin);
        }
        Tag(At(N("Machine", typeof(BottleMachine)), 0, 0.6f, 14.4f), "Machine");
        // A trigger 1.2 wide, just before the first pin row at z 14.
        At(N("ReachTrigger", typeof(BoxCollider), typeof(ReachTrigger)), 0, 0, 13.5f).S<BoxCollider>(c => { c.isTrigger = true; c.size = new Vector3(1.2f, 1, 0.2f); });
        // Two boards 17 long at x ±0.6, centred on z 7.5, so each spans z -1 to 16.
        foreach (float x in new[] { -0.6f, 0.6f })
            Tag(At(N(x < 0 ? "DuckBoardLeft" : "DuckBoardRight", typeof(BoxCollider), typeof(DuckBoardTrigger)), x, 0, 7.5f), "DuckBoard").S<BoxCollider>(c => c.size = new Vector3(0.1f, 1, 17));
        Tag(At(N("Main Camera", typeof(CameraContrl)), 0, 1.1f, -1.2f), "MainCamera");
        N("Light", typeof(MeshRenderer), typeof(LightFlash)).S<MeshRenderer>(r => r.sharedMaterial = new Material())
            .S<LightFlash>(l => { l.During = 1; l.ParamName = "_Color"; l.StartColor = Color.white; l.EndColor = Color.gray; });

        string u = "UI/Main/";
        N(u + "!Menu", typeof(UIPlayTween)); Sp(u + "Menu/Btn_Music", "BtnMusci_on"); Sp(u + "Menu/Btn_Sound", "BtnSound_on");
        L(u + "Menu/", "Btn_Continue", "Btn_Reset", "Btn_Exit"); N(u + "BtnPause");
        foreach (string h in new[] { "!Help/!Help1/", "!Help/!Help2/" })
        {
            N(u + h + "BtnText", typeof(UILabel)); N(u + h + "HelpText", typeof(UILabel)); N(u + h + "MaskUI/Bg");
        }
        // The LevelNum group is active only in story, but its Level child is built in both modes.
        Num(u + (mode == GameMode.Story ? "LevelNum/Scene" : "!LevelNum/Scene")); Num(u + "LevelNum/Level");
        string r = u + "!Report/";
        N(u + "!Report", typeof(UIPlayTween));
        // Btn_Next starts inactive in versus.
        N(r + "Board", typeof(TweenPosition)).S<TweenPosition>(t => t.enabled = false); L(r + "Board/Buttons/", "Btn_Exit", "Btn_Reset", mode == GameMode.Story ? "Btn_Next" : "!Btn_Next");
        N(r + "!Unlock", typeof(TweenPosition)).S<TweenPosition>(t => t.enabled = false); N(r + "Unlock/Text", typeof(UILabel)); N(r + "Unlock/Btn_Yes");

        if (mode == GameMode.Story)
        {
            Num(u + "BallCount/Num"); Num(u + "BottleCount/Num");
            N(r + "Board/Buttons/Btn_Buy"); Num(r + "Board/Buttons/Btn_Buy/Gold");
            Sp(r + "Board/Bowling", "Icon_Win"); N(r + "Board/!GameOver"); N(r + "Board/!Win"); Num(r + "Board/SceneNum"); Num(r + "Board/LevelNum");
            N(r + "Unlock/!Ball");
            Prompt();
            N("UI", typeof(StoryUI));
        }
        else
        {
            string s = u + "ScoreBoard/";
            // Board is placed at local (161, 51, 0).
            At(N(s + "Board"), 161, 51, 0); L(s + "Board/", "Numbers", "Player1", "Player2");
            Sp(s + "!PlayerName1", "PlayerBg"); Sp(s + "!PlayerName2", "PlayerBg"); L(s + "PlayerName2/", "!2P", "!Com");
            N(u + "HUD", typeof(HUD)); L(u + "HUD/!Dialog/Bubble/", "!1P", "!2P", "!COM");
            N(u + "!Onym", typeof(UIPlayTween)); Sp(u + "Onym/Text", "Onym_Strike");
            // Versus and its Two start inactive; Level starts inactive but its Two does not.
            foreach (string p in new[] { "!Versus/!Two/", "!Level/Two/" })
            {
                Num(r + "Board/" + p + "1PScore"); Num(r + "Board/" + p + "2PScore");
                Sp(r + "Board/" + p + "1PIcon", "Win"); Sp(r + "Board/" + p + "2PIcon", "Lost"); Sp(r + "Board/" + p + "!DrawIcon", "Draw");
            }
            // A segment without '!' never reactivates a node, so these paths reach the inactive
            // Versus branch without changing it.
            Sp(r + "Board/Versus/Two/2P", "Score_2P"); Num(r + "Board/Versus/Gold/Num"); Num(r + "Board/Versus/!One/Num");
            Num(r + "Board/Level/SceneNum"); Num(r + "Board/Level/LevelNum"); Sp(r + "Unlock/!Scene", "Scene02");
            string d = u + "Debug/!DebugPanel/";
            N(u + "Debug/!DebugPanel", typeof(UIPlayTween)); L(d, "AllHit", "AnalyzerSystem", "AnalyzerMemory", "Operation");
            N(d + "Unlock/Text", typeof(UILabel)); N(d + "AILevel", typeof(UISlider)); N(d + "AILevel/Text", typeof(UILabel)); N(d + "Collider/Text", typeof(UILabel));
            N("UI", typeof(MainUI));
        }
        N("PhoneListener", typeof(PhoneListener));
    }

    static void Prompt()
    {
        // Shared by the menu and story scenes.
        N("UI/Main/!Prompt"); N("UI/Main/Prompt/Text", typeof(UILabel)); L("UI/Main/Prompt/", "Btn_Yes", "Btn_No");
    }

    static void Scene(string name, Action build)
    {
        // Clearing the roots and the parent before each build starts every scene from an empty
        // root list.
        Engine.AddScene(name, () => { roots.Clear(); under = null; build(); });
    }

    static GameObject Prefab(string path, params Type[] comps)
    {
        // The object is named by the last path segment and registered under the whole path, then
        // becomes the parent for the next N calls.
        GameObject go = Add(new GameObject(path.Substring(path.LastIndexOf('/') + 1)), comps);
        Resources.Add(path, go);
        under = go.transform;
        return go;
    }

    static GameObject Obstacle(string name, float x, float z, Vector3 size, params Type[] comps)
    {
        // Obstacles sit at y 0.15, half the 0.3 height each one here has. Each is tagged Obstacle
        // and has its box sized before any extra components are added.
        return Tag(At(N(name, typeof(BoxCollider)), x, 0.15f, z), "Obstacle").S<BoxCollider>(c => c.size = size).Add(comps);
    }

    /// <summary>
    /// Each segment is found by name and created if missing: among the roots when no parent is set,
    /// otherwise among the parent's direct children. Components go only on the last node and are
    /// added on every call, even when that node already existed.
    /// </summary>
    static GameObject N(string path, params Type[] comps)
    {
        Transform parent = under;
        foreach (string seg in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            string name = seg.TrimStart('!');
            Transform t = parent == null ? roots.Find(x => x.name == name) : parent.Find(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                if (parent == null) roots.Add(t); else t.SetParent(parent, false);
            }
            // '!' only deactivates; a plain segment leaves an existing node's active state as it
            // is.
            if (seg[0] == '!') t.gameObject.SetActive(false);
            parent = t;
        }
        return parent.gameObject.Add(comps);
    }

    /// <summary>
    /// Each name becomes a child of parent with no components.
    /// </summary>
    static void L(string parent, params string[] names)
    {
        foreach (string n in names) N(parent + n);
    }

    static GameObject Num(string path) { return N(path, typeof(NumberAtlas)); }

    /// <summary>
    /// UISprite is added first, then the extra types, then the sprite name is set on the UISprite
    /// that S finds.
    /// </summary>
    static GameObject Sp(string path, string sprite, params Type[] more)
    {
        return N(path, typeof(UISprite)).Add(more).S<UISprite>(s => s.spriteName = sprite);
    }

    static GameObject Add(this GameObject go, Type[] comps)
    {
        foreach (Type c in comps) go.AddComponent(c);
        return go;
    }

    /// <summary>
    /// Reuses the object's existing T or adds one, runs the setter on it, and returns the object
    /// for chaining.
    /// </summary>
    static GameObject S<T>(this GameObject go, Action<T> set) where T : Component
    {
        T c = go.GetComponent<T>();
        if (c == null) c = go.AddComponent<T>();
        set(c);
        return go;
    }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Tag(GameObject go, string tag) { go.tag = tag; return go; }

    /// <summary>
    /// Only this object's layer changes, not its children's.
    /// </summary>
    static GameObject Layer(GameObject go, string layer) { go.layer = LayerMask.NameToLayer(layer); return go; }
}
