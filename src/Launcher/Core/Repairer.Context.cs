/*
 * Builds a Repairer from an updating context passed to HashingBuildVerifier, and supplies per-file
 * handlers that write to the context's logger.
 */
namespace Launcher.Core
{
    public partial class Repairer : HashingBuildVerifier
    {
        public Repairer(UpdatingContext context) : base(context)
        {
        }

        private void OnFileStarted(DownloadedBuildDefinitionEntry file, int attempt, int downloadedFileCount, int totalFilesToDownload)
        {
            // attempt counts from zero, so the first try is logged as "attempt 1".
            Context.Logger.Info(string.Format("Repairing {0} ({1} files to download, attempt {2})", file.Definition.RelativePath, totalFilesToDownload, attempt + 1));
        }

        private void OnProgress(long size)
        {
            // The downloader has already added these bytes to the context's speed meter.
        }

        private void OnFileCompleted(DownloadedBuildDefinitionEntry file, int attempt, int downloadedFileCount, int totalFilesToDownload)
        {
            Context.Logger.Info("Downloaded " + file.Definition.RelativePath);
        }
    }
}
