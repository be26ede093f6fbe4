// Stand-in for SimpleJSON (outside code that no registry serves): the base of the JSON tree, with
// the reads the project calls, the writer entry point and the parser entry point.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>
        /// The child under the key, or null when this node is not an object or has no such key.
        /// </summary>
        public virtual JSONNode this[string aKey]
        {
            get { return null; }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual bool IsArray
        {
            get { return false; }
        }

        public virtual bool IsString
        {
            get { return false; }
        }

        public virtual bool HasKey(string aKey)
        {
            return false;
        }

        public virtual long AsLong
        {
            get
            {
                long l;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                    return l;
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0L;
            }
        }

        public int AsInt
        {
            get { return (int)AsLong; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : AsLong != 0;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        /// <summary>
        /// Writes this node as JSON text. aIndent is the indent of the line the node starts on and
        /// aIndentInc the extra indent of each nested level; both only matter in Indent mode.
        /// </summary>
        public abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        /// <summary>
        /// A string node holding the text as it is (the text is not parsed).
        /// </summary>
        public static JSONNode FromString(string aValue)
        {
            return new JSONString(aValue);
        }

        /// <summary>
        /// Parses JSON text into a tree; malformed text throws a FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            return new JSONParser(aJSON).ParseDocument();
        }

        public static implicit operator JSONNode(string aValue)
        {
            return new JSONString(aValue);
        }

        public static implicit operator JSONNode(long aValue)
        {
            return new JSONNumber(aValue);
        }

        internal static void WriteIndent(StringBuilder aSB, int aCount)
        {
            aSB.Append(' ', aCount < 0 ? 0 : aCount);
        }

        internal static void WriteQuoted(StringBuilder aSB, string aText)
        {
            aSB.Append('"');
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '"': aSB.Append("\\\""); break;
                    case '\\': aSB.Append("\\\\"); break;
                    case '\n': aSB.Append("\\n"); break;
                    case '\r': aSB.Append("\\r"); break;
                    case '\t': aSB.Append("\\t"); break;
                    case '\b': aSB.Append("\\b"); break;
                    case '\f': aSB.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            aSB.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else
                            aSB.Append(c);
                        break;
                }
            }
            aSB.Append('"');
        }
    }
}
