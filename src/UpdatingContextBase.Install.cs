using System.Collections.Generic;
using System.IO;
using Launcher.Core;
using Launcher.Core.Versioning;

/// <summary>
/// What the build verifier, the repairer and the integrity check read: the installed build, its
/// version, and the size, write time and attributes of the files under the install directory.
/// </summary>
public abstract partial class UpdatingContextBase
{
    private Dictionary<string, CachedFileInfo> _fileCache;

    public BuildDefinition BuildDefinition { get; set; }
    public Version CurrentVersion { get; set; }
    public long DownloadSize { get; private set; }

    /// <summary>
    /// The installed files keyed by their path relative to the install directory, read from disk on
    /// first use; RefreshFileInfo reads one file again.
    /// </summary>
    public Dictionary<string, CachedFileInfo> FileCache
    {
        get
        {
            if (_fileCache == null)
            {
                _fileCache = new Dictionary<string, CachedFileInfo>();
                if (Directory.Exists(Settings.InstallDirectory))
                {
                    foreach (string file in Directory.EnumerateFiles(Settings.InstallDirectory, "*", SearchOption.AllDirectories))
                    {
                        RefreshFileInfo(FilePath.Create(file));
                    }
                }
            }
            return _fileCache;
        }
    }

    public void RefreshFileInfo(FilePath file)
    {
        string key = Path.GetRelativePath(Settings.InstallDirectory, file.FullPath);
        FileInfo info = new FileInfo(file.FullPath);
        if (info.Exists)
        {
            FileCache[key] = new CachedFileInfo(info);
        }
        else
        {
            FileCache.Remove(key);
        }
    }

    /// <summary>
    /// With no installed version known the files cannot be trusted, so a full update is due.
    /// </summary>
    public bool IsForcedUpdate()
    {
        return CurrentVersion == null;
    }

    public void SetDownloadSize(long size)
    {
        DownloadSize = size;
    }

    public void LogRepairEntry(string message, long size)
    {
        Logger.Info(message + " (" + FormatUtility.FormatSize(size, 2) + ")");
    }
}
