using System;
using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// One file of a build: where it lives under the install, its attributes, write time, size
    /// and hash.
    /// </summary>
    [Serializable]
    public class BuildDefinitionEntry
    {
        public string RelativePath;
        public FileAttributes Attributes;
        public DateTime LastWriting;
        public long Size;
        public string Hash;

        /// <summary>
        /// Writes each field under its own name, the shape FromJsonNode reads back.
        /// </summary>
        public JSONNode ToJsonNode()
        {
            var node = new JSONObject();
            node.Add("RelativePath", new JSONString(RelativePath));
            node.Add("Attributes", new JSONNumber((int) Attributes));
            node.Add("LastWriting", new JSONString(LastWriting.ToUniversalTime().ToString("u")));
            node.Add("Size", new JSONNumber(Size));
            node.Add("Hash", new JSONString(Hash));
            return node;
        }

        /// <summary>
        /// A missing key leaves its field as it was.
        /// </summary>
        public void FromJsonNode(JSONNode node)
        {
            if (node.HasKey("RelativePath"))
            {
                RelativePath = node["RelativePath"].Value;
            }
            if (node.HasKey("Attributes"))
            {
                Attributes = (FileAttributes) node["Attributes"].AsInt;
            }
            if (node.HasKey("LastWriting"))
            {
                LastWriting = DateTime.Parse(node["LastWriting"].Value);
            }
            if (node.HasKey("Size"))
            {
                Size = node["Size"].AsLong;
            }
            if (node.HasKey("Hash"))
            {
                Hash = node["Hash"].Value;
            }
        }
    }
}
