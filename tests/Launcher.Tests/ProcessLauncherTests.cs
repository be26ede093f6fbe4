/*
 * Tests ProcessLauncher on non-Windows systems by letting it start a shell script or an app and
 * reading back what the started process records. Each test instance works under its own temporary
 * root, which Dispose deletes. The started process runs on its own, so each test polls for an
 * output file. The child writes that file to a .tmp name and then moves it into place, so the file
 * only appears once it is complete. The Mac test puts a recording `open` first on PATH and
 * restores PATH in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Versioning;
using System.Threading;

[UnsupportedOSPlatform("windows")]
public class ProcessLauncherTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps each test's folders apart from every other test and run.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "process-launcher-" + Guid.NewGuid().ToString("N"));

    // Each test waits for its script's output before it ends, so the folders are free to go.
    public void Dispose()
    {
        Directory.Delete(_root, true);
    }

    private string NewFolder(string name)
    {
        return Directory.CreateDirectory(Path.Combine(_root, name)).FullName;
    }

    private static void WriteScript(string path, string body)
    {
        // The shebang line plus the owner-execute bit let the script be started directly by name,
        // as the fake `open` is.
        File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
        File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    private static string[] WaitForLines(string path)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Polls every 50 ms for at most 10 seconds; if the file never appears, ReadAllLines throws
        // and the test fails.
        while (!File.Exists(path) && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            Thread.Sleep(50);
        }
        return File.ReadAllLines(path);
    }

    [Fact]
    public void LinuxScript_RunsThroughBashInItsFolder()
    {
        // The spaces in the folder and script names check that the path is passed to bash without
        // being split.
        string folder = NewFolder("game folder");
        string script = Path.Combine(folder, "start game.sh");
        // Written without execute rights: bash runs it, not the script's own shebang.
        File.WriteAllText(script, "echo \"$0\" > out.tmp; pwd >> out.tmp; mv out.tmp out.txt\n");

        ProcessLauncher.LaunchLinuxScript(script);

        // $0 must be the full script path and pwd must be the script's folder.
        Assert.Equal(new[] { script, folder }, WaitForLines(Path.Combine(folder, "out.txt")));
    }

    [Fact]
    public void MacApp_OpensThroughOpenWithTheAppPathAndArgs()
    {
        // This machine has no `open`; a recording one on PATH shows what the launcher starts.
        string bin = NewFolder("bin");
        string record = Path.Combine(bin, "args.txt");
        // The fake records its working directory and then each argument on its own line, so the
        // expected array compares them one to one.
        WriteScript(Path.Combine(bin, "open"), "{ pwd; printf '%s\\n' \"$@\"; } > \"" + record + ".tmp\"; mv \"" + record + ".tmp\" \"" + record + "\"");
        string apps = NewFolder("Applications");
        string app = Path.Combine(apps, "My Game.app");
        string path = Environment.GetEnvironmentVariable("PATH");
        // Prepended so this `open` is found before any other; the started process inherits the
        // changed PATH.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            ProcessLauncher.LaunchMacApp(app, "--windowed");
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }

        // The working directory is the app's parent folder, followed by -a, the app path, -n,
        // --args and the caller's arguments.
        Assert.Equal(new[] { apps, "-a", app, "-n", "--args", "--windowed" }, WaitForLines(record));
    }
}
