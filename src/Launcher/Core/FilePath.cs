namespace Launcher.Core
{
    /// <summary>
    /// A file or folder path, or a URL, kept as it was given.
    /// </summary>
    public class FilePath
    {
        public string FullPath { get; }

        private FilePath(string fullPath)
        {
            FullPath = fullPath;
        }

        public static FilePath Create(string path)
        {
            return new FilePath(path);
        }
    }
}
