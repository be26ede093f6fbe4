using Launcher.Launcher.Scripts.Core;
using Launcher.Launcher.Scripts;

namespace launcher.launcher.scripts.Core
{
    /// <summary>
    /// A static holder for a shared LauncherData. Nothing in the launcher assigns it.
    /// </summary>
    static class MainWindowManager
    {
        public static LauncherData _launcherData;
    }
}
