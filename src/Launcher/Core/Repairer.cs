/*
 * Repairs an installation against its build definition. GetLocalFiles compares each entry with the
 * installed copy through CompareEntry, queues the entries that need fetching, and hands that queue
 * to the downloader. It then restores attributes and write times and logs a summary.
 * GetEntrySizeState answers size questions from the context's file cache instead of the disk,
 * keyed by the path relative to the install directory, and IncrementalUpdaterGetErrors reuses the
 * same comparison to say whether any repair is needed. All shared state is read through Context.
 */
using System;
using System.Collections.Generic;

namespace Launcher.Core
{
    public partial class Repairer
    {
        /// <summary>
        /// Runs in two passes: the loop only classifies entries and builds downloadQueue, so
        /// nothing is fetched until every entry has been compared; the download and the attribute
        /// pass then work on that finished list.
        /// </summary>
        public void GetLocalFiles()
        {
            Context.Logger.Log("[REDACTED]", "/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs", 111L, "'\n            LOG_PATH='");

            // Counts queued entries; the final summary reports this as repaired and the rest of
            // the entry count as skipped.
            var downloadedFiles = 0;
            var downloadQueue = new List<DownloadedBuildDefinitionEntry>();
            long totalSize = 0;
            // One-based position used in progress text; with 10 entries the third one gives "file
            // 3 of 10".
            var entryNumber = 0;
            var entriesCount = Context.BuildDefinition.Entries.Length;
            foreach (var entry in Context.BuildDefinition.Entries)
            {
                entryNumber += 1;
                var skipDownload = false;
                var compareResult = CompareEntry(entry);
                var installedFile = Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath);
                var logSubject = string.Format("file {0} of {1}", entryNumber, entriesCount);
                if (compareResult == FileState.UpToDate)
                {
                    skipDownload = true;
                    Context.LogRepairEntry(string.Format(Context.Localization.ValidFileMessage, logSubject), entry.Size);
                }
                else if (compareResult == FileState.Missing)
                {
                    PatchEntryWritingDate(entry);
                    skipDownload = false;
                    Context.LogRepairEntry(string.Format(Context.Localization.MissingFileMessage, logSubject), entry.Size);
                }
                else if (compareResult == FileState.DateMismatch ||
                         compareResult == FileState.AttributesMismatch)
                {
                    // For date or attribute mismatches the hash check decides: when
                    // DeleteIfHashDiffers returns true the entry is logged as a corrupt delta and
                    // skipped, otherwise skipDownload stays false and the entry is queued.
                    if (DeleteIfHashDiffers(entry))
                    {
                        skipDownload = true;
                        Context.LogRepairEntry(string.Format(Context.Localization.CorruptDeltaMessage, logSubject), entry.Size);
                    }
                }
                else if (compareResult.HasFlag(FileState.UpToDate | FileState.SizeMismatch))
                {
                    Context.RefreshFileInfo(installedFile);
                }

                // Entries queued here are those left with skipDownload false: missing and
                // mismatching results, and corrupt deltas that the hash check does not report as
                // outdated.
                if (!skipDownload)
                {
                    // The target directory under the install path is created while the entry is
                    // queued, ahead of any download.
                    Context.FileSystem.CreateDirectory(Context.FileSystem.GetDirectoryInfo(installedFile));

                    var remoteFileSystem = Context.FileSystem;
                    // Remote and local paths share the same tail, the build folder plus the
                    // relative path, under the download root and the staging root for
                    // Context.CurrentVersion, so an entry "data/a.pak" maps to the same relative
                    // spot on both sides.
                    var remoteParts = new string[]
                    {
                        Context.Settings.GetDownloadPath(Context.CurrentVersion),
                        Context.Settings.BuildFolder,
                        entry.RelativePath
                    };
                    var remoteFile = remoteFileSystem.CombinePaths(remoteParts);

                    var localFileSystem = Context.FileSystem;
                    var localParts = new string[]
                    {
                        Context.Settings.GetStagingPath(Context.CurrentVersion),
                        Context.Settings.BuildFolder,
                        entry.RelativePath
                    };
                    var localFile = localFileSystem.CombinePaths(localParts);

                    // Each queue item carries the remote source, the staging target, the install
                    // directory, the install path and the entry itself, which the post-download
                    // pass uses to restore attributes and times.
                    downloadQueue.Add(new DownloadedBuildDefinitionEntry(remoteFile.FullPath, localFile.FullPath, Context.FileSystem.GetDirectoryInfo(installedFile).FullPath, installedFile.FullPath, entry));
                    Context.Logger.Log(string.Concat("", installedFile.FullPath), "The delta file appears to be corrupt.", -113L, "MB\n");

                    totalSize += entry.Size;
                    downloadedFiles += 1;
                }
            }

            // The total is the sum of queued entry sizes; for example, two entries of 100 and 250
            // bytes give 350. It is set before Download is called.
            Context.SetDownloadSize(totalSize);

            var downloadedFileCount = 1;
            // Fixed at the queue length before downloading and passed to every start and
            // completion callback.
            var totalFilesToDownload = downloadQueue.Count;

            Context.Downloader.Download(downloadQueue,
                (file, attempt) => OnFileStarted(file, attempt, downloadedFileCount, totalFilesToDownload),
                size => OnProgress(size),
                (file, attempt) => OnFileCompleted(file, attempt, downloadedFileCount, totalFilesToDownload));

            // Attributes and write times are set once the downloader has closed every file.
            foreach (var file in downloadQueue)
            {
                // PatchEntryWritingDate targets the install path rebuilt from the entry, while the
                // refresh uses the item's staging LocalPath.
                PatchEntryWritingDate(file.Definition);
                Context.RefreshFileInfo(FilePath.Create(file.LocalPath));
            }

            if (Context.Settings.DebugMode)
            {
                // In debug mode, a report built from the build definition and the install
                // directory is written after the download pass.
                ReportWriter.Write(RepairReport.Create(Context.BuildDefinition, Context.FileSystem, Context.Logger, Context.Settings.InstallDirectory));
            }

            // Example: 10 entries with 3 queued give "Checked 10 files, repaired 3 files, skipped
            // 7 files."
            var summary = string.Format("Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files.", Context.BuildDefinition.Entries.Length, downloadedFiles, Context.BuildDefinition.Entries.Length - downloadedFiles);
            Context.Logger.Log(summary, "GetLocalFiles", 154L, "");
        }

        public bool IncrementalUpdaterGetErrors()
        {
            // A forced update counts as an error at once. Otherwise any entry of the build
            // definition whose state is not UpToDate counts, and an empty definition gives false.
            if (Context.IsForcedUpdate())
            {
                return true;
            }
            foreach (var def in Context.BuildDefinition.Entries)
            {
                // Returns at the first entry that is not UpToDate, so the remaining entries are
                // not compared.
                if (CompareEntry(def) != FileState.UpToDate)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns Missing when the path is absent from the file cache, otherwise UpToDate, with
        /// extra bits when the cached size differs.
        /// </summary>
        private FileState GetEntrySizeState(BuildDefinitionEntry def)
        {
            // With install directory "/game" and a combined path "/game/data/a.pak", the
            // replacement gives "/data/a.pak" and the trim gives "data/a.pak"; Replace removes
            // every occurrence of the install directory string, not only the leading one.
            string key = Context.FileSystem.Combine(Context.Settings.InstallDirectory, def.RelativePath).FullPath;
            // File cache keys must be stored in the same form this replacement and prefix trim
            // produce, or the lookup misses.
            key = key.Replace(Context.Settings.InstallDirectory, "");
            if (key.StartsWith("/"))
            {
                key = key.Substring(1);
            }
            if (Context.FileCache.TryGetValue(key, out var cached))
            {
                // The cached record is compared by size only; its dates and attributes are not
                // examined here.
                var state = FileState.UpToDate;
                if (cached.Size != def.Size)
                {
                    // A cached size that differs from def.Size adds the Missing and SizeMismatch
                    // bits to the result.
                    state |= FileState.UpToDate | FileState.Missing | FileState.SizeMismatch;
                }

                if (state == 0)
                {
                    return FileState.UpToDate;
                }

                return state;
            }

            // A path absent from the file cache gives Missing.
            return FileState.Missing;
        }

        /// <summary>
        /// Compares calendar and clock fields down to the minute and ignores seconds, fractions and
        /// the Kind of either value: 10:15:00 and 10:15:59 count as equal, while 10:15:59 and
        /// 10:16:00, one second apart, do not.
        /// </summary>
        private bool SmallDateDeltaTime(DateTime a, DateTime b)
        {
            if (a.Year != b.Year)
            {
                return false;
            }

            if (a.Month != b.Month)
            {
                return false;
            }

            if (a.Day != b.Day)
            {
                return false;
            }

            if (a.Hour != b.Hour)
            {
                return false;
            }

            if (a.Minute != b.Minute)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the install path from the entry, so it acts on the installed file even when
        /// given a definition taken from a download item.
        /// </summary>
        private void PatchEntryWritingDate(BuildDefinitionEntry entry)
        {
            var file = Context.FileSystem.Combine(Context.Settings.InstallDirectory, entry.RelativePath);
            PatchWritingDate(file, entry);
        }

        private void PatchWritingDate(FilePath file, BuildDefinitionEntry entry)
        {
            // Attributes are applied before the two write-time calls, which both take
            // entry.LastWriting; the later SetLastWriteTime call runs last, so its reading of that
            // value is the one that remains on the file.
            System.IO.File.SetAttributes(file.FullPath, entry.Attributes);
            System.IO.File.SetLastWriteTimeUtc(file.FullPath, entry.LastWriting);
            System.IO.File.SetLastWriteTime(file.FullPath, entry.LastWriting);
        }
    }
}
