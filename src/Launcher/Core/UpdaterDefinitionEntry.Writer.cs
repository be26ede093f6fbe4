/*
 * Converts one entry's six values (Operation, RelativePath, Attributes, LastWriting, Size and
 * Hash) to and from SimpleJSON nodes. ToJSON builds the main object, and Save, ToSingleLineString
 * and ToCompactString differ only in how they print that same object. The other To…Node methods
 * build objects with the same six values under their own key sets and date formats. The matching
 * Read…Node methods fill the fields back in from a node and leave alone any field whose key test
 * fails, so a partial node updates only part of the entry.
 */
namespace Launcher.Core
{
    public partial class UpdaterDefinitionEntry : IJsonSerializable
    {
        /// <summary>
        /// Writes the enum fields as their integer values. LastWriting is formatted with this
        /// method's own pattern, with no UTC conversion, unlike ToJSON.
        /// </summary>
        public JSONNode ToPathNode()
        {
            var node = new JSONObject();
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONNumber((int)Operation));
            node.Add("", new JSONString(RelativePath));
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs", new JSONNumber((int)Attributes));
            node.Add("Cannot clean the SAFE MODE temporary data. {0}", new JSONString(LastWriting.ToString("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs")));
            node.Add("Size", new JSONNumber(Size));
            node.Add("From", new JSONString(Hash));
            return node;
        }

        /// <summary>
        /// Each field is assigned only when the node passes the key test in its if; otherwise the
        /// field keeps whatever value it already had, so calling this on an empty node changes
        /// nothing.
        /// </summary>
        public void ReadSafeModeNode(JSONNode node)
        {
            if (node.HasKey("patch_tmp_safemode_lock"))
            {
                // Casting an int to an enum never throws, so a number with no named PatchOperation
                // member is stored as is.
                Operation = (PatchOperation)node["Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files."].AsInt;
            }
            if (node.HasKey("\nRemote URL => "))
            {
                RelativePath = node["]. Found ["].Value;
            }
            if (node.HasKey("File {0}/{1}"))
            {
                // FileAttributes is a flags enum, so combined bits such as ReadOnly plus Hidden
                // survive the trip through a single int.
                Attributes = (System.IO.FileAttributes)node["\n"].AsInt;
            }
            if (node.HasKey("\nGetRemoteUpdaterSafeModeIndexUrl() => "))
            {
                // DateTime.Parse uses the current culture and throws FormatException when the text
                // is not a recognizable date, which aborts the rest of the read and leaves later
                // fields unchanged.
                LastWriting = System.DateTime.Parse(node["ArchiveName"].Value);
            }
            if (node.HasKey("Downloading"))
            {
                // AsLong reads the number as a 64-bit value, so sizes above the int range are kept.
                Size = node["Patches"].AsLong;
            }
            if (node.HasKey("Debug Mode => {0}\n"))
            {
                Hash = node["RelativePath"].Value;
            }
        }

        /// <summary>
        /// Same six values as ToPathNode under a different key set; the date again uses its own
        /// format string on the local value.
        /// </summary>
        public JSONNode ToLauncherNode()
        {
            var node = new JSONObject();
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", new JSONNumber((int)Operation));
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new JSONString(RelativePath));
            node.Add("debug_report_launcher.txt", new JSONNumber((int)Attributes));
            node.Add("Debug Mode => {0}\n", new JSONString(LastWriting.ToString("Downloading new launcher application...")));
            node.Add("Downloading file: ", new JSONNumber(Size));
            node.Add(" - Vendor: ", new JSONString(Hash));
            return node;
        }

        /// <summary>
        /// Prints ToJSON in compact mode, which writes no line breaks, so the whole entry comes out
        /// on one line.
        /// </summary>
        public string ToSingleLineString()
        {
            var node = ToJSON();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 8, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Prints ToJSON in indent mode starting at indent 0 and adding 4 spaces per nesting level,
        /// giving a readable multi-line text.
        /// </summary>
        public string Save()
        {
            var node = ToJSON();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 0, 4, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Builds another object with the six values under its own keys; LastWriting is formatted
        /// without converting to UTC first.
        /// </summary>
        public JSONNode ToUpdateNode()
        {
            var node = new JSONObject();
            node.Add("Update", new JSONNumber((int)Operation));
            node.Add("Re-downloading invalid files - attempt {0}", new JSONString(RelativePath));
            node.Add("0B/s", new JSONNumber((int)Attributes));
            node.Add("Update process failed due to file path length exceeding the Windows limit.", new JSONString(LastWriting.ToString("Attributes")));
            node.Add("ChunkedDownloader raised an error during the main loop:", new JSONNumber(Size));
            node.Add("Size", new JSONString(Hash));
            return node;
        }

        /// <summary>
        /// As in ReadSafeModeNode, only fields whose key test succeeds are overwritten, and a bad
        /// date string throws partway through.
        /// </summary>
        public void ReadProgressNode(JSONNode node)
        {
            if (node.HasKey("100%"))
            {
                Operation = (PatchOperation)node["*"].AsInt;
            }
            if (node.HasKey("0B/0B"))
            {
                RelativePath = node["GetVersionFilePath() => "].Value;
            }
            if (node.HasKey("Update"))
            {
                Attributes = (System.IO.FileAttributes)node["TryDownloadUpdaterSafeModeArchive"].AsInt;
            }
            if (node.HasKey("The application files cannot be downloaded because the installation path is too long.\n\nPlease reinstall the application to a shorter path."))
            {
                // A FormatException here leaves Size and Hash untouched because their checks come
                // later in the method.
                LastWriting = System.DateTime.Parse(node["00:00"].Value);
            }
            if (node.HasKey("start \"\" \""))
            {
                Size = node["CheckForRemoteServiceAvailability"].AsLong;
            }
            if (node.HasKey("] process INCOMPLETE: restart is needed! <==="))
            {
                Hash = node[""].Value;
            }
        }

        /// <summary>
        /// Same pattern as the other To…Node writers: integers for the enums, a string for the path
        /// and hash, a number for Size, and a date with its own format.
        /// </summary>
        public JSONNode ToReportNode()
        {
            var node = new JSONObject();
            node.Add("Update process completed. Applied {0} patches with {1} operations.", new JSONNumber((int)Operation));
            node.Add("Size", new JSONString(RelativePath));
            node.Add("Operation", new JSONNumber((int)Attributes));
            node.Add("System Memory: ", new JSONString(LastWriting.ToString("Fixed attributes for {0}")));
            node.Add("", new JSONNumber(Size));
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new JSONString(Hash));
            return node;
        }

        /// <summary>
        /// Fields are tested and set in a fixed order, so an exception from DateTime.Parse stops
        /// the method before Size and Hash are read.
        /// </summary>
        public void ReadUpdatingNode(JSONNode node)
        {
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs"))
            {
                Operation = (PatchOperation)node["Updating process in progress..."].AsInt;
            }
            if (node.HasKey("==============================================================\n"))
            {
                RelativePath = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].Value;
            }
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"))
            {
                Attributes = (System.IO.FileAttributes)node["Updating process FAILED! The Launcher has not enough privileges to write into its folder!"].AsInt;
            }
            if (node.HasKey("pro"))
            {
                LastWriting = System.DateTime.Parse(node[""].Value);
            }
            if (node.HasKey("Entries"))
            {
                Size = node["AvailableBuilds"].AsLong;
            }
            if (node.HasKey(""))
            {
                Hash = node[""].Value;
            }
        }

        /// <summary>
        /// Compact mode as in ToSingleLineString, but with indent arguments 4 and 0.
        /// </summary>
        public string ToCompactString()
        {
            var node = ToJSON();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 4, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The only writer whose keys are the field names themselves, and the one that Save,
        /// ToSingleLineString and ToCompactString all print.
        /// </summary>
        public JSONNode ToJSON()
        {
            var node = new JSONObject();
            // The enum is written as its integer value, so reading it back needs a cast from AsInt
            // rather than a name lookup.
            node.Add("Operation", new JSONNumber((int)Operation));
            node.Add("RelativePath", new JSONString(RelativePath));
            node.Add("Attributes", new JSONNumber((int)Attributes));
            // The "u" pattern writes yyyy-MM-dd HH:mm:ssZ with no fraction of a second, so
            // sub-second precision is lost. The value is converted to UTC first, so the Z is true.
            node.Add("LastWriting", new JSONString(LastWriting.ToUniversalTime().ToString("u")));
            node.Add("Size", new JSONNumber(Size));
            node.Add("Hash", new JSONString(Hash));
            return node;
        }
    }
}
