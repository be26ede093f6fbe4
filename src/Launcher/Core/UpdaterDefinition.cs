/*
 * Holds a version string and an array of entries and converts them to and from JSON nodes.
 * Serialize writes the version and each entry's ToJSON output under "Entries". Deserialize reads
 * them back, building one UpdaterDefinitionEntry per array element.
 */
using System;

namespace Launcher.Core
{
    [Serializable]
    public class UpdaterDefinition : IJsonSerializable
    {
        public string Version;
        public UpdaterDefinitionEntry[] Entries;

        public JSONNode Serialize()
        {
            JSONObject json = new JSONObject();
            json.Add("Version", JSONNode.FromString(Version));
            JSONArray entryNodes = new JSONArray();
            for (int i = 0; i < Entries.Length; i++)
            {
                entryNodes.Add(Entries[i].ToJSON());
            }

            json.Add("Entries", entryNodes);
            return json;
        }

        public void Deserialize(JSONNode node)
        {
            // A missing "Version" key gives an empty string instead of keeping the previous value.
            if (node.HasKey("Version"))
                Version = node["Version"].Value;
            else
                Version = string.Empty;

            // A missing or non-array "Entries" both produce an empty array, so the field is
            // non-null after deserializing.
            if (!node.HasKey("Entries"))
            {
                Entries = Array.Empty<UpdaterDefinitionEntry>();
                return;
            }

            JSONNode entries = node["Entries"];
            if (entries.IsArray)
            {
                JSONArray entryNodes = entries.AsArray;

                // Sized to the node count up front, so three JSON elements become three entries in
                // the same order.
                Entries = new UpdaterDefinitionEntry[entryNodes.Count];
                for (int i = 0; i < entryNodes.Count; i++)
                {
                    JSONNode entryNode = entryNodes[i];
                    UpdaterDefinitionEntry updaterEntry = new UpdaterDefinitionEntry();
                    updaterEntry.Deserialize(entryNode);
                    Entries[i] = updaterEntry;
                }
            }
            else
                Entries = Array.Empty<UpdaterDefinitionEntry>();
        }

        /// <summary>
        /// Callers using the interface reach the same Deserialize logic.
        /// </summary>
        void IJsonSerializable.FromJson(JSONNode node) => Deserialize(node);

        public UpdaterDefinition()
        {
        }
    }
}
