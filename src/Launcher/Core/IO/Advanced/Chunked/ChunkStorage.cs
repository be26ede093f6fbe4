/*
 * Turns a list of files into a thread-safe queue of byte-range chunks that download workers take
 * from concurrently. Create cuts each file into ChunkSize pieces with inclusive end offsets, and
 * each queued StoredChunk can tell whether it begins or ends its file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// The queue of chunks that the download workers share.
    /// </summary>
    public class ChunkStorage
    {
        private readonly ConcurrentQueue<StoredChunk> _chunks = new ConcurrentQueue<StoredChunk>();

        public int Count => _chunks.Count;

        /// <summary>
        /// This is true once the queue is drained, even while chunks already taken are still
        /// downloading.
        /// </summary>
        public bool IsCompleted => _chunks.IsEmpty;

        /// <summary>
        /// Splits every file with content into chunks of at most options.ChunkSize bytes, in order.
        /// </summary>
        public static ChunkStorage Create(List<DownloadedBuildDefinitionEntry> files, ChunkedDownloaderOptions options)
        {
            var storage = new ChunkStorage();
            foreach (var file in files)
            {
                var size = file.Definition.Size;
                // End is inclusive: size 10 with ChunkSize 4 gives 0–3, 4–7 and 8–9. ChunkSize
                // must be positive, or start never advances.
                for (long start = 0; start < size; start += options.ChunkSize)
                {
                    storage.Enqueue(new FileChunk(file, start, Math.Min(start + options.ChunkSize, size) - 1));
                }
            }

            return storage;
        }

        public void Enqueue(FileChunk chunk)
        {
            _chunks.Enqueue(new StoredChunk(chunk));
        }

        public bool TryDequeue(out StoredChunk item)
        {
            return _chunks.TryDequeue(out item);
        }

        public class StoredChunk
        {
            public FileChunk Chunk { get; }

            public bool IsFirst => Chunk.Start == 0;

            public bool IsLast => Chunk.End == Chunk.Entry.Definition.Size - 1;

            public StoredChunk(FileChunk chunk)
            {
                Chunk = chunk;
            }
        }
    }
}
