using System.Collections.Generic;

namespace Launcher.Core
{
    /// <summary>
    /// Tells whether the running launcher still matches its files on disk.
    /// </summary>
    public class UpdaterIntegrityChecker
    {
        private readonly UpdatingContext _context;

        public UpdaterIntegrityChecker(UpdatingContext context)
        {
            _context = context;
        }

        /// <summary>
        /// A dirty context means files the running launcher holds were replaced, so only a restart
        /// loads them.
        /// </summary>
        public bool IsRestartRequired()
        {
            List<string> reasons;
            List<object> data;
            return _context.IsDirty(out reasons, out data);
        }
    }
}
