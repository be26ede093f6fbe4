/*
 * Bundles three read-only callbacks: two receive a build entry and an int when a file starts or
 * completes, and one receives a long for progress.
 */
using System;

namespace Launcher.Core.IO.Advanced.Chunked
{
    public class DownloaderCallbacks
    {
        public Action<DownloadedBuildDefinitionEntry, int> OnFileStarted { get; }
        public Action<DownloadedBuildDefinitionEntry, int> OnFileCompleted { get; }
        public Action<long> OnProgress { get; }

        public DownloaderCallbacks(Action<DownloadedBuildDefinitionEntry, int> onFileStarted, Action<DownloadedBuildDefinitionEntry, int> onFileCompleted, Action<long> onProgress)
        {
            OnFileStarted = onFileStarted;
            OnFileCompleted = onFileCompleted;
            OnProgress = onProgress;
        }
    }
}
