/*
 * Drives the whole game through HostRun, one scripted session per test. Each test builds a save
 * directory, sometimes from the Trained profile with XML text replaced, then joins its command
 * arrays in order into one script and runs it. It checks the returned text log and the files the
 * run writes into that directory. ToVersus and ToLevels are put first so each script starts from a
 * known menu, and Number reads the last numeric readout printed for a path. Several asserts cut
 * the log at a "> show" echo so they only see state printed after that command.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One test for each thing the game offers, driving the host's scenes with its typed commands.</summary>
public class PlayTests
{
    /// <summary>
    /// Scene root prefixes; each ends in a slash so child names append directly.
    /// </summary>
    const string Menu = "UI/Main/MainMenu/", Versus = "UI/Main/VersusMenu/", Story = "UI/Main/StoryMenu/", Debug = "UI/Main/Debug/DebugPanel/";
    /// <summary>
    /// Reaches the versus setup screen from the main menu; setup clicks are appended after it.
    /// </summary>
    static readonly string[] ToVersus = { "wait 3", "click " + Menu + "Bar/Buttons/Versus" };
    /// <summary>
    /// Opens the story menu and enters the current scene via SceneNow, leaving the level list
    /// showing for picks such as level_3.
    /// </summary>
    static readonly string[] ToLevels = { "wait 3", "click " + Menu + "Bar/Buttons/Story", "click " + Story + "SceneView/SceneList/SceneNow", "wait 0.5" };
    /// <summary>
    /// The standard throw; other tests pass 0.1 or 0.9 as the first argument instead.
    /// </summary>
    const string Throw = "flick 0.5 0.2 0.6";

    /// <summary>
    /// Parts are flattened in argument order, so navigation runs before the test's own commands.
    /// The save argument is a directory, since tests later read UserInfo.xml and Operation.xml from
    /// it.
    /// </summary>
    static string Run(string save, params string[][] parts) => HostRun.Run(save, parts.SelectMany(p => p).ToArray());
    /// <summary>
    /// Lets an inline command list be passed next to the static arrays in Run's params.
    /// </summary>
    static string[] C(params string[] commands) => commands;
    /// <summary>
    /// Takes the last match, so a path shown several times yields its final value; for "…/Total
    /// number=42" it returns 42. Regex.Escape keeps "(Clone)" literal, and a path never printed
    /// with number= makes Last throw.
    /// </summary>
    static int Number(string output, string path) => int.Parse(Regex.Matches(output, Regex.Escape(path) + " number=(\\d+)").Last().Groups[1].Value);

    [Fact]
    public void VersusGameRunsFromFlickToReport()
    {
        // Picks Turn2 on scene_0, then six throws with 12 seconds each; the asserts expect the
        // report to be on screen by the final show.
        string output = Run(HostRun.Save(HostRun.Trained), ToVersus,
            C("click " + Versus + "SceneView/SceneList/Center/scene_0/Turn/Turn2", "click " + Versus + "Btn_Start", "wait 1"),
            Enumerable.Repeat(C(Throw, "wait 12"), 6).SelectMany(c => c).ToArray(), C("show UI/Main"));
        int score = Number(output, "ScoreBorderLast(Clone)/Total");
        Assert.Equal(score, Number(output, "Report/Board/Versus/One/Num"));
        // Gold is the score divided by ten in integer division, so a score of 47 gives 4.
        Assert.Equal(score / 10, Number(output, "Report/Board/Versus/Gold/Num"));
        Assert.InRange(score, 1, 90);
        // A versus report offers no Next button, unlike a won story level.
        Assert.DoesNotContain("Report/Board/Buttons/Btn_Next", output);
    }

    [Fact]
    public void BossLevelWonUnlocksTheNextSceneAndGoesOn()
    {
        // Raising the saved Level from 0 to 3 is what lets level_3 be picked in the list.
        string save = HostRun.Save(HostRun.Trained.Replace("<Level>0</Level>", "<Level>3</Level>"));
        // Fifty throw-and-wait rounds; the closing commands expect the unlock prompt to be up by
        // then.
        string output = Run(save, ToLevels, C("click " + Story + "LevelView/LevelList/ScrollView(Clone)/level_3", "click " + Story + "Btn_Start", "wait 1"),
            Enumerable.Repeat(C(Throw, "wait 12"), 50).SelectMany(c => c).ToArray(),
            C("show UI/Main/Report/Unlock", "click UI/Main/Report/Unlock/Btn_Yes", "click UI/Main/Report/Board/Buttons/Btn_Next", "wait 1", "show UI/Main/LevelNum"));
        Assert.Contains("Unlock/Text label=\"You unlocked a new scene: Scene02!\"", output);
        // The unlock must also be written to UserInfo.xml, not just shown.
        Assert.Contains("<SceneCount>2</SceneCount>", File.ReadAllText(Path.Combine(save, "UserInfo.xml")));
        // After Btn_Next the HUD reads scene 2, level 1.
        Assert.Equal((2, 1), (Number(output, "LevelNum/Scene"), Number(output, "LevelNum/Level")));
    }

    [Fact]
    public void VersusSetupPicksBallsOpponentTurnsAndComputerLevel()
    {
        // One script walks every setup control; later asserts depend on this order, for example
        // NextPlayer twice reaching Com.
        string output = Run(HostRun.Save(HostRun.Trained), ToVersus,
            C("click " + Versus + "1P/Next", "click " + Versus + "2P/NextPlayer", "show " + Versus + "2P",
              "click " + Versus + "2P/NextPlayer", "click " + Versus + "2P/NextBall", "show " + Versus,
              "click " + Versus + "SceneView/SceneList/Center/scene_0/Turn/Turn1", "show " + Versus + "SceneView",
              "click " + Versus + "Btn_Start", "click " + Versus + "AISetting/Crazy", "click " + Versus + "AISetting/Yes", "wait 1",
              "show UI/Main/ScoreBoard/PlayerName2", "show UI/Main/ScoreBoard/Board/Numbers"));
        // The trailing "\n" pins the match to the end of the node path, so a longer path under
        // 2P/2P won't satisfy it.
        Assert.Contains("2P/2P\n", output);
        Assert.Contains("VersusMenu/1P/Ball/Bowling_02(Clone)\n", output);
        Assert.Contains("VersusMenu/2P/Com\n", output);
        Assert.Contains("VersusMenu/2P/Ball/Bowling_01(Clone)\n", output);
        // Only the log after Turn1 was clicked is checked, so the circle must have moved off
        // Turn0.
        string turns = output.Substring(output.IndexOf("> show " + Versus + "SceneView"));
        Assert.Contains("scene_0/Turn/Turn1/Circle", turns);
        Assert.DoesNotContain("scene_0/Turn/Turn0/Circle", turns);
        Assert.Contains("PlayerName2/Com\n", output);
        Assert.Equal(6, Regex.Matches(output, "SceneNum number=").Count);

        // A second run with one byte entry removed from the saved list checks which ball the
        // friend gets then.
        output = Run(HostRun.Save(HostRun.Trained.Replace("<unsignedByte>2</unsignedByte>", "")), ToVersus, C("click " + Versus + "2P/NextPlayer", "show " + Versus + "2P"));
        Assert.Contains("2P/Ball/Bowling_01(Clone)\n", output);
    }

    [Fact]
    public void ComputerReplaysTheBundledThrowsOnItsTurn()
    {
        // The COM bubble and the AI log line show the opponent picked by LastPlayer here is the
        // computer. The final 24-second wait leaves time for the computer's own throws.
        string output = Run(HostRun.Save(HostRun.Trained), ToVersus,
            C("click " + Versus + "2P/LastPlayer", "click " + Versus + "Btn_Start", "click " + Versus + "AISetting/Hard", "click " + Versus + "AISetting/Yes", "wait 1",
              Throw, "wait 12", Throw, "wait 12", "show UI/Main/HUD", "wait 24", "show UI/Main/ScoreBoard/Board/Player2"));
        Assert.Contains("HUD/Dialog/Bubble/COM", output);
        // The computer logs each operation it replays with its ID and grade.
        Assert.Matches(@"AI:Operate > ID:\d+ Grade", output);
        Assert.Contains("Player2/ScoreBorder(Clone)/First number=", output);
    }

    [Fact]
    public void FriendPlaysAfterTheFirstPlayersFrame()
    {
        // The first HUD show comes before any throw and the second after two, so both the 1P and
        // 2P bubbles appear.
        string output = Run(HostRun.Save(HostRun.Trained), ToVersus,
            C("click " + Versus + "2P/NextPlayer", "click " + Versus + "Btn_Start", "wait 1", "show UI/Main/HUD",
              Throw, "wait 12", Throw, "wait 12", "show UI/Main/HUD", Throw, "wait 12", "show UI/Main/ScoreBoard"));
        Assert.Contains("HUD/Dialog/Bubble/1P", output);
        Assert.Contains("HUD/Dialog/Bubble/2P", output);
        Assert.Contains("PlayerName2/2P", output);
        Assert.Contains("Player2/ScoreBorder(Clone)/First number=", output);
    }

    [Fact]
    public void StoryLevelIsWonWhenEveryPinFalls()
    {
        string save = HostRun.Save(HostRun.Trained);
        // Two balls, the second flicked from 0.1, are expected to clear every pin.
        string output = Run(save, ToLevels, C("click " + Story + "Btn_Start", "wait 1", Throw, "wait 6", "flick 0.1 0.2 0.6", "wait 6", "show UI/Main"));
        Assert.Equal(0, Number(output, "BottleCount/Num"));
        Assert.Contains("Report/Board/Bowling sprite=Icon_Win", output);
        Assert.Contains("Report/Board/Buttons/Btn_Next", output);
        // The win advances the saved Level from 0 to 1.
        Assert.Contains("<Level>1</Level>", File.ReadAllText(Path.Combine(save, "UserInfo.xml")));
    }

    [Fact]
    public void StoryLevelIsLostWhenTheBallsRunOutAndAReliveBuysOne()
    {
        // Two flicks from 0.9 use up the level's balls; Btn_Buy is then pressed on the loss
        // report.
        string output = Run(HostRun.Save(HostRun.Trained.Replace("<Level>0</Level>", "<Level>1</Level>")), ToLevels,
            C("click " + Story + "LevelView/LevelList/ScrollView(Clone)/level_1", "click " + Story + "Btn_Start", "wait 1",
              "flick 0.9 0.2 0.6", "wait 6", "flick 0.9 0.2 0.6", "wait 6", "show UI/Main",
              "click UI/Main/Report/Board/Buttons/Btn_Buy", "wait 1", "show UI/Main/BallCount"));
        Assert.Contains("Report/Board/Bowling sprite=Icon_Lost", output);
        // Buying a relive costs 20 gold and restores one ball.
        Assert.Equal(20, Number(output, "Btn_Buy/Gold"));
        Assert.Equal(1, Number(output, "BallCount/Num"));
        // Neither the loss report nor anything else in the log offers Btn_Next.
        Assert.DoesNotContain("Btn_Next", output);
    }

    [Fact]
    public void MainMenuTogglesSoundAndAsksBeforeQuitting()
    {
        // A fresh save without the Trained profile; Escape raises the quit prompt, which is
        // confirmed.
        string output = Run(HostRun.Save(), C("wait 3", "click " + Menu + "Btn_Music", "click " + Menu + "Btn_Sound", "click " + Menu + "Bar/Buttons/MoreGame",
            "show " + Menu, "key Escape", "show UI/Main/Prompt", "click UI/Main/Prompt/Btn_Yes", "show UI"));
        Assert.Contains("Btn_Music/Button sprite=BtnMusci_off", output);
        Assert.Contains("Btn_Sound/Button sprite=BtnSound_off", output);
        // MoreGame goes out to the Android bridge, which logs the call.
        Assert.Contains("AndroidAPI: ShowMoreGame", output);
        Assert.Contains("Prompt/Text label=\"Do you want to quit the game?\"", output);
        // Confirming quit ends the session, so the final "show UI" is never echoed.
        Assert.DoesNotContain("> show UI\n", output);
    }

    [Fact]
    public void StoryLevelSelectLocksWhatIsNotYetOpen()
    {
        // On the Trained save, Btn_Next reaches a locked scene; Btn_Last returns to the open one
        // before entering.
        string output = Run(HostRun.Save(HostRun.Trained), C("wait 3", "click " + Menu + "Bar/Buttons/Story",
            "click " + Story + "SceneView/SceneList/Buttons/Btn_Next", "click " + Story + "SceneView/SceneList/SceneNow", "show " + Story + "SceneView/SceneList/SceneNow",
            "click " + Story + "SceneView/SceneList/Buttons/Btn_Last", "click " + Story + "SceneView/SceneList/SceneNow", "wait 0.5",
            "click " + Story + "LevelView/LevelList/ScrollView(Clone)/level_1", "show " + Story + "LevelView/LevelList/ScrollView(Clone)/level_1", "show " + Story,
            "click " + Story + "LevelView/LevelList/ScrollView(Clone)/level_0", "click " + Story + "Btn_Start", "wait 1", "show UI/Main/LevelNum"));
        Assert.Contains("SceneNow/Lock sprite=Lock", output);
        Assert.Contains("level_1/Lock", output);
        Assert.Contains("level_1/Unlock/Bowling_03(Clone)", output);
        // From the show of the whole story menu up to the next click, Btn_Start must not be listed
        // as clickable while locked level_1 is selected.
        string list = output.Substring(output.IndexOf("> show " + Story + "\n"));
        Assert.DoesNotContain("StoryMenu/Btn_Start [click]", list.Substring(0, list.IndexOf("> click")));
        // Choosing level_0 and starting gives scene 1, level 1.
        Assert.Equal((1, 1), (Number(output, "LevelNum/Scene"), Number(output, "LevelNum/Level")));
    }

    [Fact]
    public void PauseMenuStopsTheGameAndLeavesForTheMenu()
    {
        // The game is paused, music is toggled in the pause menu, and a throw is tried while
        // paused before continuing, pausing again and exiting.
        string output = Run(HostRun.Save(HostRun.Trained), ToVersus, C("click " + Versus + "Btn_Start", "wait 1",
            "click UI/Main/BtnPause", "click UI/Main/Menu/Btn_Music", Throw, "wait 3", "show UI/Main/Menu", "click UI/Main/Menu/Btn_Continue", "show UI/Main",
            "pause", "click UI/Main/Menu/Btn_Exit", "wait 1", "show " + Menu));
        Assert.Contains("Menu/Btn_Music sprite=BtnMusci_off", output);
        // The throw made while paused never scores, so no first-ball number is printed anywhere.
        Assert.DoesNotContain("ScoreBorder(Clone)/First number=", output);
        // After Btn_Continue the pause menu no longer shows under UI/Main.
        Assert.DoesNotContain("Main/Menu/Btn_Continue", output.Substring(output.IndexOf("> show UI/Main\n")));
        // Music switched off in the pause menu stays off on the main menu.
        Assert.Contains("MainMenu/Btn_Music/Button sprite=BtnMusci_off", output);
    }

    [Fact]
    public void TutorialWalksANewPlayerThroughTheFirstThrow()
    {
        // A fresh save so the tutorial has not been seen yet.
        string save = HostRun.Save();
        // Each Help page is dismissed by clicking its mask background, and one real throw is made
        // in the middle.
        string output = Run(save, ToVersus, C("click " + Versus + "Btn_Start", "wait 1", "show UI/Main/Help", "click UI/Main/Help/Help1/MaskUI/Bg", "show UI/Main/Help",
            "click UI/Main/Help/Help2/MaskUI/Bg", Throw, "wait 1.5", "show UI/Main/Help", "click UI/Main/Help/Help1/MaskUI/Bg", "wait 8", "show UI/Main/ScoreBoard/Board/Player1"));
        Assert.Contains("Touch the ball and drag", output);
        Assert.Contains("Flick your finger up", output);
        Assert.Contains("swipe left or right to spin", output);
        Assert.Matches(@"Player1/ScoreBorder\(Clone\)/(First number|SignFirst sprite)=", output);
        // Finishing the walk-through stores Help as 4 in UserInfo.xml.
        Assert.Contains("<Help>4</Help>", File.ReadAllText(Path.Combine(save, "UserInfo.xml")));
    }

    [Fact]
    public void DebugPanelKnocksAllPinsUnlocksAndSetsTheComputer()
    {
        // Opens the debug panel mid-game; the AILevel slider is set to 0.75 before the panel is
        // closed and the folded panel is shown.
        string output = Run(HostRun.Save(HostRun.Trained), ToVersus, C("click " + Versus + "Btn_Start", "wait 1", "click UI/Main/Debug",
            "click " + Debug + "AllHit", "wait 6", "click " + Debug + "Unlock", "slide " + Debug + "AILevel 0.75", "click " + Debug + "Collider",
            "click " + Debug + "AnalyzerMemory", "show UI/Main", "click UI/Main/Debug", "show UI/Main/Debug"));
        Assert.Contains("Player1/ScoreBorder(Clone)/SignFirst sprite=sign_strike", output);
        Assert.Contains("Unlock/Text label=\"1-2\"", output);
        Assert.Contains("AILevel/Text label=\"AI:Hard\"", output);
        Assert.Contains("Collider/Text label=\"网格\"", output);
        Assert.Contains("GC Memory", output);
        // Carriage returns are stripped first; the log must end with the debug panel folded back
        // to its single button.
        Assert.EndsWith("> show UI/Main/Debug\nDebug [click]\n", output.Replace("\r", ""));
    }

    [Fact]
    public void RecordedThrowPanelListsSavesAndReplaysThrows()
    {
        string save = HostRun.Save(HostRun.Trained);
        // Operation opens the recorded-throw panel, whose buttons are pressed by their on-screen
        // labels with gui. The script lists, saves and plays a throw, deletes three times, throws
        // twice and saves again.
        string output = Run(save, ToVersus, C("click " + Versus + "Btn_Start", "wait 1", Throw, "wait 12", "click UI/Main/Debug", "click " + Debug + "Operation",
            "wait 0.1", "show " + Debug + "AllHit", "gui 第2列表", "gui 数据", "show " + Debug + "AllHit", "gui 保存", "gui 播放", "wait 10", "show UI/Main/ScoreBoard/Board/Player1",
            "wait 2", "gui 删除", "gui 删除", "gui 删除", Throw, "wait 12", Throw, "wait 12", "gui 保存"));
        // At first the first list is selected with 12 entries and the second holds 9.
        Assert.Contains("[>>第1列表 [12]<<]  [第2列表 [9]]", output);
        Assert.Contains("gui: [第1列表 [12]]  [>>第2列表 [9]<<]", output);
        Assert.Contains("发球位置:", output);
        Assert.Contains("总共保存操作数据[1]条", output);
        // Saving writes the entries to Operation.xml in the save directory.
        Assert.Contains("<od>1</od>", File.ReadAllText(Path.Combine(save, "Operation.xml")));
        Assert.Matches(@"Player1/ScoreBorder\(Clone\)/(Second number|SignSecond sprite)=", output);
        // The deletes and new throws must never push the second list to 10 entries.
        Assert.DoesNotContain("第2列表 [10]", output);
        Assert.Contains("总共保存操作数据[3]条", output);
    }

    [Fact]
    public void LevelEditorAddsAndDeletesLevels()
    {
        string output = Run(HostRun.Save(HostRun.Trained), ToLevels, C("click " + Story + "Btn_Start", "wait 1",
            "call LevelEditor LevelEditor GetLevelNum", "call LevelEditor LevelEditor AddNewLevel", "call LevelEditor LevelEditor GetLevelNum",
            "call LevelEditor LevelEditor AddNewLevel 0", "call LevelEditor LevelEditor DeleteLevel", "call LevelEditor LevelEditor DeleteLevel",
            "call LevelEditor LevelEditor GetLevelNum"));
        // Only single-digit "[1-n]" readouts are matched, in log order. The three GetLevelNum
        // calls read 1-1, then 1-4 after an add, then 1-3 after another add and two deletes.
        Assert.Equal(new[] { "[1-1]", "[1-4]", "[1-3]" }, Regex.Matches(output, @"\[1-\d\]").Select(m => m.Value));
    }
}
