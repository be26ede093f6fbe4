using System.IO;
using System.Net;
using Launcher.Core.IO;

/// <summary>
/// One GET of a whole file, written into the given file stream from its start.
/// </summary>
public class WebStreamRequest
{
    private readonly HttpWebResponse _response;

    public long ContentLength => _response.ContentLength;

    public Stream ResponseStream { get; }

    private WebStreamRequest(HttpWebResponse response)
    {
        _response = response;
        ResponseStream = response.GetResponseStream();
    }

    /// <summary>
    /// Empties the target first, so an attempt after a failed one writes the file again from its
    /// start instead of after the failed attempt's bytes.
    /// </summary>
    public static WebStreamRequest Open(string url, Stream target, NetworkCredential credentials, IWebProxy proxy)
    {
        target.SetLength(0);
        return new WebStreamRequest(DownloadHelper.GetResponse(DownloadHelper.CreateHttpWebRequest(url, proxy, credentials)));
    }

    public void Close()
    {
        _response.Close();
    }
}
