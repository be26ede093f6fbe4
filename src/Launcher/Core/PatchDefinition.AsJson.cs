/*
 * Converts a patch definition (two versions, a hash, a total size and a list of entries) to and
 * from JSON nodes. Load, LoadAlternate and LoadLegacy fill the fields from a node, each under its
 * own set of keys, and pass each array element to PatchDefinitionEntry.ExtractFromJson. AsJson,
 * AsPatchIndex, AsLegacy and AsManifest write the same values under their own keys, turning each
 * entry into a node with ToJson. The ToString methods serialize one of those nodes as text. The
 * builders read the fields as they stand, so From, To and Entries must be set before any of them
 * is called.
 */
using System.Collections.Generic;
using System.Text;
using Launcher.Core.Versioning;

namespace Launcher.Core
{
    public partial class PatchDefinition : IJsonSerializable
    {
        /// <summary>
        /// Reads the fields from node. A scalar field is assigned only when its key is present, so
        /// on a reused instance a missing key keeps the earlier value, while Entries is always
        /// replaced.
        /// </summary>
        public void Load(JSONNode node)
        {
            if (node.HasKey("Initialize"))
            {
                // The string is handed to the Version constructor, so whatever that constructor
                // accepts or rejects decides whether loading gets past this point.
                From = new Version(node["Tried to download [{0}] for [{1}] times, but failed."].Value);
            }

            if (node.HasKey("UpdateCompleted"))
            {
                To = new Version(node["/"].Value);
            }

            if (node.HasKey("]"))
            {
                Hash = node["BravoZo"].Value;
            }

            if (node.HasKey(""))
            {
                TotalSize = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"].AsLong;
            }

            // The list is created before the key check, so a node without the entries key leaves
            // an empty list rather than null, which the As* builders need for Entries.Count.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs"))
            {
                JSONArray array = node["Launcher update SAFE MODE: COMPLETED"].AsArray;
                // Elements are added in array order, so the list keeps the order of the source
                // array.
                for (int i = 0; i < array.Count; i++)
                {
                    JSONNode entryNode = array[i];
                    PatchDefinitionEntry item = new PatchDefinitionEntry();
                    // Each entry is read with ExtractFromJson, so the entries have to be written
                    // in the entry's ToJson layout.
                    item.ExtractFromJson(entryNode);
                    Entries.Add(item);
                }
            }
        }

        /// <summary>
        /// Serializes the AsJson node in compact mode; in that mode the writer adds no line breaks,
        /// so the two number arguments do not shape the layout.
        /// </summary>
        public string ToStringInstall()
        {
            JSONNode json = AsJson();
            StringBuilder stringBuilder = new StringBuilder();
            json.WriteToStringBuilder(stringBuilder, 6, 5, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Compact text of the AsJson node with different writer numbers; see ToStringChangelogWide
        /// for how the two relate.
        /// </summary>
        public string ToStringChangelog()
        {
            JSONNode json = AsJson();
            StringBuilder stringBuilder = new StringBuilder();
            json.WriteToStringBuilder(stringBuilder, 4, 0, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same pattern: AsJson node written compactly, differing from the other compact writers
        /// only in the numbers passed.
        /// </summary>
        public string ToStringDiff()
        {
            JSONNode json = AsJson();
            StringBuilder stringBuilder = new StringBuilder();
            json.WriteToStringBuilder(stringBuilder, 4, 4, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// This shares AsJson with ToStringChangelog. The two differ only in the numbers given
        /// to the writer.
        /// </summary>
        public string ToStringChangelogWide()
        {
            JSONNode json = AsJson();
            StringBuilder stringBuilder = new StringBuilder();
            json.WriteToStringBuilder(stringBuilder, 6, 3, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same shape as AsJson, but with the patch index keys; each entry is written with
        /// ToJson.
        /// </summary>
        public JSONNode AsPatchIndex()
        {
            JSONObject json = new JSONObject();
            // From and To are written through ToString, so a null version throws
            // NullReferenceException here.
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", new JSONString(From.ToString()));
            json.Add("GetPatchesIndex", new JSONString(To.ToString()));
            json.Add("launcher_restart.bat", new JSONString(Hash));
            // TotalSize is a long passed to JSONNumber, which stores a double, so values above
            // 2^53 lose precision; 9007199254740993 would be written as 9007199254740992.
            json.Add("Operation", new JSONNumber(TotalSize));
            JSONArray entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add("Attributes", entries);
            return json;
        }

        /// <summary>
        /// Main layout: four scalar values followed by the entries array, each entry produced by
        /// its own ToJson.
        /// </summary>
        public JSONNode AsJson()
        {
            JSONObject json = new JSONObject();
            json.Add("From", new JSONString(From.ToString()));
            json.Add("To", new JSONString(To.ToString()));
            json.Add("Hash", new JSONString(Hash));
            json.Add("TotalSize", new JSONNumber(TotalSize));
            JSONArray entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                // An empty Entries list yields an empty array, not a missing key.
                entries.Add(entry.ToJson());
            }

            json.Add("Entries", entries);
            return json;
        }

        /// <summary>
        /// Compact text of AsJson with zero indent arguments.
        /// </summary>
        public string ToStringMainIndex()
        {
            JSONNode json = AsJson();
            StringBuilder stringBuilder = new StringBuilder();
            json.WriteToStringBuilder(stringBuilder, 0, 0, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same steps as Load under a different set of keys; a missing scalar key leaves its field
        /// unchanged, and Entries is reset to a fresh list every time.
        /// </summary>
        public void LoadAlternate(JSONNode node)
        {
            if (node.HasKey("Entries"))
            {
                From = new Version(node[""].Value);
            }

            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs"))
            {
                To = new Version(node["UpdateFailed"].Value);
            }

            if (node.HasKey("Tried to download [{0}] for [{1}] times, but failed. Reason: {2} - {3}"))
            {
                Hash = node["Size"].Value;
            }

            if (node.HasKey("SoftwareVersion => "))
            {
                TotalSize = node["Unable to start the Launcher at "].AsLong;
            }

            // As in Load, Entries is emptied even when the array key is missing, so an earlier
            // list is never kept.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("\nGetRemoteUpdaterSafeModeIndexUrl() => "))
            {
                JSONArray array = node["===> ["].AsArray;
                for (int i = 0; i < array.Count; i++)
                {
                    JSONNode entryNode = array[i];
                    PatchDefinitionEntry item = new PatchDefinitionEntry();
                    // Entries are read with ExtractFromJson, whatever the definition's layout.
                    item.ExtractFromJson(entryNode);
                    Entries.Add(item);
                }
            }
        }

        /// <summary>
        /// Same steps as Load, but using the legacy layout. Entries are read with
        /// ExtractFromJson.
        /// </summary>
        public void LoadLegacy(JSONNode node)
        {
            // Same field-by-field pattern; From, To, Hash and TotalSize are assigned only if their
            // keys are present.
            if (node.HasKey(""))
            {
                From = new Version(node["\n"].Value);
            }

            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs"))
            {
                To = new Version(node[" - "].Value);
            }

            if (node.HasKey("The following files are not valid after debug validation: "))
            {
                Hash = node["Launcher update SAFE MODE: ENABLED"].Value;
            }

            if (node.HasKey("macOS Updater: UpdaterDefinition does not contain a valid .zip entry."))
            {
                TotalSize = node["\nGetTempPath() => "].AsLong;
            }

            // Entries is replaced before the check, so a node without the array key ends with an
            // empty list.
            Entries = new List<PatchDefinitionEntry>();
            if (node.HasKey("Operation"))
            {
                JSONArray array = node["macOS Updater: Failed to decompress .app bundle zip '"].AsArray;
                for (int i = 0; i < array.Count; i++)
                {
                    JSONNode entryNode = array[i];
                    PatchDefinitionEntry item = new PatchDefinitionEntry();
                    item.ExtractFromJson(entryNode);
                    Entries.Add(item);
                }
            }
        }

        /// <summary>
        /// Compact text of AsPatchIndex rather than AsJson, so the keys differ from
        /// ToStringChangelogWide even though the writer numbers match.
        /// </summary>
        public string ToStringPatchIndex()
        {
            JSONNode json = AsPatchIndex();
            StringBuilder stringBuilder = new StringBuilder();
            json.WriteToStringBuilder(stringBuilder, 6, 3, JSONTextMode.Compact);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the legacy layout from the current fields; like the other builders it throws if
        /// From, To or Entries is null.
        /// </summary>
        public JSONNode AsLegacy()
        {
            JSONObject json = new JSONObject();
            json.Add("Entries", new JSONString(From.ToString()));
            json.Add("SetCurrentVersion", new JSONString(To.ToString()));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", new JSONString(Hash));
            json.Add("The signature file uses a newer file format than this program can handle.", new JSONNumber(TotalSize));
            JSONArray entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add("RollbackSafeModeUpdate", entries);
            return json;
        }

        /// <summary>
        /// Manifest layout with the same values and entry conversion as AsJson, only under other
        /// keys.
        /// </summary>
        public JSONNode AsManifest()
        {
            JSONObject json = new JSONObject();
            json.Add("OnStartLate", new JSONString(From.ToString()));
            json.Add("DownloadEx", new JSONString(To.ToString()));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", new JSONString(Hash));
            json.Add("+x \"", new JSONNumber(TotalSize));
            JSONArray entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                PatchDefinitionEntry entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add("", entries);
            return json;
        }

        /// <summary>
        /// The only writer here that uses indent mode, so its output spans several lines.
        /// </summary>
        public string ToStringPatchIndexIndented()
        {
            JSONNode json = AsPatchIndex();
            StringBuilder stringBuilder = new StringBuilder();
            // In indent mode each nesting level adds the increment to the starting indent: with 3
            // and 1, the top-level keys start 4 spaces in and the closing brace sits 3 spaces in.
            json.WriteToStringBuilder(stringBuilder, 3, 1, JSONTextMode.Indent);
            return stringBuilder.ToString();
        }
    }
}
