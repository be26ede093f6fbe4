using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Launcher.Core
{
    /// <summary>
    /// The update step that brings the launcher folder in line with the remote updater definition:
    /// changed and added files are downloaded into place with their attributes and write time, and
    /// deleted ones are removed. Replacing a file that the running launcher holds open makes the
    /// context dirty, so the launcher restarts to load it.
    /// </summary>
    public class LauncherUpdater : IUpdateStep
    {
        private readonly UpdatingContext _context;
        private readonly List<UpdaterDefinitionEntry> _operations = new List<UpdaterDefinitionEntry>();

        public LauncherUpdater(UpdatingContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Compares each entry of the definition the context read with the launcher folder and keeps
        /// those whose file must be downloaded or deleted.
        /// </summary>
        public bool IsUpdateAvailable()
        {
            _operations.Clear();
            if (_context.UpdaterDefinition == null)
            {
                return false;
            }

            foreach (UpdaterDefinitionEntry entry in _context.UpdaterDefinition.Entries)
            {
                FileInfo file = new FileInfo(GetLocalPath(entry));
                bool upToDate = entry.Operation == PatchOperation.Deleted
                    ? !file.Exists
                    : file.Exists && file.Length == entry.Size && file.LastWriteTimeUtc == entry.LastWriting.ToUniversalTime();
                if (!upToDate)
                {
                    _operations.Add(entry);
                }
            }

            _context.Logger.Info(_operations.Count > 0 ? string.Format("Found {0} applicable updates.", _operations.Count) : "No update available. The Launcher is up to date.");
            return _operations.Count > 0;
        }

        public void Update()
        {
            _context.Logger.Info(string.Format("Launcher update started. The update contains {0} operations.", _operations.Count));
            // The old files are unlinked before the new ones are written. A file the running
            // launcher holds open stays loaded until the launcher restarts, so it makes the context
            // dirty.
            foreach (UpdaterDefinitionEntry entry in _operations)
            {
                string localPath = GetLocalPath(entry);
                if (File.Exists(localPath))
                {
                    if (entry.Operation != PatchOperation.Deleted && IsInUse(localPath))
                    {
                        _context.SetDirty(entry.RelativePath, null);
                    }
                    File.Delete(localPath);
                }
            }

            if (_context.Settings.PatcherUpdaterSafeMode && TryUpdateInSafeMode())
            {
                return;
            }

            List<DownloadedBuildDefinitionEntry> downloads = new List<DownloadedBuildDefinitionEntry>();
            foreach (UpdaterDefinitionEntry entry in _operations)
            {
                if (entry.Operation == PatchOperation.Deleted)
                {
                    continue;
                }
                BuildDefinitionEntry definition = new BuildDefinitionEntry
                {
                    RelativePath = entry.RelativePath,
                    Attributes = entry.Attributes,
                    LastWriting = entry.LastWriting,
                    Size = entry.Size,
                    Hash = entry.Hash
                };
                string localPath = GetLocalPath(entry);
                downloads.Add(new DownloadedBuildDefinitionEntry(_context.Settings.GetRemoteUpdaterUrl("files/" + entry.RelativePath), entry.RelativePath,
                    Path.GetDirectoryName(localPath), localPath, definition));
            }

            _context.Downloader.Download(downloads, (file, attempt) => _context.Logger.Info("Downloading file: " + file.PartialPath), null, null);
            ApplyMetadata(_operations);
            _context.Logger.Info("Launcher update completed.");
        }

        /// <summary>
        /// Replaces the launcher folder's files with the safe-mode archive and leaves its
        /// definition as the dirty data, so the launcher restarts into its ExecutableToRun. Falls
        /// back on the file by file update when the index or the archive cannot be downloaded.
        /// </summary>
        private bool TryUpdateInSafeMode()
        {
            _context.Logger.Info("Launcher update SAFE MODE: ENABLED");
            string launcherPath = _context.Settings.GetLauncherPath();
            UpdaterSafeModeDefinition definition = new UpdaterSafeModeDefinition();
            try
            {
                string url = _context.Settings.GetRemoteUpdaterUrl("safemode.json");
                JSONNode node = JSONNode.Parse(_context.Downloader.ToText(new DownloadedBuildDefinitionEntry(url, null, null, null, null)));
                // The definition reads itself from a map holding the keys it writes.
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (string key in definition.ToDictionary().Keys)
                {
                    if (node.HasKey(key))
                    {
                        values[key] = node[key].Value;
                    }
                }
                definition.FromDictionary(values);
            }
            catch (Exception e)
            {
                _context.Logger.Warning("Cannot download the updater safe mode INDEX. Falling back on normal self-update process. " + e.Message);
                return false;
            }

            string archivePath = Path.Combine(launcherPath, definition.ArchiveName);
            try
            {
                _context.Downloader.Download(_context.Settings.GetRemoteUpdaterUrl(definition.ArchiveName), launcherPath);
            }
            catch (Exception e)
            {
                _context.Logger.Warning("Cannot download the updater safe mode ARCHIVE. Falling back on normal self-update process. " + e.Message);
                return false;
            }

            new FastZip().ExtractZip(archivePath, launcherPath, null);
            File.Delete(archivePath);
            ApplyMetadata(_context.UpdaterDefinition.Entries);

            _context.SetDirty(null, definition);
            _context.Logger.Info("Launcher update SAFE MODE: COMPLETED");
            return true;
        }

        /// <summary>
        /// Gives the written files the attributes and write time the definition lists. The
        /// safe-mode archive writes every file, so there it is given all the entries.
        /// </summary>
        private void ApplyMetadata(IEnumerable<UpdaterDefinitionEntry> entries)
        {
            foreach (UpdaterDefinitionEntry entry in entries)
            {
                if (entry.Operation != PatchOperation.Deleted)
                {
                    File.SetLastWriteTimeUtc(GetLocalPath(entry), entry.LastWriting.ToUniversalTime());
                    File.SetAttributes(GetLocalPath(entry), entry.Attributes);
                }
            }
        }

        private string GetLocalPath(UpdaterDefinitionEntry entry)
        {
            return Path.Combine(_context.Settings.GetLauncherPath(), entry.RelativePath);
        }

        /// <summary>
        /// A file that another handle holds cannot be opened without sharing.
        /// </summary>
        private static bool IsInUse(string path)
        {
            try
            {
                using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
