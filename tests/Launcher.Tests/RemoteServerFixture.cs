using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// The launcher's remote for tests that need HTTP: a local nginx (stubs/remote/start.sh) on a free
/// port of 127.0.0.1, serving the fresh folder Root at BaseUrl (ends with a slash).
/// </summary>
public sealed class RemoteServerFixture : IDisposable
{
    private readonly string _scripts;
    private readonly int _port;

    public string Root { get; }
    public string BaseUrl { get; }

    public RemoteServerFixture()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "remote", "start.sh")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        _scripts = Path.Combine(dir, "stubs", "remote");

        _port = new Uri(ClosedUrl()).Port;

        Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "launcher-remote-root-" + Guid.NewGuid().ToString("N"))).FullName;
        Run("start.sh", Root, _port.ToString());
        BaseUrl = "http://127.0.0.1:" + _port + "/";
    }

    /// <summary>
    /// A URL on a port of 127.0.0.1 that was free a moment ago and that nothing listens on.
    /// </summary>
    public string ClosedUrl()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    /// <summary>
    /// Writes a file under Root and returns its URL.
    /// </summary>
    public string Serve(string relativePath, byte[] content)
    {
        string path = Path.Combine(Root, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, content);
        return BaseUrl + relativePath;
    }

    public void Dispose()
    {
        Run("stop.sh", _port.ToString());
        Directory.Delete(Root, true);
    }

    private void Run(string script, params string[] args)
    {
        ProcessStartInfo info = new ProcessStartInfo("bash") { UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(_scripts, script));
        foreach (string arg in args)
        {
            info.ArgumentList.Add(arg);
        }
        using (Process process = Process.Start(info))
        {
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException(script + " exited with " + process.ExitCode);
            }
        }
    }
}
