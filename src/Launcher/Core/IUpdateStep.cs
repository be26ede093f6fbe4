namespace Launcher.Core
{
    /// <summary>
    /// One step of the update process that the context's runner performs.
    /// </summary>
    public interface IUpdateStep
    {
        bool IsUpdateAvailable();

        void Update();
    }
}
