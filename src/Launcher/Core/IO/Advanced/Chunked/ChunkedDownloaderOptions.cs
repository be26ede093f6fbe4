namespace Launcher.Core.IO.Advanced.Chunked
{
    public class ChunkedDownloaderOptions
    {
        public int ConcurrentDownloads { get; set; } = 4;
        public int ChunkSize { get; set; } = 1024 * 1024;
        public int NumberOfRetries { get; set; } = 3;

        /// <summary>
        /// Milliseconds; the n-th retry of a chunk waits (n + 1) times this long.
        /// </summary>
        public int RetryDelay { get; set; } = 200;

        /// <summary>
        /// Each worker reads a whole chunk into its buffer, so the buffer is as large as a chunk.
        /// </summary>
        public int BufferSize => ChunkSize;
    }
}
