/*
 * Stores two boolean switches and converts them to and from a JSON object whose key names match
 * the property names, so that writing with ToJsonTree and reading back with FromJsonTree restores
 * the same values.
 */
using System;

namespace Launcher.Core.Client
{
    [Serializable]
    public class SettingsOverride : IJsonSerializable
    {
        private bool debugMode;
        private bool patcherUpdaterSafeMode;

        public bool DebugMode
        {
            get
            {
                return debugMode;
            }
            set
            {
                debugMode = value;
            }
        }

        public bool PatcherUpdaterSafeMode
        {
            get
            {
                return patcherUpdaterSafeMode;
            }
            set
            {
                patcherUpdaterSafeMode = value;
            }
        }

        public SettingsOverride()
        {
        }

        public JSONNode ToJsonTree()
        {
            var node = new JSONObject();
            // These key strings must match the ones FromJsonTree checks, or a written value would
            // not be read back.
            node.Add("DebugMode", new JSONBool(DebugMode));
            node.Add("PatcherUpdaterSafeMode", new JSONBool(PatcherUpdaterSafeMode));
            return node;
        }

        public void FromJsonTree(JSONNode json)
        {
            // A missing key leaves the property unchanged, so on a fresh instance an empty object
            // keeps both switches false.
            if (json.HasKey("DebugMode"))
            {
                DebugMode = json["DebugMode"].AsBool;
            }
            if (json.HasKey("PatcherUpdaterSafeMode"))
            {
                PatcherUpdaterSafeMode = json["PatcherUpdaterSafeMode"].AsBool;
            }
        }

        /// <summary>
        /// Callers holding an IJsonSerializable reach FromJsonTree through this explicit
        /// implementation.
        /// </summary>
        void IJsonSerializable.FromJson(JSONNode node) => FromJsonTree(node);
    }
}
