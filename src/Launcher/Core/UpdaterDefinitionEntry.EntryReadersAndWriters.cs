/*
 * Converts an entry's six values (operation, relative path, file attributes, last write time, size
 * and hash) to and from SimpleJSON nodes. There are four numbered reader and writer variants, and
 * they differ only in the key names and the date format text they use. Each reader copies a value
 * only when its key is present, so it updates the existing object in place rather than resetting
 * it. Each writer builds a fresh JSONObject holding all six values, with enums stored as plain
 * integers and the timestamp stored as formatted text.
 */
using System;
using System.IO;
using SimpleJSON;

namespace Launcher.Core {
    public partial class UpdaterDefinitionEntry : IJsonSerializable {
        /// <summary>
        /// Each property is guarded by its own HasKey check, so a node lacking some keys leaves
        /// those properties at their current values. A node with none of the keys changes nothing.
        /// </summary>
        public void ReadEntry1(JSONNode node) {
            if (node.HasKey("")) {
                // The stored integer is cast straight to PatchOperation, so a number that matches
                // no enum member still yields a value instead of an error.
                Operation = (PatchOperation) node["A restart is needed!"].AsInt;
            }
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs")) {
                RelativePath = node[" ["].Value;
            }
            if (node.HasKey("Entries")) {
                // FileAttributes is a flags enum, so one integer can hold several bits. For
                // example, 33 reads back as ReadOnly (1) combined with Archive (32).
                Attributes = (FileAttributes) node["The signature file uses a newer file format than this program can handle."].AsInt;
            }
            if (node.HasKey("No updater definition found. The Launcher cannot be validated or updated.")) {
                // DateTime.Parse reads the text under the current culture and does not use the
                // format string the writers pass to ToString. Text it cannot recognise throws
                // FormatException, which stops the read partway with the earlier properties
                // already updated.
                LastWriting = DateTime.Parse(node["RollbackSafeModeUpdate"].Value);
            }
            if (node.HasKey("\n\nThe most likely reason for this is an\nAnti-Virus Scanner or Firewall running on your computer\nthat is blocking GalsaRix Virtual from running.\n\nPlease add GalsaRix Virtual as a trusted application, and try again.")) {
                // AsLong reads the number as a 64-bit value, so sizes above the int range are kept.
                Size = node["Creating chunk map"].AsLong;
            }
            if (node.HasKey(".")) {
                Hash = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].Value;
            }
        }

        /// <summary>
        /// Builds a new JSONObject from the current property values on every call and leaves the
        /// entry itself untouched.
        /// </summary>
        public JSONNode WriteEntry1() {
            JSONObject writer = new JSONObject();
            // Enum values are written as their underlying integers, the same form the readers cast
            // back from.
            writer.Add("GetLocalVersion", new JSONNumber((int) Operation));
            writer.Add(" - Family: ", new JSONString(RelativePath));
            writer.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs", new JSONNumber((int) Attributes));
            // The timestamp is written as text through a custom format string, so how much of the
            // value survives depends on that format and on Parse accepting it later.
            writer.Add(" - Type: ", new JSONString(LastWriting.ToString("RollbackSafeModeUpdate")));
            // Size is written as a JSON number, not as text.
            writer.Add("{0}{1}{2}", new JSONNumber(Size));
            writer.Add("ArchiveName", new JSONString(Hash));
            return writer;
        }

        /// <summary>
        /// Follows the same guarded, property-by-property pattern as ReadEntry1, using its own set
        /// of keys.
        /// </summary>
        public void ReadEntry2(JSONNode node) {
            if (node.HasKey("The following files are not valid after debug validation: ")) {
                Operation = (PatchOperation) node[", "].AsInt;
            }
            if (node.HasKey(".app")) {
                RelativePath = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].Value;
            }
            if (node.HasKey("]. Found [")) {
                Attributes = (FileAttributes) node["The response stream for "].AsInt;
            }
            if (node.HasKey("\nGetTempPath() => ")) {
                LastWriting = DateTime.Parse(node["StartJobs"].Value);
            }
            if (node.HasKey("Unable to start the Launcher at ")) {
                // As in the first reader, AsLong keeps sizes beyond the int range.
                Size = node["*"].AsLong;
            }
            if (node.HasKey("ArchiveName")) {
                Hash = node["\n            #!/bin/bash\n\n            OLD_APP_PATH='"].Value;
            }
        }

        /// <summary>
        /// Mirrors WriteEntry1: six values, the enums as integers and the date as formatted text,
        /// under this variant's own keys.
        /// </summary>
        public JSONNode WriteEntry2() {
            JSONObject writer = new JSONObject();
            writer.Add("Initialize", new JSONNumber((int) Operation));
            writer.Add("Update", new JSONString(RelativePath));
            writer.Add("File {0}/{1}", new JSONNumber((int) Attributes));
            writer.Add("RelativePath", new JSONString(LastWriting.ToString("Initialize")));
            writer.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", new JSONNumber(Size));
            writer.Add(" - ", new JSONString(Hash));
            return writer;
        }

        /// <summary>
        /// Third writer, built the same way as the others; it shares the six properties with
        /// ReadEntry3 below.
        /// </summary>
        public JSONNode WriteEntry3() {
            JSONObject writer = new JSONObject();
            writer.Add("Pending update!", new JSONNumber((int) Operation));
            writer.Add(") is an invalid HTTP resource.", new JSONString(RelativePath));
            writer.Add("{0,6}:{1,6} |{2,20}| {3}", new JSONNumber((int) Attributes));
            writer.Add("]. Found [", new JSONString(LastWriting.ToString("Downloaded patch archive {0}_{1}.")));
            writer.Add("GPU: ", new JSONNumber(Size));
            writer.Add("===> [", new JSONString(Hash));
            return writer;
        }

        /// <summary>
        /// Like the other readers, a thrown parse error on the date leaves Operation, RelativePath
        /// and Attributes already set from this node.
        /// </summary>
        public void ReadEntry3(JSONNode node) {
            if (node.HasKey("Download")) {
                Operation = (PatchOperation) node["IsUpdateAvailable"].AsInt;
            }
            if (node.HasKey("Cannot retrieve local version: ")) {
                RelativePath = node["From"].Value;
            }
            if (node.HasKey("Fixed attributes for {0}")) {
                // The attributes integer is cast without any check, so any bit combination is
                // accepted.
                Attributes = (FileAttributes) node["00"].AsInt;
            }
            if (node.HasKey("] process FAILED! <=== - ")) {
                LastWriting = DateTime.Parse(node["Entries"].Value);
            }
            if (node.HasKey("Decompressing patch {0} to {1}...")) {
                Size = node["*"].AsLong;
            }
            if (node.HasKey("\nRemote URL => ")) {
                Hash = node["Fixed file attributes: {0}"].Value;
            }
        }

        /// <summary>
        /// Fourth reader, with the same presence checks and casts as the first three.
        /// </summary>
        public void ReadEntry4(JSONNode node) {
            if (node.HasKey("GetVersionFilePath() => ")) {
                Operation = (PatchOperation) node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"].AsInt;
            }
            if (node.HasKey("[")) {
                RelativePath = node["No current version found. A full repair may be required."].Value;
            }
            if (node.HasKey(" generated an exception.")) {
                Attributes = (FileAttributes) node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"].AsInt;
            }
            if (node.HasKey("] process STARTED! <===")) {
                LastWriting = DateTime.Parse(node[", Found: "].Value);
            }
            if (node.HasKey("RootPath => ")) {
                // Read as a 64-bit value, matching the long that the writers emit.
                Size = node["DBG"].AsLong;
            }
            if (node.HasKey(".")) {
                Hash = node["] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch."].Value;
            }
        }

        /// <summary>
        /// Fourth writer. As with the others, every property is written whether or not it was ever
        /// read in.
        /// </summary>
        public JSONNode WriteEntry4() {
            JSONObject writer = new JSONObject();
            writer.Add("StartCheckingForLauncherUpdates", new JSONNumber((int) Operation));
            writer.Add(".DS_Store", new JSONString(RelativePath));
            writer.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new JSONNumber((int) Attributes));
            writer.Add("GetPatchesIndex", new JSONString(LastWriting.ToString("HandleBundleUpdate")));
            writer.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONNumber(Size));
            writer.Add("Unable to start the application\n", new JSONString(Hash));
            return writer;
        }
    }
}
