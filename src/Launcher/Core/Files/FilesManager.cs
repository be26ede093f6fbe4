using System;
using System.IO;

namespace Launcher.Core.Files
{
    public static class FilesManager
    {
        /// <summary>
        /// Gives the full path with forward slashes and no trailing separator.
        /// </summary>
        public static string SanitizePath(string path)
        {
            return Path.GetFullPath(path.Replace('\\', '/')).TrimEnd('/');
        }

        /// <summary>
        /// Creates and removes a temporary file in the folder; a missing folder is not writable.
        /// </summary>
        public static bool IsDirectoryWritable(string directoryPath, bool throwIfFails)
        {
            try
            {
                using (File.Create(Path.Combine(directoryPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception)
            {
                if (throwIfFails)
                {
                    throw;
                }
                return false;
            }
        }
    }
}
