// Stand-in for SimpleJSON (outside code that no registry serves): a JSON number. Whole numbers are
// kept as long so values above 2^53 keep every digit.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A read-only number with no AsDouble; SimpleJSON's JSONNumber lets Value and AsLong be set
    /// and has AsDouble.
    /// </summary>
    public class JSONNumber : JSONNode
    {
        private readonly long m_Long;
        private readonly double m_Double;
        private readonly bool m_IsWhole;

        public JSONNumber(long aData)
        {
            m_Long = aData;
            m_Double = aData;
            m_IsWhole = true;
        }

        public JSONNumber(double aData)
        {
            m_Double = aData;
            m_Long = (long)aData;
            m_IsWhole = false;
        }

        public override string Value
        {
            get
            {
                return m_IsWhole
                    ? m_Long.ToString(CultureInfo.InvariantCulture)
                    : m_Double.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        public override long AsLong
        {
            get { return m_Long; }
        }

        public override bool AsBool
        {
            get { return m_IsWhole ? m_Long != 0 : m_Double != 0; }
        }

        public override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(Value);
        }
    }
}
