namespace Launcher.Launcher.Scripts.Core
{
    /// <summary>
    /// A snapshot of the update's progress: bytes done of the total and the current step.
    /// </summary>
    public sealed class UpdateProgress
    {
        public long TotalBytes;
        public long CurrentBytes;
        public string StepMessage;

        public int Percentage
        {
            get
            {
                return TotalBytes > 0L ? (int)(CurrentBytes * 100L / TotalBytes) : 0;
            }
        }

        public string GetLogMessage()
        {
            return StepMessage + " (" + Percentage + "%)";
        }
    }
}
