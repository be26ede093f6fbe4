/*
 * Tests the launcher screen components without a running player by building GameObjects by hand
 * and calling Unity message methods through reflection. BuildScreen connects a LauncherData to a
 * Dispatcher, a progress bar and five text widgets, each preset to a value that Start does not
 * write. Work queued from worker threads or timers reaches the widgets only when the test pumps
 * the Dispatcher's Update. RunFramesUntil does that pumping every 20 ms. The tests cover the reset
 * on Start, progress formatting, every one-second timer variant, the options buttons, and which
 * LauncherData each updater picks up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.Core;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using LauncherUpdater = launcher.launcher.scripts.Core.LauncherUpdater;

public class LauncherScreenTests
{
    // Unity calls message methods such as Start and Update even when they are private.
    private static void Send(object component, string message)
    {
        // The lookup covers public and non-public instance methods, so private message methods are
        // found; an unknown name makes GetMethod return null and the Invoke throws, which fails
        // the test.
        component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(component, null);
    }

    private static LauncherData BuildScreen(out Dispatcher dispatcher)
    {
        GameObject root = new GameObject("Launcher");
        dispatcher = root.AddComponent<Dispatcher>();
        LauncherData data = root.AddComponent<LauncherData>();
        data.Dispatcher = dispatcher;
        data.PbTotal = new GameObject("Bar").AddComponent<ProgressBar>();
        // The bar at 0.7 and every text set to "New Text" differ from what Start writes, so the
        // first assertions pass only if Start really reset each widget.
        data.PbTotal.Progress = 0.7f;
        TextMeshProUGUI[] texts = new TextMeshProUGUI[5];
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i] = new GameObject("Text" + i).AddComponent<TextMeshProUGUI>();
            texts[i].text = "New Text";
        }
        data.CompletedTxt = texts[0];
        data.DownloadSpeedTxt = texts[1];
        data.TimeElapsedTxt = texts[2];
        data.MessageTxt = texts[3];
        data.SizeProgressTxt = texts[4];
        return data;
    }

    /// <summary>
    /// Pumps frames until the condition holds or five seconds pass. A timeout does not fail here;
    /// the caller's next assertion reports it.
    /// </summary>
    private static void RunFramesUntil(Dispatcher dispatcher, Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(5))
        {
            Thread.Sleep(20);
            // The sleep comes before each pump, so timer callbacks that were queued on the
            // dispatcher run on the calling thread, which serves as the main thread.
            Send(dispatcher, "Update");
        }
    }

    [Fact]
    public async Task LauncherScreen_StartResets_WorkerUpdatesAndTimerReachWidgetsOnMainThread()
    {
        LauncherData data = BuildScreen(out Dispatcher dispatcher);

        Send(data, "Start");
        Assert.Equal(new[] { "0%", "0B/s", "00:00", "", "0B/0B" },
            new[] { data.CompletedTxt.text, data.DownloadSpeedTxt.text, data.TimeElapsedTxt.text, data.MessageTxt.text, data.SizeProgressTxt.text });
        Assert.Equal(0f, data.PbTotal.Progress);

        // The call runs on a thread-pool thread, so the widget changes are only queued, and the
        // next line still sees the reset text. After the pump, 1536 of 6144 bytes gives 0.25,
        // which shows as "25%", "1.5KB/6KB", and the step message with the percent appended.
        await Task.Run(() => data.UpdateDownloadProgress(new UpdateProgress { TotalBytes = 6144, CurrentBytes = 1536, StepMessage = "Downloading" }));
        Assert.Equal("0%", data.CompletedTxt.text);
        Send(dispatcher, "Update");
        Assert.Equal(0.25f, data.PbTotal.Progress);
        Assert.Equal("25%", data.CompletedTxt.text);
        Assert.Equal("1.5KB/6KB", data.SizeProgressTxt.text);
        Assert.Equal("Downloading (25%)", data.MessageTxt.text);
        // A total still unknown (0) is clamped: an empty bar, no division by zero.
        data.UpdateDownloadProgress(new UpdateProgress { TotalBytes = 0, CurrentBytes = 0, StepMessage = "Checking files" });
        Send(dispatcher, "Update");
        Assert.Equal(0f, data.PbTotal.Progress);

        // The speed callback records its thread on every tick, so the test can prove that each
        // tick is delivered through the dispatcher.
        int mainThread = Environment.CurrentManagedThreadId;
        List<int> speedThreads = new List<int>();
        data.StartAnimationTimerEverySecond(() => speedThreads.Add(Environment.CurrentManagedThreadId));
        try
        {
            // Two one-second ticks bring the elapsed text to "00:02". The finally block stops the
            // timer even if the wait throws, so it cannot keep ticking into later tests.
            RunFramesUntil(dispatcher, () => data.TimeElapsedTxt.text == "00:02");
        }
        finally
        {
            data.StopTimer();
        }
        Assert.Equal("00:02", data.TimeElapsedTxt.text);
        // Exactly two callbacks arrived, one per tick, and both ran on the thread that pumps the
        // dispatcher.
        Assert.Equal(new[] { mainThread, mainThread }, speedThreads);
    }

    /// <summary>
    /// Every start variant of the one-second timer ticks each second and counts each start from
    /// zero; every stop variant may run before any timer started.
    /// </summary>
    [Fact]
    public void TimerVariants_TickEverySecond_CountEachStartFromZero_AndStopBeforeAnyStart()
    {
        // Every start variant is called with one Action argument, so each method that matches this
        // filter must take exactly that parameter list. One screen is built for each variant.
        MethodInfo[] starts = Array.FindAll(typeof(LauncherData).GetMethods(), m => m.Name.StartsWith("StartAnimationTimer") || m.Name == "WaitAndAnimateDownloadSpeed");
        LauncherData[] screens = Array.ConvertAll(starts, start => BuildScreen(out _));
        Dispatcher dispatcher = screens[0].Dispatcher;
        // A fresh screen has never started a timer, so these calls check that every stop variant
        // tolerates having nothing to stop.
        screens[0].StopAnimationTimer();
        screens[0].StopElapsedTimer();
        screens[0].StopDownloadSpeedTimer();
        screens[0].DisposeTimer();

        Action<int> start = i => starts[i].Invoke(screens[i], new object[] { (Action)(() => { }) });
        for (int i = 0; i < starts.Length; i++)
        {
            // All screens share the first screen's dispatcher, so a single pump drives every
            // timer.
            screens[i].Dispatcher = dispatcher;
            start(i);
        }
        try
        {
            RunFramesUntil(dispatcher, () => Array.TrueForAll(screens, s => s.TimeElapsedTxt.text == "00:02"));
            Assert.All(screens, s => Assert.Equal("00:02", s.TimeElapsedTxt.text));
            // A start after a stop ticks at once and shows its own first second.
            for (int i = 0; i < starts.Length; i++)
            {
                screens[i].StopTimer();
                start(i);
            }
            // Waits for the text to move off "00:02". It must then read "00:01", which shows that
            // the restarted count began at zero.
            RunFramesUntil(dispatcher, () => Array.TrueForAll(screens, s => s.TimeElapsedTxt.text != "00:02"));
            Assert.All(screens, s => Assert.Equal("00:01", s.TimeElapsedTxt.text));
        }
        finally
        {
            // Stops every timer even when an assertion fails.
            Array.ForEach(screens, s => s.StopTimer());
        }
    }

    [Fact]
    public void OptionsButtons_HideAndShowPanelAndLogTheirLine()
    {
        GameObject panel = new GameObject("Options");
        OptionsScreen screen = panel.AddComponent<OptionsScreen>();
        UnityEvent hideButton = new UnityEvent();
        // The UnityEvents stand in for buttons, with the screen's handlers added as listeners the
        // way an inspector binding would add them.
        hideButton.AddListener(screen.HideDownloadCanceled);
        UnityEvent showButton = new UnityEvent();
        showButton.AddListener(screen.ShowSafeModeEnabled);
        List<string> log = new List<string>();
        Application.LogCallback listener = (line, stack, type) => log.Add(line);
        Application.logMessageReceived += listener;
        try
        {
            hideButton.Invoke();
            Assert.False(panel.activeSelf);
            showButton.Invoke();
            Assert.True(panel.activeSelf);
        }
        finally
        {
            // Unsubscribes in finally so the listener does not collect log lines from later tests.
            Application.logMessageReceived -= listener;
        }
        Assert.Contains("Download canceled.", log);
        Assert.Contains("Launcher update SAFE MODE: ENABLED", log);
    }

    [Fact]
    public void UpdatersFindTheLauncherDataOnTheirOwnObject()
    {
        GameObject first = new GameObject("First");
        LauncherData firstData = first.AddComponent<LauncherData>();
        LauncherUpdater firstUpdater = first.AddComponent<LauncherUpdater>();
        MacOSUpdater macUpdater = first.AddComponent<MacOSUpdater>();
        GameObject second = new GameObject("Second");
        LauncherData secondData = second.AddComponent<LauncherData>();
        LauncherUpdater secondUpdater = second.AddComponent<LauncherUpdater>();

        Send(firstUpdater, "Start");
        Send(macUpdater, "Start");
        // _launcherData on LauncherUpdater is static, while MacOSUpdater keeps its own private
        // instance field, which is read here by reflection.
        Assert.Same(firstData, LauncherUpdater._launcherData);
        Assert.Same(firstData, typeof(MacOSUpdater).GetField("_launcherData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(macUpdater));

        // The shared static holds the LauncherData of the last updater to start.
        Send(secondUpdater, "Start");
        Assert.Same(secondData, LauncherUpdater._launcherData);
    }
}
