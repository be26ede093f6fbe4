/*
 * Holds an archive name and an executable name, and converts them to and from a string dictionary
 * whose keys are the field names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Launcher.Core
{
    [System.Serializable]
    public class UpdaterSafeModeDefinition
    {
        public string ArchiveName;
        public string ExecutableToRun;

        public Dictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("ArchiveName", ArchiveName);
            dictionary.Add("ExecutableToRun", ExecutableToRun);
            return dictionary;
        }

        /// <summary>
        /// Merges rather than replaces: a missing key leaves that field's current value, so an
        /// empty dictionary changes nothing.
        /// </summary>
        public void FromDictionary(Dictionary<string, string> values)
        {
            if (values.ContainsKey("ArchiveName"))
            {
                ArchiveName = values["ArchiveName"];
            }

            if (values.ContainsKey("ExecutableToRun"))
            {
                ExecutableToRun = values["ExecutableToRun"];
            }
        }
    }
}
