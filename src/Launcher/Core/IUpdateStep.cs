namespace Launcher.Core
{
    /// <summary>
    /// One step of the update process, which the context's runner performs.
    /// </summary>
    public interface IUpdateStep
    {
        void Update();
    }
}
