/*
 * Logs every line of a repair report in order at Info level through the report's own logger,
 * between fixed start and end banner lines.
 */
namespace Launcher.Core
{
    public static class ReportWriter
    {
        public static void Write(RepairReport report)
        {
            report.Logger.Info("===================== START REPAIR REPORT =====================");
            foreach (string line in report.Lines)
            {
                report.Logger.Info(line);
            }
            report.Logger.Info("===================== END REPAIR REPORT =====================");
        }
    }
}
