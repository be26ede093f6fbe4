using Launcher.Core;
using Launcher.Core.IO.Advanced.Chunked;
using Launcher.Core.Log;

/// <summary>
/// The updating context every part reads: the settings, the logger, the local file system, the
/// JSON serializer and the downloader.
/// </summary>
public abstract partial class UpdatingContextBase
{
    public LauncherSettings Settings { get; set; } = new LauncherSettings();
    public Logger Logger { get; } = new Logger();
    public FileStorage FileSystem { get; } = new FileStorage();
    public DataSerializer Serializer { get; } = new DataSerializer();
    public ChunkedDownloader Downloader { get; protected set; }
}
