namespace Launcher.Core
{
    /// <summary>
    /// One step of the update process: IsUpdateAvailable finds what to do, and Update, which the
    /// context's runner calls, does it.
    /// </summary>
    public interface IUpdateStep
    {
        bool IsUpdateAvailable();

        void Update();
    }
}
