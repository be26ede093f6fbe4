namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// The bytes from Start to End of a file, both included, as one HTTP range asks for them.
    /// </summary>
    public class FileChunk
    {
        public DownloadedBuildDefinitionEntry Entry { get; }
        public long Start { get; }
        public long End { get; }
        public long Size => End - Start + 1;

        public FileChunk(DownloadedBuildDefinitionEntry entry, long start, long end)
        {
            Entry = entry;
            Start = start;
            End = end;
        }
    }
}
