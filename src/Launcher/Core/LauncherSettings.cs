namespace Launcher.Core
{
    /// <summary>
    /// The settings of the updating context; the launcher overrides them before it starts.
    /// </summary>
    public class LauncherSettings
    {
    }
}
