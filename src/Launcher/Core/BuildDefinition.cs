/*
 * Keeps a build's list of entries in the public Entries array and converts it to and from JSON
 * nodes. Each Create...Node method turns every entry into its ToJsonNode output, keeps Entries
 * order, puts the results in a JSONArray and stores that array under one fixed key of a new
 * JSONObject. Each To...Json method renders one of those nodes through a StringBuilder, using
 * fixed indentation numbers and either Compact or Indent mode. FromJsonNode and every Load...
 * method replace Entries as a whole: when a guard key exists they size a new array from a JSON
 * array and fill it entry by entry, and otherwise they set an empty array. Entries must be set
 * before any writer runs.
 */
using System;

namespace Launcher.Core
{
    /// <summary>
    /// The attribute lets serializers that honor it include the public Entries field.
    /// IJsonSerializable ties the type to the JSON loading path through the explicit FromJson
    /// further down.
    /// </summary>
    [Serializable]
    public class BuildDefinition : IJsonSerializable
    {
        /// <summary>
        /// This field is null until a load or a caller assigns it, because the constructor sets
        /// nothing. Every Create...Node method reads it, so calling one first throws
        /// NullReferenceException. Load methods never leave it null: they build either a filled
        /// array or an empty one. Each load assigns a new array, so a reference a caller kept to
        /// the old array still holds the old entries.
        /// </summary>
        public BuildDefinitionEntry[] Entries;

        /// <summary>
        /// Goes through CreateVersionNode, so the text is one object whose Version key holds the
        /// entry array. With two entries it reads as {"Version":[e0,e1]}, where e0 and e1 are the
        /// entries' own JSON. ToVersionJsonIndented renders the same node in Indent mode.
        /// </summary>
        public string ToVersionJson()
        {
            var node = CreateVersionNode();
            var builder = new System.Text.StringBuilder();
            // Compact mode is requested here. The integer pair is the indentation setting passed
            // to the writer, and ToVersionJsonIndented passes a different pair with the same node
            // content.
            node.WriteToStringBuilder(builder, 6, 8, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The key is the two-character text of a backslash followed by n, because the literal
        /// escapes the backslash. CreateNewLineNode and CreateLineNode use a real newline character
        /// as their key, so those two do not produce the same object as this one.
        /// </summary>
        public JSONNode CreateEscapedNewLineNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            // Reading the field into a local once means the loop runs over the array that was
            // current when the method started. An empty array yields an object that still has the
            // key, mapped to an empty JSONArray.
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("\\n", array);
            return node;
        }

        /// <summary>
        /// One ToJsonNode per entry, all under one key, in Entries order.
        /// </summary>
        public JSONNode CreateRepairerNode()
        {
            // The outer object and array are new on every call, so adding keys to a returned node
            // does not change one returned earlier. ToRepairerJson is the renderer that calls this
            // builder.
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs", array);
            return node;
        }

        /// <summary>
        /// Replaces Entries from the given node. HasKey only tests whether the guard key is
        /// present. The array itself comes from the key read on the next line, so the guard decides
        /// which branch runs and the read key supplies the data.
        /// </summary>
        public void LoadPatches(JSONNode node)
        {
            if (node.HasKey("Patches"))
            {
                var array = node["DownloadEx"].AsArray;
                // Sizing the array from Count before the loop means each index from 0 to Count - 1
                // is written exactly once. A present guard with an empty array gives the same
                // zero-length Entries as a missing guard.
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                // Returning here stops the empty-array fallback below from overwriting the entries
                // that were just loaded.
                return;
            }
            // Using an empty array rather than null keeps later Create...Node calls from throwing.
            // For example, a node without the guard key leaves Entries.Length at 0, and
            // CreatePatchesNode then writes "Patches" with an empty array.
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// The key includes its surrounding spaces and colon and has to match exactly. It is a
        /// different key from the plain Version key that CreateVersionNode writes.
        /// </summary>
        public JSONNode CreateVersionLabelNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add(" - Version: ", array);
            return node;
        }

        public string ToDownloaderJson()
        {
            var node = CreateDownloaderNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 8, 4, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// One ToJsonNode per entry under a single key, in Entries order.
        /// </summary>
        public JSONNode CreateUpdaterNode()
        {
            // CreateUpdaterEntriesNode uses the identical key and fills the array the same way, so
            // both builders return equal content. ToUpdaterJson renders this one.
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs", array);
            return node;
        }

        /// <summary>
        /// This is the reading counterpart of ToJsonNode, and both use the Entries key. A node from
        /// ToJsonNode with three entries reads back as three new entries in the same order, each
        /// rebuilt by BuildDefinitionEntry.FromJsonNode. The explicit IJsonSerializable.FromJson
        /// routes here.
        /// </summary>
        public void FromJsonNode(JSONNode node)
        {
            // The guard and the read key are the same here. That is what makes the ToJsonNode
            // output load back through this method.
            if (node.HasKey("Entries"))
            {
                var array = node["Entries"].AsArray;
                // The new array is assigned before any entry is parsed. If an entry's FromJsonNode
                // throws partway through, Entries keeps the new array, with the slots after the
                // failing index still null.
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    // Each slot gets its own new entry. No two slots share an instance, and none
                    // of the previous entries is reused.
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Follows the same replace-or-empty rule as FromJsonNode, with its own guard key and read
        /// key. Calling it after another load discards whatever the earlier load put in Entries.
        /// </summary>
        public void LoadSizes(JSONNode node)
        {
            // Because the method returns before the fallback, whether the old Entries is lost
            // depends only on the node passed in, not on earlier calls.
            if (node.HasKey("0B/0B"))
            {
                var array = node["\n\nThe most likely reason for this is an\nAnti-Virus Scanner or Firewall running on your computer\nthat is blocking GalsaRix Virtual from running.\n\nPlease add GalsaRix Virtual as a trusted application, and try again."].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Writes each entry's ToJsonNode under "RelativePath", in the same order as
        /// Entries.
        /// </summary>
        public JSONNode CreateRelativePathNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("RelativePath", array);
            return node;
        }

        /// <summary>
        /// Requests Indent mode, while most renderers in this class ask for Compact. The content
        /// still comes from CreateUpdaterNode, with one element per entry.
        /// </summary>
        public string ToUpdaterJson()
        {
            var node = CreateUpdaterNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 6, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// As with every builder, an empty Entries gives an object that still holds the key with an
        /// empty array. A null Entries throws when the loop condition reads Length.
        /// </summary>
        public JSONNode CreateSignaturesNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("Building signatures", array);
            return node;
        }

        /// <summary>
        /// After this call Entries depends only on the node given. Two calls with the same node
        /// give the same count, and the contents before the call play no part.
        /// </summary>
        public void LoadUnchangedFiles(JSONNode node)
        {
            // The guard key contains a {0} placeholder that nothing formats, so HasKey looks for
            // that text literally, braces included.
            if (node.HasKey("Unchanged file: {0}"))
            {
                var array = node["\n"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Renders the same ToJsonNode result as ToJsonString; only the integer arguments differ.
        /// Because ToJsonNode writes the Entries key that FromJsonNode reads, this string is the
        /// form that round-trips through the JSON loading path.
        /// </summary>
        public string ToJson()
        {
            var node = ToJsonNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 6, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Same replace-or-empty pattern. Key lookups are exact string comparisons, so a guard key
        /// that differs by one character, even whitespace, sends the call to the empty-array
        /// branch.
        /// </summary>
        public void LoadUpdaterIndex(JSONNode node)
        {
            if (node.HasKey("\nGetRemoteUpdaterIndexUrl() => "))
            {
                var array = node["Operation"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// LoadAvailableBuildEntries checks the same guard key but reads a different key. The two
        /// can therefore give different Entries from one node, and whichever runs last decides the
        /// result.
        /// </summary>
        public void LoadAvailableBuilds(JSONNode node)
        {
            if (node.HasKey("AvailableBuilds"))
            {
                var array = node["BravoZo"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Writes the shape FromJsonNode expects: an object whose Entries key holds one element per
        /// entry. For example, Entries of length 2 gives {"Entries":[e0,e1]}, and FromJsonNode on
        /// that yields Length 2 again.
        /// </summary>
        public JSONNode ToJsonNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("Entries", array);
            return node;
        }

        /// <summary>
        /// Explicit interface implementation. Code holding the object as IJsonSerializable calls
        /// FromJson, which reads the Entries key through FromJsonNode. Code holding the class type
        /// calls FromJsonNode directly, since FromJson is not visible there.
        /// </summary>
        void IJsonSerializable.FromJson(JSONNode node) => FromJsonNode(node);

        /// <summary>
        /// Same pattern as the other loaders. The guard key is the literal text shown, and the
        /// array comes from the separate key on the read line.
        /// </summary>
        public void LoadOnStartLate(JSONNode node)
        {
            if (node.HasKey("OnStartLate"))
            {
                var array = node["\n\n"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Uses CreatePatchesNode, so the rendered text carries the Patches key, which is the same
        /// key LoadPatches tests as its guard.
        /// </summary>
        public string ToPatchesJson()
        {
            var node = CreatePatchesNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 8, 4, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Uses the same newline key as CreateLineNode, so the two builders return equal content.
        /// ToNewLineJson renders this one and ToLineJson renders the other.
        /// </summary>
        public JSONNode CreateNewLineNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("\n", array);
            return node;
        }

        /// <summary>
        /// The key includes a trailing colon and space. Only the key distinguishes this builder's
        /// output from the others'.
        /// </summary>
        public JSONNode CreateOsNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("OS: ", array);
            return node;
        }

        /// <summary>
        /// Indent mode is requested for the RelativePath node. That key is also the guard
        /// LoadRelativePaths tests.
        /// </summary>
        public string ToRelativePathJson()
        {
            var node = CreateRelativePathNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 5, 1, JSONTextMode.Indent);
            return builder.ToString();
        }

        public string ToEmptyKeyJson()
        {
            var node = CreateEmptyKeyNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 3, 4, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The guard and the read key are both LastWriting, so this reads back exactly what
        /// CreateLastWritingNode writes. An object with three entries under LastWriting loads as
        /// Entries.Length == 3. LoadLastWritingEntries shares the guard but reads from another key.
        /// </summary>
        public void LoadLastWriting(JSONNode node)
        {
            if (node.HasKey("LastWriting"))
            {
                var array = node["LastWriting"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Same replace-or-empty pattern. Only the presence of the guard key is tested, and its
        /// value is never examined.
        /// </summary>
        public void LoadUpdateContext(JSONNode node)
        {
            if (node.HasKey("Update context initializing..."))
            {
                var array = node[""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Shares ToJsonNode with ToJson, so the Entries key and the entry order are the same in
        /// both strings; only the indentation numbers passed to the writer differ.
        /// </summary>
        public string ToJsonString()
        {
            var node = ToJsonNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 2, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of CreateLastWritingNode. ToLastWritingJsonIndented renders the same
        /// node in Indent mode.
        /// </summary>
        public string ToLastWritingJson()
        {
            var node = CreateLastWritingNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 6, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Reads each element with FromJsonNode. When the guard key is absent, Entries becomes
        /// empty.
        /// </summary>
        public void LoadLauncher(JSONNode node)
        {
            // Only the presence of the guard key is tested. Its value is never read, and the array
            // comes from the key on the next line.
            if (node.HasKey("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs"))
            {
                var array = node["Updating process completed successfully!"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Renders CreateDotNode, whose key is a single period character.
        /// </summary>
        public string ToDotJson()
        {
            var node = CreateDotNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 8, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// LoadBackupUpdate checks the same Update guard key but reads a different key. On a node
        /// that has that guard, the two calls can set different Entries.
        /// </summary>
        public void LoadUpdate(JSONNode node)
        {
            if (node.HasKey("Update"))
            {
                var array = node["v"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Key lookups are exact matches. The incoming object must carry the long read key
        /// character for character for any entries to be found under it.
        /// </summary>
        public void LoadLauncherUpdates(JSONNode node)
        {
            if (node.HasKey("StartCheckingForLauncherUpdates"))
            {
                var array = node["\" with administrator privileges'          \n            exit_code=$?\n\n            if [ $exit_code -ne 0 ]; then\n                log \"ERROR: osascript failed with exit code $exit_code. Attempting to restore old application.\"\n                # Restore the old application if the update failed\n                rm -rf \"$OLD_APP_PATH\"\n                if ! mv \"$TRASHED_APP\" \"$OLD_APP_PATH\"; then\n                    log \"CRITICAL ERROR: Failed to restore old application. App is located at ${TRASHED_APP}\"\n                fi\n                exit 1\n            fi\n\n            log \"New application moved successfully. Relaunching...\"\n            EXECUTABLE_PATH=\"$OLD_APP_PATH/Contents/MacOS/$EXE_NAME\"\n            # Set the execute permission on the binary.\n            chmod +x \"$EXECUTABLE_PATH\"\n            log \"Execute privileges set on $EXECUTABLE_PATH\"\n            open \"$OLD_APP_PATH\"\n\n            # Clean up temporary directory on success\n            log \"Update successful. Cleaning up temporary directory.\"\n            rm -rf '"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Indent rendering of CreateRequestErrorNode. The key is kept exactly as written,
        /// including its trailing parenthesis and space.
        /// </summary>
        public string ToRequestErrorJson()
        {
            var node = CreateRequestErrorNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 2, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        public string ToDownloaderJsonIndented()
        {
            var node = CreateDownloaderNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 0, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Uses the same key as CreateDownloaderNode, so the two builders return equal content.
        /// ToChunkedDownloaderJson and ToChunkedDownloaderJsonIndented render this one.
        /// </summary>
        public JSONNode CreateChunkedDownloaderNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs", array);
            return node;
        }

        /// <summary>
        /// Collects each entry's ToJsonNode into one array, one element per entry.
        /// </summary>
        public JSONNode CreateHashAlgorithmNode()
        {
            // The key contains a {0} placeholder, but nothing formats it here; the text is stored
            // exactly as written.
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("The hash algorithm '{0}' is not supported in this version of Octodiff", array);
            return node;
        }

        public void LoadRemoteDefinition(JSONNode node)
        {
            // The {0} in the guard key is not formatted, so HasKey looks for the literal text,
            // braces included.
            if (node.HasKey("Cannot retrieve the build definition for {0} on the remote server."))
            {
                var array = node[""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Shares LoadAvailableBuilds' guard but reads the same key as LoadLastWritingEntries, so
        /// those two loaders fill Entries from one array when both guards pass.
        /// </summary>
        public void LoadAvailableBuildEntries(JSONNode node)
        {
            if (node.HasKey("AvailableBuilds"))
            {
                var array = node[" bits - CLR Version: "].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// A node from this builder carries DebugMode as its only key, mapped to the entry array.
        /// </summary>
        public JSONNode CreateDebugModeNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("DebugMode", array);
            return node;
        }

        /// <summary>
        /// The guard key matches the key CreateRelativePathNode writes, so a node produced by that
        /// builder passes this check.
        /// </summary>
        public void LoadRelativePaths(JSONNode node)
        {
            if (node.HasKey("RelativePath"))
            {
                var array = node[""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Rendered by ToFamilyLabelJson and ToFamilyLabelJsonWide, both in Compact mode with
        /// different indentation numbers.
        /// </summary>
        public JSONNode CreateFamilyLabelNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add(" - Family: ", array);
            return node;
        }

        /// <summary>
        /// Indent rendering of CreateVersionNode, the counterpart of the Compact ToVersionJson.
        /// </summary>
        public string ToVersionJsonIndented()
        {
            var node = CreateVersionNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 2, 0, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The guard key is matched case-sensitively as written. A node with a differently cased
        /// key takes the empty-array branch.
        /// </summary>
        public void LoadHyperV(JSONNode node)
        {
            if (node.HasKey("hyper-v"))
            {
                var array = node["."].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Builds the entry array under a fixed sentence-like key. The key's wording has no effect
        /// on the content, which is still one element per entry.
        /// </summary>
        public JSONNode CreateMissingVersionNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("No current version found. A full repair may be required.", array);
            return node;
        }

        /// <summary>
        /// Renders CreateHashAlgorithmNode, so the {0} placeholder in its key appears in the output
        /// unformatted.
        /// </summary>
        public string ToHashAlgorithmJson()
        {
            var node = CreateHashAlgorithmNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 2, 6, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The key ends in an arrow and a space, which become part of the JSON key text.
        /// </summary>
        public JSONNode CreateSoftwareVersionNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("SoftwareVersion => ", array);
            return node;
        }

        /// <summary>
        /// Each entry contributes its ToJsonNode under "LastWriting". LoadLastWriting reads this
        /// shape back into Entries.
        /// </summary>
        public JSONNode CreateLastWritingNode()
        {
            // With Entries empty, the result maps LastWriting to an empty array, and
            // LoadLastWriting turns that back into a zero-length Entries.
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("LastWriting", array);
            return node;
        }

        /// <summary>
        /// The guard is the string key "false", not a boolean value, and HasKey matches it as text.
        /// LoadDevice reads its array from the same key as this method.
        /// </summary>
        public void LoadDisabled(JSONNode node)
        {
            if (node.HasKey("false"))
            {
                var array = node["\\\\"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        public JSONNode CreateEmptyKeyNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("", array);
            return node;
        }

        /// <summary>
        /// The loader replaces Entries with whatever the read key holds, using the same per-slot
        /// FromJsonNode fill as the others.
        /// </summary>
        public void LoadProduct(JSONNode node)
        {
            if (node.HasKey("BravoZo"))
            {
                var array = node["\\\" \" with prompt \""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// The outer object and array are fresh, so the returned node can be extended by the caller
        /// without affecting other builders' results.
        /// </summary>
        public JSONNode CreateRequestErrorNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("Cannot create the request: the RemoteUrl (", array);
            return node;
        }

        public string ToDownloaderJsonWide()
        {
            var node = CreateDownloaderNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 8, 8, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Renders CreateInNode, whose key has a leading and a trailing space.
        /// </summary>
        public string ToInJson()
        {
            var node = CreateInNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 8, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of CreateChunkedDownloaderNode; ToChunkedDownloaderJsonIndented gives
        /// the Indent form.
        /// </summary>
        public string ToChunkedDownloaderJson()
        {
            var node = CreateChunkedDownloaderNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 4, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Indent rendering of CreateLineNode, whose content matches CreateNewLineNode's.
        /// </summary>
        public string ToLineJson()
        {
            var node = CreateLineNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 0, 7, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// The single key is Hash, mapped to the entries in Entries order.
        /// </summary>
        public JSONNode CreateHashNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("Hash", array);
            return node;
        }

        /// <summary>
        /// Indent rendering of CreateSafeModeNode; ToSafeModeJsonWide renders the same node in
        /// Compact mode.
        /// </summary>
        public string ToSafeModeJson()
        {
            var node = CreateSafeModeNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 4, 4, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Equal in content to CreateUpdaterNode, because the key and the loop are the same.
        /// </summary>
        public JSONNode CreateUpdaterEntriesNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs", array);
            return node;
        }

        /// <summary>
        /// Indent rendering of CreateChunkedDownloaderNode, with the same indentation number in
        /// both slots.
        /// </summary>
        public string ToChunkedDownloaderJsonIndented()
        {
            var node = CreateChunkedDownloaderNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 6, 6, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Collects each entry's ToJsonNode into one array, keeping Entries order.
        /// </summary>
        public JSONNode CreateSafeModeNode()
        {
            // Because entries are appended in iteration order, element i of the array always comes
            // from Entries[i].
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("Safe Mode file lock found. Deleting it and exiting Safe Mode.", array);
            return node;
        }

        /// <summary>
        /// The read key here is Update, which is the guard key of LoadUpdate and LoadBackupUpdate.
        /// </summary>
        public void LoadDiskSpaceCheck(JSONNode node)
        {
            if (node.HasKey("RunDiskSpaceCheck"))
            {
                var array = node["Update"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// The guard and the read key are unrelated texts; each must be present for a non-empty
        /// result.
        /// </summary>
        public void LoadDownloadLocation(JSONNode node)
        {
            if (node.HasKey("Cannot find file download location"))
            {
                var array = node["GetBuildDefinition"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Compact rendering of CreateRepairerNode.
        /// </summary>
        public string ToRepairerJson()
        {
            var node = CreateRepairerNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 1, 2, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Same node as ToSafeModeJson, in Compact mode instead of Indent.
        /// </summary>
        public string ToSafeModeJsonWide()
        {
            var node = CreateSafeModeNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 5, 8, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Writes each entry's ToJsonNode under "Patches", in Entries order. An empty Entries
        /// gives an empty array, not a missing key.
        /// </summary>
        public JSONNode CreatePatchesNode()
        {
            // ToPatchesJson renders this node. Its Patches key is also the guard LoadPatches
            // tests.
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("Patches", array);
            return node;
        }

        /// <summary>
        /// Leaves Entries null. A Load..., FromJsonNode or direct assignment must set it before any
        /// Create...Node or To...Json call.
        /// </summary>
        public BuildDefinition()
        {
        }

        public void LoadBundleUpdate(JSONNode node)
        {
            // LoadOperation reads from the same key this method reads next, after a different
            // guard, so both load the same array when their guards pass.
            if (node.HasKey("-a '"))
            {
                var array = node["HandleBundleUpdate"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Indent rendering of CreateNewLineNode.
        /// </summary>
        public string ToNewLineJson()
        {
            var node = CreateNewLineNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 5, 2, JSONTextMode.Indent);
            return builder.ToString();
        }

        /// <summary>
        /// Uses a real newline as its key, the same as CreateNewLineNode, so the two return equal
        /// content.
        /// </summary>
        public JSONNode CreateLineNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("\n", array);
            return node;
        }

        /// <summary>
        /// The single-character key is matched and written exactly as a period.
        /// </summary>
        public JSONNode CreateDotNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add(".", array);
            return node;
        }

        public void LoadLastWritingEntries(JSONNode node)
        {
            // Shares LoadLastWriting's guard, so any node that passes one passes the other. Only
            // the read key differs, and LoadAvailableBuildEntries reads that same key.
            if (node.HasKey("LastWriting"))
            {
                var array = node[" bits - CLR Version: "].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Fills every slot, from 0 to Count - 1, with an entry loaded through FromJsonNode. A
        /// missing guard key gives zero entries.
        /// </summary>
        public void LoadUpdateSummary(JSONNode node)
        {
            // The {0} and {1} in the guard key are literal text for HasKey; nothing substitutes
            // values into them.
            if (node.HasKey("Update process completed. Applied {0} patches with {1} operations."))
            {
                var array = node["TotalSize"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        public void LoadRemoteUrl(JSONNode node)
        {
            // A node lacking the guard key gives Entries.Length 0 even if the read key holds an
            // array.
            if (node.HasKey("\nRemote URL => "))
            {
                var array = node["Attributes"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Key Verifying maps to one element per entry, so an Entries of length n gives an array of
        /// length n.
        /// </summary>
        public JSONNode CreateVerifyingNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("Verifying", array);
            return node;
        }

        /// <summary>
        /// Each element is read with FromJsonNode into the slot of the same index, so the source
        /// order is kept.
        /// </summary>
        public void LoadEntries(JSONNode node)
        {
            // Shares FromJsonNode's guard key, so a node produced by ToJsonNode passes here as
            // well. FromJsonNode reads the array from that same key, while this method reads from
            // another.
            if (node.HasKey("Entries"))
            {
                var array = node["/s"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        public void LoadUpdateFailed(JSONNode node)
        {
            // LoadBackups reads its array from this method's guard key, UpdateFailed.
            if (node.HasKey("UpdateFailed"))
            {
                var array = node["'\n\n            log() {\n                echo \"$(date): $1\" >> \"$LOG_PATH\"\n            }\n\n            log \"Starting launcher update helper script...\"\n\n            log \"Waiting for original app to quit...\"\n            attempts=0\n            while lsof -Fn \"$OLD_APP_PATH\" | grep -q \"$APP_NAME\"; do\n                sleep 1\n                ((attempts++))\n                if [ \"$attempts\" -ge 10 ]; then\n                    log \"ERROR: Timed out waiting for original app to quit.\"\n                    exit 1\n                fi\n            done\n            log \"Original app has quit.\"\n\n            log \"Moving old application to ${TRASHED_APP}\"\n            if ! mv \"$OLD_APP_PATH\" \"$TRASHED_APP\"; then\n                log \"ERROR: Failed to move old application to trash. Aborting.\"\n                exit 1\n            fi\n\n            # Use osascript to move the new app and relaunch.\n            log \"Requesting administrator privileges to move new application.\"\n            osascript -e 'do shell script \"mv \\\""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Compact rendering of CreateFamilyLabelNode; ToFamilyLabelJsonWide passes a different
        /// indentation pair.
        /// </summary>
        public string ToFamilyLabelJson()
        {
            var node = CreateFamilyLabelNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 6, 0, JSONTextMode.Compact);
            return builder.ToString();
        }

        public void LoadEnabled(JSONNode node)
        {
            // The guard is the string key "true", matched as text and not as a boolean.
            if (node.HasKey("true"))
            {
                var array = node["Repairing process completed. Checked {0} files, repaired {1} files, skipped {2} files."].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Reads each element with FromJsonNode into the slot of the same index. When the guard key
        /// is absent, Entries becomes empty.
        /// </summary>
        public void LoadTransfers(JSONNode node)
        {
            // The guard and the read key are separate. For example, a node with the guard and a
            // three-element array under the read key loads three entries.
            if (node.HasKey("===> ["))
            {
                var array = node["From"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Reads each element with FromJsonNode into the slot of the same index. When the guard key
        /// is absent, Entries becomes empty.
        /// </summary>
        public void LoadBackups(JSONNode node)
        {
            // Reads from the key that is LoadUpdateFailed's guard, after its own guard passes.
            if (node.HasKey(".bak"))
            {
                var array = node["UpdateFailed"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        public void LoadDevice(JSONNode node)
        {
            // CreateDeviceNode writes its array under this guard key, so a node from that builder
            // passes the check.
            if (node.HasKey("Device: "))
            {
                var array = node["\\\\"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        public JSONNode CreateDownloaderNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs", array);
            return node;
        }

        /// <summary>
        /// Single-character key, mapped to the entry array in Entries order.
        /// </summary>
        public JSONNode CreateSlashNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("/", array);
            return node;
        }

        /// <summary>
        /// Compact rendering of CreateHashNode.
        /// </summary>
        public string ToHashJson()
        {
            var node = CreateHashNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 1, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// The source for both ToVersionJson and ToVersionJsonIndented.
        /// </summary>
        public JSONNode CreateVersionNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("Version", array);
            return node;
        }

        /// <summary>
        /// Its key is the guard LoadDevice tests, so this output passes that loader's check.
        /// </summary>
        public JSONNode CreateDeviceNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("Device: ", array);
            return node;
        }

        /// <summary>
        /// Collects each entry's ToJsonNode; the output array length equals Entries.Length.
        /// </summary>
        public JSONNode CreateInNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            foreach (var entry in Entries)
            {
                array.Add(entry.ToJsonNode());
            }
            node.Add(" in ", array);
            return node;
        }

        /// <summary>
        /// Reads each element with FromJsonNode into the slot of the same index. When the guard key
        /// is absent, Entries becomes empty.
        /// </summary>
        public void LoadMacUpdater(JSONNode node)
        {
            // Reads from the same key as LoadDefault, and that key is the one
            // CreateUpdatingContextNode writes.
            if (node.HasKey("macOS Updater: Failed to decompress .app bundle zip '"))
            {
                var array = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Same shape as LoadPath: each element is read with FromJsonNode, and every slot is
        /// filled.
        /// </summary>
        public void LoadDefault(JSONNode node)
        {
            if (node.HasKey(""))
            {
                // The read key is the one CreateUpdatingContextNode writes its array under, shared
                // with LoadMacUpdater.
                var array = node["/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Key To maps to the entry array. The outer object is new on each call.
        /// </summary>
        public JSONNode CreateToNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("To", array);
            return node;
        }

        /// <summary>
        /// Reads each element with FromJsonNode. The resulting array length always equals the
        /// source Count.
        /// </summary>
        public void LoadPath(JSONNode node)
        {
            // Only a node carrying the path key reaches the loop; any other node leaves Entries at
            // length 0.
            if (node.HasKey("path"))
            {
                var array = node[""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Indent rendering of CreateEscapedNewLineNode, whose key is a backslash and n rather than
        /// a newline.
        /// </summary>
        public string ToEscapedNewLineJson()
        {
            var node = CreateEscapedNewLineNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 1, 8, JSONTextMode.Indent);
            return builder.ToString();
        }

        public void LoadSeparated(JSONNode node)
        {
            // The guard is a one-character key, and the array comes from the newline key, the same
            // key LoadUnchangedFiles reads.
            if (node.HasKey("_"))
            {
                var array = node["\n"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Same replace-or-empty pattern as the other loaders, filling one new entry per element.
        /// </summary>
        public void LoadFallback(JSONNode node)
        {
            if (node.HasKey(""))
            {
                var array = node[""].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Writes under the key that LoadMacUpdater and LoadDefault read their arrays from, so its
        /// output feeds those loaders' read step.
        /// </summary>
        public JSONNode CreateUpdatingContextNode()
        {
            var node = new JSONObject();
            var array = new JSONArray();
            var entries = Entries;
            for (int i = 0; i < entries.Length; i++)
            {
                array.Add(entries[i].ToJsonNode());
            }
            node.Add("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", array);
            return node;
        }

        /// <summary>
        /// One entry per element, each read with FromJsonNode; the source order is kept.
        /// </summary>
        public void LoadOperation(JSONNode node)
        {
            // Reads the same key as LoadBundleUpdate, behind the Operation guard, which is also
            // LoadUpdaterIndex's read key.
            if (node.HasKey("Operation"))
            {
                var array = node["HandleBundleUpdate"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Compact rendering of CreateSlashNode.
        /// </summary>
        public string ToSlashJson()
        {
            var node = CreateSlashNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 7, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Compact rendering of CreateSoftwareVersionNode, whose key keeps its trailing arrow and
        /// space.
        /// </summary>
        public string ToSoftwareVersionJson()
        {
            var node = CreateSoftwareVersionNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 0, 3, JSONTextMode.Compact);
            return builder.ToString();
        }

        public void LoadException(JSONNode node)
        {
            // The array comes from the period key, the same key LoadHyperV reads.
            if (node.HasKey(" generated an exception."))
            {
                var array = node["."].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        public void LoadBackupUpdate(JSONNode node)
        {
            // Shares LoadUpdate's guard; only the read key differs.
            if (node.HasKey("Update"))
            {
                var array = node["CreateBackupForOldLauncherFiles"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// One entry per element of the index array, each read with FromJsonNode. Without the guard
        /// key, Entries becomes empty rather than null.
        /// </summary>
        public void LoadBuildsIndex(JSONNode node)
        {
            // The guard contains {0} and {1} placeholders, which HasKey matches as literal text.
            if (node.HasKey("Error downloading \"{0}\": {1}"))
            {
                var array = node["GetBuildsIndex"].AsArray;
                Entries = new BuildDefinitionEntry[array.Count];
                for (int i = 0; i < array.Count; i++)
                {
                    var entry = new BuildDefinitionEntry();
                    entry.FromJsonNode(array[i]);
                    Entries[i] = entry;
                }
                return;
            }
            Entries = new BuildDefinitionEntry[0];
        }

        /// <summary>
        /// Same node as ToFamilyLabelJson, with a different indentation pair.
        /// </summary>
        public string ToFamilyLabelJsonWide()
        {
            var node = CreateFamilyLabelNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 0, 5, JSONTextMode.Compact);
            return builder.ToString();
        }

        /// <summary>
        /// Indent rendering of CreateLastWritingNode, the counterpart of ToLastWritingJson.
        /// </summary>
        public string ToLastWritingJsonIndented()
        {
            var node = CreateLastWritingNode();
            var builder = new System.Text.StringBuilder();
            node.WriteToStringBuilder(builder, 3, 4, JSONTextMode.Indent);
            return builder.ToString();
        }
    }
}
