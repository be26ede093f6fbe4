/*
 * Describes one file entry of a patch and converts it to and from JSON, with enums stored as
 * integers and the write time stored as a UTC string. ToJson builds the object that ToStringJson
 * prints with indentation, and ExtractFromJson, also reached through IJsonSerializable.FromJson,
 * reads it back.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Launcher.Core
{
    [Serializable]
    public class PatchDefinitionEntry : IJsonSerializable
    {
        public PatchOperation Operation;
        public string RelativePath;
        public FileAttributes Attributes;
        public DateTime LastWriting;
        public long Size;

        public string ToStringJson()
        {
            JSONNode jsonObject = ToJson();
            StringBuilder stringBuilder = new StringBuilder();

            jsonObject.WriteToStringBuilder(stringBuilder, 2, 5, JSONTextMode.Indent);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Only keys present in the node overwrite a field; absent keys leave the current value, so
        /// a partial node updates an existing entry.
        /// </summary>
        public void ExtractFromJson(JSONNode json)
        {
            if (json.HasKey("Operation"))
            {
                Operation = (PatchOperation) json["Operation"].AsInt;
            }

            if (json.HasKey("RelativePath"))
            {
                RelativePath = json["RelativePath"].Value;
            }

            if (json.HasKey("Attributes"))
            {
                Attributes = (FileAttributes) json["Attributes"].AsInt;
            }
            
            if (json.HasKey("LastWriting"))
            {
                // A "u" string ends in Z, so DateTime.Parse returns the time converted to local
                // time; malformed text throws FormatException.
                LastWriting = DateTime.Parse(json["LastWriting"].Value);
            }

            if (json.HasKey("Size"))
            {
                Size = json["Size"].AsLong;
            }
        }

        void IJsonSerializable.FromJson(JSONNode json) => ExtractFromJson(json);

        public JSONNode ToJson()
        {
            JSONObject jsonObject = new JSONObject();

            jsonObject.Add("Operation", new JSONNumber((int) Operation));
            jsonObject.Add("RelativePath", new JSONString(RelativePath));
            jsonObject.Add("Attributes", new JSONNumber((int) Attributes));
            // The "u" pattern keeps whole seconds only, so sub-second precision is lost on a round
            // trip.
            jsonObject.Add("LastWriting", new JSONString(LastWriting.ToUniversalTime().ToString("u")));
            jsonObject.Add("Size", new JSONNumber(Size));

            return jsonObject;
        }
    }
}
