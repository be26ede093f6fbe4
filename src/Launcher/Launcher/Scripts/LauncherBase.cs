using Launcher.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Launcher.Launcher.Scripts {

    /// <summary>
    /// The base of the launcher's main scripts. When Unity starts it, it builds the settings and the
    /// updating context with its downloader and hands the context to Initialize; it runs the
    /// context's update steps and reports each phase to the script.
    /// </summary>
    public abstract class LauncherBase : MonoBehaviour {

        public LauncherData Data;
        public string RemoteUrl;

        protected UpdatingContext Context;
        protected INetworkChecker NetworkChecker;

        protected abstract string Vendor { get; }

        protected abstract void Initialize(UpdatingContext context);

        protected abstract void OverrideSettings(LauncherSettings settings);

        protected abstract void UpdateStarted();

        protected abstract void UpdateRunning();

        protected abstract void UpdateCompleted();

        protected abstract void UpdateFailed(Exception e);

        protected abstract void UpdateRestartNeeded(string executableName = "", string arguments = "");

        protected abstract void UpdateDownloadSpeed();

        // Protected rather than private, so Unity finds it on the deriving script.
        protected void Start() {
            LauncherSettings settings = new LauncherSettings();
            settings.RemoteUrl = RemoteUrl;
            OverrideSettings(settings);

            UpdatingContext context = new UpdatingContext();
            context.Settings = settings;
            Context = context;
            Initialize(context);
        }

        protected bool IsInternetConnectionAvailable() {
            return NetworkChecker.ProbeLoopbackInterfaces();
        }

        protected bool IsRemoteServerAvailable() {
            Exception error;
            if (NetworkChecker.IsUrlReachable(Context.Settings.GetRemoteUpdaterUrl("index.json"), out error)) {
                return true;
            }
            Context.Logger.Warning("The remote server at " + Context.Settings.RemoteUrl + " is not available: " + (error == null ? "no 200 answer" : error.Message));
            return false;
        }

        /// <summary>
        /// Runs the context's update steps. A step that leaves the context dirty has asked for a
        /// restart through the runner's PerformedStep, so the update is not reported completed.
        /// </summary>
        protected void StartUpdateProcess() {
            try {
                UpdateStarted();
                UpdateRunning();
                Context.Runner.PerformSteps();

                List<string> reasons;
                List<object> data;
                if (!Context.IsDirty(out reasons, out data)) {
                    UpdateCompleted();
                }
            } catch (Exception e) {
                UpdateFailed(e);
            }
        }

        protected void EnsureExecutePermissions(string filePath) {
            try {
                File.SetUnixFileMode(filePath, File.GetUnixFileMode(filePath) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
            } catch (Exception e) {
                Context.Logger.Warning($"Unable to set executing privileges on {filePath}. {e.Message}");
            }
        }

        /// <summary>
        /// Writes the settings and the machine's description into the logs folder.
        /// </summary>
        protected void GenerateDebugReport(string fileName) {
            LauncherSettings settings = Context.Settings;
            StringBuilder report = new StringBuilder("===================== START DEBUG REPORT =====================\n");
            report.Append(DateTime.Now.ToString("u") + " - Vendor: " + Vendor + "\n");
            report.Append(Environment.OSVersion + " - " + (Environment.Is64BitProcess ? 64 : 32) + " bits - CLR Version: " + Environment.Version + "\n");
            report.AppendFormat("Debug Mode => {0}\n", settings.DebugMode);
            report.AppendFormat("PatcherUpdaterSafeMode => {0}\n", settings.PatcherUpdaterSafeMode);
            report.Append("\nRemote URL => " + settings.RemoteUrl);
            report.Append("\nLauncherPath => " + settings.GetLauncherPath());
            report.Append("\nGetRemoteUpdaterIndexUrl() => " + settings.GetRemoteUpdaterUrl("index.json"));
            report.Append("\nGetRemoteUpdaterSafeModeIndexUrl() => " + settings.GetRemoteUpdaterUrl("safemode.json") + "\n");

            string filePath = Path.Combine(settings.GetLogsDirectoryPath(), fileName);
            Directory.CreateDirectory(settings.GetLogsDirectoryPath());
            File.WriteAllText(filePath, report.ToString());
            Context.Logger.Info("Debug report written to " + filePath);
        }
    }
}
