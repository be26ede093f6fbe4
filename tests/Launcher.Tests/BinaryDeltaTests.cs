/*
 * Checks the binary delta path end to end. A DeltaBuilder scans a changed file against the block
 * signature of a basis and writes a delta. A BinaryDeltaReader then replays that delta through two
 * callbacks, one writing literal bytes and one copying a range of the basis. Further tests damage
 * a written delta, compare the rolling checksum update with a fresh computation, run each checksum
 * variant on a short slice, and count the lines the console progress reporter prints. The Console
 * collection keeps this class from running alongside other tests in that collection while
 * Console.Out is redirected.
 */
using System;
using System.IO;
using System.Linq;
using CalviTor.Patch.Launcher;

[Collection("Console")]
public class BinaryDeltaTests
{
    /// <summary>
    /// Seeded, so every run builds the same bytes.
    /// </summary>
    static byte[] Random(int seed, int length)
    {
        var data = new byte[length];
        new Random(seed).NextBytes(data);
        return data;
    }

    /// <summary>
    /// Keeps the first at bytes, puts insert after them and drops the next remove bytes:
    /// Splice({a,b,c,d}, 1, 2, {x}) gives {a,x,d}.
    /// </summary>
    static byte[] Splice(byte[] data, int at, int remove, byte[] insert) =>
        data.Take(at).Concat(insert).Concat(data.Skip(at + remove)).ToArray();

    [Theory]
    [InlineData("inserted", true, false)]
    [InlineData("nothing shared", false, false)]
    [InlineData("past the 4 MiB read buffer", true, false)]
    [InlineData("inserted", true, true)]
    [InlineData("past the 4 MiB read buffer", true, true)]
    public void DeltaRebuildsTheNewFileFromTheBasis(string change, bool shares, bool secondScan)
    {
        // 5 << 20 is 5,242,880 bytes, more than the 4 MiB (4,194,304) read buffer.
        var basis = Random(1, change.StartsWith("past") ? 5 << 20 : 20000);
        // The insertion at 5000 and the replacement at 4,194,000 each fall inside one 2048-byte
        // block of the basis (blocks 2 and 2047). The 20,000-byte basis has 9 full blocks plus
        // 1568 bytes, so all blocks but the broken one give 17,952 copied bytes.
        var changed = change switch
        {
            "inserted" => Splice(basis, 5000, 0, Random(2, 700)),
            "nothing shared" => Random(5, 12345),
            _ => Splice(basis, 4194000, 10, Random(7, 20)),
        };
        var hash = SupportedAlgorithms.Hashing.Create("SHA1");
        var delta = new MemoryStream();
        var builder = new DeltaBuilder();
        Action<Stream, ISignatureReader, IDeltaWriter> scan = secondScan
            ? builder.BuildDelta2
            : builder.BuildDelta;
        // 2048 is the signature's block size, the unit of the expected copied total below.
        scan(new MemoryStream(changed), new BasisSignatureReader(new MemoryStream(basis), hash, 2048), new BinaryDeltaWriter(delta));

        delta.Position = 0;
        IDeltaReader reader = new BinaryDeltaReader(delta, null);
        var rebuilt = new MemoryStream();
        int copies = 0;
        long copiedEnd = 0, copied = 0;
        // A copy names a start and length in the basis, and copiedEnd records the furthest basis
        // byte reached.
        reader.Apply(data => rebuilt.Write(data, 0, data.Length), (start, length) =>
        {
            copies++;
            copied += length;
            copiedEnd = Math.Max(copiedEnd, start + length);
            rebuilt.Write(basis, (int)start, (int)length);
        });

        Assert.Equal(changed, rebuilt.ToArray());
        rebuilt.Position = 0;
        // The reader carries the hash of the new file, and rehashing the rebuilt stream from its
        // start must give it.
        Assert.Equal(reader.ExpectedHash, reader.HashAlgorithm.ComputeHash(rebuilt));
        Assert.Equal("SHA1", reader.HashAlgorithm.Name);
        // Every shared chunk, the short last one included, comes from the basis; only the changed one is sent.
        if (shares)
            Assert.True(copiedEnd == basis.Length && copied == basis.Length - 2048 && delta.Length < changed.Length / 2, $"copies {copies}, delta {delta.Length}");
        else
            Assert.Equal(0, copies);
    }

    [Fact]
    public void DamagedDeltaIsRefusedWithItsMessage()
    {
        // A valid delta holding only metadata, the SHA1 name and a 20-byte zero hash; each case
        // below damages a fresh copy of it.
        var good = new MemoryStream();
        var writer = new BinaryDeltaWriter(good);
        writer.WriteMetadata(SupportedAlgorithms.Hashing.Create("SHA1"), new byte[20]);
        writer.Finish();

        var header = good.ToArray();
        header[0] ^= 0xFF;
        var e = Assert.Throws<CorruptFileFormatException>(() => new BinaryDeltaReader(new MemoryStream(header), null).ExpectedHash);
        Assert.Equal("The delta file appears to be corrupt.", e.Message);

        var version = good.ToArray();
        // The byte right after the header is set to 2, which the reader takes as a format version
        // it does not handle.
        version[BinaryFormat.DeltaHeader.Length] = 2;
        e = Assert.Throws<CorruptFileFormatException>(() => new BinaryDeltaReader(new MemoryStream(version), null).HashAlgorithm);
        Assert.Equal("The delta file uses a newer file format than this program can handle.", e.Message);

        var end = good.ToArray();
        end[end.Length - 1] ^= 0xFF;
        e = Assert.Throws<CorruptFileFormatException>(() => new BinaryDeltaReader(new MemoryStream(end), null).ExpectedHash);
        Assert.Equal("The signature file appears to be corrupt.", e.Message);
    }

    [Fact]
    public void ChecksumRollsAsItComputes()
    {
        PatchChecksumBase checksum = new PatchChecksum();
        var data = Random(8, 3000);
        const int window = 2048;
        // Mix16To16 takes the checksum of the window at i, the byte leaving it and the byte
        // entering it, and must equal the checksum computed afresh at i + 1. The bound keeps
        // data[i + window] in range, so i runs from 0 to 951.
        for (int i = 0; i + window < data.Length; i++)
            Assert.Equal(checksum.Checksum16Alt(data, i + 1, window),
                checksum.Mix16To16(checksum.Checksum16Alt(data, i, window), data[i], data[i + window], window));
    }

    // Over the bytes {1, 2, 3}, low runs from its seed through +1, +3, +6 and high adds each low to
    // its own seed; 28Alt agrees with Checksum28 and 7Alt with Checksum7, which share their seeds.
    [Theory]
    [InlineData(nameof(PatchChecksum.Checksum31), 0x80000007u)]
    [InlineData(nameof(PatchChecksum.Checksum7), 0x586u)]
    [InlineData(nameof(PatchChecksum.Checksum7Alt), 0x586u)]
    [InlineData(nameof(PatchChecksum.Checksum12Alt), 0xB006u)]
    [InlineData(nameof(PatchChecksum.Checksum24Alt), 0x0B000006u)]
    [InlineData(nameof(PatchChecksum.Checksum28Alt), 0xD0000007u)]
    public void ChecksumVariantsWalkTheirBytes(string variant, uint expected)
    {
        uint result = 0;
        // Offset 1 and count 3 skip the leading 9, so only {1, 2, 3} are read. Running the variant
        // on another task lets one that never ends fail after five seconds.
        var done = System.Threading.Tasks.Task.Run(() =>
            result = (uint)typeof(PatchChecksum).GetMethod(variant)!.Invoke(new PatchChecksum(), new object[] { new byte[] { 9, 1, 2, 3 }, 1, 3 })!);
        Assert.True(done.Wait(TimeSpan.FromSeconds(5)), $"{variant} does not end");
        Assert.Equal(expected, result);
    }

    [Fact]
    public void ConsoleReporterPrintsEveryTenPercent()
    {
        var output = new StringWriter();
        var previous = Console.Out;
        // Put back in finally, so a failing report still restores the console.
        Console.SetOut(output);
        try
        {
            IProgressReporter reporter = new ConsoleProgressReporter();
            // 1001 reports, yet eleven lines are expected: one at each tenth, none repeated.
            for (int done = 0; done <= 1000; done++)
                reporter.ReportProgress("delta.bin", done, 1000);
        }
        finally
        {
            Console.SetOut(previous);
        }

        // TrimEnd('\r') accepts either line ending, and only the lines starting with the file name
        // are kept.
        var lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("delta.bin"));
        Assert.Equal(Enumerable.Range(0, 11).Select(n => $"delta.bin: {n * 10}%"), lines);
    }
}
