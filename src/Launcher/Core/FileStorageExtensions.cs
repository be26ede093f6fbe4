using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// The path operations the build verifier and the repairer call on the file system.
    /// </summary>
    public static class FileStorageExtensions
    {
        /// <summary>
        /// The absolute form of the path, so that two spellings of one place compare equal.
        /// </summary>
        public static FilePath Normalize(this FileStorage fileSystem, FilePath path)
        {
            return FilePath.Create(Path.GetFullPath(path.FullPath));
        }

        public static FilePath GetDirectoryInfo(this FileStorage fileSystem, FilePath path)
        {
            return FilePath.Create(Path.GetDirectoryName(path.FullPath));
        }

        public static FilePath CombinePaths(this FileStorage fileSystem, string[] parts)
        {
            return FilePath.Create(Path.Combine(parts));
        }
    }
}
