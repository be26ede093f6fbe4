using System.Threading.Tasks;

namespace Launcher.Core.IO.Advanced.Chunked
{
    /// <summary>
    /// The monitor a ChunkedDownloader builds over its download workers.
    /// </summary>
    public class JobsMonitor
    {
        public JobsMonitor(Task[] jobs)
        {
        }
    }
}
