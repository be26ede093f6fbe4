using System;
using System.IO;
using Launcher.Utility;

namespace Launcher.Core.Advanced
{
    public partial class TwoWayTranslator : BuildVerifier
    {
        private void RestampFile(FilePath file, BuildDefinitionEntry entry)
        {
            File.SetAttributes(file.FullPath, entry.Attributes);
            File.SetLastWriteTimeUtc(file.FullPath, entry.LastWriting);
            File.SetLastWriteTime(file.FullPath, entry.LastWriting);
        }
        private void RestampEntry(BuildDefinitionEntry file)
        {
            var path = Context.FileSystem.Combine(Context.Settings.InstallDirectory, file.RelativePath);
            RestampFile(path, file);
        }
        /// <summary>
        /// Broken if an update is forced or any build definition entry checks other than UpToDate;
        /// stops at the first such entry, and an empty definition alone never reports broken.
        /// </summary>
        public bool IsBroken()
        {
            if (Context.IsForcedUpdate())
                return true;

            foreach (var item in Context.BuildDefinition.Entries)
                if (CheckFile(item) != FileState.UpToDate)
                    return true;

            return false;
        }
        public long ReGetSize()
        {
            // Owned entries of 10 and 20 bytes give 30, and no entries give 0.
            long rv = 0;
            foreach (var entry in Context.BuildDefinition.Entries)
                rv += entry.Size;
            return rv;
        }
        private bool ReadyFile(BuildDefinitionEntry file)
        {
            var path = Context.FileSystem.Combine(Context.Settings.InstallDirectory, file.RelativePath);
            // The hash is taken from the file on disk under the install directory.
            string hash = HashHashes.Hash(path.FullPath, Context.FileSystem);

            // A file whose hash differs is deleted and returns true; a matching file is re-stamped
            // and returns false.
            if (file.Hash != hash)
            {
                Context.FileSystem.DeleteFile(path);
                return true;
            }
            else
            {
                FixFile(path, file);
                return false;
            }
        }
        private void FixFile(FilePath file, BuildDefinitionEntry entry)
        {
            File.SetAttributes(file.FullPath, entry.Attributes);
            File.SetLastWriteTimeUtc(file.FullPath, entry.LastWriting);
            File.SetLastWriteTime(file.FullPath, entry.LastWriting);
        }

        private FileState CheckFile(BuildDefinitionEntry file)
        {
            var path = Context.FileSystem.Normalize(Context.FileSystem.Combine(Context.Settings.InstallDirectory, file.RelativePath)).FullPath;
            // The resolved root prefix and the leading separator are removed so the path matches
            // the keys of the file cache.
            path = path.Replace(Context.FileSystem.Normalize(FilePath.Create(Context.Settings.InstallDirectory)).FullPath, "");
            if (path.StartsWith("/"))
            {
                path = path.Substring(1);
            }
            // A path with no file cache record counts as a missing file.
            if (Context.FileCache.TryGetValue(path, out var entry))
            {
                FileState rv = FileState.UpToDate;
                // A size change also marks the content as broken.
                if (entry.Size != file.Size)
                {
                    rv = rv | FileState.SizeMismatch | FileState.Missing;
                }
                if (!IsSameMinute(entry.LastWriteTime, file.LastWriting))
                {
                    rv = rv | FileState.DateMismatch;
                }
                if (entry.Attributes != file.Attributes)
                {
                    rv = rv | FileState.DateMismatch | FileState.AttributesMismatch;
                }
                if (rv == 0)
                    return FileState.Missing;
                return rv;
            }
            else
                return FileState.Missing;
        }
    }
}
