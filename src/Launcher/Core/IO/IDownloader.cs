namespace Launcher.Core.IO
{
    /// <summary>
    /// The downloader contract that ChunkedDownloader and FileDownloader fulfil; their callers hold
    /// the downloader itself.
    /// </summary>
    public interface IDownloader
    {
    }
}
