using System.Threading.Tasks;

namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// The download workers of a ChunkedDownloader; a slot is null until a worker runs in it.
    /// </summary>
    public class JobsMonitor
    {
        public Task[] Jobs { get; }

        public JobsMonitor(Task[] jobs)
        {
            Jobs = jobs;
        }
    }
}
