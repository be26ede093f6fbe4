/*
 * Runs the scene's BackgroundLauncherUpdater end to end against files served by
 * RemoteServerFixture. Each test publishes a definition and file contents with Publish and builds
 * the scene with StartScene. It then drives the scene with RunFrames, which advances
 * Time.deltaTime and calls Update on the updater and the dispatcher until a condition holds,
 * failing after 30 s. Checks look at files on disk, the screen widgets and the dialog title. The
 * constructor points HOME at a scratch folder and watches Application.quitting; Dispose undoes
 * both and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using Launcher.Core;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.Core;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Job 1: the scene's BackgroundLauncherUpdater, started and run frame by frame as Unity would,
/// against the local remote. The launcher folder is HOME/BravoZo, so HOME points at a scratch
/// folder while a test runs.
/// </summary>
public class LauncherUpdateTests : IClassFixture<RemoteServerFixture>, IDisposable
{
    /// <summary>
    /// A fixed UTC time given to every published entry as its last write time; the tests compare
    /// the write times on disk against it.
    /// </summary>
    private static readonly DateTime Published = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
    private readonly RemoteServerFixture _remote;
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own scratch home folder.
    /// </summary>
    private readonly string _home = Directory.CreateTempSubdirectory("launcher-home-").FullName;
    /// <summary>
    /// Read before the constructor overwrites HOME, so Dispose can put the old value back.
    /// </summary>
    private readonly string _oldHome = Environment.GetEnvironmentVariable("HOME");
    private readonly string _root;
    /// <summary>
    /// Set by the quitting handler, so a test can wait on it in RunFrames after confirming a
    /// restart.
    /// </summary>
    private bool _quit;

    public LauncherUpdateTests(RemoteServerFixture remote)
    {
        _remote = remote;
        // HOME is set before any scene starts, so the launcher resolves its folder under the
        // scratch home.
        Environment.SetEnvironmentVariable("HOME", _home);
        _root = Path.Combine(_home, "BravoZo");
        Directory.CreateDirectory(_root);
        Application.quitting += OnQuit;
    }

    public void Dispose()
    {
        Application.quitting -= OnQuit;
        Environment.SetEnvironmentVariable("HOME", _oldHome);
        // HOME is restored before this recursive delete removes everything the test and the
        // launcher wrote.
        Directory.Delete(_home, true);
    }

    private void OnQuit()
    {
        _quit = true;
    }

    /// <summary>
    /// Serves the files under remote/NAME/updater/files with an updater definition listing them
    /// (and the deleted paths), and returns the remote URL.
    /// </summary>
    private string Publish(string name, (string Path, string Content)[] files, params string[] deleted)
    {
        UpdaterDefinition definition = new UpdaterDefinition { Version = "1.0" };
        // Every listed file becomes an Updated entry whose Size is the content's character count,
        // which equals its UTF-8 byte count for the ASCII contents used here; Hash is left empty.
        // Only Data/readme.txt is marked ReadOnly, so one test can check that attributes are
        // applied. Each deleted path becomes a Deleted entry.
        definition.Entries = files.Select(f => new UpdaterDefinitionEntry { Operation = PatchOperation.Updated, RelativePath = f.Path, Attributes = f.Path == "Data/readme.txt" ? FileAttributes.ReadOnly : FileAttributes.Normal, LastWriting = Published, Size = f.Content.Length, Hash = "" })
            .Concat(deleted.Select(d => new UpdaterDefinitionEntry { Operation = PatchOperation.Deleted, RelativePath = d, LastWriting = Published, Hash = "" })).ToArray();
        foreach (var file in files)
        {
            _remote.Serve(name + "/updater/files/" + file.Path, System.Text.Encoding.UTF8.GetBytes(file.Content));
        }
        _remote.Serve(name + "/updater/index.json", System.Text.Encoding.UTF8.GetBytes(definition.Serialize().ToString()));
        // The returned URL is the base URL plus NAME; the files and index above sit under
        // NAME/updater.
        return _remote.BaseUrl + name;
    }

    private static void Send(object component, string message)
    {
        component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(component, null);
    }

    private static TextMeshProUGUI Text()
    {
        return new GameObject("Text").AddComponent<TextMeshProUGUI>();
    }

    private static BackgroundLauncherUpdater StartScene(string remoteUrl, out LauncherData data)
    {
        GameObject launcher = new GameObject("Launcher");
        data = launcher.AddComponent<LauncherData>();
        data.Dispatcher = launcher.AddComponent<Dispatcher>();
        data.PbTotal = new GameObject("Bar").AddComponent<ProgressBar>();
        // The dialog begins hidden, so tests can wait for it to become active as the sign that a
        // check ended in a dialog.
        data.Dialog = new GameObject("Dialog").AddComponent<Dialog>();
        data.Dialog.TitleTxt = Text();
        data.Dialog.MessageTxt = Text();
        data.Dialog.gameObject.SetActive(false);
        data.CompletedTxt = Text();
        data.DownloadSpeedTxt = Text();
        data.TimeElapsedTxt = Text();
        data.MessageTxt = Text();
        data.SizeProgressTxt = Text();
        // This names the launcher.sh that the tests publish; its echo writes started.txt once a
        // restart runs it.
        data.ApplicationName = "launcher.sh";
        BackgroundLauncherUpdater updater = launcher.AddComponent<BackgroundLauncherUpdater>();
        updater.Data = data;
        updater.RemoteUrl = remoteUrl;
        // A two-second timeout keeps the checks against the closed port short.
        updater.TimeoutSeconds = 2f;
        updater.UpdatingProgressScene = new GameObject("UpdatingProgressScene");
        updater.FinishUpdateProcessEvent = new UnityEvent();
        Send(data, "Start");
        Send(updater, "Start");
        return updater;
    }

    private static void RunFrames(BackgroundLauncherUpdater updater, Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            // The assertion sits inside the loop, so a launcher that never reaches the condition
            // fails with this message instead of hanging the run.
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "The launcher did not get there in time.");
            Thread.Sleep(20);
            // Each frame reports 20 ms of elapsed time, matching the sleep, so time-based logic in
            // the updater advances as it would in real frames.
            Time.deltaTime = 0.02f;
            Send(updater, "Update");
            // The dispatcher is pumped after the updater, so widget work queued during this frame
            // lands in the same iteration.
            Send(updater.Data.Dispatcher, "Update");
        }
    }

    /// <summary>
    /// The text the started launcher wrote, once the file has any (waits up to 10 s).
    /// </summary>
    private string StartedText()
    {
        string path = Path.Combine(_root, "started.txt");
        Stopwatch clock = Stopwatch.StartNew();
        // The started launcher runs as its own process and may create the file before writing to
        // it, so the loop waits for a non-empty file. After 10 s it reads anyway, and if the file
        // is missing ReadAllText throws. Trim drops echo's newline.
        while ((!File.Exists(path) || new FileInfo(path).Length == 0) && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            Thread.Sleep(20);
        }
        return File.ReadAllText(path).Trim();
    }

    [Fact]
    public void BackgroundUpdate_BringsTheLauncherFolderInLine_ThenTheNextCheckFindsNothing()
    {
        // app.cfg exists with older content, readme.txt is new, and obsolete.txt is listed for
        // deletion.
        string url = Publish("update", new[] { ("launcher.sh", "echo v1"), ("Data/app.cfg", "quality=high"), ("Data/readme.txt", "Welcome") }, "Data/obsolete.txt");
        Directory.CreateDirectory(Path.Combine(_root, "Data"));
        File.WriteAllText(Path.Combine(_root, "Data/app.cfg"), "quality=low, older");
        File.WriteAllText(Path.Combine(_root, "Data/obsolete.txt"), "old");

        BackgroundLauncherUpdater updater = StartScene(url, out LauncherData data);
        RunFrames(updater, () => data.MessageTxt.text == "Updating process completed successfully!");

        Assert.Equal("quality=high", File.ReadAllText(Path.Combine(_root, "Data/app.cfg")));
        Assert.Equal("Welcome", File.ReadAllText(Path.Combine(_root, "Data/readme.txt")));
        // The write time comes from the definition, not from when the file was downloaded.
        Assert.Equal(Published, File.GetLastWriteTimeUtc(Path.Combine(_root, "launcher.sh")));
        Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(Path.Combine(_root, "Data/readme.txt")));
        Assert.False(File.Exists(Path.Combine(_root, "Data/obsolete.txt")));
        Assert.Equal("100%", data.CompletedTxt.text);
        Assert.Equal(1f, data.PbTotal.Progress);
        // The elapsed text is kept so the test can later show that the update's timer no longer
        // changes it.
        string clock = data.TimeElapsedTxt.text;
        // The next check finds nothing to do and hides the bar; the update's clock has stopped.
        RunFrames(updater, () => !data.PbTotal.gameObject.activeSelf);
        // More than a second passes before the pump, so a timer that was still running would have
        // moved the text.
        Thread.Sleep(1100);
        Send(data.Dispatcher, "Update");
        Assert.Equal(clock, data.TimeElapsedTxt.text);
        // The failure message includes the dialog's title and text, to show which error appeared.
        Assert.False(data.Dialog.gameObject.activeSelf, data.Dialog.TitleTxt.text + " " + data.Dialog.MessageTxt.text);

        updater.GenerateDebugReport();
        // The report is written under Logs in the launcher folder and records the remote URL.
        Assert.Contains("Remote URL => " + url, File.ReadAllText(Path.Combine(_root, "Logs/debug_report_pregame.txt")));
        Send(updater, "OnDisable");
        // OnDisable must cancel the downloader of the context, which is held in LauncherBase's
        // private Context field.
        Assert.True(((UpdatingContext)typeof(LauncherBase).GetField("Context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(updater)).Downloader.IsCanceled);
    }

    [Fact]
    public void ReplacedFileInUse_EndsInPendingUpdate_WhoseConfirmStartsTheLauncherAndQuits()
    {
        string url = Publish("inuse", new[] { ("launcher.sh", "echo v2 > started.txt") });
        File.WriteAllText(Path.Combine(_root, "launcher.sh"), "echo v1 > started.txt");

        BackgroundLauncherUpdater updater = StartScene(url, out LauncherData data);
        // Holds launcher.sh open with read-only sharing while the check runs, so replacing it
        // cannot finish and the update ends as pending.
        using (new FileStream(Path.Combine(_root, "launcher.sh"), FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            RunFrames(updater, () => data.Dialog.gameObject.activeSelf);
        }

        Assert.Equal("Pending update!", data.Dialog.TitleTxt.text);
        data.Dialog.OnConfirmButton();
        RunFrames(updater, () => _quit);
        // "v2" shows that the launcher run after confirming is the newly published file.
        Assert.Equal("v2", StartedText());
    }

    /// <summary>
    /// Safe mode marks the context dirty with its definition alone, so no replaced file is named.
    /// The archive holds every file, the one that was up to date too.
    /// </summary>
    [Fact]
    public void SafeMode_UnpacksTheArchive_AndRestartsIntoExecutableToRun_ThenTheNextCheckFindsNothing()
    {
        // kept.txt already matches the remote, including its write time, yet the archive still
        // carries it.
        string url = Publish("safemode", new[] { ("launcher.sh", "echo v3"), ("Data/app.cfg", "quality=safe"), ("Data/kept.txt", "kept") });
        Directory.CreateDirectory(Path.Combine(_root, "Data"));
        File.WriteAllText(Path.Combine(_root, "Data/kept.txt"), "kept");
        File.SetLastWriteTimeUtc(Path.Combine(_root, "Data/kept.txt"), Published);
        // The archive is built in a temporary folder with every file plus restart.sh, then zipped
        // straight into the fixture's root so it is served beside the other files.
        string archive = Directory.CreateTempSubdirectory("launcher-archive-").FullName;
        Directory.CreateDirectory(Path.Combine(archive, "Data"));
        File.WriteAllText(Path.Combine(archive, "launcher.sh"), "echo v3");
        File.WriteAllText(Path.Combine(archive, "Data/app.cfg"), "quality=safe");
        File.WriteAllText(Path.Combine(archive, "Data/kept.txt"), "kept");
        File.WriteAllText(Path.Combine(archive, "restart.sh"), "echo safe > started.txt");
        ZipFile.CreateFromDirectory(archive, Path.Combine(_remote.Root, "safemode/updater/safe.zip"));
        Directory.Delete(archive, true);
        // settings.json turns safe mode on; safemode.json names the archive to fetch and the file
        // to run afterwards.
        _remote.Serve("safemode/updater/settings.json", System.Text.Encoding.UTF8.GetBytes("{\"DebugMode\":false,\"PatcherUpdaterSafeMode\":true}"));
        _remote.Serve("safemode/updater/safemode.json", System.Text.Encoding.UTF8.GetBytes("{\"ArchiveName\":\"safe.zip\",\"ExecutableToRun\":\"restart.sh\"}"));

        BackgroundLauncherUpdater updater = StartScene(url, out LauncherData data);
        RunFrames(updater, () => data.Dialog.gameObject.activeSelf);
        Assert.Equal("Pending update!", data.Dialog.TitleTxt.text);
        Assert.Equal("quality=safe", File.ReadAllText(Path.Combine(_root, "Data/app.cfg")));
        Assert.Equal(Published, File.GetLastWriteTimeUtc(Path.Combine(_root, "Data/app.cfg")));
        // After unpacking, the files carry the published write time and the archive is gone from
        // the launcher folder.
        Assert.False(File.Exists(Path.Combine(_root, "safe.zip")));

        data.Dialog.OnConfirmButton();
        RunFrames(updater, () => _quit);
        Assert.Equal("safe", StartedText());
        UpdatingContext context = (UpdatingContext)typeof(LauncherBase).GetField("Context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(updater);
        // A fresh Launcher.Core.LauncherUpdater over the same context must find no update, so the
        // unpacked folder matches the definition.
        Assert.False(new Launcher.Core.LauncherUpdater(context).IsUpdateAvailable());
    }

    /// <summary>
    /// Reports no loopback interfaces, so the updater treats a failed check as missing network.
    /// </summary>
    private sealed class NoNetwork : ConnectivityProbe
    {
        public override bool ProbeLoopbackInterfaces()
        {
            return false;
        }
    }

    /// <summary>
    /// Each failed check shows its dialog; after the dialog is closed the next interval checks
    /// again.
    /// </summary>
    [Fact]
    public void FailedChecks_EndInTheirDialog_AndChecksResume()
    {
        Localization texts = new Localization();
        // The definition still lists launcher.sh after its file is deleted from the remote, so
        // that check fails while downloading.
        string missingFile = Publish("broken", new[] { ("launcher.sh", "echo v1") });
        File.Delete(Path.Combine(_remote.Root, "broken/updater/files/launcher.sh"));
        string closedPort = _remote.ClosedUrl();

        // An unreachable server expects ServerNotAvailable; the missing file with the network
        // probe failing expects InternetNotAvailable; the missing file otherwise expects
        // UpdateProcessFailed.
        foreach (var (url, noNetwork, title) in new[] { (closedPort, false, texts.ServerNotAvailable), (_remote.BaseUrl + "broken", true, texts.InternetNotAvailable), (_remote.BaseUrl + "broken", false, texts.UpdateProcessFailed) })
        {
            BackgroundLauncherUpdater updater = StartScene(url, out LauncherData data);
            if (noNetwork)
            {
                // Replaces the private NetworkChecker on LauncherBase with the probe that always
                // reports no network.
                typeof(LauncherBase).GetField("NetworkChecker", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(updater, new NoNetwork());
            }
            // The resume path is the same for every failure: only the fast one runs it.
            for (int check = 0; check < (url == closedPort ? 2 : 1); check++)
            {
                RunFrames(updater, () => data.Dialog.gameObject.activeSelf);
                Assert.Equal(title, data.Dialog.TitleTxt.text);
                // Closing the dialog lets the next interval check again; for the closed port the
                // second pass proves that checks resume.
                data.Dialog.OnCloseButton();
            }
        }

        Directory.Delete(_root, true);
        // A plain file at the launcher path means nothing can be created under it, so the check
        // must end in NotEnoughPrivileges with the Logs path as its message.
        File.WriteAllText(_root, "a file where the launcher folder should be");
        BackgroundLauncherUpdater unwritable = StartScene(missingFile, out LauncherData screen);
        RunFrames(unwritable, () => screen.Dialog.gameObject.activeSelf);
        Assert.Equal(texts.NotEnoughPrivileges, screen.Dialog.TitleTxt.text);
        Assert.Equal(Path.Combine(_root, "Logs"), screen.Dialog.MessageTxt.text);
        File.Delete(_root);
        // Puts a folder back at the launcher path, restoring the state the constructor set up.
        Directory.CreateDirectory(_root);
    }
}
