/*
 * Converts a patch definition's From and To versions, Hash, TotalSize and Entries to and from
 * SimpleJSON-style nodes, and renders its AsJson node as text. The ToJsonNodeV methods build
 * objects of the same shape that differ only in key names. Each writes the versions through
 * ToString, the hash as a string, the size as a number and the entries through
 * PatchDefinitionEntry.ToJson in list order. The two FromJsonNode methods fill the same instance
 * fields back in, rebuilding Entries through ExtractFromJson. The ToJsonStringV methods format
 * AsJson's node with different indent arguments and text modes.
 */
namespace Launcher.Core
{
    public partial class PatchDefinition : IJsonSerializable
    {
        /// <summary>
        /// Builds one layout of this patch as a JSON object: From and To as version strings, Hash
        /// as a string, TotalSize as a number, and Entries as an array in list order. Each layout
        /// uses its own key names, so a reader has to use the matching keys.
        /// </summary>
        public JSONNode ToJsonNodeV1()
        {
            // A new object is built on each call, so the node returned never shares state with
            // earlier calls. From and To are dereferenced for ToString without a null check, so
            // both must be set before any writer runs, or a NullReferenceException is thrown.
            JSONObject node = new JSONObject();

            node.Add("", new JSONString(From.ToString()));
            node.Add("Installation Path Too Long", new JSONString(To.ToString()));
            node.Add("UpdateRestartNeeded", new JSONString(Hash));
            // The long size is stored as a double. Whole values up to 2^53 stay exact, and larger
            // sizes come back rounded when read with AsLong.
            node.Add("{0}: {1}%", new JSONNumber((double)TotalSize));

            JSONArray array = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry line = Entries[i];
                // Each entry writes itself with ToJson. The array keeps the order of
                // Entries.
                array.Add(line.ToJson());
            }

            node.Add("00", array);
            return node;
        }

        /// <summary>
        /// Same structure and order as ToJsonNodeV1, but every field sits under a different key.
        /// Text written here can only be read by code that looks up these exact keys.
        /// </summary>
        public JSONNode ToJsonNodeV2()
        {
            JSONObject node = new JSONObject();

            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs", new JSONString(From.ToString()));
            node.Add("Launcher application decompressed successfully.", new JSONString(To.ToString()));
            node.Add("Cannot clean the SAFE MODE temporary data. {0}", new JSONString(Hash));
            node.Add("macOS Updater: Failed to decompress .app bundle zip '", new JSONNumber((double)TotalSize));

            JSONArray array = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry line = Entries[i];
                array.Add(line.ToJson());
            }

            node.Add("\nRemote URL => ", array);
            return node;
        }

        public void FromJsonNodeV1(JSONNode node)
        {
            // Each scalar field is assigned only when its HasKey test passes. Otherwise the field
            // keeps whatever value the instance already held, so reading into a reused instance
            // can mix old and new values.
            if (node.HasKey("A restart is needed!"))
            {
                // The version is rebuilt from the node's string Value. How a malformed or empty
                // string is handled depends on the Version constructor.
                From = new global::Launcher.Core.Versioning.Version(node["mac_update_helper.sh"].Value);
            }

            if (node.HasKey("chmod"))
            {
                To = new global::Launcher.Core.Versioning.Version(node["StartJobs"].Value);
            }

            if (node.HasKey("LastWriting"))
            {
                Hash = node["The signature file uses a newer file format than this program can handle."].Value;
            }

            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"))
            {
                // AsLong turns the stored number back into a long. For example, a size written as
                // 1048576.0 reads back as 1048576.
                TotalSize = node["HandleBundleUpdate"].AsLong;
            }

            // Entries is replaced before the array key is checked. An input without that key
            // therefore gives an empty list rather than null or the previous entries.
            Entries = new System.Collections.Generic.List<PatchDefinitionEntry>();
            if (node.HasKey("RunDiskSpaceCheck"))
            {
                JSONArray lines = node["Update process started."].AsArray;
                for (int i = 0; i < lines.Count; i++)
                {
                    JSONNode element = lines[i];
                    // A fresh entry is created for each element, so entries never share state.
                    // They are appended in array order, matching the order ToJson wrote them.
                    PatchDefinitionEntry line = new PatchDefinitionEntry();
                    line.ExtractFromJson(element);
                    Entries.Add(line);
                }
            }
        }

        /// <summary>
        /// Third key layout for the same five values. Only the key strings differ from the other
        /// writers.
        /// </summary>
        public JSONNode ToJsonNodeV3()
        {
            JSONObject node = new JSONObject();

            node.Add("UpdateRestartNeeded", new JSONString(From.ToString()));
            node.Add("]. Found [", new JSONString(To.ToString()));
            node.Add("\n", new JSONString(Hash));
            node.Add("\n            #!/bin/bash\n\n            OLD_APP_PATH='", new JSONNumber((double)TotalSize));

            JSONArray array = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry line = Entries[i];
                array.Add(line.ToJson());
            }

            node.Add("ExecutableToRun", array);
            return node;
        }

        /// <summary>
        /// Fourth key layout. The entry array is built exactly as in the other writers, so only the
        /// keys tell the layouts apart.
        /// </summary>
        public JSONNode ToJsonNodeV4()
        {
            JSONObject node = new JSONObject();

            node.Add("Repairing process started.", new JSONString(From.ToString()));
            node.Add("LastWriting", new JSONString(To.ToString()));
            node.Add("StartGame", new JSONString(Hash));
            node.Add("Size", new JSONNumber((double)TotalSize));

            JSONArray array = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry line = Entries[i];
                array.Add(line.ToJson());
            }

            node.Add("Hash", array);
            return node;
        }

        /// <summary>
        /// Fifth key layout, with the same value types: versions and hash as strings, size as a
        /// number, entries as an array.
        /// </summary>
        public JSONNode ToJsonNodeV5()
        {
            JSONObject node = new JSONObject();

            node.Add("Retrieved current version: {0}", new JSONString(From.ToString()));
            node.Add("PatcherUpdaterSafeMode", new JSONString(To.ToString()));
            node.Add("File {0}/{1}", new JSONString(Hash));
            node.Add("Version", new JSONNumber((double)TotalSize));

            JSONArray array = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry line = Entries[i];
                array.Add(line.ToJson());
            }

            node.Add("file://", array);
            return node;
        }

        /// <summary>
        /// Produces compact single-line text for the AsJson layout.
        /// </summary>
        public string ToJsonStringV1()
        {
            // The text comes from AsJson, not from any ToJsonNodeV method. Its keys therefore
            // follow whatever layout AsJson builds.
            JSONNode node = AsJson();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Compact mode writes the whole node without line breaks. The 7 and 0 are the indent
            // arguments passed alongside it.
            node.WriteToStringBuilder(builder, 7, 0, JSONTextMode.Compact);

            return builder.ToString();
        }

        public void FromJsonNodeV2(JSONNode node)
        {
            // Follows the same rules as FromJsonNodeV1, but with its own key names. A missing key
            // leaves the matching field unchanged.
            if (node.HasKey("RelativePath"))
            {
                From = new global::Launcher.Core.Versioning.Version(node["*"].Value);
            }

            if (node.HasKey("Unable to start the Launcher at "))
            {
                To = new global::Launcher.Core.Versioning.Version(node[" have been replaced."].Value);
            }

            if (node.HasKey("Update process started."))
            {
                Hash = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"].Value;
            }

            if (node.HasKey("OnStartLate"))
            {
                TotalSize = node["false"].AsLong;
            }

            // As in FromJsonNodeV1, the list is reset first. An absent array key therefore still
            // leaves an empty, non-null list.
            Entries = new System.Collections.Generic.List<PatchDefinitionEntry>();
            if (node.HasKey("Workspace cleaned. Removed {0} files"))
            {
                JSONArray lines = node["u"].AsArray;
                for (int i = 0; i < lines.Count; i++)
                {
                    JSONNode element = lines[i];
                    PatchDefinitionEntry line = new PatchDefinitionEntry();
                    // Entries here are read with ExtractFromJson. Feeding them an array written in
                    // another entry layout gives entries with missing fields.
                    line.ExtractFromJson(element);
                    Entries.Add(line);
                }
            }
        }

        /// <summary>
        /// Sixth key layout. Its entry array, like every other, comes from each entry's own ToJson.
        /// </summary>
        public JSONNode ToJsonNodeV6()
        {
            JSONObject node = new JSONObject();

            node.Add(" - Version: ", new JSONString(From.ToString()));
            node.Add("GetLogsFilePath() => ", new JSONString(To.ToString()));
            node.Add(" - ", new JSONString(Hash));
            node.Add("100%", new JSONNumber((double)TotalSize));

            JSONArray array = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry line = Entries[i];
                array.Add(line.ToJson());
            }

            node.Add("The delta file appears to be corrupt.", array);
            return node;
        }

        public string ToJsonStringV2()
        {
            // Same source node as ToJsonStringV1. Only the indent arguments passed to the writer
            // differ.
            JSONNode node = AsJson();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 5, 3, JSONTextMode.Compact);

            return builder.ToString();
        }

        public string ToJsonStringV3()
        {
            // Compact output again, this time with 7 and 4 as the indent arguments.
            JSONNode node = AsJson();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 7, 4, JSONTextMode.Compact);

            return builder.ToString();
        }

        public string ToJsonStringV4()
        {
            JSONNode node = AsJson();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Indent mode spreads the node over several lines. Here 1 and 5 are the indent
            // arguments, so the layout differs from the compact variants.
            node.WriteToStringBuilder(builder, 1, 5, JSONTextMode.Indent);

            return builder.ToString();
        }

        public string ToJsonStringV5()
        {
            JSONNode node = AsJson();

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Same layout rules as ToJsonStringV4, with different indent values.
            node.WriteToStringBuilder(builder, 2, 1, JSONTextMode.Indent);

            return builder.ToString();
        }
    }
}
