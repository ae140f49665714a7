/*
 * Runs the game scene from a console: a reader thread queues typed lines, and the main loop, about
 * thirty times a second, applies at most one of them to the widgets and runs one engine frame with
 * the real elapsed time. The screen summary from Show is printed after a typed command or when the
 * visible canvas changes. End of input calls Application.Quit, and the loop ends after the next
 * frame has carried the quit out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the part of the Unity player on a console: runs the scene's frames in real time, turns typed
/// commands into taps and key presses, and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        BlockingCollection<string> typed = new BlockingCollection<string>();
        // ReadLine blocks, so it runs on a background thread, which does not hold the process open
        // once Main returns.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed.Add(line);
            }
            typed.CompleteAdding();
        }) { IsBackground = true }.Start();

        Engine.sceneBuilder = GameScene.Build;
        Engine.Load(0);
        Stopwatch clock = Stopwatch.StartNew();
        string shownCanvas = null;
        while (Engine.running)
        {
            // The sleep only paces the loop; frame time comes from the stopwatch, so oversleeping
            // to 40 ms gives a deltaTime of 0.04.
            Thread.Sleep(33);
            bool hasCommand = typed.TryTake(out string command);
            if (!hasCommand && typed.IsCompleted)
            {
                Application.Quit();
            }
            float deltaTime = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Step(command, deltaTime);
            // shownCanvas starts null and CanvasShown never returns null, so the first frame
            // always prints; the running check skips the scene that the quitting frame has torn
            // down.
            if (Engine.running && (hasCommand || CanvasShown() != shownCanvas))
            {
                shownCanvas = CanvasShown();
                Console.WriteLine(Show() + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// Does one typed command, then runs one frame; keys are held for that frame only.
    /// </summary>
    public static void Step(string command, float deltaTime)
    {
        // Keys a command adds are held during this frame's Updates and cleared after it. The frame
        // copies them into Input.lastKeys, so the same key on two frames in a row makes only one
        // GetKeyDown press.
        if (command != null)
        {
            Do(command.Trim());
        }
        Engine.Frame(deltaTime);
        Input.heldKeys.Clear();
    }

    static void Do(string command)
    {
        GameScene s = GameScene.Current;
        // Splits at the first space: "players 3.5" gives players and 3.5, while "add   ", trimmed
        // to "add", gives empty text. Unknown words do nothing.
        int space = command.IndexOf(' ');
        string text = space < 0 ? "" : command.Substring(space + 1);
        switch (space < 0 ? command : command.Substring(0, space))
        {
            case "players":
                if (s.playersField.gameObject.activeInHierarchy)
                {
                    s.playersField.text = text;
                    s.playersField.onEndEdit.Invoke();
                }
                break;
            case "slide":
                // The slider's setter clamps the number and fires onValueChanged only when it
                // changes.
                if (s.slider.gameObject.activeInHierarchy && float.TryParse(text, out float value))
                {
                    s.slider.value = value;
                }
                break;
            case "start":
                Tap(s.startButton);
                break;
            case "next":
                Tap(s.questionButton);
                break;
            case "again":
                Tap(s.boomButton);
                break;
            case "sound":
                Tap(s.soundOnButton.gameObject.activeSelf ? s.soundOnButton : s.soundOffButton);
                break;
            case "add":
                Tap(s.plusButton);
                // The text is entered only if the plus tap opened the panel, which needs the menu
                // showing.
                if (s.addPanel.activeInHierarchy)
                {
                    s.addField.text = text;
                    Tap(s.okButton);
                }
                break;
            case "wipe":
                Input.heldKeys.UnionWith(new[] { KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.R });
                break;
            case "back":
                Input.heldKeys.Add(KeyCode.Escape);
                break;
        }
    }

    static void Tap(Button button)
    {
        if (button.gameObject.activeInHierarchy && button.interactable)
        {
            button.onClick.Invoke();
        }
    }

    static string CanvasShown()
    {
        GameScene s = GameScene.Current;
        // Boom is the fallback: it is reported whenever neither the menu nor the game canvas is
        // active.
        return s.menuCanvas.gameObject.activeSelf ? "menu" : s.gameCanvas.gameObject.activeSelf ? "game" : "boom";
    }

    public static string Show()
    {
        GameScene s = GameScene.Current;
        List<string> lines = new List<string> { "[" + CanvasShown() + "]" };
        if (s.menuCanvas.gameObject.activeSelf)
        {
            lines.Add($"players: field \"{s.playersField.text}\", slider {s.slider.value} ({s.slider.minValue}..{s.slider.maxValue})");
            if (s.addText.gameObject.activeInHierarchy)
            {
                lines.Add("hint: " + s.addText.text);
            }
            if (s.addPanel.activeInHierarchy)
            {
                lines.Add($"add panel open, field \"{s.addField.text}\"");
            }
            lines.Add(s.soundOnButton.gameObject.activeSelf ? "sound button: on (sound is off)" : "sound button: off (sound is on)");
        }
        if (s.gameCanvas.gameObject.activeSelf)
        {
            lines.Add(s.playerText.text + ": " + s.taskText.text);
        }
        foreach (Button button in new[] { s.startButton, s.soundOnButton, s.soundOffButton, s.plusButton, s.okButton, s.minusButton, s.questionButton, s.boomButton })
        {
            if (button.gameObject.activeInHierarchy && !button.interactable)
            {
                lines.Add("not interactable: " + button.gameObject.name);
            }
        }
        AudioSource audio = s.audioSource;
        lines.Add("audio: " + (audio.isPlaying ? audio.clip.name + (audio.loop ? ", looping" : ", once") : "stopped") + (audio.mute ? ", muted" : ""));
        lines.Add("background: " + s.background.color);
        return string.Join(Environment.NewLine, lines);
    }
}
