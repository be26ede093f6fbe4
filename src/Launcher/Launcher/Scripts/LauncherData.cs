/*
 * Holds the launcher's names, flags and inspector-assigned UI references, and drives the progress
 * display from background code. The progress, log and timer methods never write the UI from the
 * calling thread: each wraps its writes in an action handed to Dispatcher.EnqueueAction. A
 * System.Threading.Timer ticks once a second on a thread-pool thread, counts into timeElapsed and
 * queues the elapsed-time text plus a caller's speed callback. All timer starts share one timer
 * field and all log variants share one message text, so the last call wins. The Set*Texts methods
 * and ResetComponents instead write literals directly.
 */
namespace Launcher.Launcher.Scripts
{
    using global::Launcher.Launcher.Scripts.Core;
    using global::Launcher.Launcher.Scripts.UI;
    using System;
    using TMPro;
    using UnityEngine;

    public sealed class LauncherData : MonoBehaviour
    {
        public string ProjectName;
        /// <summary>
        /// Concatenated with no separator in front of the strings built by
        /// GetPatcherUpdaterSourcePath, GetVersionFilePathLog, VersionAppName and GetQuotedVersion.
        /// </summary>
        public string ProjectVersion;
        /// <summary>
        /// Concatenated directly, with no space added, in front of the message and key strings
        /// below; for example 'Launcher' makes GetEntriesKey return 'LauncherEntries'.
        /// </summary>
        public string ApplicationName;
        public bool FirstToggle;
        public bool SecondToggle;
        public bool DebugMode;
        /// <summary>
        /// Must be assigned before any progress, log or timer method runs, since each of them calls
        /// EnqueueAction on it.
        /// </summary>
        public Dispatcher Dispatcher;
        /// <summary>
        /// The progress methods set its Progress to a fraction of bytes done, and ResetComponents
        /// sets it to 0.
        /// </summary>
        public ProgressBar PbTotal;
        public TextMeshProUGUI DownloadSpeedTxt;
        public TextMeshProUGUI CompletedTxt;
        public TextMeshProUGUI MessageTxt;
        public TextMeshProUGUI TimeElapsedTxt;
        public Dialog Dialog;
        public TextMeshProUGUI SizeProgressTxt;
        public TextMeshProUGUI DebugTxt;
        /// <summary>
        /// A compile-time constant, so any other assembly that reads it keeps the value it was
        /// built with until it is rebuilt.
        /// </summary>
        public const string PatchWorkspaceName = "PATCHWorkspace";
        /// <summary>
        /// Holds only the most recently started timer; each Stop or Dispose method disposes
        /// whatever this field refers to at the time.
        /// </summary>
        private System.Threading.Timer animationTimer;
        /// <summary>
        /// Counts timer ticks, one a second. Each timer start resets it, so each update counts from
        /// zero.
        /// </summary>
        private int timeElapsed;
        /// <summary>
        /// Starts a timer that fires once at once (due time zero) and then every second. Each tick
        /// adds one to timeElapsed, so the shown time advances one second per tick.
        /// </summary>
        public void WaitAndAnimateDownloadSpeed(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            // The callback runs on a thread-pool thread rather than Unity's main thread, which is
            // why the text write is queued on the Dispatcher instead of done here.
            animationTimer = new System.Threading.Timer(state =>
            {
                // Incremented on the timer thread but read later inside the queued action, so the
                // text shows the count at the moment the action runs.
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    // Example: 125 ticks gives minutes 2 and seconds 5, shown as 02:05 by the "00"
                    // format; past 99 minutes the field widens, so 6000 ticks shows 100:00.
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    // The caller's callback runs inside the queued action, once per tick, on
                    // whatever thread the Dispatcher runs its actions.
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        /// <summary>
        /// Matches the EventHandler signature, so it can be subscribed to an event; its body is
        /// empty, so raising that event does nothing here.
        /// </summary>
        public void HandleEvent1(object sender, EventArgs e)
        {
        }
        public string GetPatcherUpdaterSourcePath()
        {
            // ProjectVersion is joined directly to a fixed absolute path, with no separator
            // between them.
            return ProjectVersion + "/Users/devuser/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs";
        }
        /// <summary>
        /// Writes fixed literals straight to the texts and bar, not through the Dispatcher, so it
        /// has to be called on the thread Unity allows UI writes on.
        /// </summary>
        public void SetOperationTexts()
        {
            CompletedTxt.text = "Operation";
            DownloadSpeedTxt.text = "\" ";
            TimeElapsedTxt.text = "2.6.3";
            MessageTxt.text = string.Empty;
            SizeProgressTxt.text = "[{0}] [{1}] [{2}::{3}@{4}] {5}";
            PbTotal.Progress = 1434f;
        }
        public string GetRepairCompletedMessage()
        {
            // The {0}, {1} and {2} placeholders are returned unfilled, so the text needs
            // string.Format with three counts before it is shown.
            return ApplicationName + "Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files.";
        }
        /// <summary>
        /// The bar update and the log both run through Dispatcher.EnqueueAction, which keeps their
        /// order, so the log text lands after the bar update.
        /// </summary>
        public void UpdateDownloadProgress(UpdateProgress progress)
        {
            Dispatcher.EnqueueAction(() =>
            {
                // Clamped to at least 1 so a zero total, as before any size is known, gives 0 of 0
                // bytes a fraction of 0 rather than NaN.
                long total = Math.Max(progress.TotalBytes, 1L);
                // The bytes are cast to float first so the division keeps its fraction. Example:
                // 512 of 2048 bytes gives 0.25, where integer division would give 0.
                PbTotal.Progress = (float)progress.CurrentBytes / total;
                // Uses progress.Percentage as the progress object reports it, not the fraction
                // computed just above.
                CompletedTxt.text = progress.Percentage.ToString() + "%";
                // Both sizes go through FormatUtility.FormatSize with 2 as its second argument and
                // are joined by a slash, the same layout as the 0B/0B that ResetComponents writes.
                SizeProgressTxt.text = FormatUtility.FormatSize(progress.CurrentBytes, 2) + "/" + FormatUtility.FormatSize(progress.TotalBytes, 2);
            });
            // GetLogMessage is evaluated now on the calling thread, while the action above reads
            // progress only when it runs, so if progress changes in between the bar shows newer
            // numbers than the log.
            Log(progress.GetLogMessage());
        }
        public void StopTimer()
        {
            // Does nothing if no timer was ever started, since an update can fail before its
            // timer starts. StopAnimationTimer, StopElapsedTimer, StopDownloadSpeedTimer and
            // DisposeTimer dispose the same field.
            animationTimer?.Dispose();
        }
        /// <summary>
        /// The same progress update as UpdateDownloadProgress, queued the same way. The log
        /// line is still queued through Log.
        /// </summary>
        public void UpdateDownloadProgressLater(UpdateProgress progress)
        {
            Dispatcher.EnqueueAction(() =>
            {
                long total = Math.Max(progress.TotalBytes, 1L);
                // Example: 3 MB done of a 4 MB total gives a Progress of 0.75.
                PbTotal.Progress = (float)progress.CurrentBytes / total;
                CompletedTxt.text = progress.Percentage.ToString() + "%";
                SizeProgressTxt.text = FormatUtility.FormatSize(progress.CurrentBytes, 2) + "/" + FormatUtility.FormatSize(progress.TotalBytes, 2);
            });
            Log(progress.GetLogMessage());
        }
        /// <summary>
        /// Same body as WaitAndAnimateDownloadSpeed: resets the count and overwrites animationTimer
        /// with a new timer that ticks at once and then every second.
        /// </summary>
        public void StartAnimationTimer160(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            // A due time of TimeSpan.Zero makes the first tick fire immediately, so the text reads
            // 00:01 right after starting, not 00:00.
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        /// <summary>
        /// Like the other timer starts, calling it after another one leaves only this newest timer
        /// reachable through animationTimer.
        /// </summary>
        public void StartAnimationTimer1756(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public void Log(string message)
        {
            // message is captured by the closure, and only MessageTxt changes, so each queued call
            // overwrites the previous text and the last one queued stays visible.
            Dispatcher.EnqueueAction(() =>
            {
                MessageTxt.text = message;
            });
        }
        public void HandleEvent2(object sender, EventArgs e)
        {
        }
        public void HandleEvent3(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Passes null as the timer state, which the callback never reads.
        /// </summary>
        public void StartAnimationTimer1633(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                // Each tick enqueues one action, so actions build up on the Dispatcher at one per
                // second for as long as its queue is not drained.
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        /// <summary>
        /// Like SetOperationTexts, assigns literals directly with no queuing, so it must run where
        /// UI writes are allowed.
        /// </summary>
        public void SetNoPatchesTexts()
        {
            CompletedTxt.text = "Adler32";
            DownloadSpeedTxt.text = "No patches index found on the remote server. The Update process will be skipped.";
            TimeElapsedTxt.text = ".";
            MessageTxt.text = string.Empty;
            SizeProgressTxt.text = "Patches";
            PbTotal.Progress = 1650f;
        }
        /// <summary>
        /// The same write as Log. LogViaSend, LogViaSchedule and Log are the same queued write.
        /// </summary>
        public void LogViaPost(string message)
        {
            Dispatcher.EnqueueAction(() =>
            {
                MessageTxt.text = message;
            });
        }
        /// <summary>
        /// Differs from UpdateDownloadProgress only in logging progress.StepMessage instead of
        /// GetLogMessage().
        /// </summary>
        public void UpdateProgressStep(UpdateProgress progress)
        {
            Dispatcher.EnqueueAction(() =>
            {
                long total = Math.Max(progress.TotalBytes, 1L);
                PbTotal.Progress = (float)progress.CurrentBytes / total;
                CompletedTxt.text = progress.Percentage.ToString() + "%";
                SizeProgressTxt.text = FormatUtility.FormatSize(progress.CurrentBytes, 2) + "/" + FormatUtility.FormatSize(progress.TotalBytes, 2);
            });
            // StepMessage is read here at call time, while the bar action reads progress later,
            // when the Dispatcher runs it.
            Log(progress.StepMessage);
        }
        public string GetIncompleteMessage()
        {
            // ApplicationName sits directly before the closing bracket, so 'Launcher' gives
            // 'Launcher] process INCOMPLETE: restart is needed! <==='.
            return ApplicationName + "] process INCOMPLETE: restart is needed! <===";
        }
        public void StopAnimationTimer()
        {
            // Disposing stops further ticks, but an action a tick has already queued on the
            // Dispatcher still runs and writes one more elapsed time.
            animationTimer?.Dispose();
        }
        public string GetVersionFilePathLog()
        {
            // Returns ProjectVersion followed by a label ending in ' => ', for a path to be
            // appended after it.
            return ProjectVersion + "GetVersionFilePath() => ";
        }
        public string VersionAppName
        {
            get
            {
                // Example: ProjectVersion '1.2' gives '1.2.app'; AppBundleName does the same with
                // ApplicationName.
                return ProjectVersion + ".app";
            }
        }
        /// <summary>
        /// Needs Dispatcher to be assigned before the first tick, because each tick calls
        /// EnqueueAction on it.
        /// </summary>
        public void StartAnimationTimer1751(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public void HandleEvent4(object sender, EventArgs e)
        {
        }
        public void LogViaSend(string message)
        {
            Dispatcher.EnqueueAction(() =>
            {
                MessageTxt.text = message;
            });
        }
        /// <summary>
        /// Same as UpdateProgressStep and EnqueueProgressStep: the bar action is queued first, then
        /// StepMessage through Log.
        /// </summary>
        public void DispatchProgressStep(UpdateProgress progress)
        {
            Dispatcher.EnqueueAction(() =>
            {
                // Example: CurrentBytes 1536 with TotalBytes 0 is divided by the clamped total of
                // 1, giving a Progress of 1536.
                long total = Math.Max(progress.TotalBytes, 1L);
                PbTotal.Progress = (float)progress.CurrentBytes / total;
                CompletedTxt.text = progress.Percentage.ToString() + "%";
                SizeProgressTxt.text = FormatUtility.FormatSize(progress.CurrentBytes, 2) + "/" + FormatUtility.FormatSize(progress.TotalBytes, 2);
            });
            Log(progress.StepMessage);
        }
        public void HandleEvent5(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Unity calls Start once, before the first frame this component is enabled, so the
        /// displays show zeros before any update begins; every text and the bar must be assigned by
        /// then or ResetComponents throws.
        /// </summary>
        private void Start()
        {
            ResetComponents();
        }
        public void LogViaSchedule(string message)
        {
            Dispatcher.EnqueueAction(() =>
            {
                MessageTxt.text = message;
            });
        }
        /// <summary>
        /// updateDownloadSpeed is invoked on every tick inside the queued action, so a null
        /// callback throws there, not here when the timer starts.
        /// </summary>
        public void StartAnimationTimer1013(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        /// <summary>
        /// timeElapsed is an int, so at one tick a second it can count for about 68 years before it
        /// overflows.
        /// </summary>
        public void StartAnimationTimer703(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        /// <summary>
        /// The log goes through LogViaSchedule while the bar goes through EnqueueAction; both end in
        /// the same queue.
        /// </summary>
        public void EnqueueProgressLog(UpdateProgress progress)
        {
            Dispatcher.EnqueueAction(() =>
            {
                long total = Math.Max(progress.TotalBytes, 1L);
                PbTotal.Progress = (float)progress.CurrentBytes / total;
                CompletedTxt.text = progress.Percentage.ToString() + "%";
                SizeProgressTxt.text = FormatUtility.FormatSize(progress.CurrentBytes, 2) + "/" + FormatUtility.FormatSize(progress.TotalBytes, 2);
            });
            LogViaSchedule(progress.StepMessage);
        }
        public void StartAnimationTimer1836(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            // The lambda captures this instance, so the running timer keeps the component's fields
            // reachable until it is disposed.
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public void StartAnimationTimer1322(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public void StopElapsedTimer()
        {
            animationTimer?.Dispose();
        }
        public string AppBundleName
        {
            get
            {
                // Example: ApplicationName 'Launcher' gives 'Launcher.app'.
                return ApplicationName + ".app";
            }
        }
        public void StopDownloadSpeedTimer()
        {
            animationTimer?.Dispose();
        }
        public void HandleEvent6(object sender, EventArgs e)
        {
        }
        public void EnqueueProgressStep(UpdateProgress progress)
        {
            Dispatcher.EnqueueAction(() =>
            {
                long total = Math.Max(progress.TotalBytes, 1L);
                PbTotal.Progress = (float)progress.CurrentBytes / total;
                CompletedTxt.text = progress.Percentage.ToString() + "%";
                SizeProgressTxt.text = FormatUtility.FormatSize(progress.CurrentBytes, 2) + "/" + FormatUtility.FormatSize(progress.TotalBytes, 2);
            });
            Log(progress.StepMessage);
        }
        public string GetRemoteUrlLog()
        {
            // The newline puts ApplicationName on its own line above the 'Remote URL => ' label.
            return ApplicationName + "\nRemote URL => ";
        }
        public void StartAnimationTimer121(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public string GetQuotedVersion()
        {
            // Appends a single double quote after ProjectVersion; no opening quote is added here.
            return ProjectVersion + "\"";
        }
        public string GetBundleDownloadFailedMessage()
        {
            // Ends with 'from ' so the caller can append the URL; ApplicationName is placed in
            // front with no separator.
            return ApplicationName + "macOS Updater: Failed to download .app bundle zip from ";
        }
        public void StartAnimationTimer1241(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public void HandleEvent7(object sender, EventArgs e)
        {
        }
        public void DisposeTimer()
        {
            animationTimer?.Dispose();
        }
        /// <summary>
        /// A one-second period, so the elapsed text matches real seconds.
        /// </summary>
        public void StartAnimationTimerEverySecond(Action updateDownloadSpeed)
        {
            timeElapsed = 0;
            animationTimer = new System.Threading.Timer(state =>
            {
                timeElapsed = timeElapsed + 1;
                Dispatcher.EnqueueAction(() =>
                {
                    int minutes = timeElapsed / 60;
                    int seconds = timeElapsed % 60;
                    TimeElapsedTxt.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                    updateDownloadSpeed.Invoke();
                });
            }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1d));
        }
        public string GetMissingBundleMessage()
        {
            // Ends with an opening single quote, so the caller appends the bundle name and a
            // closing quote.
            return ApplicationName + "macOS Updater: Decompressed folder does not contain .app bundle '";
        }
        public void HandleEvent8(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Writes the zero state directly, without the Dispatcher; Start calls it on Unity's main
        /// thread. It does not touch timeElapsed or the timer, so a running timer replaces the
        /// 00:00 on its next tick.
        /// </summary>
        public void ResetComponents()
        {
            CompletedTxt.text = "0%";
            DownloadSpeedTxt.text = "0B/s";
            TimeElapsedTxt.text = "00:00";
            MessageTxt.text = string.Empty;
            SizeProgressTxt.text = "0B/0B";
            PbTotal.Progress = 0f;
        }
        public void HandleEvent9(object sender, EventArgs e)
        {
        }
        public string GetEntriesKey()
        {
            // Example: ApplicationName 'Launcher' gives 'LauncherEntries'.
            return ApplicationName + "Entries";
        }
        public void HandleEvent10(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Like the other Set*Texts methods, assigns literals directly; TimeElapsedTxt receives a
        /// string whose {0} placeholder is shown as written, since nothing formats it.
        /// </summary>
        public void SetHelperScriptFailedTexts()
        {
            CompletedTxt.text = "macOS Updater: Failed to create or start helper script.";
            DownloadSpeedTxt.text = "u";
            TimeElapsedTxt.text = "Launcher update started. The update contains {0} operations.";
            MessageTxt.text = string.Empty;
            SizeProgressTxt.text = "/Users/devuser/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs";
            PbTotal.Progress = 551f;
        }
        /// <summary>
        /// TimeElapsedTxt receives the attempt message with its {0} unfilled, so the braces appear
        /// in the text as they are.
        /// </summary>
        public void SetInvalidFilesTexts()
        {
            CompletedTxt.text = "debug_report_pregame.txt";
            DownloadSpeedTxt.text = "Hash";
            TimeElapsedTxt.text = "Re-downloading invalid files - attempt {0}";
            MessageTxt.text = string.Empty;
            SizeProgressTxt.text = "The URL parameter is not an HTTP endpoint!";
            PbTotal.Progress = 1330f;
        }
    }

}
