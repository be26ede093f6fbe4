/*
 * Builds a launcher scene by hand, attaches a background updater aimed at the remote URL from the
 * command line, and plays the scene frame by frame while printing a one-line summary of the
 * visible texts. BuildLauncherScene creates the objects and wires every widget into LauncherData,
 * which both the updater and the printing read. Main starts the scene and prints once, then passes
 * RunFrames a stop test, a 0.05 step, the time limit and a callback that prints only on change;
 * afterwards it shows any open dialog, stops the scene and prints the last state.
 */
using System;
using System.Globalization;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.Core;
using Launcher.Launcher.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using LauncherUpdater = launcher.launcher.scripts.Core.LauncherUpdater;

/// <summary>
/// Plays Unity for the launcher scene and prints the screen's texts whenever they change.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Usage: LauncherHost REMOTE_URL [SECONDS]. Runs the scene until a dialog opens or SECONDS
    /// pass.
    /// </summary>
    private static int Main(string[] args)
    {
        Scene scene = new Scene();
        LauncherData data = BuildLauncherScene(scene);
        BackgroundLauncherUpdater updater = scene.Add<BackgroundLauncherUpdater>(data.gameObject);
        updater.Data = data;
        // The URL is required: with no arguments, args[0] throws IndexOutOfRangeException before
        // the scene starts.
        updater.RemoteUrl = args[0];
        // The timeout is fixed at 2 and is not read from the command line.
        updater.TimeoutSeconds = 2f;
        updater.UpdatingProgressScene = new GameObject("UpdatingProgressScene");
        updater.FinishUpdateProcessEvent = new UnityEvent();
        updater.FinishUpdateProcessEvent.AddListener(() => Console.WriteLine("[event      ] FinishUpdateProcessEvent"));

        scene.Start();
        string shown = Print(data, "after Start");
        // The invariant culture makes "2.5" mean two and a half seconds in any locale; text that
        // is not a number throws FormatException.
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
        // This starts false because BuildLauncherScene deactivates the dialog.
        Func<bool> ended = () => data.Dialog.gameObject.activeSelf;
        Action print = () =>
        {
            // shown holds the last printed summary, so frames with no visible change print
            // nothing.
            if (Screen(data) != shown)
            {
                shown = Print(data, "frame");
            }
        };
        scene.RunFrames(ended, 0.05f, seconds, print);
        if (data.Dialog.gameObject.activeSelf)
        {
            Console.WriteLine("[dialog     ] {0}: {1}", data.Dialog.TitleTxt.text, data.Dialog.MessageTxt.text);
        }
        scene.Stop();
        Print(data, "end");
        return 0;
    }

    /// <summary>
    /// One object holds the launcher scripts; each widget is its own object, set on LauncherData
    /// as the inspector would.
    /// </summary>
    private static LauncherData BuildLauncherScene(Scene scene)
    {
        GameObject launcher = new GameObject("Launcher");
        Dispatcher dispatcher = scene.Add<Dispatcher>(launcher);
        LauncherData data = scene.Add<LauncherData>(launcher);
        scene.Add<LauncherUpdater>(launcher);
        scene.Add<MacOSUpdater>(launcher);

        data.ApplicationName = "launcher.sh";
        data.Dispatcher = dispatcher;
        data.PbTotal = scene.Add<ProgressBar>(new GameObject("ProgressBar"));
        data.Dialog = scene.Add<Dialog>(new GameObject("Dialog"));
        data.Dialog.TitleTxt = scene.AddText("DialogTitle");
        data.Dialog.MessageTxt = scene.AddText("DialogMessage");
        data.Dialog.gameObject.SetActive(false);
        data.DownloadSpeedTxt = scene.AddText("DownloadSpeed");
        data.CompletedTxt = scene.AddText("Completed");
        data.MessageTxt = scene.AddText("Message");
        data.TimeElapsedTxt = scene.AddText("TimeElapsed");
        data.SizeProgressTxt = scene.AddText("SizeProgress");
        data.DebugTxt = scene.AddText("Debug");
        return data;
    }

    private static string Screen(LauncherData data)
    {
        return string.Format("bar {0:0.00} | {1} | {2} | {3} | {4} | \"{5}\"", data.PbTotal.Progress, data.CompletedTxt.text,
            data.DownloadSpeedTxt.text, data.TimeElapsedTxt.text, data.SizeProgressTxt.text, data.MessageTxt.text);
    }

    private static string Print(LauncherData data, string when)
    {
        string screen = Screen(data);
        // The label is left-aligned in 11 columns, so "frame" prints as "[frame      ]", the same
        // width as the event and dialog lines.
        Console.WriteLine("[{0,-11}] {1}", when, screen);
        return screen;
    }
}
