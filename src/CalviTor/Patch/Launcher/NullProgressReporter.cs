namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// Stands in when the caller passes no reporter; progress goes nowhere.
    /// </summary>
    internal sealed class NullProgressReporter : IProgressReporter
    {
        public void ReportProgress ( string operation, long currentPosition, long total )
        {
        }
    }
}
