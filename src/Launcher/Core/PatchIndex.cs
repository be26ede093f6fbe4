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
    }
}
