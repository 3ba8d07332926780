/*
 * One test a job of the game, run as a user runs it: the example's scenes and its typed commands.
 * The tests share the engine's static state, so they run one at a time, each with a save folder of
 * its own and the game state as a new start of the program has it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test drives the game through Program.Run with typed command lines, then checks the scene
/// through GameObject.Find, the static fields of NewBehaviourScript1 and the text of save.json.
/// xUnit builds a new instance for each test, so the constructor below runs before every one of
/// them.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Console output is redirected into this writer, so text printed by the game can be checked.
    /// The switch test counts the "Moving!" lines in it.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        // A new temporary folder for each test means a save.json written by one test is never read
        // by the next one.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // The statics are reset before Program.Build runs, so Build sees them as a new start of
        // the program would.
        NewProgram();
        // This collection is static as well, so it is emptied here; otherwise it would carry
        // entries over from an earlier test.
        Questions.enteringColliders.Clear();
        // The redirection comes before Build, so anything printed while the program is built also
        // lands in log.
        Console.SetOut(log);
        Program.Build();
    }

    // The shared state as a new start of the program has it.
    static void NewProgram()
    {
        // New list objects are assigned here. The inventory test calls this between Save and Load
        // to show that Load restores every field on its own.
        NewBehaviourScript1.firstEntered = false;
        NewBehaviourScript1.level = new List<int>();
        NewBehaviourScript1.items = new List<Inventory.objectToSave>();
        NewBehaviourScript1.finalItems = new List<Inventory.objectToSave>();
        (NewBehaviourScript1.lastRoom, NewBehaviourScript1.birdNO) = (0, 0);
    }

    /// <summary>
    /// The commands are joined with newlines into one reader, so each string is read as one input
    /// line and one call can run a whole script.
    /// </summary>
    static void Run(params string[] commands) => Program.Run(new StringReader(string.Join("\n", commands)));

    static GameObject Find(string name) => GameObject.Find(name);
    static Questions Quiz => Find("Player").GetComponent<Questions>();
    /// <summary>
    /// This reads the saved file as raw text, so tests can check exact JSON fragments. It throws if
    /// nothing has saved yet.
    /// </summary>
    static string Save => File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json"));

    /// <summary>
    /// Returns the object name of one of the room's three options: one whose text equals that
    /// room's right answer, or, with right false, the first one in A, B, C order that does not. For
    /// room 2, Skip(3).Take(3) gives A2, B2, C2, and ANSWER2 is compared against their texts.
    /// </summary>
    static string Answer(int room, bool right)
    {
        var q = Quiz;
        string answer = new[] { q.ANSWER1, q.ANSWER2, q.ANSWER3 }[room - 1];
        var texts = new[] { q.A1, q.B1, q.C1, q.A2, q.B2, q.C2, q.A3, q.B3, q.C3 }.Skip(room * 3 - 3).Take(3);
        return texts.First(t => (t.text == answer) == right).name;
    }

    /// <summary>
    /// By the loading test, the scene has replaced the menu after 0.1 s, so waiting 0.2 s always
    /// reaches the level.
    /// </summary>
    static void StartLevel() => Run("send Loader loadScene Game", "wait 0.2");

    static void WinLevel()
    {
        StartLevel();
        // A level is won by answering rooms 1 and 2 correctly, passing in and out of triggers 11
        // and 21 between them, and then answering room 3 correctly.
        Run("click " + Answer(1, true), "enter 11", "exit 11", "click " + Answer(2, true), "enter 21", "exit 21", "click " + Answer(3, true));
    }

    /// <summary>
    /// This passes when the two values differ by at most 0.01.
    /// </summary>
    static void Near(float expected, float actual) => Assert.Equal(expected, actual, 0.01f);

    [Fact]
    public void MenuButtonsShowHelpRestartAndQuit()
    {
        // A won level is added first, so the Empty check proves that restartGame clears the list
        // and saves with lastRoom 1.
        NewBehaviourScript1.level.Add(4);
        Run("send Menu showHelp");
        Assert.NotNull(Find("Help"));
        Run("send Menu showHelp", "send Menu restartGame");
        Assert.Null(Find("Help"));
        Assert.Empty(NewBehaviourScript1.level);
        Assert.Contains("\"level\":[],\"items\":[],\"lastRoom\":1", Save);
        // Once exitGame has set the quit flag, showHelp no longer brings up the help screen.
        Run("send Menu exitGame", "send Menu showHelp");
        Assert.True(Engine.quit);
        Assert.Null(Find("Help"));
    }

    [Fact]
    public void VolumeIconFollowsTheSlider()
    {
        Run("slide Volume 0");
        Assert.Equal("volumeOff", Find("VolumeButton").GetComponent<Image>().sprite.name);
        Run("slide Volume 0.3");
        Assert.Equal("volumeOn", Find("VolumeButton").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void LoadingScreenClimbsThenLoadsTheScene()
    {
        // Right after the load command the text reads 0%. After 0.04 s it reads 50% with the
        // slider at 0.5, and by 0.1 s in total the game scene has replaced the menu.
        Run("send Loader loadScene Game");
        Assert.Equal("0%", Find("LoadingText").GetComponent<Text>().text);
        Run("wait 0.04");
        Assert.Equal("50%", Find("LoadingText").GetComponent<Text>().text);
        Near(0.5f, Find("LoadingSlider").GetComponent<Slider>().value);
        Run("wait 0.06");
        Assert.Null(Find("Menu"));
        Assert.NotNull(Find("Player"));
    }

    [Theory]
    [InlineData(2, "+10", "01:29")]
    [InlineData(5, "+20", "01:59")]
    [InlineData(8, "+30", "02:29")]
    public void LevelStartPicksTheTierAndALevelNotYetWon(int won, string tier, string time)
    {
        // Range(0, won) marks levels 0 to won−1 as won. For example, 5 won levels give board
        // sprites "3+20", "6+20", "9+20" and a timer starting at 01:59.
        NewBehaviourScript1.level.AddRange(Enumerable.Range(0, won));
        StartLevel();
        var q = Quiz;
        Assert.Equal(new[] { "3" + tier, "6" + tier, "9" + tier }, new[] { q.Q1, q.Q2, q.Q3 }.Select(s => s.sprite.name));
        Assert.Equal(time, Find("Timer").GetComponent<Text>().text);
        Assert.NotNull(Find("s1"));
        Assert.Null(Find("s2"));
    }

    [Fact]
    public void AnswersAreShuffledButLettersKeepTheirOrder()
    {
        // The wait stops at 0.08 s, before the scene finishes loading at 0.1 s, so the answer
        // lists can be overwritten before the boards are filled.
        Run("send Loader loadScene Game", "wait 0.08");
        var q = Quiz;
        for (int i = 0; i < 3; i++)
        {
            (q.basicAnswers[i], q.basicWrongAnswers[i * 2], q.basicWrongAnswers[i * 2 + 1]) = ("b", "c", "a");
            (q.basicAnswers[i + 3], q.basicWrongAnswers[i * 2 + 6], q.basicWrongAnswers[i * 2 + 7]) = ("z", "y", "x");
        }
        Run("wait 0.02");
        Assert.Equal("abcxyz", q.A1.text + q.B1.text + q.C1.text + q.A2.text + q.B2.text + q.C2.text);
        var room3 = new[] { q.A3.text, q.B3.text, q.C3.text };
        int answer = int.Parse(q.ANSWER3);
        // Room 3 is checked only as the right number and its two neighbours, in any order.
        Assert.Equal(new[] { answer - 1, answer, answer + 1 }, room3.Select(int.Parse).OrderBy(a => a));
    }

    [Fact]
    public void RightAnswersOpenTheDoorsAndTheThirdWinsTheLevel()
    {
        StartLevel();
        Run("click " + Answer(1, true), "wait 2");
        Assert.Null(Find("s1"));
        // For a turn about z, a quaternion's z is the sine of half the angle. This checks that d1
        // has swung 148.75 degrees, in the negative sense, two seconds after the first right
        // answer.
        Near(MathF.Sin(148.75f * MathF.PI / 360), -Find("d1").transform.rotation.z);
        WinLevel();
        // WinLevel reloads the level and must leave exactly one won index. Level names use index +
        // 1, so index 3 saves "level":[3] and shows "item4" and "item44".
        int level = NewBehaviourScript1.level.Single() + 1;
        Assert.Contains("\"level\":[" + (level - 1) + "]", Save);
        Assert.Equal("item" + level, Find("WonImage1").GetComponent<Image>().sprite.name);
        Assert.Equal("item" + level + level, Find("WonImage11").GetComponent<Image>().sprite.name);
        Assert.Null(Find("s3"));
        Assert.Null(Find("Timer"));
        Assert.False(Find("Camera").GetComponent<EscMenuScript>().enabled);
    }

    [Fact]
    public void AWrongAnswerLosesAndTheLevelResumesInItsRoom()
    {
        StartLevel();
        // A wrong answer in room 2 saves lastRoom 2. Loading again then opens d1 and hides s1, but
        // leaves d2 closed until room 2 is answered.
        Run("click " + Answer(1, true), "enter 11", "exit 11", "click " + Answer(2, false));
        Assert.NotNull(Find("LoseMenu"));
        Assert.Contains("\"lastRoom\":2", Save);
        StartLevel();
        Run("wait 2");
        Assert.Null(Find("s1"));
        Assert.NotEqual(0, Find("d1").transform.rotation.z);
        Assert.Equal(0, Find("d2").transform.rotation.z);
        Run("enter 11", "exit 11", "click " + Answer(2, true), "enter 21");
        Assert.NotNull(Find("s3"));
    }

    [Fact]
    public void TriggersShowAndHideTheBoards()
    {
        StartLevel();
        // Entering trigger 21 before room 2 is solved shows no s3. Trigger 11 shows s2, and after
        // entering 12 and leaving 11 it is hidden again.
        Run("click " + Answer(1, true), "enter 21", "exit 21");
        Assert.Null(Find("s3"));
        Run("enter 11");
        Assert.NotNull(Find("s2"));
        Run("enter 12", "exit 11");
        Assert.Null(Find("s2"));
        Run("exit 12", "enter 11", "exit 11", "click " + Answer(2, true), "enter 21", "exit 21");
        Assert.NotNull(Find("s3"));
        Run("enter 22", "exit 22");
        Assert.Null(Find("s3"));
    }

    [Fact]
    public void RAndDeleteTogetherMarkEightLevelsWon()
    {
        StartLevel();
        // Separate R and Delete presses do nothing. Only both keys in one command mark levels 0 to
        // 7 as won.
        Run("key R", "key Delete");
        Assert.Empty(NewBehaviourScript1.level);
        Run("key R Delete");
        Assert.Contains("\"level\":[0,1,2,3,4,5,6,7]", Save);
    }

    [Fact]
    public void ARewardFollowsTheMouseAndIsSavedOnConfirm()
    {
        WinLevel();
        string name = (NewBehaviourScript1.level[0] + 1).ToString();
        // Each wheel step turns the item 10 degrees: 3 steps give sin(30°/2) = sin(π/12) on y.
        // While it follows the mouse it sits on layer 9.
        Run("send Player winButton1", "mouse 400 100", "wheel 3");
        var item = Find(name).transform;
        Assert.Equal(9, item.gameObject.layer);
        Near(-0.84f, item.position.z);
        Near(MathF.Sin(MathF.PI / 12), item.rotation.y);
        Run("click");
        Assert.NotNull(Find("SureMenu"));
        // unSureButton lets the item follow the mouse again. Moving to x 300 puts it at −0.8
        // before sureButton places it on layer 0 and saves it.
        Run("send Camera unSureButton", "mouse 300 100", "click", "send Camera sureButton");
        Near(-0.8f, item.position.x);
        Assert.Equal(0, item.gameObject.layer);
        Assert.NotNull(Find("ContinueMenu"));
        Assert.Equal(name, NewBehaviourScript1.items.Single().name);
        StartLevel();
        // After a reload, the saved item comes back as a clone with the same position and turn.
        var back = Find(name + "(Clone)").transform;
        Near(-0.8f, back.position.x);
        Near(-0.84f, back.position.z);
        Near(MathF.Sin(MathF.PI / 12), back.rotation.y);
    }

    [Fact]
    public void AfterNineLevelsThreeRewardPairsEndWithTheBird()
    {
        // Eight levels already won make this win the ninth, which leads to the final-reward
        // sequence.
        NewBehaviourScript1.level.AddRange(Enumerable.Range(0, 8));
        WinLevel();
        Run("send Player winButton11", "mouse 400 100", "click", "send Camera sureButton");
        Assert.Equal("itemFinal2", Find("b2").GetComponent<Image>().sprite.name);
        Run("send Camera finalWonB1", "click", "send Camera sureButton");
        Assert.Equal("itemFinal3", Find("b1").GetComponent<Image>().sprite.name);
        Run("send Camera finalWonB2", "click", "send Camera sureButton");
        Assert.Equal("itemFinal5", Find("b1").GetComponent<Image>().sprite.name);
        Run("send Camera finalWonB2");
        Assert.Contains("\"birdNO\":2", Save);
        Assert.Equal(new[] { "Final1", "Final4" }, NewBehaviourScript1.finalItems.Select(i => i.name));
        Assert.Equal("Player", Find("Final6(Clone)").transform.parent.name);
        StartLevel();
        Assert.NotNull(Find("Final1(Clone)"));
        Assert.NotNull(Find("Final4(Clone)"));
        Assert.Equal("Player", Find("Final6(Clone)").transform.parent.name);
        Assert.Null(Find("s1"));
        Assert.Null(Find("d1"));
        Assert.Null(Find("Timer"));
    }

    [Fact]
    public void TheTimerCountsDownChangesColourAndEndsInTheMenu()
    {
        StartLevel();
        var text = Find("Timer").GetComponent<Text>();
        // The waits add up to 28.4, 30.4, 60.1, 80.1 and 89.1 seconds. Under a minute the minutes
        // are dropped ("59"), yellow shows by 60.1 s, red by 80.1 s, and the menu by 89.1 s.
        Run("wait 28.4");
        Assert.Equal("01:01", text.text);
        Run("wait 2");
        Assert.Equal("59", text.text);
        Assert.NotEqual(Color.yellow, text.color);
        Run("wait 29.7");
        Assert.Equal(Color.yellow, text.color);
        Run("wait 20");
        Assert.Equal(Color.red, text.color);
        Run("wait 9");
        Assert.NotNull(Find("Menu"));
    }

    [Fact]
    public void EscapeShowsAndHidesItsMenuButNotWhileTheWonMenuShows()
    {
        StartLevel();
        Run("key Escape");
        Assert.NotNull(Find("EscMenu"));
        Run("key Escape");
        Assert.Null(Find("EscMenu"));
        WinLevel();
        // Escape is ignored while the won menu shows. After winButton1 it works again.
        Run("key Escape");
        Assert.Null(Find("EscMenu"));
        Run("send Player winButton1", "key Escape");
        Assert.NotNull(Find("EscMenu"));
    }

    [Fact]
    public void InventorySavesTheWholeStateAndLoadsItBack()
    {
        NewBehaviourScript1.lastRoom = 3;
        // Load runs before any Save in this test and leaves lastRoom at 3.
        Inventory.Load();
        Assert.Equal(3, NewBehaviourScript1.lastRoom);
        NewBehaviourScript1.firstEntered = true;
        NewBehaviourScript1.level.Add(4);
        // Every field of an item goes through a Save, reset and Load round trip and must come back
        // unchanged.
        NewBehaviourScript1.items.Add(new Inventory.objectToSave("5", 1, 2, 3, 0, 0.5f, 0, 0.8f));
        NewBehaviourScript1.finalItems.Add(new Inventory.objectToSave("Final2", 4, 5, 6, 0, 0, 0, 1));
        NewBehaviourScript1.birdNO = 1;
        Inventory.Save();
        NewProgram();
        Inventory.Load();
        Assert.True(NewBehaviourScript1.firstEntered);
        Assert.Equal(new[] { 4 }, NewBehaviourScript1.level);
        Assert.Equal((3, 1), (NewBehaviourScript1.lastRoom, NewBehaviourScript1.birdNO));
        var item = NewBehaviourScript1.items.Single();
        Assert.Equal(("5", 1f, 2f, 3f, 0f, 0.5f, 0f, 0.8f), (item.name, item.x, item.y, item.z, item.x1, item.y1, item.z1, item.w1));
        Assert.Equal(6, NewBehaviourScript1.finalItems.Single().z);
    }

    [Fact]
    public void SandboxKeysSpawnItemsThatFollowTheMouseUntilAClick()
    {
        // Key 5 spawns an item named "55" at the mouse. Two wheel steps give 20 degrees, so
        // sin(π/18).
        Run("send Loader loadScene Sandbox", "wait 0.2", "mouse 400 100", "key 5", "wheel 2");
        var item = Find("55").transform;
        Near(4.16f, item.position.z);
        Near(MathF.Sin(MathF.PI / 18), item.rotation.y);
        // Once confirmed, the item stays at z 4.16 on layer 0, while the object named "1" is on
        // layer 9 after F1.
        Run("click", "mouse 300 100", "send Camera sureButton", "key F1");
        Near(4.16f, item.position.z);
        Assert.Equal(0, item.gameObject.layer);
        Assert.Equal(9, Find("1").layer);
    }

    [Fact]
    public void WasdMovesSpaceJumpsAndEscapeQuits()
    {
        // Both moves give 0.15 units per hold unit: W 50 gives z 7.5 and D 10 gives x 1.5.
        Run("send Loader loadScene Sandbox", "wait 0.2", "hold W 50", "hold D 10");
        var player = Find("Player").transform;
        Near(7.5f, player.position.z);
        Near(1.5f, player.position.x);
        Run("key Space", "wait 0.5");
        Assert.True(player.position.y > 5);
        Run("wait 5");
        Near(0, player.position.y);
        Run("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheMouseTurnsThePlayerAndTiltsTheCameraWithinItsLimits()
    {
        // Looking turns the player 30 degrees about y and tilts the camera −30 degrees about x.
        // The cursor is left locked.
        Run("send Loader loadScene Sandbox", "wait 0.2", "look 10 100", "wait 1");
        Near(MathF.Sin(MathF.PI / 12), Find("Player").transform.rotation.y);
        Near(-MathF.Sin(MathF.PI / 12), Find("Camera").transform.localRotation.x);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void TheSwitchSlidesTheGatesOnceEasingTowardFiveUnits()
    {
        // The second click, 1 s after the first, starts nothing new, because "Moving!" is printed
        // only once.
        Run("send Loader loadScene Sandbox", "wait 0.2", "click Switch", "wait 1", "click Switch");
        var gate1 = Find("Gate1").transform;
        Assert.InRange(2 - gate1.position.y, 0.5f, 0.7f);
        Run("wait 60");
        Assert.InRange(2 - gate1.position.y, 4.9f, 5);
        // Gate2 mirrors gate1 around y = 2: for each unit gate1 drops, gate2 rises by one unit.
        Near(4 - gate1.position.y, Find("Gate2").transform.position.y);
        Assert.Single(log.ToString().Split("Moving!").Skip(1));
    }

    [Fact]
    public void TheSignFacesTheCamera()
    {
        Run("send Loader loadScene Sandbox", "wait 0.2");
        var sign = Find("Sign").transform;
        var toCamera = (Find("Camera").transform.position - sign.position).normalized;
        // The sign's forward vector must point straight at the camera.
        Near(0, Vector3.Distance(toCamera, sign.forward));
    }

    [Fact]
    public void TheFanTurnsEightDegreesAFrameAroundItsPoint()
    {
        Run("send Loader loadScene Sandbox", "wait 0.2");
        var fan = Find("Fan").transform;
        var before = fan.position - Find("FanPoint").transform.position;
        // A 0.02 s wait is taken as one frame. In it, the fan's offset from FanPoint must turn by
        // 8 degrees about the up axis.
        Run("wait 0.02");
        Near(0, Vector3.Distance(Quaternion.AngleAxis(8, Vector3.up) * before, fan.position - Find("FanPoint").transform.position));
    }
}
