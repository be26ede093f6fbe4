namespace Launcher.Core
{
    /// <summary>
    /// Tells whether the launcher's own files still differ from the remote updater definition.
    /// </summary>
    public class UpdaterSelfUpdater
    {
        private readonly UpdatingContext _context;

        public UpdaterSelfUpdater(UpdatingContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Compares the launcher folder with the definition again after the update step; a file
        /// that still differs needs the launcher to restart and update itself.
        /// </summary>
        public bool IsUpdateAvailable()
        {
            return new LauncherUpdater(_context).IsUpdateAvailable();
        }
    }
}
