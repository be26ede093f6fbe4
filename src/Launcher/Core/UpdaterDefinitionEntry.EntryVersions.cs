/*
 * Reads and writes the six fields of an updater definition entry (Operation, RelativePath,
 * Attributes, LastWriting, Size, Hash) under several JSON key layouts. Each DeserializeEntry
 * method assigns a field only when its tested key is present, so fields absent from the node keep
 * whatever value they held before. Each SerializeEntry method builds a fresh JSONObject holding
 * all six fields: enums and Size as numbers, the path and hash as strings, and the date as
 * formatted text. The ToJsonString methods turn a node into text and differ only in which node
 * they start from and in their indentation settings.
 */
using System;
using System.IO;
using System.Text;
 
namespace Launcher.Core 
{ 
    public partial class UpdaterDefinitionEntry : IJsonSerializable { 
        
        /// <summary>
        /// Works field by field with no shared state between checks, so a node carrying only some
        /// keys yields a partial update rather than an error.
        /// </summary>
        public void DeserializeEntry6(JSONNode node) { 
            if (node.HasKey("\"")) { 
                // The explicit cast from long to the enum does no range check, so a number
                // matching no PatchOperation member is still stored as-is.
                Operation = (PatchOperation) node["SetCurrentVersion"].AsLong; 
            } 
            if (node.HasKey("\\r")) { 
                RelativePath = node["UpdateRestartNeeded"].Value; 
            } 
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs")) { 
                Attributes = (FileAttributes) node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/DownloaderHelper.cs"].AsLong; 
            } 
            if (node.HasKey("null")) { 
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read, which leaves the fields assigned above already changed.
                LastWriting = DateTime.Parse(node[" - Vendor: "].Value); 
            } 
            if (node.HasKey("] process FAILED! <=== - ")) { 
                // Size comes in as a long; the serializers write it back out as a double.
                Size = node["-a '"].AsLong; 
            } 
            if (node.HasKey("PatcherUpdaterSafeMode")) { 
                Hash = node["===> ["].Value; 
            } 
        } 

        /// <summary>
        /// Same shape as DeserializeEntry6 but with a different key for each test and each read.
        /// </summary>
        public void DeserializeEntryV2(JSONNode node) { 
            if (node.HasKey("UpdateRestartNeeded")) { 
                Operation = (PatchOperation) node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].AsLong; 
            } 
            if (node.HasKey("No current version found. A full repair may be required.")) { 
                RelativePath = node["UpdateCompleted"].Value; 
            } 
            if (node.HasKey("UpdateFailed")) { 
                Attributes = (FileAttributes) node["DecompressSafeModeArchive"].AsLong; 
            } 
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs")) { 
                LastWriting = DateTime.Parse(node[" - Family: "].Value); 
            } 
            if (node.HasKey("Updating file: {0}")) { 
                Size = node["Workspace cleaned. Removed {0} files"].AsLong; 
            } 
            if (node.HasKey("SetCurrentVersion")) { 
                Hash = node["\nGetTempPath() => "].Value; 
            } 
        } 

        public string ToJsonStringV4() {
            JSONNode json = ToJSON();
            StringBuilder builder = new StringBuilder();
            // Writes the node as indented text; the two integers set the indentation that Indent
            // mode applies.
            json.WriteToStringBuilder(builder, 4, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        public string ToJsonStringV5() {
            JSONNode json = ToJSON();
            StringBuilder builder = new StringBuilder();
            // Identical to ToJsonStringV4 apart from the smaller indentation arguments.
            json.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        public void DeserializeEntryV3(JSONNode node) { 
            if (node.HasKey("_")) { 
                Operation = (PatchOperation) node["StartGame"].AsLong; 
            } 
            if (node.HasKey("[{0}] {1}")) { 
                RelativePath = node["{0}.{1}.{2}"].Value; 
            } 
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs")) { 
                Attributes = (FileAttributes) node["\\f"].AsLong; 
            } 
            if (node.HasKey(" - Vendor: ")) { 
                LastWriting = DateTime.Parse(node["[{0}] with expected attributes of [{1}]. Found [{2}]"].Value); 
            } 
            if (node.HasKey("BravoZo")) { 
                Size = node["Entries"].AsLong; 
            } 
            if (node.HasKey("StartGame")) { 
                Hash = node["Operation"].Value; 
            } 
        } 

        public string ToJsonStringV6() {
            JSONNode json = ToJSON();
            StringBuilder builder = new StringBuilder();
            // Compact mode writes the node on one line without the line breaks Indent mode adds.
            json.WriteToStringBuilder(builder, 3, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        public void DeserializeEntryV4(JSONNode node) { 
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs")) { 
                Operation = (PatchOperation) node["Unable to start the application\n"].AsLong; 
            } 
            if (node.HasKey("Failed to download all files correctly")) { 
                RelativePath = node["===> ["].Value; 
            } 
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs")) { 
                Attributes = (FileAttributes) node["CleanAfterSafeModeUpdate"].AsLong; 
            } 
            if (node.HasKey("Not enough disk space for the update. Required space [{0}], available space [{1}]")) { 
                LastWriting = DateTime.Parse(node[""].Value); 
            } 
            if (node.HasKey("Tried to download [{0}] for [{1}] times, but failed. Reason: {2} - {3}")) { 
                Size = node[", Found: "].AsLong; 
            } 
            if (node.HasKey("Size")) { 
                Hash = node["100%"].Value; 
            } 
        }

        /// <summary>
        /// Unlike the V4 to V6 string methods, which start from ToJSON, this one formats the layout
        /// produced by SerializeEntry6.
        /// </summary>
        public string ToJsonString6() {
            JSONNode json = SerializeEntry6();
            StringBuilder builder = new StringBuilder();
            json.WriteToStringBuilder(builder, 4, 5, JSONTextMode.Indent);
            return builder.ToString();
        }
        /// <summary>
        /// Returns a new object on each call, so callers can modify the result without touching
        /// later serializations.
        /// </summary>
        public JSONNode SerializeEntry6() { 
            JSONObject entry = new JSONObject(); 
            // The enum goes through int before double because JSONNumber takes a double; a value
            // such as 3 is written as 3.
            entry.Add("StartCheckingForLauncherUpdates", new JSONNumber((double)(int) Operation)); 
            entry.Add("debug_report_pregame.txt", new JSONString(RelativePath)); 
            entry.Add("The delta file uses a newer file format than this program can handle.", new JSONNumber((double)(int) Attributes)); 
            // The date is written as text using this custom format string, and the deserializers
            // read it back with DateTime.Parse, so a round trip works only if Parse accepts the
            // text this format produces.
            entry.Add("Update", new JSONString(LastWriting.ToString("Focus"))); 
            // A long above 2^53 loses precision as a double; 9007199254740993, for example, is
            // stored as 9007199254740992.
            entry.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONNumber((double) Size)); 
            entry.Add("\nRemote URL => ", new JSONString(Hash)); 
            return entry; 
        } 
        /// <summary>
        /// This layout holds the same six fields as SerializeEntry6 and differs only in key names
        /// and date format.
        /// </summary>
        public JSONNode SerializeEntryV2() { 
            // Keys are added in the same field order as SerializeEntry6.
            JSONObject entry = new JSONObject(); 
            entry.Add(".temp.delete_me", new JSONNumber((double)(int) Operation)); 
            entry.Add("WRN", new JSONString(RelativePath)); 
            entry.Add("GetUpdaterDefinition", new JSONNumber((double)(int) Attributes)); 
            entry.Add("chmod", new JSONString(LastWriting.ToString("Fixed file attributes: {0}"))); 
            entry.Add("url", new JSONNumber((double) Size)); 
            entry.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs", new JSONString(Hash)); 
            return entry; 
        } 
        /// <summary>
        /// A third key layout for the same six fields, following the pattern of the two serializers
        /// above.
        /// </summary>
        public JSONNode SerializeEntryV3() { 
            JSONObject entry = new JSONObject(); 
            entry.Add("ChunkedDownloader raised an error during the main loop:", new JSONNumber((double)(int) Operation)); 
            entry.Add("\n\n", new JSONString(RelativePath)); 
            entry.Add("StartCheckingForLauncherUpdates", new JSONNumber((double)(int) Attributes)); 
            // As in the other serializers, the date text depends entirely on this format string
            // and the current culture.
            entry.Add("runas", new JSONString(LastWriting.ToString("Not enough disk space for the update. Required space [{0}], available space [{1}]"))); 
            entry.Add("\nGetTempPath() => ", new JSONNumber((double) Size)); 
            entry.Add("Focus", new JSONString(Hash)); 
            return entry; 
        } 
    } 
} 
