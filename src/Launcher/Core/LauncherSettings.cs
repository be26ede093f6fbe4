/*
 * Holds the paths and URLs the updater works with; local folders are joined with Path.Combine and
 * remote URLs by plain concatenation.
 */
using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// The settings of the updating context; the launcher overrides them before it starts.
    /// </summary>
    public class LauncherSettings
    {
        public string RemoteUrl;
        public string RootPath;
        public bool DebugMode;
        public bool PatcherUpdaterSafeMode;
        public string InstallDirectory;
        public string BuildFolder = "build";

        public string GetLauncherPath() => RootPath;

        public string GetLogsDirectoryPath() => Path.Combine(RootPath, "Logs");

        public string GetRemoteUpdaterUrl(string fileName) => RemoteUrl + "/updater/" + fileName;

        public string GetDownloadPath(Versioning.Version version) => RemoteUrl + "/builds/" + version;

        public string GetStagingPath(Versioning.Version version) => Path.Combine(RootPath, "Staging", version.ToString());
    }
}
