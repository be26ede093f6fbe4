using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// The local file system as the updating context and its downloaders read and write it.
    /// </summary>
    public class FileStorage
    {
        public FilePath Combine(string path, string name)
        {
            return FilePath.Create(Path.Combine(path, name));
        }

        public string GetFileName(FilePath path)
        {
            return Path.GetFileName(path.FullPath);
        }

        public void CreateDirectory(FilePath path)
        {
            Directory.CreateDirectory(path.FullPath);
        }

        public bool FileExists(FilePath path)
        {
            return File.Exists(path.FullPath);
        }

        public void DeleteFile(FilePath path)
        {
            File.Delete(path.FullPath);
        }

        public Stream CreateFile(FilePath path)
        {
            return File.Create(path.FullPath);
        }

        public Stream Open(FilePath path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(path.FullPath, mode, access, share);
        }

        /// <summary>
        /// The absolute form of the path, so that two spellings of one place compare equal.
        /// </summary>
        public FilePath Normalize(FilePath path)
        {
            return FilePath.Create(Path.GetFullPath(path.FullPath));
        }

        public FilePath GetDirectoryInfo(FilePath path)
        {
            return FilePath.Create(Path.GetDirectoryName(path.FullPath));
        }

        public FilePath CombinePaths(string[] parts)
        {
            return FilePath.Create(Path.Combine(parts));
        }
    }
}
