// Stand-in for SimpleJSON (outside code that no registry serves): a JSON true/false.
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Read-only; SimpleJSON's JSONBool also lets Value and AsBool be set.
    /// </summary>
    public class JSONBool : JSONNode
    {
        private readonly bool m_Data;

        public JSONBool(bool aData)
        {
            m_Data = aData;
        }

        public override string Value
        {
            get { return m_Data ? "true" : "false"; }
        }

        public override long AsLong
        {
            get { return m_Data ? 1L : 0L; }
        }

        public override bool AsBool
        {
            get { return m_Data; }
        }

        public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(Value);
        }
    }
}
