/*
 * Downloads one or more remote files by splitting them into byte-range chunks that a fixed number
 * of worker tasks pull from a shared queue, fetch over HTTP and write into the local file at the
 * chunk's offset. DownloadEx builds the chunk queue and callbacks for one pass, StartJobs runs the
 * workers and blocks until they finish, and ProcessJob, DownloadChunk and StoreChunkToDisk make up
 * each worker's loop. After each pass the files are verified, and the invalid ones are fed back
 * into DownloadEx for up to five more passes. Cancel and Pause set flags that every worker polls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using Launcher.Core.Log;
using Launcher.Launcher.Scripts.Core;

namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// Downloader that splits files in small chunks in order to download them concurrently and optimize the downloading process.
    /// </summary>
    public class ChunkedDownloader : IDownloader
    {
        /// <summary>
        /// One lock object per local file path, so workers writing different chunks of the same
        /// file take turns while different files are written in parallel.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _lockers = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Sized once to ConcurrentDownloads and reused by every pass; JobsMonitor holds this same
        /// array, so it sees the tasks placed into it later.
        /// </summary>
        private Task[] _jobs;
        /// <summary>
        /// Polled by the workers between chunks and while reading, so a cancel takes effect at
        /// those checkpoints rather than immediately.
        /// </summary>
        private bool _isCanceled;
        /// <summary>
        /// While set, workers sleep-poll instead of taking chunks; any chunk already in progress
        /// still completes.
        /// </summary>
        private bool _isPaused;

        private NetworkCredential _credentials;
        private IWebProxy _proxy;
        private UpdatingContext _metrics;
        private readonly JobsMonitor _jobsMonitor;

        private readonly UpdatingContext _context;
        private readonly ChunkedDownloaderOptions _options;

        public event EventHandler JobCompleted;
        public event Action<UpdateProgress> ProgressChanged;

        /// <summary>
        /// The credentials needed for Web Authentication
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        /// <summary>
        /// The proxy needed for the Web Proxy management.
        /// </summary>
        public IWebProxy Proxy
        {
            get { return _proxy; }
            set { _proxy = value; }
        }

        /// <summary>
        /// The metrics collected while downloading.
        /// </summary>
        public UpdatingContext Metrics
        {
            get { return _metrics; }
            set { _metrics = value; }
        }

        public JobsMonitor JobsMonitor
        {
            get { return _jobsMonitor; }
        }

        public bool IsCanceled => _isCanceled;

        public bool IsPaused => _isPaused;

        /// <summary>
        /// Constructs an instance of ChunkedDownloader.
        /// </summary>
        /// <param name="context">The context the downloader works in.</param>
        public ChunkedDownloader(UpdatingContext context)
            : this(context, new ChunkedDownloaderOptions())
        {
        }

        /// <summary>
        /// Constructs an instance of ChunkedDownloader.
        /// </summary>
        /// <param name="context">The context the downloader works in.</param>
        /// <param name="options">The options to initialize the ChunkedDownloader with.</param>
        public ChunkedDownloader(UpdatingContext context, ChunkedDownloaderOptions options)
        {
            _context = context;
            _options = options;
            _jobs = new Task[_options.ConcurrentDownloads];
            _jobsMonitor = new JobsMonitor(_jobs);
            // Metrics starts out as the same context object, so its counters are the context's
            // until the property is replaced.
            Metrics = context;

            SetupServicePointManager();
        }

        /// <summary>
        /// Forces the downloader to cancel all downloads.
        /// </summary>
        public void Cancel()
        {
            // DownloadEx clears this flag again at the start of every first attempt, so a cancel
            // only affects the run that is already in progress.
            _isCanceled = true;
        }

        public void ResetCancellation()
        {
            _isCanceled = false;
        }

        public void Pause()
        {
            _isPaused = true;
        }

        public void Resume()
        {
            _isPaused = false;
        }

        #region IDownloader

        public void Download(string url, string destinationFolder, Action<long> whenProgressChanges)
        {
            // The response for the bare URL is used only for its ContentLength, which becomes the
            // entry size that the chunking and the final verification rely on.
            var size = DownloadHelper.GetResponse(DownloadHelper.CreateHttpWebRequest(url, Proxy, Credentials)).ContentLength;
            // The local name is the last segment of the URL, placed under the destination folder.
            var localFile = _context.FileSystem.Combine(destinationFolder, _context.FileSystem.GetFileName(FilePath.Create(url)));

            var file = new BuildDefinitionEntry
            {
                Size = size
            };

            var download = new DownloadedBuildDefinitionEntry(url, null, destinationFolder, localFile.FullPath, file);
            var list = new List<DownloadedBuildDefinitionEntry>(1)
            {
                download
            };

            _context.Logger.Info("Downloading single file: " + localFile.FullPath);

            // Runs through the same chunked path as a list download; the progress callback
            // receives byte deltas, not running totals.
            Download(list, null, whenProgressChanges, null);
        }

        public void Download(string url, string destinationFolder)
        {
            Download(url, destinationFolder, null);
        }

        public T Download<T>(DownloadedBuildDefinitionEntry entry, ChunkedDownloaderOptions settings) where T : IJsonSerializable
        {
            var str = ToText(entry);

            // T is built with its parameterless constructor and then filled in place by the
            // serializer from the downloaded text.
            var target = Activator.CreateInstance<T>();
            _context.Serializer.DeserializeOn(target, str);

            return target;
        }

        public string ToText(DownloadedBuildDefinitionEntry entry)
        {
            // Fetches the whole body in one request with the same credentials and proxy, without
            // chunking.
            using (WebClient client = new WebClient())
            {
                client.Credentials = Credentials;
                client.Proxy = Proxy;
                return client.DownloadString(entry.RemoteUrl);
            }
        }

        public void Download(List<DownloadedBuildDefinitionEntry> inputFiles, Action<DownloadedBuildDefinitionEntry, int> whenFileStarts,
            Action<long> whenProgressChanges, Action<DownloadedBuildDefinitionEntry, int> whenFileIsDownloaded)
        {
            DownloadEx(inputFiles, whenFileStarts, whenProgressChanges, whenFileIsDownloaded, 0);
        }

        public void DownloadEx(List<DownloadedBuildDefinitionEntry> inputFiles, Action<DownloadedBuildDefinitionEntry, int> whenFileStarts,
            Action<long> whenProgressChanges, Action<DownloadedBuildDefinitionEntry, int> whenFileIsDownloaded, int attempt)
        {
            // Only the outermost call resets cancellation; retry passes keep the flag so a cancel
            // is not lost between passes.
            if (attempt == 0)
            {
                _isCanceled = false;
            }

            if (inputFiles == null || inputFiles.Count == 0)
            {
                return;
            }

            // Total covers only the files of this pass, so on a retry the progress percentage
            // restarts against the smaller set of invalid files.
            long total = inputFiles.Sum(f => f.Definition.Size), current = 0;
            // Workers report progress concurrently, so the running byte count is advanced with
            // Interlocked.Add and each event carries the updated sum.
            Action<long> raiseProgress = read => ProgressChanged?.Invoke(new UpdateProgress { TotalBytes = total, CurrentBytes = Interlocked.Add(ref current, read), StepMessage = "Downloading" });
            // Delegate combination: if the caller passed no progress callback, only the
            // event-raising delegate remains.
            var callbacks = new DownloaderCallbacks(whenFileStarts, whenFileIsDownloaded, whenProgressChanges + raiseProgress);
            // Empty files are written and reported here, since no range request is made for them.
            CreateZeroSizedFiles(inputFiles, callbacks, attempt);

            var job = new ChunkedDownloaderJob
            {
                Callbacks = callbacks,
                Chunks = ChunkStorage.Create(inputFiles, _options),
                Attempt = attempt
            };
            // Blocks until every worker has exited, either because the queue is drained or because
            // of a cancel.
            StartJobs(job);
            if (_isCanceled)
            {
                return;
            }

            List<DownloadedBuildDefinitionEntry> invalidFiles;
            // Verification is the only thing that catches chunks that failed inside a worker,
            // since those errors are logged and swallowed.
            if (!DownloadHelper.VerifyFiles(inputFiles, _context.FileSystem, _context.Logger, out invalidFiles))
            {
                // Attempts run 0 to 5, so a file gets at most six passes; each retry passes only
                // the invalid files.
                if (attempt < 5)
                {
                    _context.Logger.Warning($"Re-downloading invalid files - attempt {attempt + 1}");
                    DownloadEx(invalidFiles, whenFileStarts, whenProgressChanges, whenFileIsDownloaded, attempt + 1);
                    return;
                }

                _context.Logger.Warning("Failed to download all files correctly");
                // Reached when attempt is 5, so the message reports five retries after the first
                // pass.
                throw new WebException($"Failed to download [{invalidFiles.Count}] files after [{attempt}] retries");
            }
        }

        #endregion

        /// <summary>
        /// Starts all downloading jobs and waits for them to complete.
        /// </summary>
        /// <param name="job">The job shared by all workers.</param>
        private void StartJobs(ChunkedDownloaderJob job)
        {
            var chunksCount = job.Chunks.Count;
            // Never starts more workers than there are chunks; with 3 chunks and 8 concurrent
            // downloads, only 3 tasks start.
            var max = Math.Min(_options.ConcurrentDownloads, chunksCount);

            var sw = new Stopwatch();
            sw.Restart();

            for (int i = 0; i < max; i++)
            {
                // LongRunning asks the scheduler for dedicated threads, because each worker blocks
                // on network reads and sleeps.
                _jobs[i] = Task.Factory.StartNew(ProcessJob, job, TaskCreationOptions.LongRunning);
            }

            // Slots beyond max may still hold tasks from an earlier, longer pass; those were
            // already waited on and finish immediately.
            Task.WaitAll(_jobs.Where(t => (t != null)).ToArray());

            sw.Stop();

            // Chunks still in the queue count as not done, so a canceled pass shows fewer stored
            // chunks than the total.
            _context.Logger.Info($"Downloaded and stored on disk [{chunksCount - job.Chunks.Count}/{chunksCount}] chunks in [{sw.Elapsed.TotalSeconds}s] on [{max}] threads.");
            if (_isCanceled)
            {
                _context.Logger.Info("Download canceled.");
            }
            else
            {
                this.JobCompleted?.Invoke(this, null);
            }

            // Resets the collected metrics after every pass, including canceled ones.
            Metrics.Reset();
        }

        /// <summary>
        /// The main method used by all downloading Jobs. They take the next available chunk in the queue until it is empty, then they free resources and die out.
        /// </summary>
        /// <param name="state"></param>
        private void ProcessJob(object state)
        {
            var job = (ChunkedDownloaderJob)state;
            // Each worker owns one buffer of BufferSize bytes, reused for every chunk it
            // downloads.
            var worker = new DownloaderWorkerState(job, new byte[_options.BufferSize]);

            while (!_isCanceled && !job.Chunks.IsCompleted)
            {
                if (_isPaused)
                {
                    // A 150 ms poll keeps a paused worker cheap while letting Resume take effect
                    // quickly.
                    Thread.Sleep(150);
                    continue;
                }

                ChunkStorage.StoredChunk item;
                if (job.Chunks.TryDequeue(out item))
                {
                    if (item.IsFirst)
                    {
                        // The file-started callback fires from whichever worker dequeues the first
                        // chunk, which may be before or after other chunks of that file.
                        job.Callbacks.OnFileStarted?.Invoke(item.Chunk.Entry, job.Attempt);
                    }

                    try
                    {
                        var readBytes = DownloadChunk(worker, item.Chunk);

                        // A negative count means the download was canceled; the chunk is put back
                        // and the loop condition then stops the worker.
                        if (readBytes < 0)
                        {
                            job.Chunks.Enqueue(item.Chunk);
                            continue;
                        }

                        StoreChunkToDisk(worker, item.Chunk, readBytes);
                    }
                    catch (Exception e)
                    {
                        // Errors are logged and the chunk is dropped for this pass; the damaged
                        // file is found by verification in DownloadEx.
                        _context.Logger.Error(e, "ChunkedDownloader raised an error during the main loop:");
                    }

                    if (item.IsLast)
                    {
                        // Fires even if this last chunk failed, and possibly before other chunks
                        // of the same file are written by other workers.
                        job.Callbacks.OnFileCompleted?.Invoke(item.Chunk.Entry, job.Attempt);
                    }
                }
            }

            // Runs once the worker leaves the loop, after a drained queue or a cancel.
            worker.CloseStreams();
        }

        /// <summary>
        /// Downloads a chunk of a file into the worker's buffer.
        /// </summary>
        /// <param name="worker">The state of the current worker.</param>
        /// <param name="chunk">The chunk to download.</param>
        /// <returns>The number of read bytes, or -1 if the download has been canceled.</returns>
        private long DownloadChunk(DownloaderWorkerState worker, FileChunk chunk)
        {
            var job = worker.Job;
            var buffer = worker.Buffer;
            var url = chunk.Entry.RemoteUrl;

            int i = 0;
            while (i < _options.NumberOfRetries)
            {
                if (_isCanceled) return -1;

                HttpWebResponse response = null;
                // Cleared on every try so bytes from a previous chunk or a failed read never reach
                // the disk.
                Array.Clear(buffer, 0, buffer.Length);

                try
                {
                    response = DownloadHelper.GetResponse(DownloadHelper.CreateHttpWebRequest(url, chunk.Start, chunk.End, Proxy, Credentials));

                    var stream = response.GetResponseStream();
                    Assert.IsNotNull(stream, "The response stream for " + url + " is not valid.");

                    var expectedSize = chunk.Size;
                    // Reads land at offset readBytes with at most the remaining count, so the
                    // buffer must hold at least chunk.Size bytes or Stream.Read rejects the
                    // arguments.
                    var contentSize = (int)expectedSize;

                    var readBytes = 0;
                    int read;
                    while ((read = stream.Read(buffer, readBytes, contentSize)) > 0)
                    {
                        if (_isCanceled) break;

                        contentSize -= read;
                        readBytes += read;

                        Metrics.AddDeltaSize(read);
                        job.Callbacks.OnProgress?.Invoke(read);
                    }

                    // If this check throws, the catch below counts it as a failed try just like a
                    // network error.
                    Assert.IsTrue(readBytes == expectedSize, string.Format("The read operation from the resource {0} has an unexpected size. Expected: {1} - Actual: {2}", url, expectedSize, readBytes));
                    return readBytes;
                }
                catch (Exception e)
                {
                    i++;
                    // After the last allowed try the error is rethrown as a WebException carrying
                    // the cause, and ProcessJob logs it.
                    if (i >= _options.NumberOfRetries)
                    {
                        throw new WebException($"Tried to download [{url}] for [{i}] times, but failed. Reason: {e.Message} - {e.StackTrace}");
                    }
                    // The wait grows linearly and i is already incremented: with RetryDelay 500,
                    // the waits are 1000 ms, then 1500 ms, and so on.
                    Thread.Sleep(_options.RetryDelay + _options.RetryDelay * i);
                }
                finally
                {
                    // Closes the response on every path, including success and cancel, so the
                    // connection returns to the pool.
                    response?.Close();
                }
            }

            throw new WebException($"Tried to download [{url}] for [{i}] times, but failed.");
        }

        private void StoreChunkToDisk(DownloaderWorkerState worker, FileChunk chunk, long bytesRead)
        {
            lock (_lockers.GetOrAdd(chunk.Entry.LocalPath, key => new object()))
            {
                var stream = worker.GetStream(chunk, _context.FileSystem);
                // Seeking to chunk.Start places each chunk at its own offset, so chunks of one
                // file may be written in any order.
                stream.Seek(chunk.Start, SeekOrigin.Begin);
                // Writes exactly the bytes read, which after the size check equals the chunk size.
                stream.Write(worker.Buffer, 0, (int)bytesRead);
            }
        }

        private static void VerifyResponse(HttpWebResponse response, FileChunk chunk)
        {
            VerifyPartialContent(response);
            Assert.IsTrue(response.ContentLength == chunk.Size, string.Format("The response from {0} has an unexpected size. Expected: {1} - Actual: {2}", chunk.Entry.RemoteUrl, chunk.Size, response.ContentLength));
        }

        private static void VerifyPartialContent(HttpWebResponse response)
        {
            Assert.IsTrue(response.StatusCode == HttpStatusCode.PartialContent, "The server does not support chunked downloading. Consider using a different downloader.");
        }

        /// <summary>
        /// Creates on disk the files that have no content, since there is nothing to download for them.
        /// </summary>
        /// <param name="files">The files to download.</param>
        /// <param name="callbacks">The callbacks to notify.</param>
        /// <param name="attempt">The current download attempt.</param>
        private void CreateZeroSizedFiles(List<DownloadedBuildDefinitionEntry> files, DownloaderCallbacks callbacks, int attempt)
        {
            foreach (var f in files)
            {
                // Only empty entries are handled here; they get both callbacks in a row with no
                // bytes reported.
                if (f.Definition.Size == 0)
                {
                    callbacks.OnFileStarted?.Invoke(f, attempt);
                    CreateEmptyFile(f);
                    callbacks.OnFileCompleted?.Invoke(f, attempt);
                }
            }
        }

        private void CreateEmptyFile(DownloadedBuildDefinitionEntry entry)
        {
            _context.FileSystem.CreateDirectory(FilePath.Create(entry.LocalDirectory));

            // An existing file is deleted first, so a leftover file with stale content ends up
            // truncated to zero bytes.
            if (_context.FileSystem.FileExists(FilePath.Create(entry.LocalPath)))
            {
                _context.FileSystem.DeleteFile(FilePath.Create(entry.LocalPath));
            }

            // The returned stream is disposed at once; only the file's existence is needed.
            using (_context.FileSystem.CreateFile(FilePath.Create(entry.LocalPath)))
            {
            }
        }

        private static void SetupServicePointManager()
        {
            // These are process-wide settings, so every construction reapplies them to all
            // HttpWebRequest and WebClient traffic in the process, not only this downloader.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(DownloadHelper.ValidateCertificate);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // Disabling 100-Continue removes the extra handshake round trip before each request.
            ServicePointManager.Expect100Continue = false;
            // A high connection limit lets many parallel range requests to one host run at once
            // instead of queuing on a few connections.
            ServicePointManager.DefaultConnectionLimit = 1000;
            // Idle connections to a host are dropped after 10000 ms.
            ServicePointManager.MaxServicePointIdleTime = 10000;
        }
    }
}
