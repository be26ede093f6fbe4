/*
 * Converts an update entry's six values (Operation, RelativePath, Attributes, LastWriting, Size,
 * Hash) to and from SimpleJSON nodes, and renders a node as indented text. Each writer builds a
 * new JSONObject with its own set of key strings. Each reader sets a field only when a guarding
 * key is present, so a node is read back correctly only by a reader that uses the same keys as its
 * writer. The three text methods all call ToJSON and differ only in their starting indent.
 */
using System;
using System.IO;
using System.Text;

namespace Launcher.Core
{
    public partial class UpdaterDefinitionEntry : IJsonSerializable
    {
        /// <summary>
        /// Fills the fields from a node. Each field is assigned only when its guard key exists, so
        /// a missing key leaves that field's earlier value in place.
        /// </summary>
        public void Deserialize2(JSONNode node)
        {
            if (node.HasKey("Initialize"))
            {
                // Casting a long to PatchOperation does not check that the number is a defined
                // member, so any stored number is accepted.
                Operation = (PatchOperation)node["Size"].AsLong;
            }
            if (node.HasKey("Cannot retrieve local version: "))
            {
                RelativePath = node["TotalSize"].Value;
            }
            if (node.HasKey("Microsoft Loopback Adapter"))
            {
                Attributes = (FileAttributes)node["Cannot retrieve any new version..."].AsLong;
            }
            if (node.HasKey("Chunk size cannot be exceed {0}"))
            {
                // DateTime.Parse throws FormatException on text it cannot parse, so a malformed
                // date stops the remaining fields (Size and Hash) from being read.
                LastWriting = DateTime.Parse(node["*/*"].Value);
            }
            if (node.HasKey("Operation"))
            {
                Size = node["UpdateRestartNeeded"].AsLong;
            }
            if (node.HasKey("Remote URL => "))
            {
                Hash = node["From"].Value;
            }
        }

        /// <summary>
        /// Renders the ToJSON node as indented text that starts two columns in.
        /// </summary>
        public string ToJsonString2()
        {
            JSONNode node = ToJSON();
            StringBuilder builder = new StringBuilder();
            // SimpleJSON takes the starting indent first and the per-level step second. Here a
            // top-level key sits at column 2 and a nested one at column 4.
            node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Operation and Attributes are written as their integer values, and the enum casts in the
        /// readers turn those numbers back into flags.
        /// </summary>
        public JSONNode Serialize()
        {
            JSONObject json = new JSONObject();
            json.Add("Downloaded and stored on disk [{0}/{1}] chunks in [{2}s] on [{3}] threads.", new JSONNumber((int)Operation));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONString(RelativePath));
            json.Add("No updater definition found on remote server. The Launcher update will be skipped. Problem reference: ", new JSONNumber((int)Attributes));
            // An empty format string makes DateTime.ToString use its default general format, which
            // DateTime.Parse in the readers accepts under the same culture.
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONString(LastWriting.ToString("")));
            // Size is passed as a long to JSONNumber, which stores it as a number so that AsLong
            // can read it back.
            json.Add("SHA1", new JSONNumber(Size));
            json.Add("[InternetShortcut]", new JSONString(Hash));
            return json;
        }

        /// <summary>
        /// Works like Deserialize2 but uses a different set of keys. Each assignment still waits on
        /// its own HasKey check.
        /// </summary>
        public void DeserializeEntry(JSONNode node)
        {
            if (node.HasKey("Downloading {0}"))
            {
                Operation = (PatchOperation)node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Utilities/ValidatorHelper.cs"].AsLong;
            }
            if (node.HasKey("Workspace cleaned. Removed {0} files"))
            {
                RelativePath = node["Attributes"].Value;
            }
            if (node.HasKey("GetUpdaterDefinition"))
            {
                Attributes = (FileAttributes)node[" to "].AsLong;
            }
            if (node.HasKey("/bin/bash"))
            {
                // Reads the date text and parses it with the current culture, so the text must
                // match a format that culture recognises.
                LastWriting = DateTime.Parse(node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Utilities/ValidatorHelper.cs"].Value);
            }
            if (node.HasKey(" - "))
            {
                Size = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"].AsLong;
            }
            if (node.HasKey("Failed to download all files correctly"))
            {
                Hash = node["RootPath => "].Value;
            }
        }

        /// <summary>
        /// Writes the same six values as Serialize but under a different set of keys, with the date
        /// formatted by a custom pattern.
        /// </summary>
        public JSONNode SerializeEntry()
        {
            JSONObject json = new JSONObject();
            json.Add("Failed to download all files correctly", new JSONNumber((int)Operation));
            json.Add("", new JSONString(RelativePath));
            json.Add("_", new JSONNumber((int)Attributes));
            // The date is written with a custom format pattern, so a reader can parse it back only
            // if DateTime.Parse understands the text that pattern produces.
            json.Add("TotalSize", new JSONString(LastWriting.ToString("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs")));
            json.Add("{0}{1}{2}", new JSONNumber(Size));
            json.Add("true", new JSONString(Hash));
            return json;
        }

        /// <summary>
        /// A third reader with its own keys, guarded the same way as the other readers, so absent
        /// keys leave fields unchanged.
        /// </summary>
        public void DeserializeFrom(JSONNode node)
        {
            if (node.HasKey("Hash"))
            {
                Operation = (PatchOperation)node["Cannot find file download location"].AsLong;
            }
            if (node.HasKey("\\f"))
            {
                RelativePath = node["ExecutableToRun"].Value;
            }
            if (node.HasKey("StartGame"))
            {
                Attributes = (FileAttributes)node["The signature file appears to be corrupt."].AsLong;
            }
            if (node.HasKey("To"))
            {
                LastWriting = DateTime.Parse(node["UpdaterSafeModeBackup"].Value);
            }
            if (node.HasKey(""))
            {
                Size = node["HandleBundleUpdate"].AsLong;
            }
            if (node.HasKey("UpdateFailed"))
            {
                Hash = node["IconIndex=0"].Value;
            }
        }

        /// <summary>
        /// Like ToJsonString2, but the first level starts eight columns in, which suits text
        /// embedded inside a deeper block.
        /// </summary>
        public string ToIndentedJson2()
        {
            JSONNode node = ToJSON();
            StringBuilder builder = new StringBuilder();
            node.WriteToStringBuilder(builder, 8, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Another writer over the same six fields, with each date formatted by its own pattern.
        /// </summary>
        public JSONNode ToNode()
        {
            JSONObject json = new JSONObject();
            json.Add("RelativePath", new JSONNumber((int)Operation));
            json.Add("Fixed metadata for {0}", new JSONString(RelativePath));
            json.Add("open", new JSONNumber((int)Attributes));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherUpdater.cs", new JSONString(LastWriting.ToString("Update context points to ")));
            json.Add("\"\n", new JSONNumber(Size));
            json.Add("The response from {0} has an unexpected size. Expected: {1} - Actual: {2}", new JSONString(Hash));
            return json;
        }

        /// <summary>
        /// Like ToNode but with a different set of keys and date patterns. Numbers stay numeric and
        /// text stays string-typed.
        /// </summary>
        public JSONNode ToEntryNode()
        {
            JSONObject json = new JSONObject();
            json.Add(" - ", new JSONNumber((int)Operation));
            json.Add("Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files.", new JSONString(RelativePath));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs", new JSONNumber((int)Attributes));
            json.Add("u", new JSONString(LastWriting.ToString("Building delta")));
            json.Add(".patch", new JSONNumber(Size));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONString(Hash));
            return json;
        }

        /// <summary>
        /// This starts at column zero with a step of 2, so only the first level is flush left.
        /// </summary>
        public string ToMultiLineJson()
        {
            JSONNode node = ToJSON();
            StringBuilder builder = new StringBuilder();
            // Compared with ToJsonString2 and ToIndentedJson2, only this first argument changes,
            // so the three outputs differ only by a constant left margin.
            node.WriteToStringBuilder(builder, 0, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The last key variant. It builds a fresh object on each call, so changing the returned
        /// node does not affect later calls.
        /// </summary>
        public JSONNode ToJsonNode2()
        {
            JSONObject json = new JSONObject();
            json.Add("Download canceled", new JSONNumber((int)Operation));
            json.Add("Building delta", new JSONString(RelativePath));
            json.Add("URL=file:///", new JSONNumber((int)Attributes));
            json.Add("100%", new JSONString(LastWriting.ToString("StartJobs")));
            json.Add("TryDownloadUpdaterSafeModeArchive", new JSONNumber(Size));
            json.Add("DBG", new JSONString(Hash));
            return json;
        }
    }
}
