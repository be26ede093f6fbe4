namespace Launcher.Core
{
    /// <summary>
    /// A part of the launcher that reads and acts through the updating context.
    /// </summary>
    public abstract class LauncherComponent
    {
        protected UpdatingContext Context;
    }
}
