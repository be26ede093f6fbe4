/*
 * Tests install checking and repair against a local remote that serves a four-file build. The
 * constructor makes fixed file contents, records each file's size, write time, attributes and
 * SHA-1 in an entry, and serves both files and definition. It then lays out a matching install.
 * Each test damages files on disk and then builds a new context, so a file cache read from disk
 * reflects the damage. It then compares the answers of BuildVerifier, HashingBuildVerifier,
 * TwoWayTranslator and Repairer. The Console collection keeps this class from running in parallel
 * with other tests in that collection while Console.Out is redirected.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Launcher.Core;
using Launcher.Core.Advanced;
using Version = Launcher.Core.Versioning.Version;

/// <summary>
/// Jobs 8-10: an install laid out from a build definition served by the local remote, checked by
/// BuildVerifier and HashingBuildVerifier, repaired by Repairer, and judged by TwoWayTranslator.
/// </summary>
[Collection("Console")]
public class RepairTests : IClassFixture<RemoteServerFixture>, IDisposable
{
    /// <summary>
    /// A whole-minute UTC time, stamped on every laid-out file and recorded in every entry; the
    /// minute-matching test depends on it having zero seconds.
    /// </summary>
    private static readonly DateTime Written = new DateTime(2021, 3, 4, 5, 6, 0, DateTimeKind.Utc);
    /// <summary>
    /// readme.txt is the only read-only entry; the data/ paths need a subfolder created by LayOut.
    /// </summary>
    private static readonly string[] Paths = { "game.bin", "data/level1.dat", "data/level2.dat", "readme.txt" };

    private readonly RemoteServerFixture _remote;
    private readonly string _root = Path.Combine(Path.GetTempPath(), "launcher-repair-" + Guid.NewGuid().ToString("N"));
    private readonly string _install;
    private readonly BuildDefinitionEntry[] _entries;
    private readonly byte[][] _contents;

    public RepairTests(RemoteServerFixture remote)
    {
        _remote = remote;
        _install = Path.Combine(_root, "install");
        // File i is 100 + 37*i bytes long (100, 137, 174, 211), and byte b is b*(i+3) cut to a
        // byte; for example, file 1 byte 2 is 8.
        _contents = Paths.Select((path, i) => Enumerable.Range(0, 100 + 37 * i).Select(b => (byte)(b * (i + 3))).ToArray()).ToArray();
        _entries = Paths.Select((path, i) => new BuildDefinitionEntry
        {
            RelativePath = path,
            Size = _contents[i].Length,
            LastWriting = Written,
            Attributes = path == "readme.txt" ? FileAttributes.ReadOnly : FileAttributes.Normal,
            Hash = Convert.ToHexString(SHA1.HashData(_contents[i])).ToLowerInvariant()
        }).ToArray();
        for (int i = 0; i < Paths.Length; i++)
        {
            // Each file is served under builds/1.0.0/build/ plus its relative path, which is where
            // a repair fetches it from.
            _remote.Serve("builds/1.0.0/build/" + Paths[i], _contents[i]);
            LayOut(i);
        }
        _remote.Serve("builds/1.0.0/definition.json", System.Text.Encoding.UTF8.GetBytes(new BuildDefinition { Entries = _entries }.ToJson()));
    }

    public void Dispose()
    {
        Directory.Delete(_root, true);
    }

    private string Local(int i)
    {
        return Path.Combine(_install, Paths[i]);
    }

    /// <summary>
    /// Writes file i as the build has it, with its attributes and write time.
    /// </summary>
    private void LayOut(int i)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Local(i)));
        if (File.Exists(Local(i)))
        {
            // Clears a read-only flag left by an earlier LayOut (readme.txt) so the rewrite below
            // is not refused.
            File.SetAttributes(Local(i), FileAttributes.Normal);
        }
        File.WriteAllBytes(Local(i), _contents[i]);
        File.SetAttributes(Local(i), _entries[i].Attributes);
        // The write time is set last, after the content write and the attributes, so the file ends
        // with exactly the recorded time.
        File.SetLastWriteTimeUtc(Local(i), Written);
    }

    /// <summary>
    /// A context as the launcher makes it after start: settings, the installed version and the
    /// build definition read from the remote; the file cache is read from disk on first use.
    /// </summary>
    private UpdatingContext Context(string version = "1.0.0")
    {
        UpdatingContext context = new UpdatingContext();
        context.Settings.RemoteUrl = _remote.BaseUrl.TrimEnd('/');
        context.Settings.RootPath = _root;
        context.Settings.InstallDirectory = _install;
        // null means no installed version, which the last test uses.
        context.CurrentVersion = version == null ? null : new Version(version);
        // The definition is always the 1.0.0 one, whatever version is passed.
        context.BuildDefinition = context.Downloader.Download<BuildDefinition>(new DownloadedBuildDefinitionEntry(_remote.BaseUrl + "builds/1.0.0/definition.json", null, null, null, null), null);
        return context;
    }

    private static void AssertNeedsUpdate(UpdatingContext context, bool expected)
    {
        // The two answers from HashingBuildVerifier must be opposites, and all four checks must
        // agree.
        var twin = new HashingBuildVerifier(context);
        Assert.Equal(expected, new BuildVerifier(context).NeedsUpdate());
        Assert.Equal(expected, twin.InstallNeedsUpdate());
        Assert.Equal(!expected, twin.IsInstallUpToDate());
        Assert.Equal(expected, new TwoWayTranslator(context).IsBroken());
    }

    [Fact]
    public void Verification_UpToDateInstall_ThenResizedOrDeletedFile_NeedsUpdate()
    {
        AssertNeedsUpdate(Context(), false);

        Action<string>[] damages =
        {
            path => { File.WriteAllBytes(path, new byte[10]); File.SetLastWriteTimeUtc(path, Written); }, // size only
            path => File.Delete(path)
        };
        foreach (Action<string> damage in damages)
        {
            // The first entry is damaged, so a check that skips it answers wrong.
            damage(Local(0));
            AssertNeedsUpdate(Context(), true);
            // Restores file 0 before the next damage so each damage is judged on its own.
            LayOut(0);
            AssertNeedsUpdate(Context(), false);
        }
    }

    [Theory]
    [InlineData(typeof(BuildVerifier), "GetEntryState")]
    [InlineData(typeof(BuildVerifier), "GetEntryLengthState")]
    [InlineData(typeof(BuildVerifier), "GetEntryMetadataState")]
    [InlineData(typeof(BuildVerifier), "GetEntryFileState")]
    [InlineData(typeof(TwoWayTranslator), "CheckFile")]
    [InlineData(typeof(Repairer), "GetEntrySizeState")]
    public void EntryStates_IntactIsUpToDate_ResizedIsSizeMismatch_DeletedIsNot(Type checker, string method)
    {
        Func<FileState> state = () =>
        {
            UpdatingContext context = Context();
            // Calls the private instance method by reflection on a checker built with the same
            // context; every listed method must take one entry and return a FileState.
            return (FileState)checker.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Activator.CreateInstance(checker, context), new object[] { context.BuildDefinition.Entries[0] });
        };
        Assert.Equal(FileState.UpToDate, state());

        File.WriteAllBytes(Local(0), new byte[10]);
        File.SetLastWriteTimeUtc(Local(0), Written);
        FileState resized = state();
        // HasFlag is used because other flags may be set alongside SizeMismatch.
        Assert.True(resized.HasFlag(FileState.SizeMismatch), resized.ToString());

        File.Delete(Local(0));
        // A missing file is only required to be something other than UpToDate.
        Assert.NotEqual(FileState.UpToDate, state());
    }

    [Fact]
    public void Repair_DownloadsExactlyTheBrokenAndMissingFiles_WithAttributesAndWriteTime()
    {
        // The valid file keeps its size, time and attributes but not the build's bytes: a repair
        // that rewrites it would be seen.
        byte[] validLocal = _contents[1].Reverse().ToArray();
        File.WriteAllBytes(Local(1), validLocal);
        File.SetLastWriteTimeUtc(Local(1), Written);
        // File 0 gets the wrong size; file 2 keeps the right size but has zero bytes and a current
        // write time.
        File.WriteAllBytes(Local(0), new byte[3]);
        File.WriteAllBytes(Local(2), new byte[_contents[2].Length]);
        // The read-only flag is cleared first so the delete is not refused.
        File.SetAttributes(Local(3), FileAttributes.Normal);
        File.Delete(Local(3));

        UpdatingContext context = Context();
        Repairer repairer = new Repairer(context);
        Assert.True(repairer.IncrementalUpdaterGetErrors());

        var output = new StringWriter();
        var previous = Console.Out;
        // GetLocalFiles reports each file on the console; it is captured here and restored in
        // finally even if the repair throws.
        Console.SetOut(output);
        try
        {
            repairer.GetLocalFiles();
        }
        finally
        {
            Console.SetOut(previous);
        }

        // The valid file is neither fetched again nor reported as broken.
        Assert.Contains(string.Format(context.Localization.ValidFileMessage, "file 2 of 4"), output.ToString());
        Assert.DoesNotContain(string.Format(context.Localization.InvalidHashMessage, "file 2 of 4"), output.ToString());

        // Only the three fetched files count: 100 + 174 + 211 = 485 bytes.
        Assert.Equal(_contents[0].Length + _contents[2].Length + _contents[3].Length, context.DownloadSize);
        Assert.Equal(validLocal, File.ReadAllBytes(Local(1)));
        foreach (int i in new[] { 0, 2, 3 })
        {
            Assert.Equal(_contents[i], File.ReadAllBytes(Local(i)));
            Assert.Equal(Written, File.GetLastWriteTimeUtc(Local(i)));
            Assert.Equal(_entries[i].Attributes, File.GetAttributes(Local(i)));
        }
        // After repair, both this repairer and a new one reading the disk afresh find no errors.
        Assert.False(repairer.IncrementalUpdaterGetErrors());
        Assert.False(new Repairer(Context()).IncrementalUpdaterGetErrors());
    }

    [Fact]
    public void TotalSize_GetTotalSizeAndReGetSize_AreTheSumOfTheEntries()
    {
        // Summed as long: 100 + 137 + 174 + 211 = 622.
        Assert.Equal(_contents.Sum(c => (long)c.Length), new BuildVerifier(Context()).GetTotalSize());
        Assert.Equal(_contents.Sum(c => (long)c.Length), new TwoWayTranslator(Context()).ReGetSize());
    }

    [Fact]
    public void WriteTimes_MatchToTheMinute_AttributesMustMatch()
    {
        // Seconds inside the recorded minute still count as unchanged.
        File.SetLastWriteTimeUtc(Local(2), Written.AddSeconds(59));
        AssertNeedsUpdate(Context(), false);

        // The next whole minute counts as a change; LayOut then restores the file.
        File.SetLastWriteTimeUtc(Local(2), Written.AddMinutes(1));
        AssertNeedsUpdate(Context(), true);
        LayOut(2);

        // readme.txt losing its ReadOnly attribute is enough to need an update.
        File.SetAttributes(Local(3), FileAttributes.Normal);
        AssertNeedsUpdate(Context(), true);
    }

    [Fact]
    public void NoInstalledVersion_ForcesUpdateAndRepair_WithoutCheckingFiles()
    {
        // With no installed version, every check reports that an update or repair is needed.
        UpdatingContext context = Context(null);
        Assert.True(new BuildVerifier(context).NeedsUpdate());
        Assert.True(new TwoWayTranslator(context).IsBroken());
        Assert.True(new Repairer(context).IncrementalUpdaterGetErrors());
    }
}
