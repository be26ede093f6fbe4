/*
 * Runs a recurring background check for launcher updates inside a Unity scene, and starts the
 * update when one is found. Every TimeoutSeconds of frame time, Update starts a worker task that
 * checks write access, connectivity and server reachability, initializes the context and asks the
 * registered updater whether an update exists. The _canCheckForUpdates flag is shared between the
 * frame loop and these tasks. It is cleared while a check or update runs and set again when one
 * ends without needing a restart. UI work from worker threads is queued on Data.Dispatcher. When
 * files were replaced or the completion checks demand it, UpdateRestartNeeded stops further checks
 * and offers to relaunch an executable under the root path.
 */
using Launcher.Core;
using Launcher.Core.Client;
using Launcher.Core.Files;
using Launcher.Launcher.Scripts.Core;
using Launcher.Launcher.Scripts.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Launcher.Launcher.Scripts {

    /// <summary>
    /// The main script of the Background Launcher.
    /// </summary>
    public class BackgroundLauncherUpdater : LauncherBase {

        /// <summary>
        /// Shown only while debug mode is on and the total progress bar is active, as
        /// UpdateDebugIndicator sets each frame.
        /// </summary>
        public GameObject UpdatingProgressScene;
        /// <summary>
        /// Invoked on the dispatcher once a restart is needed, after the pending-update dialog is
        /// shown.
        /// </summary>
        public UnityEvent FinishUpdateProcessEvent;

        /// <summary>
        /// Registered as an update step in Initialize and queried directly by each background
        /// check.
        /// </summary>
        private LauncherUpdater _updater;
        /// <summary>
        /// Accumulates frame time toward TimeoutSeconds, and starts at that value so the first
        /// frame after Initialize triggers a check.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Gates new checks: false while a check or update is running, or permanently once a
        /// restart is pending.
        /// </summary>
        private bool _canCheckForUpdates;
        public float TimeoutSeconds = 60f;

        protected override void Initialize(UpdatingContext context) {
            // Only these two settings are copied from the override, and the other original
            // settings are kept.
            context.OverrideSettings<SettingsOverride>((originalSettings, settingsOverride) => {
                originalSettings.DebugMode = settingsOverride.DebugMode;
                originalSettings.PatcherUpdaterSafeMode = settingsOverride.PatcherUpdaterSafeMode;
            });

            Context.Downloader.ProgressChanged += Data.UpdateDownloadProgress;

            NetworkChecker = new ConnectivityProbe();
            _updater = new LauncherUpdater(context);
            context.RegisterUpdateStep(_updater);

            // After each performed step, a dirty context means files were replaced under the
            // running updater, so the update cannot simply continue.
            context.Runner.PerformedStep += (sender, updater) => {
                List<string> reasons;
                List<object> data;
                if (context.IsDirty(out reasons, out data)) {
                    string files = "";
                    foreach (string reason in reasons) {
                        files = files + reason + ", ";
                    }
                    // Drops the trailing separator, so "a, b, " becomes "a, b" and no reasons give "".
                    files = files.TrimEnd(',', ' ');

                    context.Logger.Warning("Context is set to dirty: updater restart required. The files " + files + " have been replaced.", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 84L, "Initialize");

                    // Only the first data item is inspected. A safe-mode definition there supplies
                    // the executable to relaunch, and anything else falls back to the default
                    // application.
                    if (data.Count > 0 && data[0] is UpdaterSafeModeDefinition) {
                        UpdaterSafeModeDefinition definition = (UpdaterSafeModeDefinition)data[0];
                        UpdateRestartNeeded(definition.ExecutableToRun, "");
                        return;
                    }

                    UpdateRestartNeeded("", "");
                }
            };

            _timer = TimeoutSeconds;
            _canCheckForUpdates = true;
            // The progress bar stays hidden until UpdateStarted shows it.
            Data.PbTotal.gameObject.SetActive(false);
        }

        private void OnDisable() {
            // Stops any running download when the component is disabled.
            Context.Downloader.Cancel();
        }

        protected override string Vendor => "Background Launcher Updating";

        protected override void OverrideSettings(LauncherSettings settings) {
            string rootPath = string.Empty;

            // GetFolderPath returns an empty string when the Documents folder is not available, so
            // the user profile is used as the base instead, with the same fixed subfolder
            // appended.
            if (!string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments))) {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "BravoZo");
            } else {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "BravoZo");
            }

            settings.RootPath = FilesManager.SanitizePath(rootPath);
        }

        private void Update() {
            UpdateDebugIndicator();
            // Frame time is added every frame, including while a check is blocked.
            _timer += Time.deltaTime;

            if (_timer >= TimeoutSeconds) {
                if (_canCheckForUpdates) {
                    Task.Run(StartCheckingForLauncherUpdates);
                }

                // The timer resets on every threshold crossing, even when the check was skipped.
                // For example, with TimeoutSeconds 60, a blocked tick at 60.02 s waits another
                // full 60 s before the next attempt.
                _timer = 0;
            }
        }

        private void UpdateDebugIndicator() {
            Context.Settings.DebugMode = Data.DebugMode;
            UpdatingProgressScene.SetActive(Context.Settings.DebugMode && Data.PbTotal.gameObject.activeSelf);
        }

        private void StartCheckingForLauncherUpdates() {
            // Cleared first so later timer ticks do not start a second check while this one runs.
            _canCheckForUpdates = false;
            // Without write access to the launcher folder, an update could not be applied, so an
            // error dialog is shown and the check is retried next interval.
            if (FilesManager.IsDirectoryWritable(Context.Settings.GetLauncherPath(), false)) {
                try {
                    Context.Logger.Info("===> [" + Vendor + "] process STARTED! <===", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 144L, "StartCheckingForLauncherUpdates");
                    if (!IsInternetConnectionAvailable()) {
                        Data.Dispatcher.EnqueueAction(() => Data.Dialog.ShowInfoDialog(Context.Localization.InternetNotAvailable, string.Empty, Data.Dialog.CloseDialog));
                        // A failed connectivity check does not stop the loop; the check is retried
                        // on the next interval.
                        _canCheckForUpdates = true;
                        return;
                    }
                    // An unreachable server, like a missing connection, only shows an info dialog
                    // and re-enables the next check.
                    if (!IsRemoteServerAvailable()) {
                        Data.Dispatcher.EnqueueAction(() => Data.Dialog.ShowInfoDialog(Context.Localization.ServerNotAvailable, string.Empty, Data.Dialog.CloseDialog));
                        _canCheckForUpdates = true;
                        return;
                    }

                    // The context is initialized only after both network checks pass.
                    Context.Initialize();

                    // When no update is available, checks are re-enabled and the progress bar
                    // hidden again.
                    if (!_updater.IsUpdateAvailable()) {
                        _canCheckForUpdates = true;
                        Data.Dispatcher.EnqueueAction(() => Data.PbTotal.gameObject.SetActive(false));
                        return;
                    }
                    // The flag stays cleared here. UpdateCompleted or UpdateFailed set it again,
                    // while UpdateRestartNeeded keeps it cleared.
                    Task.Run(StartUpdateProcess);
                } catch (Exception e) {
                    // Any exception during the check is routed to UpdateFailed, which shows a
                    // dialog and re-enables checks.
                    UpdateFailed(e);
                }
            } else {
                Data.Dispatcher.EnqueueAction(() => {
                    Data.Log(Context.Localization.NotEnoughPrivileges);
                    Data.Dialog.ShowErrorDialog(Context.Localization.NotEnoughPrivileges, Context.Settings.GetLogsDirectoryPath(), Data.Dialog.ConfirmDialog, Data.Dialog.CloseDialog);
                    Data.PbTotal.gameObject.SetActive(false);
                });
                Context.Logger.Error(null, "Updating process FAILED! The Launcher has not enough privileges to write into its folder!", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 202L, "StartCheckingForLauncherUpdates");
                _canCheckForUpdates = true;
            }
        }

        protected override void UpdateStarted() {
            _canCheckForUpdates = false;
            // Starts a once-per-second refresh of the speed label and reveals the progress bar.
            Data.Dispatcher.EnqueueAction(() => {
                Data.StartAnimationTimerEverySecond(UpdateDownloadSpeed);
                Data.PbTotal.gameObject.SetActive(true);
            });
        }

        protected override void UpdateDownloadSpeed() {
            Context.Downloader.Metrics.UpdateDownloadSpeed();
            // A zero speed blanks the label instead of showing a zero rate.
            if (Context.Downloader.Metrics.DownloadSpeed > 0L) {
                Data.Dispatcher.EnqueueAction(() => Data.DownloadSpeedTxt.text = Context.Downloader.Metrics.DownloadSpeedAsString);
                return;
            }
            Data.Dispatcher.EnqueueAction(() => Data.DownloadSpeedTxt.text = string.Empty);
        }

        protected override void UpdateRunning() {
        }

        protected override void UpdateCompleted() {
            Data.Dispatcher.EnqueueAction(() => {
                Data.StopTimer();
                // Progress is forced to full so the bar ends at 100% whatever the last reported
                // value was.
                Data.PbTotal.Progress = 1f;
                Data.CompletedTxt.text = "100%";
            });

            UpdaterIntegrityChecker integrityChecker = new UpdaterIntegrityChecker(Context);
            UpdaterSelfUpdater selfUpdater = new UpdaterSelfUpdater(Context);
            // A finished download can still require a restart, either because the integrity check
            // demands one or because the updater itself has a newer version. In that case checks
            // stay disabled.
            if (integrityChecker.IsRestartRequired() || selfUpdater.IsUpdateAvailable()) {
                UpdateRestartNeeded("", "");
                return;
            }

            Data.Dispatcher.EnqueueAction(() => Data.Log(Context.Localization.UpdateProcessCompleted));
            Context.Logger.Info("===> [" + Vendor + "] process COMPLETED! <===", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 237L, "UpdateCompleted");
            _canCheckForUpdates = true;
        }

        protected override void UpdateFailed(Exception e) {
            Data.Dispatcher.EnqueueAction(() => {
                Data.StopTimer();
                Data.Log(Context.Localization.UpdateProcessFailed);
                // Both dialog callbacks just close it, and the exception message is shown as
                // detail.
                Data.Dialog.ShowDialog(Context.Localization.UpdateProcessFailed, e.Message, Data.Dialog.CloseDialog, Data.Dialog.CloseDialog);
                Data.PbTotal.gameObject.SetActive(false);
                Debug.LogException(e);
            });
            Context.Logger.Error(e, "===> [" + Vendor + "] process FAILED! <=== - " + e.Message + " - " + e.StackTrace, "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 257L, "UpdateFailed");
            _canCheckForUpdates = true;
        }

        protected override void UpdateRestartNeeded(string executableName = "", string arguments = "") {
            string filePath;

            Data.Dispatcher.EnqueueAction(() => {
                Data.StopTimer();
                Data.Log(Context.Localization.UpdateRestartNeeded);
            });
            Context.Logger.Info("===> [" + Vendor + "] process INCOMPLETE: restart is needed! <===", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 265L, "UpdateRestartNeeded");
            // Execute permission is ensured on the default application even when a different
            // executable will be launched.
            EnsureExecutePermissions(Path.Combine(Context.Settings.RootPath, Data.ApplicationName));

            // A null, empty or whitespace-only name falls back to the default application.
            if (!string.IsNullOrWhiteSpace(executableName)) {
                filePath = Path.Combine(Context.Settings.RootPath, executableName);
            } else {
                filePath = Path.Combine(Context.Settings.RootPath, Data.ApplicationName);
            }

            Data.Dispatcher.EnqueueAction(() => {
                // The relaunch runs only through the dialog's second callback. filePath is
                // captured, so that callback uses the path chosen above.
                Data.Dialog.ShowDialog("Pending update!", Context.Localization.UpdateRestartNeeded, Data.Dialog.CloseDialog, () => RestartLauncher(filePath));
                FinishUpdateProcessEvent?.Invoke();
            });
            // Stays false so no further checks start while a restart is pending.
            _canCheckForUpdates = false;
        }

        private void RestartLauncher(string filePath) {
            try {
                ProcessLauncher.LaunchLinuxScript(filePath);
                // The quit is queued on the dispatcher so it runs on the main thread after the
                // launch call returns.
                Data.Dispatcher.EnqueueAction(Application.Quit);
            } catch (Exception e) {
                Context.Logger.Error(null, "Unable to start the Launcher at " + filePath + ".", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", 300L, "UpdateRestartNeeded");
                // A failed launch is reported like a failed update, which also re-enables
                // background checks.
                UpdateFailed(e);
            }
        }

        /// <summary>
        /// Writes the debug report under a fixed file name.
        /// </summary>
        public void GenerateDebugReport() {
            GenerateDebugReport("debug_report_pregame.txt");
        }
    }
}
