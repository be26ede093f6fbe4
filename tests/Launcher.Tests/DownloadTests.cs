/*
 * Exercises the download side against a local HTTP server from RemoteServerFixture. It covers the
 * ChunkedDownloader, which splits files into byte ranges fetched in parallel and verifies them,
 * the simpler FileDownloader and its variants, the ConnectivityProbe checks, and the speed meter
 * kept by UpdatingContext. Each test serves bytes with Serve, gets a URL back, downloads into its
 * own temporary folder and compares the file byte for byte. Progress callbacks double as hooks
 * that cancel, pause, resume or throw, so those paths are driven at known points. Callbacks from
 * parallel downloads are counted with Interlocked or a ConcurrentBag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Core;
using Launcher.Core.Client;
using Launcher.Core.IO.Advanced.Chunked;

/// <summary>
/// xUnit makes one RemoteServerFixture for the class but a new class instance per test, so the
/// server is shared while each test gets its own folder.
/// </summary>
public class DownloadTests : IClassFixture<RemoteServerFixture>, IDisposable
{
    private readonly RemoteServerFixture _remote;
    /// <summary>
    /// A new GUID per instance keeps the folders apart, and Dispose deletes the folder with its
    /// contents.
    /// </summary>
    private readonly string _local = Path.Combine(Path.GetTempPath(), "launcher-local-" + Guid.NewGuid().ToString("N"));

    public DownloadTests(RemoteServerFixture remote)
    {
        _remote = remote;
    }

    public void Dispose()
    {
        if (Directory.Exists(_local))
        {
            Directory.Delete(_local, true);
        }
    }

    private static byte[] Bytes(int size, int seed)
    {
        byte[] bytes = new byte[size];
        new Random(seed).NextBytes(bytes);
        return bytes;
    }

    /// <summary>
    /// The local file takes the URL's last segment as its name, so ".../build/file0.bin" lands at
    /// _local/file0.bin. The definition carries only the size, and its hash stays unset unless a
    /// test gives one.
    /// </summary>
    private DownloadedBuildDefinitionEntry Entry(string url, long size)
    {
        string name = url.Substring(url.LastIndexOf('/') + 1);
        return new DownloadedBuildDefinitionEntry(url, null, _local, Path.Combine(_local, name), new BuildDefinitionEntry { Size = size });
    }

    [Fact]
    public void ChunkedDownload_SplitsFilesIntoRanges_WritesThemByteForByte_AndReportsEveryByte()
    {
        UpdatingContext context = new UpdatingContext();
        ChunkedDownloader downloader = new ChunkedDownloader(context, new ChunkedDownloaderOptions { ChunkSize = 1000, ConcurrentDownloads = 3 });
        // The sizes cover an empty file, one short chunk, one exact chunk, and 3500 bytes needing
        // three full chunks plus one of 500, 5499 bytes in all.
        int[] sizes = { 0, 999, 1000, 3500 };
        byte[][] contents = sizes.Select((size, i) => Bytes(size, i)).ToArray();
        List<DownloadedBuildDefinitionEntry> entries = sizes.Select((size, i) => Entry(_remote.Serve("build/file" + i + ".bin", contents[i]), size)).ToList();
        // A longer file left by an earlier version is cut to the size of the new one.
        Directory.CreateDirectory(_local);
        // The stale file holds 5000 bytes against 3500 expected, so the comparison below fails
        // unless the download cuts it.
        File.WriteAllBytes(entries[3].LocalPath, Bytes(5000, 9));
        // A listed hash is the lowercase hex SHA1 of the content.
        entries[2].Definition.Hash = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(contents[2])).ToLowerInvariant();

        long progress = 0, events = 0;
        ConcurrentBag<string> started = new ConcurrentBag<string>(), completed = new ConcurrentBag<string>();
        // ProgressChanged carries the list's total and the bytes so far; the last one reaches it.
        downloader.ProgressChanged += p =>
        {
            // Only the report that reaches the total is recorded, so events ends as the list's
            // total.
            if (p.CurrentBytes == p.TotalBytes)
            {
                Interlocked.Exchange(ref events, p.TotalBytes);
            }
        };
        // The callbacks come from several downloads at once, hence the bag and Interlocked.Add;
        // the attempt numbers are ignored.
        downloader.Download(entries, (e, attempt) => started.Add(e.LocalPath), bytes => Interlocked.Add(ref progress, bytes), (e, attempt) => completed.Add(e.LocalPath));

        for (int i = 0; i < sizes.Length; i++)
        {
            Assert.Equal(contents[i], File.ReadAllBytes(entries[i].LocalPath));
        }
        Assert.Equal(sizes.Sum(), progress);
        Assert.Equal(sizes.Sum(), events);
        // Sorted because the order across parallel downloads varies. A file started or completed
        // twice would add an item and fail the comparison.
        Assert.Equal(entries.Select(e => e.LocalPath).OrderBy(p => p), started.OrderBy(p => p));
        Assert.Equal(entries.Select(e => e.LocalPath).OrderBy(p => p), completed.OrderBy(p => p));
        // The downloaded bytes reach the context's speed meter.
        context.UpdateDownloadSpeed();
        Assert.True(context.PeakDownloadSpeed > 0);
    }

    [Fact]
    public void ChunkedDownload_FileTheServerLacksOrWithAnotherHash_EndsInWebExceptionAfterRetries()
    {
        // One retry with a delay of 1 keeps the failing rounds short.
        ChunkedDownloader downloader = new ChunkedDownloader(new UpdatingContext(), new ChunkedDownloaderOptions { NumberOfRetries = 1, RetryDelay = 1 });
        // One URL the server never served and one whose content cannot match a zero hash; both
        // must count as failures.
        List<DownloadedBuildDefinitionEntry> entries = new List<DownloadedBuildDefinitionEntry> { Entry(_remote.BaseUrl + "missing.bin", 10), Entry(_remote.Serve("wrong/hash.bin", Bytes(10, 1)), 10) };
        entries[1].Definition.Hash = "0000000000000000000000000000000000000000";

        WebException e = Assert.Throws<WebException>(() => downloader.Download(entries, null, null, null));
        Assert.Equal("Failed to download [2] files after [5] retries", e.Message);
    }

    [Fact]
    public async Task ChunkedDownload_CancelStopsBetweenChunks_WithoutStartingAgain_PauseHoldsUntilResume()
    {
        // One download at a time, so progress is summed without Interlocked and only one chunk is
        // in flight.
        ChunkedDownloader downloader = new ChunkedDownloader(new UpdatingContext(), new ChunkedDownloaderOptions { ChunkSize = 1000, ConcurrentDownloads = 1, RetryDelay = 1 });
        byte[] content = Bytes(10000, 1);
        List<DownloadedBuildDefinitionEntry> entries = new List<DownloadedBuildDefinitionEntry> { Entry(_remote.Serve("cancel/big.bin", content), 10000) };
        long progress = 0;

        // The cancel comes at the very first report, and Download returns rather than throwing.
        downloader.Download(entries, null, bytes => { progress += bytes; downloader.Cancel(); }, null);

        Assert.True(downloader.IsCanceled);
        // At most the first 1000-byte chunk is counted before the cancel takes effect.
        Assert.InRange(progress, 1, 1000);

        // Paused at the first bytes: only the chunk under way ends until Resume, then the file completes.
        progress = 0;
        Task<long> resumer = null;
        // The same downloader, canceled just before, is used again and must complete.
        downloader.Download(entries, null, bytes =>
        {
            // Interlocked.Add returns the new total, which equals this call's bytes only on the
            // first report, so the pause happens once.
            if (Interlocked.Add(ref progress, bytes) == bytes)
            {
                downloader.Pause();
                // The total is captured just before Resume. The range below shows no more than the
                // first chunk arrived while paused.
                resumer = Task.Delay(300).ContinueWith(t => { long held = Interlocked.Read(ref progress); downloader.Resume(); return held; });
            }
        }, null);
        // resumer is set in the first report, which comes before Download returns, so it is not
        // null here.
        Assert.InRange(await resumer, 1, 1000);
        Assert.Equal(content, File.ReadAllBytes(entries[0].LocalPath));
    }

    [Fact]
    public void ChunkedDownload_OneUrlIntoAFolder_AndAJsonObject()
    {
        UpdatingContext context = new UpdatingContext();
        byte[] content = Bytes(2500, 3);

        // Given a folder, Download names the file after the URL, and an empty resource still
        // creates an empty file.
        context.Downloader.Download(_remote.Serve("single/data.bin", content), _local);
        context.Downloader.Download(_remote.Serve("single/empty.bin", new byte[0]), _local);
        string json = _remote.Serve("single/override.json", Encoding.UTF8.GetBytes("{\"DebugMode\": true, \"PatcherUpdaterSafeMode\": false}"));
        // The generic Download parses the served JSON into a SettingsOverride.
        SettingsOverride settings = context.Downloader.Download<SettingsOverride>(Entry(json, 0), null);

        Assert.Equal(content, File.ReadAllBytes(Path.Combine(_local, "data.bin")));
        Assert.Empty(File.ReadAllBytes(Path.Combine(_local, "empty.bin")));
        Assert.True(settings.DebugMode);
        Assert.False(settings.PatcherUpdaterSafeMode);
    }

    [Fact]
    public void FileDownloader_FetchesAUrlIntoAFolder_AListOfItems_TheTextAndTheJsonOfAnItem()
    {
        UpdatingContext context = new UpdatingContext();
        FileDownloader downloader = new FileDownloader(context.FileSystem);
        byte[] content = Bytes(70000, 5);
        string url = _remote.Serve("simple/file.bin", content);
        // A longer file from before is written again from its start.
        Directory.CreateDirectory(_local);
        // 90,000 old bytes against 70,000 new ones, so the comparison fails unless the file is
        // cut.
        File.WriteAllBytes(Path.Combine(_local, "file.bin"), Bytes(90000, 6));
        List<long> calls = new List<long>();

        downloader.Download(url, _local, calls.Add);
        downloader.Download(new List<DownloadedBuildDefinitionEntry> { Entry(_remote.Serve("simple/second.bin", content.Take(10).ToArray()), 10) }, null, null, null);

        Assert.Equal(content, File.ReadAllBytes(Path.Combine(_local, "file.bin")));
        Assert.Equal(content.Take(10), File.ReadAllBytes(Path.Combine(_local, "second.bin")));
        // The first call gives the total, the others the bytes of each read.
        Assert.Equal(content.Length, calls[0]);
        Assert.Equal(content.Length, calls.Skip(1).Sum());
        string text = _remote.Serve("simple/settings.json", Encoding.UTF8.GetBytes("{\"DebugMode\": true}"));
        Assert.Equal("{\"DebugMode\": true}", downloader.DownloadText(Entry(text, 0)));
        // The same text parsed with context.Serializer.
        Assert.True(downloader.DownloadObject<SettingsOverride>(Entry(text, 0), context.Serializer).DebugMode);

        // A cancel from the progress callback stops before the next read.
        downloader.Download(url, Path.Combine(_local, "cancel"), bytes => { if (bytes < content.Length) downloader.Cancel(); });
        // The first report equals the total and does not cancel. The first read's size is below it
        // and does, so at most one read, no more than BufferSize bytes, is written.
        Assert.InRange(new FileInfo(Path.Combine(_local, "cancel", "file.bin")).Length, 1, FileDownloader.BufferSize);
    }

    [Theory]
    [InlineData("Retrieve")]
    [InlineData("Transfer")]
    [InlineData("FetchFile")]
    [InlineData("GetFile")]
    [InlineData("SaveFile")]
    [InlineData("TransferAll")]
    public async Task FileDownloader_EveryVariant_FetchesAServedFileIntoANewFolder_AndRaisesCompleted(string variant)
    {
        FileDownloader downloader = new FileDownloader(new UpdatingContext().FileSystem);
        int completed = 0;
        downloader.Completed += (sender, e) => completed++;
        // 1061 bytes (20 * 53 + 1) end in a read of one byte where the reads ask for 53.
        byte[] content = Bytes(1061, 7);
        // The folder does not exist yet, so each variant must create it.
        string folder = Path.Combine(_local, variant);

        // WaitAsync turns a variant that never returns into a TimeoutException after 20 seconds.
        // No progress callback is passed, so every variant must accept null.
        await Task.Run(() => RunVariant(downloader, variant, _remote.Serve("variants/file.bin", content), folder, null)).WaitAsync(TimeSpan.FromSeconds(20));

        Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "file.bin")));
        // Completed fires once per file.
        Assert.Equal(1, completed);
    }

    [Theory]
    [InlineData("Retrieve")]
    [InlineData("Transfer")]
    public void FileDownloader_Variants_RetryAFailingUrl_WaitingLongerAfterEachAttempt(string variant)
    {
        FileDownloader downloader = new FileDownloader(new UpdatingContext().FileSystem);
        int failures = 0;
        Stopwatch watch = new Stopwatch();

        // Each failed attempt reports its bytes back; the tenth ends the run here, long before the last retry.
        Assert.Throws<OperationCanceledException>(() => RunVariant(downloader, variant, _remote.BaseUrl + "missing.bin", Path.Combine(_local, variant), bytes =>
        {
            // Stopwatch.Start on a running watch does nothing, so the time counts from the first
            // failure report.
            watch.Start();
            if (++failures == 10)
            {
                // Thrown from the callback, it escapes the variant and ends the retries, as
                // Assert.Throws expects.
                throw new OperationCanceledException();
            }
        }));

        // The wait after a failure grows with the attempts counted so far: over a second for the nine waits.
        Assert.InRange(watch.ElapsedMilliseconds, 1000, 20000);
    }

    [Theory]
    [InlineData("Retrieve")]
    [InlineData("Transfer")]
    public void FileDownloader_Variants_CancelRaisesNoCompleted_PauseHoldsUntilResume(string variant)
    {
        FileDownloader downloader = new FileDownloader(new UpdatingContext().FileSystem);
        int completed = 0;
        downloader.Completed += (sender, e) => completed++;
        byte[] content = Bytes(100000, 8);
        string url = _remote.Serve("variants/large.bin", content), file = Path.Combine(_local, variant, "large.bin");

        // The first report is the total, 100,000, which does not cancel; the next, a read below
        // it, does.
        RunVariant(downloader, variant, url, Path.Combine(_local, variant), bytes => { if (bytes < content.Length) downloader.Cancel(); });
        Assert.Equal(0, completed);
        // The file keeps what was written before the cancel: at least one byte, never all of them.
        Assert.InRange(new FileInfo(file).Length, 1, content.Length - 1);

        // A cancel from another thread while paused stops before the next chunk is written.
        downloader = new FileDownloader(new UpdatingContext().FileSystem);
        // completed is shared with the first downloader, so it must still read 0 after this run.
        downloader.Completed += (sender, e) => completed++;
        RunVariant(downloader, variant, url, Path.Combine(_local, variant), bytes =>
        {
            if (bytes < content.Length)
            {
                downloader.Pause();
                // Cancel comes before Resume on a timer thread, so the paused download wakes
                // already canceled.
                Task.Delay(100).ContinueWith(t => { downloader.Cancel(); downloader.Resume(); });
            }
        });
        Assert.Equal(0, completed);
        Assert.InRange(new FileInfo(file).Length, 1, content.Length - 1);

        // Paused at the total: the download waits without failing until Resume, then completes.
        downloader = new FileDownloader(new UpdatingContext().FileSystem);
        downloader.Completed += (sender, e) => completed++;
        List<long> calls = new List<long>();
        Task resumer = null;
        RunVariant(downloader, variant, url, Path.Combine(_local, variant), bytes =>
        {
            calls.Add(bytes);
            // Only the first report, the total, pauses and schedules a Resume 300 ms later.
            if (resumer == null)
            {
                downloader.Pause();
                resumer = Task.Delay(300).ContinueWith(t => downloader.Resume());
            }
        });
        Assert.Equal(content, File.ReadAllBytes(file));
        // The first two downloads raised none, so this count of 1 is the third one's.
        Assert.Equal(1, completed);
        // Without the total, the read sizes add up to the whole file, so no read was lost or
        // repeated across the pause.
        Assert.Equal(content.Length, calls.Skip(1).Sum());
    }

    [Fact]
    public void ChunkedDownload_CancelWhileTheFilesAreVerified_StartsNoFurtherRound()
    {
        ChunkedDownloader downloader = new ChunkedDownloader(new UpdatingContext(), new ChunkedDownloaderOptions { RetryDelay = 1 });
        // 64 << 20 is 67,108,864 bytes, so hashing the file outlasts the 10 ms before the cancel.
        DownloadedBuildDefinitionEntry entry = Entry(_remote.Serve("verify/big.bin", Bytes(64 << 20, 4)), 64 << 20);
        // The hash never matches, so each round ends in hashing the whole file and then another round.
        entry.Definition.Hash = "0000000000000000000000000000000000000000";
        // The start callback runs once per round, so rounds counts the rounds.
        int rounds = 0;
        // The cancel comes 10 ms after a round's chunks are stored, while the file is being hashed.
        downloader.JobCompleted += (sender, e) => new Thread(() => { Thread.Sleep(10); downloader.Cancel(); }).Start();

        downloader.Download(new List<DownloadedBuildDefinitionEntry> { entry }, (e, attempt) => rounds++, null, null);

        Assert.True(downloader.IsCanceled);
        // A second round would call the start callback again, so one round shows the cancel during
        // hashing stopped the retry.
        Assert.Equal(1, rounds);
    }

    /// <summary>
    /// Dispatches by variant name. Any other name uses TransferAll with an entry holding only the
    /// URL and the folder.
    /// </summary>
    private static void RunVariant(FileDownloader downloader, string variant, string url, string folder, Action<long> onProgress)
    {
        switch (variant)
        {
            case "Retrieve": downloader.Retrieve(url, folder, onProgress); break;
            case "Transfer": downloader.Transfer(url, folder, onProgress); break;
            case "FetchFile": downloader.FetchFile(url, folder); break;
            case "GetFile": downloader.GetFile(url, folder); break;
            case "SaveFile": downloader.SaveFile(url, folder); break;
            default: downloader.TransferAll(new List<DownloadedBuildDefinitionEntry> { new DownloadedBuildDefinitionEntry(url, null, folder, null, null) }, null, onProgress, null); break;
        }
    }

    [Fact]
    public void ConnectivityProbe_ServedUrlAnswers200_OthersFail_ClosedPortWithItsError()
    {
        INetworkChecker checker = new ConnectivityProbe();
        string closed = _remote.ClosedUrl();
        Exception error;

        // A 200 gives true with no error. A 404 gives false with no error. A refused connection
        // gives false and hands back the exception.
        Assert.True(checker.IsUrlReachable(_remote.Serve("ping.txt", new byte[] { 1 }), out error));
        Assert.Null(error);
        Assert.False(checker.IsUrlReachable(_remote.BaseUrl + "absent.txt", out error));
        Assert.Null(error);
        Assert.False(checker.IsUrlReachable(closed, out error));
        Assert.NotNull(error);
    }

    [Fact]
    public void ConnectivityProbe_EveryUrlCheck_IsTrueOnlyFor200_AndHandsBackTheErrorOfAClosedPort()
    {
        ConnectivityProbe probe = new ConnectivityProbe();
        string served = _remote.Serve("ping.txt", new byte[] { 1 });
        string absent = _remote.BaseUrl + "absent.txt";
        string closed = _remote.ClosedUrl();
        // Each entry turns one check's out parameter into part of a tuple, so every check runs
        // through the same loop.
        Dictionary<string, Func<string, (bool, Exception)>> checks = new Dictionary<string, Func<string, (bool, Exception)>>
        {
            [nameof(probe.CheckRemoteStatus)] = url => (probe.CheckRemoteStatus(url, out Exception error), error),
            [nameof(probe.CheckMirrorStatus)] = url => (probe.CheckMirrorStatus(url, out Exception error), error),
            [nameof(probe.CheckPatchStatus)] = url => (probe.CheckPatchStatus(url, out Exception error), error),
            [nameof(probe.CheckDownloadStatus)] = url => (probe.CheckDownloadStatus(url, out Exception error), error),
            [nameof(probe.CheckLauncherStatus)] = url => (probe.CheckLauncherStatus(url, out Exception error), error),
            [nameof(probe.CheckServerStatus)] = url => (probe.CheckServerStatus(url, out Exception error), error),
            [nameof(probe.CheckUpdateStatus)] = url => (probe.CheckUpdateStatus(url, out Exception error), error),
            [nameof(probe.CheckBuildStatus)] = url => (probe.CheckBuildStatus(url, out Exception error), error),
            [nameof(probe.CheckArchiveStatus)] = url => (probe.CheckArchiveStatus(url, out Exception error), error),
            [nameof(probe.CheckSignatureStatus)] = url => (probe.CheckSignatureStatus(url, out Exception error), error),
            [nameof(probe.CheckVersionStatus)] = url => (probe.CheckVersionStatus(url, out Exception error), error),
        };

        foreach (KeyValuePair<string, Func<string, (bool, Exception)>> check in checks)
        {
            (bool answered, Exception error) = check.Value(served);
            // The key names the method in each failure message.
            Assert.True(answered && error == null, check.Key + " on a served file");
            (answered, error) = check.Value(absent);
            Assert.True(!answered && error == null, check.Key + " on a missing file");
            (answered, error) = check.Value(closed);
            Assert.True(!answered && error != null, check.Key + " on a closed port");
        }
    }

    [Fact]
    public void ConnectivityProbe_EveryInterfaceProbe_FindsTheAdapterThatIsUp_AndNoneAboveEverySpeed()
    {
        // This machine has an Ethernet adapter up, and no adapter reaches long.MaxValue bits per second.
        ConnectivityProbe probe = new ConnectivityProbe();
        Dictionary<string, Func<long, bool>> probes = new Dictionary<string, Func<long, bool>>
        {
            [nameof(probe.ProbeDeltaInterfaces)] = probe.ProbeDeltaInterfaces,
            [nameof(probe.ProbeHashInterfaces)] = probe.ProbeHashInterfaces,
            [nameof(probe.ProbeVersionInterfaces)] = probe.ProbeVersionInterfaces,
            [nameof(probe.ProbeSignatureInterfaces)] = probe.ProbeSignatureInterfaces,
            [nameof(probe.ProbeRemoteInterfaces)] = probe.ProbeRemoteInterfaces,
            [nameof(probe.ProbePrivilegeInterfaces)] = probe.ProbePrivilegeInterfaces,
            [nameof(probe.ProbeFoundInterfaces)] = probe.ProbeFoundInterfaces,
            [nameof(probe.ProbeChunkedInterfaces)] = probe.ProbeChunkedInterfaces,
            [nameof(probe.ProbeEntriesInterfaces)] = probe.ProbeEntriesInterfaces,
            [nameof(probe.ProbeTokenRingInterfaces)] = probe.ProbeTokenRingInterfaces,
            [nameof(probe.ProbeTabInterfaces)] = probe.ProbeTabInterfaces,
            [nameof(probe.ProbeLauncherInterfaces)] = probe.ProbeLauncherInterfaces,
            [nameof(probe.ProbeUpdateInterfaces)] = probe.ProbeUpdateInterfaces,
            [nameof(probe.ProbeEthernetInterfaces)] = probe.ProbeEthernetInterfaces,
        };

        foreach (KeyValuePair<string, Func<long, bool>> check in probes)
        {
            // Each probe takes a speed: at 0 any adapter that is up qualifies, and at
            // long.MaxValue none does.
            Assert.True(check.Value(0), check.Key + " with an adapter up");
            Assert.False(check.Value(long.MaxValue), check.Key + " with no adapter fast enough");
        }
    }

    [Fact]
    public void SpeedMeter_AveragesItsSamples_AndThePeakOnlyGrows()
    {
        UpdatingContext meter = new UpdatingContext();
        Stopwatch watch = Stopwatch.StartNew();
        // Four threads each add 250 bytes a thousand times, 1,000,000 bytes, so AddDeltaSize must
        // not lose concurrent calls.
        Parallel.For(0, 4, i =>
        {
            for (int n = 0; n < 1000; n++)
            {
                meter.AddDeltaSize(250);
            }
        });
        Thread.Sleep(50);
        // Measured after the bytes, while the meter's interval began earlier, when the context was
        // made. Its speed therefore cannot exceed 1,000,000 / seconds.
        double seconds = watch.Elapsed.TotalSeconds;

        meter.UpdateDownloadSpeed();
        long first = meter.DownloadSpeed;
        Thread.Sleep(50);
        // A second sample over 50 ms with no bytes.
        meter.UpdateDownloadSpeed();

        // 1,000,000 bytes over at least the measured time; then an interval without bytes halves
        // the average of the two samples.
        Assert.InRange(first, 1, (long)(1000000 / seconds));
        Assert.Equal(first / 2, meter.DownloadSpeed);
        Assert.Equal(first, meter.PeakDownloadSpeed);
        // The halved speed formatted with two decimals, followed by "/s".
        Assert.Equal(FormatUtility.FormatSize(first / 2, 2) + "/s", meter.DownloadSpeedAsString);
        // Reset zeroes the speed and keeps the peak. The loop below shows it keeps the two samples
        // as well.
        meter.Reset();
        Assert.Equal(0, meter.DownloadSpeed);
        Assert.Equal(first, meter.PeakDownloadSpeed);

        // The window holds 5 samples (AVG_SAMPLE_SIZE): the fifth after the first pushes it out.
        for (int i = 0; i < 4; i++)
        {
            Thread.Sleep(10);
            meter.UpdateDownloadSpeed();
            // After Reset the window holds first and 0, so each new zero sample gives first/3,
            // first/4 and first/5 by integer division. The sixth sample drops first and leaves 0.
            Assert.Equal(i < 3 ? first / (3 + i) : 0, meter.DownloadSpeed);
        }
        Assert.Equal(first, meter.PeakDownloadSpeed);
    }
}
