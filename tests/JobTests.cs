/*
 * Drives the game as a player would, through host commands sent with Program.Step at 0.1 seconds a
 * frame, reading widgets from GameScene.Current or the summary from Program.Show. The constructor
 * gives each test its own empty PlayerPrefs folder and a fresh scene. Restart stands for a new
 * launch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// One test a job of shared/jobs.md, through the host's scene at 10 frames a second. The engine's
// state is static, so all tests sit in this one class and run one at a time.
public class JobTests
{
    static GameScene S => GameScene.Current;

    static readonly string[] ShippedTasks = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Texts", "zadania.txt"));

    public JobTests()
    {
        // Each test gets a new folder with no PlayerPrefs file; since the path differs from the
        // one last loaded, PlayerPrefs drops what it held and reads afresh.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "bomb-tests", Guid.NewGuid().ToString());
        Engine.sceneBuilder = GameScene.Build;
        Restart();
    }

    // As a new process: the static add-hint flag is back, and PlayerPrefs come from the file.
    static void Restart()
    {
        // visText is static and lives through Engine.Load, so it is reset by hand; the Step then
        // runs each component's Start and first Update.
        Field(typeof(GameManager), "visText").SetValue(null, true);
        Engine.Load(0);
        Step(null);
    }

    static void Step(string command) => Program.Step(command, 0.1f);

    static FieldInfo Field(Type type, string name) => type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);

    static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 10); i++)
        {
            Step(null);
        }
    }

    // Taps the question button's wiring without waiting; turns must go round from the player shown.
    static List<string>[] Draw(int players, int draws)
    {
        List<string>[] seen = Enumerable.Range(0, players).Select(_ => new List<string>()).ToArray();
        // "Gracz #3" gives first = 2, so with 4 players the draws go to indices 2, 3, 0, 1, 2. The
        // first draw is the task already shown; later ones invoke onClick directly, past Tap's
        // interactable check.
        int first = int.Parse(S.playerText.text.Substring("Gracz #".Length)) - 1;
        for (int i = 0; i < draws; i++)
        {
            if (i > 0)
            {
                S.questionButton.onClick.Invoke();
            }
            int player = (first + i) % players;
            Assert.Equal("Gracz #" + (player + 1), S.playerText.text);
            seen[player].Add(S.taskText.text);
        }
        return seen;
    }

    [Fact]
    public void PlayerCountStartsAtFourFollowsTheSliderAndIsClampedOrPutBack()
    {
        // The field reads 4 after the first frame; 25 must clamp to the top, and after 1 then 3.5
        // both slider and field must end at the minimum 2.
        Assert.Equal("4", S.playersField.text);
        Step("slide 7");
        Assert.Equal("7", S.playersField.text);
        Step("players 3");
        Assert.Equal(3, S.slider.value);
        Step("players 25");
        Assert.Equal((10f, "10"), (S.slider.value, S.playersField.text));
        Step("players 1");
        Step("players 3.5");
        Assert.Equal((2f, "2"), (S.slider.value, S.playersField.text));
    }

    [Fact]
    public void StartShowsPlayerOneATaskTheTickAndBlocksTheQuestionButtonForASecond()
    {
        Step("start");
        Assert.StartsWith("[game]", Program.Show());
        Assert.Equal("Gracz #1", S.playerText.text);
        Assert.Contains(S.taskText.text, ShippedTasks);
        Assert.True(S.audioSource.isPlaying && S.audioSource.loop);
        Assert.Equal("tick", S.audioSource.clip.name);
        Assert.False(S.questionButton.interactable);
        Wait(1);
        Assert.True(S.questionButton.interactable);
        Step("next");
        Assert.Equal("Gracz #2", S.playerText.text);
        Assert.False(S.questionButton.interactable);
    }

    [Fact]
    public void EachPlayerGetsTheWholePoolOnceEveryCyclePastTwoCycles()
    {
        Step("players 2");
        Step("start");
        int pool = ShippedTasks.Length;
        // Each player gets 2 * pool + 1 draws and must see every shipped task once in its first
        // pool draws and once in the next; a pool of 30 means 122 draws, 61 each.
        foreach (List<string> tasks in Draw(2, 4 * pool + 2))
        {
            Assert.Equal(ShippedTasks.OrderBy(t => t), tasks.Take(pool).OrderBy(t => t));
            Assert.Equal(ShippedTasks.OrderBy(t => t), tasks.Skip(pool).Take(pool).OrderBy(t => t));
        }
    }

    [Fact]
    public void BombGoesOffAfterTwentyToFiftySecondsAndTheBoomButtonStartsAgain()
    {
        Step("start");
        float seconds = 0;
        // Counts 0.1-second frames until the boom canvas shows, stopping at 60 seconds so that a
        // bomb that never goes off fails the range check instead of hanging.
        while (!S.boomCanvas.gameObject.activeSelf && seconds < 60)
        {
            Step(null);
            seconds += 0.1f;
        }
        Assert.InRange(seconds, 20f, 50f);
        Assert.StartsWith("[boom]", Program.Show());
        Assert.Equal(("boom", false, true), (S.audioSource.clip.name, S.audioSource.loop, S.audioSource.isPlaying));
        // The boom screen must survive this again and six frames; two frames later a second again
        // must start a round on the tick clip.
        Step("again");
        Wait(0.6f);
        Assert.StartsWith("[boom]", Program.Show());
        Wait(0.2f);
        Step("again");
        Assert.StartsWith("[game]", Program.Show());
        Assert.Equal("tick", S.audioSource.clip.name);
        Draw(4, 5);
    }

    [Fact]
    public void SoundSwitchMutesIsRememberedAfterRestartAndReplaysTheLastClip()
    {
        Step("sound");
        Assert.True(S.audioSource.mute);
        Assert.True(S.soundOnButton.gameObject.activeSelf && !S.soundOffButton.gameObject.activeSelf);
        Step("back");
        Assert.False(Engine.running);
        Restart();
        Assert.True(S.audioSource.mute);
        Assert.True(S.soundOnButton.gameObject.activeSelf);
        Step("start");
        Assert.Equal("tick", S.audioSource.clip.name);
        S.soundOnButton.onClick.Invoke();
        Assert.Equal((false, true, true), (S.audioSource.mute, S.audioSource.isPlaying, S.audioSource.loop));
    }

    [Fact]
    public void CustomTaskIsSavedOnceAndJoinsThePoolAfterARestartButAnEmptyOneDoesNot()
    {
        Step("add Zagwiżdż hymn.");
        Assert.False(S.addPanel.activeSelf);
        Step("add Zagwiżdż hymn.");
        Step("add   ");
        Step("back");
        Restart();
        Step("players 2");
        Step("start");
        List<string> pool = ShippedTasks.Append("Zagwiżdż hymn.").OrderBy(t => t).ToList();
        // Player 0 gets one pool's worth of draws, matched order-free against the shipped tasks
        // plus one copy of the custom, so the repeated add counts once and the empty one not at
        // all.
        Assert.Equal(pool, Draw(2, 2 * pool.Count)[0].OrderBy(t => t));
    }

    [Fact]
    public void WipeLeavesOnlyShippedTasksAndNewCustomsStartAtCustomZero()
    {
        Step("add Zagwiżdż hymn.");
        Step("add Podskocz.");
        Step("wipe");
        Step("players 2");
        Step("start");
        Assert.Equal(ShippedTasks.OrderBy(t => t), Draw(2, 2 * ShippedTasks.Length)[0].OrderBy(t => t));
        Step("back");
        Step("add Klaśnij.");
        Assert.Equal("Klaśnij.", PlayerPrefs.GetString("Custom0"));
    }

    [Fact]
    public void BackReloadsTheMenuFromARoundAndQuitsSavingFromTheMenu()
    {
        Assert.True(S.addText.gameObject.activeSelf);
        Step("add Podskocz.");
        Step("start");
        Step("back");
        // It comes the frame after the first back, with Escape still in Input.lastKeys, so
        // GetKeyDown sees no new press and the menu must keep running.
        Step("back");
        Assert.True(Engine.running);
        Assert.StartsWith("[menu]", Program.Show());
        Assert.False(S.addText.gameObject.activeSelf);
        Step("sound");
        Step("back");
        Assert.False(Engine.running);
        // Quitting cleared PlayerPrefs' loaded state, so these reads load the file again and check
        // what was saved, not only what was set.
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("sound", -1), PlayerPrefs.GetInt("CustomCount", -1)));
    }

    [Fact]
    public void BackgroundStartsOnThePaletteAndMovesTenPercentEveryHalfSecond()
    {
        BackgroundChange change = S.background.GetComponent<BackgroundChange>();
        Color[] palette = (Color[])Field(typeof(BackgroundChange), "possibleColors").GetValue(change);
        Color target = (Color)Field(typeof(BackgroundChange), "toColor").GetValue(change);
        Assert.Contains(palette, p => palette.Any(q => Color.Lerp(p, q, 0.1f).Equals(S.background.color)));
        Color before = S.background.color;
        // Three frames make 0.3 s and leave the colour alone; two more reach 0.5 s and one 10%
        // step towards the target read beforehand.
        Wait(0.3f);
        Assert.Equal(before, S.background.color);
        Wait(0.2f);
        Assert.Equal(Color.Lerp(before, target, 0.1f), S.background.color);
    }

    [Fact]
    public void ScreenInfoGivesTheMainCamerasViewInWorldUnits()
    {
        S.mainCamera.orthographicSize = 4f;
        // Size 4 gives 8 units of height; on the fixed 1080 by 1920 screen the width is 8 * 1080 /
        // 1920 = 4.5.
        Assert.Equal(8f, ScreenInfo.getUnitsHeight(), 3);
        Assert.Equal(8f * UnityEngine.Screen.width / UnityEngine.Screen.height, ScreenInfo.getUnitsWidth(), 3);
    }
}
