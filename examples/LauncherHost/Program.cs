using System;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.Core;
using Launcher.Launcher.Scripts.UI;
using UnityEngine;
using LauncherUpdater = launcher.launcher.scripts.Core.LauncherUpdater;

/// <summary>
/// Plays Unity for the launcher scene and prints the screen's texts whenever they change.
/// </summary>
internal static class Program
{
    private static int Main()
    {
        Scene scene = new Scene();
        LauncherData data = BuildLauncherScene(scene);

        scene.Start();
        string shown = Print(data, "after Start");

        // Until BackgroundLauncherUpdater joins the scene, a worker plays its calls on the screen:
        // the one-second timer, progress updates and a status line, all from another thread.
        Task updater = Task.Run(() => PlayUpdate(data));

        scene.RunFrames(() => updater.IsCompleted, 0.05f, 10f, () =>
        {
            string now = Screen(data);
            if (now != shown)
            {
                shown = Print(data, "frame");
            }
        });
        scene.Frame();
        data.StopTimer();
        scene.Stop();
        Print(data, "end");
        return updater.IsCompletedSuccessfully ? 0 : 1;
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

        data.ApplicationName = "Launcher";
        data.Dispatcher = dispatcher;
        data.PbTotal = scene.Add<ProgressBar>(new GameObject("ProgressBar"));
        data.Dialog = scene.Add<Dialog>(new GameObject("Dialog"));
        data.DownloadSpeedTxt = scene.AddText("DownloadSpeed");
        data.CompletedTxt = scene.AddText("Completed");
        data.MessageTxt = scene.AddText("Message");
        data.TimeElapsedTxt = scene.AddText("TimeElapsed");
        data.SizeProgressTxt = scene.AddText("SizeProgress");
        data.DebugTxt = scene.AddText("Debug");
        return data;
    }

    private static void PlayUpdate(LauncherData data)
    {
        const long total = 4L * 1024L * 1024L;
        long done = 0L;
        DateTime started = DateTime.UtcNow;
        data.StartAnimationTimerEverySecond(() =>
        {
            double seconds = Math.Max((DateTime.UtcNow - started).TotalSeconds, 1d);
            data.DownloadSpeedTxt.text = FormatUtility.FormatSize((long)(Interlocked.Read(ref done) / seconds), 2) + "/s";
        });
        for (int step = 1; step <= 4; step++)
        {
            Thread.Sleep(700);
            Interlocked.Add(ref done, total / 4L);
            data.UpdateDownloadProgress(new UpdateProgress { TotalBytes = total, CurrentBytes = done, StepMessage = "Downloading" });
        }
        data.Log("Update completed");
    }

    private static string Screen(LauncherData data)
    {
        return string.Format("bar {0:0.00} | {1} | {2} | {3} | {4} | \"{5}\"", data.PbTotal.Progress, data.CompletedTxt.text,
            data.DownloadSpeedTxt.text, data.TimeElapsedTxt.text, data.SizeProgressTxt.text, data.MessageTxt.text);
    }

    private static string Print(LauncherData data, string when)
    {
        string screen = Screen(data);
        Console.WriteLine("[{0,-11}] {1}", when, screen);
        return screen;
    }
}
