using System.Collections.Generic;
using System.IO;

namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// What one download worker holds: the shared job, its chunk buffer and the files it has open.
    /// </summary>
    public class DownloaderWorkerState
    {
        private readonly Dictionary<string, Stream> _streams = new Dictionary<string, Stream>();

        public ChunkedDownloaderJob Job { get; }
        public byte[] Buffer { get; }

        public DownloaderWorkerState(ChunkedDownloaderJob job, byte[] buffer)
        {
            Job = job;
            Buffer = buffer;
        }

        /// <summary>
        /// Opens the chunk's file once per worker and keeps it open for the worker's next chunks. A
        /// file left longer by an earlier version is cut to the size it must have.
        /// </summary>
        public Stream GetStream(FileChunk chunk, FileStorage fileSystem)
        {
            Stream stream;
            if (!_streams.TryGetValue(chunk.Entry.LocalPath, out stream))
            {
                var path = FilePath.Create(chunk.Entry.LocalPath);
                fileSystem.CreateDirectory(FilePath.Create(Path.GetDirectoryName(path.FullPath)));
                stream = fileSystem.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                if (stream.Length > chunk.Entry.Definition.Size)
                {
                    stream.SetLength(chunk.Entry.Definition.Size);
                }
                _streams.Add(chunk.Entry.LocalPath, stream);
            }

            return stream;
        }

        public void CloseStreams()
        {
            foreach (var stream in _streams.Values)
            {
                stream.Dispose();
            }
            _streams.Clear();
        }
    }
}
