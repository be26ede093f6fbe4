using System.Collections.Generic;

namespace Launcher.Core
{
    /// <summary>
    /// Serializable so Unity's JSON serializer can read and write this index.
    /// </summary>
    [System.Serializable]
    public class PatchIndex : IJsonSerializable
    {
        /// <summary>
        /// Public field, not property, so Unity's serializer includes it.
        /// </summary>
        public List<PatchIndexEntry> Patches;

        /// <summary>
        /// Starts from a new list, so a missing or non-array "Patches" key leaves it empty.
        /// </summary>
        public void FromJson(JSONNode node)
        {
            Patches = new List<PatchIndexEntry>();
            var patches = node["Patches"];
            if (patches != null && patches.IsArray)
            {
                foreach (var element in patches.AsArray.Children)
                {
                    var patch = new PatchIndexEntry();
                    patch.FromJson(element);
                    Patches.Add(patch);
                }
            }
        }
    }
}
