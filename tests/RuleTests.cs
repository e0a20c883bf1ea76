/*
 * Checks scoring, the score cell, movement, throw persistence and level unlocking by calling the
 * game's classes directly, without the host. The static constructor registers World and points
 * persistentDataPath at a new temp folder, so files from earlier runs are not there. Roll
 * reproduces the game's scoring loop over a list of pin counts. Parallel runs are off because
 * LevelManager, Data and the console writer are static and shared between tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules of play, through the game's own classes.</summary>
public class RuleTests
{
    static RuleTests()
    {
        World.Register();
        // A GUID-named folder per run, which is why LoadOperation can start out null.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bowling-rules-" + System.Guid.NewGuid());
    }

    /// <summary>Rolls the balls as GSM does: Record on the current turn, then the totals in order.</summary>
    static Turn[] Roll(int turns, params int[] balls)
    {
        // Only the last turn is marked final, so a short array such as Roll(2, …) plays its second
        // frame under final-frame rules.
        Turn[] t = Enumerable.Range(0, turns).Select(i => new Turn(i, i == turns - 1)).ToArray();
        int now = 0;
        foreach (int pins in balls)
        {
            t[now].Record(pins);
            // Totals are recomputed from the first frame; the loop stops at the first frame
            // CalculateTotal can't settle yet.
            for (int i = 0; i < t.Length; i++) if (!t[i].CalculateTotal(t)) break;
            // Moves on only once the frame is over, which a strike does after one ball.
            if (t[now].isFinish) now++;
        }
        return t;
    }

    [Fact]
    public void OpenFrameSpareAndStrikeTotals()
    {
        Turn[] open = Roll(10, 3, 4);
        Assert.Equal(7, open[0].Total);
        Assert.Equal(Sign.Null, open[0].Sign);

        Turn[] spare = Roll(10, 7, 3);
        Assert.Equal(Sign.SPARE, spare[0].Sign);
        // A total of -1 means the frame is still waiting on bonus balls; 7+3 then 5 settles at 15.
        Assert.Equal(-1, spare[0].Total);
        spare = Roll(10, 7, 3, 5);
        Assert.Equal(15, spare[0].Total);

        Turn[] strike = Roll(10, 10, 3);
        Assert.Equal(-1, strike[0].Total);
        // 10, 3, 4 gives 10+3+4 = 17, then the running 17+3+4 = 24.
        strike = Roll(10, 10, 3, 4);
        Assert.Equal(17, strike[0].Total);
        Assert.Equal(24, strike[1].Total);

        // 10, 10, 4 settles the first frame at 10+10+4 = 24, while the second still waits for one
        // more ball.
        Turn[] doubled = Roll(10, 10, 10, 4);
        Assert.Equal(24, doubled[0].Total);
        Assert.Equal(-1, doubled[1].Total);
    }

    [Fact]
    public void GutterAndMissSigns()
    {
        Turn[] t = Roll(10, 0, 0);
        Assert.Equal(Sign.MISS, t[0].Sign);
        Assert.Equal(0, t[0].Total);
        // A single 0 in a frame that is still open is signed Guttet rather than MISS.
        Assert.Equal(Sign.Guttet, Roll(10, 0)[0].Sign);
    }

    [Fact]
    public void TenthFrameGivesAThirdBallOnlyForAStrikeOrSpare()
    {
        // Twelve strikes, the last two being the bonus balls of the tenth frame, total 300.
        Turn[] perfect = Roll(10, Enumerable.Repeat(10, 12).ToArray());
        Assert.True(perfect[9].isFinish);
        Assert.Equal(300, perfect[9].Total);

        // With frame 2 final, 3+4 = 7, then 7, 3 is a spare needing a third ball; 5 gives 7+15 =
        // 22.
        Turn[] spare = Roll(2, 3, 4, 7, 3);
        Assert.False(spare[1].isFinish);
        spare = Roll(2, 3, 4, 7, 3, 5);
        Assert.True(spare[1].isFinish);
        Assert.Equal(22, spare[1].Total);

        Turn[] open = Roll(2, 3, 4, 3, 4);
        Assert.True(open[1].isFinish);
        Assert.Equal(14, open[1].Total);
    }

    [Fact]
    public void ScoreCellDrawsAnAllGutterFramesTotal()
    {
        // Builds the child layout ScoreCell expects, with sprites for the Sign cells and
        // NumberAtlas for the numbers.
        var cell = new GameObject("ScoreBorder");
        cell.AddComponent<UISprite>().spriteName = "ScoreBorder";
        foreach (string name in new[] { "First", "Second", "Total", "SignFirst", "SignSecond" })
        {
            var child = new GameObject(name);
            child.transform.SetParent(cell.transform, false);
            if (name.StartsWith("Sign")) child.AddComponent<UISprite>(); else child.AddComponent<NumberAtlas>();
            // All children start inactive so the test proves ShowUI turns Total on.
            child.SetActive(false);
        }
        Turn[] t = Roll(10, 0, 0);
        var ui = new GameUI.ScoreCell(cell.transform);
        ui.ShowUI(t[0]);
        Transform total = cell.transform.Find("Total");
        Assert.True(total.gameObject.activeSelf);
        Assert.Equal(0, total.GetComponent<NumberAtlas>().Number);
        Assert.Equal("sign_miss", cell.transform.Find("SignSecond").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void BeelineGearReachesEveryPointAndStaysOnTheLast()
    {
        var go = new GameObject("Gear");
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        Gear gear = go.AddComponent<Gear>();
        gear.Trajectory = Trajectory.Beeline; gear.Speed = 2; gear.LoopType = iTween.LoopType.none;
        gear.Positions = new[] { Vector3.zero, new Vector3(0.5f, 0, 0), new Vector3(0.5f, 0, 0.5f) };
        // Console output is captured to catch logged exceptions, and restored in finally even if a
        // frame throws.
        var log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        // 100 frames of 0.02 seconds run two seconds of simulated time.
        try { for (int i = 0; i < 100; i++) Engine.Frame(0.02f); }
        finally { System.Console.SetOut(console); }
        Assert.Equal(gear.Positions[2], go.transform.position);
        Assert.DoesNotContain("EXCEPTION", log.ToString());
    }

    [Fact]
    public void HitSignBecomesTenPins()
    {
        var oper = new Operation(1);
        // 6 has bits 1 and 2 set, marking pins 1 and 2 as hit.
        oper.SetHitSign(6);
        Assert.Equal(new[] { false, true, true, false, false, false, false, false, false, false }, oper.HitArray);
        // 1025 is 1024+1: bit 0 marks pin 0, and bit 10 lies past the ten pins.
        oper.SetHitSign(1025);
        Assert.Equal(new[] { true }.Concat(Enumerable.Repeat(false, 9)), oper.HitArray);
    }

    [Fact]
    public void SavedThrowsReadBackAsWritten()
    {
        Assert.Null(Persistence.LoadOperation());
        var oper = new Operation(3) { Grade = Grade.A, SerPos = new Vector3(0.1f, 0.11f, 0), SerPow = new Vector3(0.2f, 0, 5.5f), MotPow = new Vector3(0.5f, 0, 5), MotTime = 0.8f, Score = 9, Order = 2 };
        // 511 sets bits 0 through 8, nine pins.
        oper.SetHitSign(511);
        Persistence.SaveOperation(new[] { oper });
        Operation back = Assert.Single(Persistence.LoadOperation());
        // The tuples compare every saved field in a single assert.
        Assert.Equal((oper.Grade, oper.SerPos, oper.SerPow, oper.MotPow, oper.MotTime, oper.Score, oper.Order, oper.HitSign),
            (back.Grade, back.SerPos, back.SerPow, back.MotPow, back.MotTime, back.Score, back.Order, back.HitSign));
    }

    [Fact]
    public void LevelsAreGroupedIntoScenesAndWalkedInOrder()
    {
        Data.LoadData();
        LevelManager.LoadScenes();
        Scene[] scenes = LevelManager.Scenes;
        Assert.Equal(3, scenes.Length);
        for (int i = 0; i < scenes.Length; i++)
        {
            // SceneIndex on a level is one-based, while LevelManager.SceneIndex is zero-based.
            Assert.All(scenes[i].Levels, l => Assert.Equal(i + 1, l.SceneIndex));
            Assert.Equal(scenes[i].Levels.OrderBy(l => l.ID), scenes[i].Levels);
            Assert.Equal(scenes[i].Levels[0].SceneID, scenes[i].Name);
        }

        LevelManager.SceneIndex = 0;
        // From the last level of the first scene, NextLevel moves to the first level of the
        // second.
        LevelManager.LevelIndex = scenes[0].Levels.Count - 1;
        Assert.True(LevelManager.ExistNextLevel());
        LevelManager.NextLevel();
        Assert.Equal((1, 0), (LevelManager.SceneIndex, LevelManager.LevelIndex));

        LevelManager.SceneIndex = 2;
        LevelManager.LevelIndex = scenes[2].Levels.Count - 1;
        Assert.False(LevelManager.ExistNextLevel());
        LevelManager.NextLevel();
        // At the very last level there is no next, and NextLevel leaves both indices unchanged.
        Assert.Equal((2, scenes[2].Levels.Count - 1), (LevelManager.SceneIndex, LevelManager.LevelIndex));
    }

    [Fact]
    public void UnlockLevelAdvancesOnlyFromTheFurthestLevel()
    {
        Data.LoadData();
        LevelManager.LoadScenes();
        Data.UserInfo info = Data.UsersInfo;
        // The saved progress is set to level 1 of the first scene.
        info.Scene = 0; info.Level = 1;

        LevelManager.SceneIndex = 0; LevelManager.LevelIndex = 0;
        // Unlocking from level 0, behind the saved progress, changes nothing.
        LevelManager.UnlockLevel();
        Assert.Equal((0, 1), (info.Scene, info.Level));

        Scene first = LevelManager.Scenes[0];
        int last = first.Levels.Count - 1;
        info.Level = last;
        LevelManager.LevelIndex = last;
        // Unlocking from the furthest level, which is also the scene's last, rolls progress into
        // the next scene.
        LevelManager.UnlockLevel();
        Assert.Equal((1, 0), (info.Scene, info.Level));

        Level unlocksScene = first.Levels[last];
        // SceneCount takes the digit at the end of SceneIDUnlock, so "Scene02" gives 2.
        Assert.Equal(unlocksScene.SceneIDUnlock.Last() - '0', info.SceneCount);

        int withBall = first.Levels.FindIndex(l => !string.IsNullOrEmpty(l.BallIDUnlock));
        LevelManager.LevelIndex = withBall;
        LevelManager.UnlockLevel();
        // Unlocking the same level twice must still leave exactly one copy of its ball's ID.
        LevelManager.UnlockLevel();
        byte id = BallManager.FingBall(first.Levels[withBall].BallIDUnlock).ID;
        Assert.Equal(1, info.BallIDs.Count(b => b == id));
    }
}
