/*
 * Takes progress for a named operation as a position out of a total.
 */
namespace CalviTor.Patch.Launcher
{
    internal interface IProgressReporter
    {
        void ReportProgress ( string operation, long currentPosition, long total );
    }
}
