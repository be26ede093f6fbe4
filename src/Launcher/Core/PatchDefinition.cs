/*
 * Holds one patch step between two versions: a source and target version, a hash string, a total
 * size and a list of entries. It converts that data to and from SimpleJSON nodes in several key
 * layouts. Each Build method writes the four scalar fields as JSON strings or a number, plus an
 * array made from each entry's ToJson. Each Parse method reads them back, constructing Version
 * objects from strings and PatchDefinitionEntry objects through ExtractFromJson. The Stringify
 * methods turn a built node into text with different formatting.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Version = Launcher.Core.Versioning.Version;

namespace Launcher.Core
{
    [Serializable]
    public partial class PatchDefinition : IJsonSerializable
    {
        /// <summary>
        /// Source version of the patch; every Build method calls From.ToString(), so it must be set
        /// before building.
        /// </summary>
        public Version From;
        /// <summary>
        /// Target version; like From, it is parsed from a string by the Version constructor and
        /// written back with ToString().
        /// </summary>
        public Version To;
        /// <summary>
        /// Copied as a plain JSON string in both directions; this class neither computes nor
        /// compares it.
        /// </summary>
        public string Hash;

        /// <summary>
        /// Written as a JSON number and read back with AsLong; on a fresh object it stays 0 when a
        /// parser finds no matching key.
        /// </summary>
        public long TotalSize;
        /// <summary>
        /// Null until a parser runs or a caller assigns it; the Build methods read Entries.Count,
        /// so they need a list, and an empty list yields an empty JSON array.
        /// </summary>
        public List<PatchDefinitionEntry> Entries;

        /// <summary>
        /// Serializes the node from AsJson in compact mode, so the definition comes out as a single
        /// line of text.
        /// </summary>
        public string Stringify()
        {
            var json = AsJson();
            var builder = new StringBuilder();

            // In compact mode the indent arguments 4 and 3 add no whitespace; they only matter in
            // JSONTextMode.Indent.
            json.WriteToStringBuilder(builder, 4, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Requires From, To and Entries to be non-null; From.ToString() and Entries.Count throw
        /// otherwise. Each entry is written with ToJson.
        /// </summary>
        public JSONNode BuildLegacyJson()
        {
            var json = new JSONObject();
            json.Add("", new JSONString(From.ToString()));
            json.Add("\n", new JSONString(To.ToString()));
            json.Add("macOS Updater: Downloaded .app bundle zip hash mismatch. Expected: ", new JSONString(Hash));
            json.Add("Unable to start the application\n", new JSONNumber(TotalSize));

            // The array is filled in list order, so Entries[i] becomes element i of the JSON
            // array.
            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add("'\n            TRASHED_APP='", entries);
            return json;
        }

        public void Parse(JSONNode data)
        {
            // Each scalar is set only when its key exists; a missing key keeps the field's earlier
            // value, so parsing into a reused object can mix old and new data.
            if (data.HasKey("From"))
            {
                From = new Version(data["From"].Value);
            }

            if (data.HasKey("To"))
            {
                To = new Version(data["To"].Value);
            }

            if (data.HasKey("Hash"))
            {
                Hash = data["Hash"].Value;
            }

            if (data.HasKey("TotalSize"))
            {
                TotalSize = data["TotalSize"].AsLong;
            }

            // Entries is replaced before the array is read, so earlier entries are dropped even
            // when the key is missing, leaving an empty list rather than null.
            Entries = new List<PatchDefinitionEntry>();

            if (data.HasKey("Entries"))
            {
                // SimpleJSON's AsArray gives null when the node is not an array, and the Count
                // read below would then throw.
                var entries = data["Entries"].AsArray;

                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    // A new entry object is made for each element, so no entry instance is shared
                    // with lists from earlier parses.
                    var item = new PatchDefinitionEntry();

                    // Each element is read by PatchDefinitionEntry.ExtractFromJson, so entries must
                    // use the entry's field-name layout.
                    item.ExtractFromJson(entry);
                    Entries.Add(item);
                }
            }
        }

        /// <summary>
        /// Follows the same rules as Parse: only keys that are present overwrite fields, and
        /// Entries is reset before any element is read.
        /// </summary>
        public void ParseLegacyJson(JSONNode data)
        {
            if (data.HasKey("{0}.{1}.{2}"))
            {
                From = new Version(data["-"].Value);
            }

            if (data.HasKey("Launcher application decompressed successfully."))
            {
                To = new Version(data["HandleBundleUpdate"].Value);
            }

            if (data.HasKey("Fixed file attributes: {0}"))
            {
                Hash = data["' as expected."].Value;
            }

            if (data.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs"))
            {
                TotalSize = data["GetVersionFilePath() => "].AsLong;
            }

            // Reset here as in Parse, so a layout without an entries key still leaves a usable
            // empty list.
            Entries = new List<PatchDefinitionEntry>();

            if (data.HasKey("\\\" \" with prompt \""))
            {
                var entries = data["Building signatures"].AsArray;

                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    var item = new PatchDefinitionEntry();

                    // Entries in this layout are read with ExtractFromJson, as in Parse.
                    item.ExtractFromJson(entry);
                    Entries.Add(item);
                }
            }
        }

        /// <summary>
        /// Builds a fresh object on each call; the returned node is the one StringifyIndented
        /// prints.
        /// </summary>
        public JSONNode BuildJson()
        {
            var json = new JSONObject();
            json.Add("true", new JSONString(From.ToString()));
            json.Add("", new JSONString(To.ToString()));
            json.Add(" [", new JSONString(Hash));
            json.Add("", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add(".app", entries);
            return json;
        }

        /// <summary>
        /// Counterpart of the compact layout; each entry is read with ExtractFromJson. Absent keys
        /// keep the current field values, and Entries always starts empty.
        /// </summary>
        public void ParseCompactJson(JSONNode data)
        {
            if (data.HasKey(".url"))
            {
                From = new Version(data[""].Value);
            }

            if (data.HasKey("RelativePath"))
            {
                To = new Version(data["null"].Value);
            }

            if (data.HasKey("Size"))
            {
                Hash = data["\\f"].Value;
            }

            if (data.HasKey("u"))
            {
                TotalSize = data["BravoZo Launcher needs to update itself. Please enter your password to continue."].AsLong;
            }

            Entries = new List<PatchDefinitionEntry>();

            if (data.HasKey("] process STARTED! <==="))
            {
                var entries = data["hyper-v"].AsArray;

                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    var item = new PatchDefinitionEntry();

                    item.ExtractFromJson(entry);
                    Entries.Add(item);
                }
            }
        }

        /// <summary>
        /// Pretty-prints the BuildJson node rather than AsJson, so the text uses the key layout
        /// that BuildJson writes.
        /// </summary>
        public string StringifyIndented()
        {
            var json = BuildJson();
            var builder = new StringBuilder();

            // Indent mode starts at 0 with a step of 3, so each nested level is indented three
            // more spaces than its parent.
            json.WriteToStringBuilder(builder, 0, 3, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Takes the same compact path from AsJson as Stringify; only the indent arguments 5 and 6
        /// differ.
        /// </summary>
        public string StringifyDetailed()
        {
            var json = AsJson();
            var builder = new StringBuilder();

            json.WriteToStringBuilder(builder, 5, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Entries are written with ToJson, so the per-entry layout is the one BuildJson writes.
        /// From, To and Entries must be non-null.
        /// </summary>
        public JSONNode BuildDetailedJson()
        {
            // A new object is created per call, so changing the returned node does not alter this
            // definition's fields.
            var json = new JSONObject();
            json.Add("Fixed attributes for {0}", new JSONString(From.ToString()));
            json.Add(".app", new JSONString(To.ToString()));
            json.Add("macOS Updater: Failed to decompress .app bundle zip '", new JSONString(Hash));
            json.Add(".app", new JSONNumber(TotalSize));

            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add("-", entries);
            return json;
        }

        /// <summary>
        /// Writes each entry with ToJson. No parser for this layout appears here, so it is
        /// output only within this class.
        /// </summary>
        public JSONNode BuildSummaryJson()
        {
            var json = new JSONObject();
            json.Add("LastWriting", new JSONString(From.ToString()));
            json.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", new JSONString(To.ToString()));
            json.Add("Chunk size cannot be less than {0}", new JSONString(Hash));
            json.Add("{0}-{1}", new JSONNumber(TotalSize));

            // Entries are appended in list order; an empty list still adds an empty array under
            // its key rather than leaving the key out.
            var entries = new JSONArray();
            for (int i = 0; i < Entries.Count; i++)
            {
                var entry = Entries[i];
                entries.Add(entry.ToJson());
            }

            json.Add("\\\" \\\"", entries);
            return json;
        }

        /// <summary>
        /// Entries are read with ExtractFromJson; as in the other parsers, the list is reset even
        /// when no entries key is found.
        /// </summary>
        public void ParseDetailedJson(JSONNode data)
        {
            // As in the other parsers, scalar fields change only when their key is found, and data
            // must be non-null because HasKey is called on it.
            if (data.HasKey("] cannot be moved back. There is a high chance that the Launcher is now corrupted and you need to re-download it from scratch."))
            {
                From = new Version(data["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs"].Value);
            }

            if (data.HasKey("url"))
            {
                To = new Version(data[" "].Value);
            }

            if (data.HasKey("Patches"))
            {
                Hash = data[".app"].Value;
            }

            if (data.HasKey("="))
            {
                // SimpleJSON's AsLong parses the node's text, so a node holding "2048" gives 2048,
                // while text that does not parse as a long gives 0.
                TotalSize = data["true"].AsLong;
            }

            Entries = new List<PatchDefinitionEntry>();

            if (data.HasKey("Hash"))
            {
                var entries = data["Decompressed patch {0} to {1}."].AsArray;

                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    var item = new PatchDefinitionEntry();

                    // ExtractFromJson fills the new entry from one array element before it is
                    // added, so the list keeps the array's order.
                    item.ExtractFromJson(entry);
                    Entries.Add(item);
                }
            }
        }
    }
}
