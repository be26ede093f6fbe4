using System;
using System.Collections.Generic;

namespace Launcher.Core.IO
{
    /// <summary>
    /// What every downloader offers: one URL into a folder, a list of files into place, and
    /// cancel, pause and resume.
    /// </summary>
    public interface IDownloader
    {
        void Download(string url, string destinationFolder, Action<long> whenProgressChanges);

        void Download(string url, string destinationFolder);

        void Download(List<DownloadedBuildDefinitionEntry> inputFiles, Action<DownloadedBuildDefinitionEntry, int> whenFileStarts,
            Action<long> whenProgressChanges, Action<DownloadedBuildDefinitionEntry, int> whenFileIsDownloaded);

        void Cancel();

        void Pause();

        void Resume();
    }
}
