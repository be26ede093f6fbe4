// Stand-in for SimpleJSON (outside code that no registry serves): a JSON object that keeps its keys
// in the order they were added.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A missing key reads as null in this stub, unlike SimpleJSON, whose indexer returns a lazy
    /// creator node.
    /// </summary>
    public class JSONObject : JSONNode
    {
        private readonly List<string> m_Keys = new List<string>();
        private readonly Dictionary<string, JSONNode> m_Values = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return aKey != null && m_Values.TryGetValue(aKey, out node) ? node : null;
            }
        }

        public override bool HasKey(string aKey)
        {
            return aKey != null && m_Values.ContainsKey(aKey);
        }

        /// <summary>
        /// Adds the key, or replaces its value in place when the key is already there.
        /// </summary>
        public void Add(string aKey, JSONNode aItem)
        {
            // A null key throws here, where SimpleJSON adds the item under a generated key.
            if (!m_Values.ContainsKey(aKey))
                m_Keys.Add(aKey);
            m_Values[aKey] = aItem;
        }

        public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('{');
            bool indent = aMode == JSONTextMode.Indent;
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (i > 0)
                    aSB.Append(',');
                if (indent)
                {
                    aSB.Append('\n');
                    WriteIndent(aSB, aIndent + aIndentInc);
                }
                WriteQuoted(aSB, m_Keys[i]);
                aSB.Append(indent ? ": " : ":");
                JSONNode value = m_Values[m_Keys[i]];
                if (value == null)
                    aSB.Append("null");
                else
                    value.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (indent && m_Keys.Count > 0)
            {
                aSB.Append('\n');
                WriteIndent(aSB, aIndent);
            }
            aSB.Append('}');
        }
    }
}
