using System.Collections.Generic;
using System.IO;
using Launcher.Core.Log;

namespace Launcher.Core
{
    /// <summary>
    /// The debug-mode report of a repair: for each definition entry the size it must have and what
    /// is found under the root.
    /// </summary>
    public class RepairReport
    {
        public List<string> Lines = new List<string>();
        public Logger Logger;

        public static RepairReport Create(BuildDefinition definition, FileStorage fileSystem, Logger logger, string rootPath)
        {
            RepairReport report = new RepairReport { Logger = logger };
            foreach (BuildDefinitionEntry entry in definition.Entries)
            {
                FilePath file = fileSystem.Combine(rootPath, entry.RelativePath);
                string found = fileSystem.FileExists(file) ? new FileInfo(file.FullPath).Length + " bytes" : "missing";
                report.Lines.Add(string.Format("{0}: expected {1} bytes, found {2}", entry.RelativePath, entry.Size, found));
            }
            return report;
        }
    }
}
