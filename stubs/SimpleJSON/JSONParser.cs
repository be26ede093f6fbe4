// Stand-in for SimpleJSON (outside code that no registry serves): the text reader behind
// JSONNode.Parse.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    internal class JSONParser
    {
        private readonly string m_Text;
        private int m_Pos;

        public JSONParser(string aText)
        {
            if (aText == null)
                throw new ArgumentNullException("aText");
            m_Text = aText;
        }

        public JSONNode ParseDocument()
        {
            JSONNode node = ParseValue();
            SkipWhitespace();
            if (m_Pos < m_Text.Length)
                throw Error("unexpected text after the value");
            return node;
        }

        private JSONNode ParseValue()
        {
            SkipWhitespace();
            if (m_Pos >= m_Text.Length)
                throw Error("unexpected end of text");
            char c = m_Text[m_Pos];
            switch (c)
            {
                case '{': return ParseObject();
                case '[': return ParseArray();
                case '"': return new JSONString(ParseString());
                case 't': Expect("true"); return new JSONBool(true);
                case 'f': Expect("false"); return new JSONBool(false);
                // A JSON null becomes a JSONString holding null in this stub, unlike SimpleJSON,
                // which returns its JSONNull node.
                case 'n': Expect("null"); return new JSONString(null);
                default:
                    if (c == '-' || char.IsDigit(c))
                        return ParseNumber();
                    // An unquoted word throws here, unlike SimpleJSON, which reads such tokens as
                    // strings.
                    throw Error("unexpected character '" + c + "'");
            }
        }

        private JSONObject ParseObject()
        {
            JSONObject obj = new JSONObject();
            m_Pos++;
            SkipWhitespace();
            if (TryTake('}'))
                return obj;
            while (true)
            {
                SkipWhitespace();
                if (m_Pos >= m_Text.Length || m_Text[m_Pos] != '"')
                    throw Error("expected a key");
                string key = ParseString();
                SkipWhitespace();
                if (!TryTake(':'))
                    throw Error("expected ':'");
                obj.Add(key, ParseValue());
                SkipWhitespace();
                if (TryTake(','))
                    continue;
                if (TryTake('}'))
                    return obj;
                throw Error("expected ',' or '}'");
            }
        }

        private JSONArray ParseArray()
        {
            JSONArray array = new JSONArray();
            m_Pos++;
            SkipWhitespace();
            if (TryTake(']'))
                return array;
            while (true)
            {
                array.Add(ParseValue());
                SkipWhitespace();
                if (TryTake(','))
                    continue;
                if (TryTake(']'))
                    return array;
                throw Error("expected ',' or ']'");
            }
        }

        private string ParseString()
        {
            StringBuilder sb = new StringBuilder();
            m_Pos++;
            while (m_Pos < m_Text.Length)
            {
                char c = m_Text[m_Pos++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (m_Pos >= m_Text.Length)
                    break;
                char e = m_Text[m_Pos++];
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (m_Pos + 4 > m_Text.Length ||
                            !int.TryParse(m_Text.Substring(m_Pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw Error("bad \\u escape");
                        sb.Append((char)code);
                        m_Pos += 4;
                        break;
                    default:
                        // An unknown escape throws here, unlike SimpleJSON, which keeps the
                        // escaped character.
                        throw Error("bad escape '\\" + e + "'");
                }
            }
            throw Error("unterminated string");
        }

        private JSONNumber ParseNumber()
        {
            int start = m_Pos;
            bool whole = true;
            if (m_Text[m_Pos] == '-')
                m_Pos++;
            while (m_Pos < m_Text.Length)
            {
                char c = m_Text[m_Pos];
                if (c == '.' || c == 'e' || c == 'E' || c == '+' || (c == '-' && m_Pos > start))
                    whole = false;
                else if (!char.IsDigit(c))
                    break;
                m_Pos++;
            }
            string text = m_Text.Substring(start, m_Pos - start);
            long l;
            if (whole && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
                return new JSONNumber(l);
            double d;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return new JSONNumber(d);
            m_Pos = start;
            throw Error("bad number '" + text + "'");
        }

        private void Expect(string aWord)
        {
            if (string.CompareOrdinal(m_Text, m_Pos, aWord, 0, aWord.Length) != 0)
                throw Error("unexpected character '" + m_Text[m_Pos] + "'");
            m_Pos += aWord.Length;
        }

        private bool TryTake(char aChar)
        {
            if (m_Pos < m_Text.Length && m_Text[m_Pos] == aChar)
            {
                m_Pos++;
                return true;
            }
            return false;
        }

        private void SkipWhitespace()
        {
            while (m_Pos < m_Text.Length && char.IsWhiteSpace(m_Text[m_Pos]))
                m_Pos++;
        }

        private FormatException Error(string aMessage)
        {
            return new FormatException("JSON parse error at " + m_Pos + ": " + aMessage);
        }
    }
}
