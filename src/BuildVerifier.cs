/*
 * Compares each entry of the build definition against the context's file cache to decide whether
 * an update is needed, sums the definition's sizes, and reapplies recorded attributes and
 * timestamps to installed files. The state helpers all build the same cache key: they combine the
 * install directory with the entry's relative path, normalize it, cut out the install directory
 * text and drop a leading slash. They then compare size, and in some variants also write time and
 * attributes, against the cached values. NeedsUpdate drives GetEntryFileState over every entry,
 * and RepairEntry reuses ApplyEntryMetadata.
 */
using System;
using System.IO;
using Launcher.Core;

public partial class BuildVerifier : LauncherComponent
{
    private FileState GetEntryState(BuildDefinitionEntry entry)
    {
        // Key example: install "/games/app" and relative "data/a.pak" give
        // "/games/app/data/a.pak", then "/data/a.pak" after the replace, then "data/a.pak" after
        // the slash is stripped; cache keys must use this form to match.
        string key = Context.FileSystem.Normalize(Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath)).FullPath;
        key = key.Replace(Context.Settings.InstallDirectory, "");
        if (key.StartsWith("/"))
        {
            key = key.Substring(1);
        }
        CachedFileInfo cached;
        // Only size is compared here; write time and attributes are ignored, and an entry absent
        // from the cache gets the Missing and SizeMismatch flags.
        if (Context.FileCache.TryGetValue(key, out cached))
        {
            FileState state = FileState.None;
            if (cached.Size != entry.Size)
            {
                state |= FileState.SizeMismatch;
            }
            if (state == FileState.None)
            {
                return FileState.UpToDate;
            }
            return state;
        }
        return FileState.None | FileState.SizeMismatch | FileState.Missing;
    }

    protected void ApplyEntryMetadata(FilePath file, BuildDefinitionEntry entry)
    {
        // Attributes go on before the timestamps, and the later SetLastWriteTime call is the one
        // whose value stays on the file.
        File.SetAttributes(file.FullPath, entry.Attributes);
        File.SetLastWriteTimeUtc(file.FullPath, entry.LastWriting);
        File.SetLastWriteTime(file.FullPath, entry.LastWriting);
    }

    /// <summary>
    /// Same size-only check as GetEntryState.
    /// </summary>
    private FileState GetEntryLengthState(BuildDefinitionEntry entry)
    {
        string key = Context.FileSystem.Normalize(Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath)).FullPath;
        key = key.Replace(Context.Settings.InstallDirectory, "");
        if (key.StartsWith("/"))
        {
            key = key.Substring(1);
        }
        CachedFileInfo cached;
        if (Context.FileCache.TryGetValue(key, out cached))
        {
            FileState state = FileState.None;
            if (cached.Size != entry.Size)
            {
                state |= FileState.SizeMismatch;
            }
            if (state == FileState.None)
            {
                return FileState.UpToDate;
            }
            return state;
        }
        // Unlike GetEntryState, a cache miss here returns only SizeMismatch and Missing.
        return FileState.SizeMismatch | FileState.Missing;
    }

    public long GetTotalSize()
    {
        // Sums the sizes the definition declares, not sizes on disk; an empty entry list gives 0,
        // and entries of 100 and 250 give 350.
        long total = 0L;
        BuildDefinitionEntry[] entries = Context.BuildDefinition.Entries;
        for (int i = 0; i < entries.Length; i++)
        {
            BuildDefinitionEntry entry = entries[i];
            total += entry.Size;
        }
        return total;
    }

    /// <summary>
    /// Compares calendar fields down to the minute, so 10:15:01 and 10:15:59 match but 10:15:59 and
    /// 10:16:00 do not; DateTime.Kind is not taken into account.
    /// </summary>
    protected bool IsSameMinute(DateTime first, DateTime second)
    {
        if (first.Year != second.Year)
        {
            return false;
        }
        if (first.Month != second.Month)
        {
            return false;
        }
        if (first.Day != second.Day)
        {
            return false;
        }
        if (first.Hour != second.Hour)
        {
            return false;
        }
        return first.Minute == second.Minute;
    }

    public bool NeedsUpdate()
    {
        // A forced update skips the per-entry scan entirely.
        if (Context.IsForcedUpdate())
        {
            return true;
        }
        BuildDefinitionEntry[] entries = Context.BuildDefinition.Entries;
        for (int i = 0; i < entries.Length; i++)
        {
            BuildDefinitionEntry entry = entries[i];
            // Returns on the first entry whose state is not exactly UpToDate; with no entries the
            // method returns false.
            if (GetEntryFileState(entry) != FileState.UpToDate)
            {
                return true;
            }
        }
        return false;
    }

    private FileState GetEntryMetadataState(BuildDefinitionEntry entry)
    {
        string key = Context.FileSystem.Normalize(Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath)).FullPath;
        // The install directory is normalized before removal here, so the removed text matches the
        // normalized full path.
        key = key.Replace(Context.FileSystem.Normalize(FilePath.Create(Context.Settings.InstallDirectory)).FullPath, "");
        if (key.StartsWith("/"))
        {
            key = key.Substring(1);
        }
        CachedFileInfo cached;
        if (Context.FileCache.TryGetValue(key, out cached))
        {
            // Starts from UpToDate and ORs on one flag per mismatch in size, minute-level write
            // time or attributes; a cache miss returns Missing alone.
            FileState state = FileState.UpToDate;
            if (cached.Size != entry.Size)
            {
                state |= FileState.SizeMismatch;
            }
            if (!IsSameMinute(cached.LastWriteTime, entry.LastWriting))
            {
                state |= FileState.DateMismatch;
            }
            if (cached.Attributes != entry.Attributes)
            {
                state |= FileState.AttributesMismatch;
            }
            if (state == FileState.None)
            {
                return FileState.None;
            }
            return state;
        }
        return FileState.Missing;
    }

    private FileState GetEntryFileState(BuildDefinitionEntry entry)
    {
        string key = Context.FileSystem.Normalize(Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath)).FullPath;
        key = key.Replace(Context.FileSystem.Normalize(FilePath.Create(Context.Settings.InstallDirectory)).FullPath, "");
        if (key.StartsWith("/"))
        {
            key = key.Substring(1);
        }
        CachedFileInfo cached;
        if (Context.FileCache.TryGetValue(key, out cached))
        {
            FileState state = FileState.UpToDate;
            if (cached.Size != entry.Size)
            {
                state |= FileState.SizeMismatch;
            }
            if (!IsSameMinute(cached.LastWriteTime, entry.LastWriting))
            {
                state |= FileState.DateMismatch;
            }
            if (cached.Attributes != entry.Attributes)
            {
                state |= FileState.AttributesMismatch;
            }
            if (state == FileState.None)
            {
                return FileState.None;
            }
            return state;
        }
        // A file absent from the cache reports SizeMismatch here rather than Missing, so
        // NeedsUpdate treats it as changed.
        return FileState.SizeMismatch;
    }

    private void RepairEntry(BuildDefinitionEntry entry)
    {
        // The path is combined but not normalized, and only metadata is rewritten; the file's
        // content is left as it is.
        FilePath path = Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath);
        ApplyEntryMetadata(path, entry);
    }
}
