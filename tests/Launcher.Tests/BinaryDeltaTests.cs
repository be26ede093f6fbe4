using System;
using System.IO;
using System.Linq;
using CalviTor.Patch.Launcher;

public class BinaryDeltaTests
{
    static byte[] Random(int seed, int length)
    {
        var data = new byte[length];
        new Random(seed).NextBytes(data);
        return data;
    }

    static byte[] Splice(byte[] data, int at, int remove, byte[] insert) =>
        data.Take(at).Concat(insert).Concat(data.Skip(at + remove)).ToArray();

    [Theory]
    [InlineData("inserted", true)]
    [InlineData("nothing shared", false)]
    [InlineData("past the 4 MiB read buffer", true)]
    public void DeltaRebuildsTheNewFileFromTheBasis(string change, bool shares)
    {
        var basis = Random(1, change.StartsWith("past") ? 5 << 20 : 20000);
        var changed = change switch
        {
            "inserted" => Splice(basis, 5000, 0, Random(2, 700)),
            "nothing shared" => Random(5, 12345),
            _ => Splice(basis, 4194000, 10, Random(7, 20)),
        };
        var hash = SupportedAlgorithms.Hashing.Create("SHA1");
        var delta = new MemoryStream();
        new WVVWVVVVWWVVVWWVVVWWWVWVVWWVVVVVWWVWVVWVVWVWWVV().WWWVWVWVWWWWWVVVVVVWVWWVVWWVWVVWWVVVWWVVWWVVVVV(
            new MemoryStream(changed), new BasisSignatureReader(new MemoryStream(basis), hash, 2048), new BinaryDeltaWriter(delta));

        delta.Position = 0;
        IDeltaReader reader = new BinaryDeltaReader(delta, null);
        var rebuilt = new MemoryStream();
        int copies = 0;
        long copiedEnd = 0;
        reader.Apply(data => rebuilt.Write(data, 0, data.Length), (start, length) =>
        {
            copies++;
            copiedEnd = Math.Max(copiedEnd, start + length);
            rebuilt.Write(basis, (int)start, (int)length);
        });

        Assert.Equal(changed, rebuilt.ToArray());
        rebuilt.Position = 0;
        Assert.Equal(reader.ExpectedHash, reader.HashAlgorithm.ComputeHash(rebuilt));
        Assert.Equal("SHA1", reader.HashAlgorithm.Name);
        // Shared chunks, the short last one included, come from the basis.
        if (shares)
            Assert.True(copiedEnd == basis.Length && delta.Length < changed.Length / 2, $"copies {copies}, delta {delta.Length}");
        else
            Assert.Equal(0, copies);
    }

    [Fact]
    public void DamagedDeltaIsRefusedWithItsMessage()
    {
        var good = new MemoryStream();
        var writer = new BinaryDeltaWriter(good);
        writer.WriteMetadata(SupportedAlgorithms.Hashing.Create("SHA1"), new byte[20]);
        writer.Finish();

        var header = good.ToArray();
        header[0] ^= 0xFF;
        var e = Assert.Throws<CorruptFileFormatException>(() => new BinaryDeltaReader(new MemoryStream(header), null).ExpectedHash);
        Assert.Equal("The delta file appears to be corrupt.", e.Message);

        var version = good.ToArray();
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
        for (int i = 0; i + window < data.Length; i++)
            Assert.Equal(checksum.Checksum16Alt(data, i + 1, window),
                checksum.Mix16To16(checksum.Checksum16Alt(data, i, window), data[i], data[i + window], window));
    }

    [Fact]
    public void ConsoleReporterPrintsEveryTenPercent()
    {
        var output = new StringWriter();
        var previous = Console.Out;
        Console.SetOut(output);
        try
        {
            IProgressReporter reporter = new ConsoleProgressReporter();
            for (int done = 0; done <= 1000; done++)
                reporter.ReportProgress("delta.bin", done, 1000);
        }
        finally
        {
            Console.SetOut(previous);
        }

        var lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("delta.bin"));
        Assert.Equal(Enumerable.Range(0, 11).Select(n => $"delta.bin: {n * 10}%"), lines);
    }
}
