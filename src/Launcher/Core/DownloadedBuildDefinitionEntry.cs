namespace Launcher.Core
{
    /// <summary>
    /// One file of a build to download: where it is fetched from, where it is staged, the folder
    /// and path it is written to, and its definition.
    /// </summary>
    public class DownloadedBuildDefinitionEntry
    {
        public string RemoteUrl { get; }
        public string PartialPath { get; }
        public string LocalDirectory { get; }
        public string LocalPath { get; }
        public BuildDefinitionEntry Definition { get; }

        public DownloadedBuildDefinitionEntry(string remoteUrl, string partialPath, string localDirectory, string localPath, BuildDefinitionEntry definition)
        {
            RemoteUrl = remoteUrl;
            PartialPath = partialPath;
            LocalDirectory = localDirectory;
            LocalPath = localPath;
            Definition = definition;
        }
    }
}
