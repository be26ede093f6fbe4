// Stand-in for SimpleJSON (outside code that no registry serves): a JSON array.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        /// <summary>
        /// The element at the index, or null when the index is out of range.
        /// </summary>
        public JSONNode this[int aIndex]
        {
            // An out-of-range index gives null in this stub, unlike SimpleJSON, which returns a
            // lazy-creator node.
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : null; }
        }

        public int Count
        {
            get { return m_List.Count; }
        }

        public override bool IsArray
        {
            get { return true; }
        }

        public IEnumerable<JSONNode> Children
        {
            get { return m_List; }
        }

        public void Add(JSONNode aItem)
        {
            // A null item is stored as given, where SimpleJSON stores a JSONNull node instead.
            m_List.Add(aItem);
        }

        public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('[');
            bool indent = aMode == JSONTextMode.Indent;
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                    aSB.Append(',');
                if (indent)
                {
                    aSB.Append('\n');
                    WriteIndent(aSB, aIndent + aIndentInc);
                }
                if (m_List[i] == null)
                    aSB.Append("null");
                else
                    m_List[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (indent && m_List.Count > 0)
            {
                aSB.Append('\n');
                WriteIndent(aSB, aIndent);
            }
            aSB.Append(']');
        }
    }
}
