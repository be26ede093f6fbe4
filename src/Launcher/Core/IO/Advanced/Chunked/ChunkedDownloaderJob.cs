namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// One download round, shared by all workers.
    /// </summary>
    public class ChunkedDownloaderJob
    {
        public DownloaderCallbacks Callbacks { get; set; }
        public ChunkStorage Chunks { get; set; }
        public int Attempt { get; set; }
    }
}
