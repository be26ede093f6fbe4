using System;
using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// Size, write time and attributes of an installed file, as read from disk.
    /// </summary>
    public class CachedFileInfo
    {
        public long Size;
        public DateTime LastWriteTime;
        public FileAttributes Attributes;

        public CachedFileInfo(FileInfo file)
        {
            Size = file.Length;
            LastWriteTime = file.LastWriteTime;
            Attributes = file.Attributes;
        }
    }
}
