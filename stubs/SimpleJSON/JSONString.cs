// Stand-in for SimpleJSON (outside code that no registry serves): a JSON string; a null text is
// written and read back as the literal null.
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private readonly string m_Data;

        public JSONString(string aData)
        {
            m_Data = aData;
        }

        public override string Value
        {
            get { return m_Data; }
        }

        public override bool IsString
        {
            get { return m_Data != null; }
        }

        public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            if (m_Data == null)
                aSB.Append("null");
            else
                WriteQuoted(aSB, m_Data);
        }
    }
}
