/*
 * Fills a PatchDefinition from a parsed JSON node and writes it back out as JSON text. Each read
 * method copies From, To, Hash and TotalSize only when their keys are present, so absent keys
 * leave earlier values in place. It then replaces Entries with a fresh list, letting each array
 * row fill a new PatchDefinitionEntry. Callers going through IJsonSerializable reach
 * ReadDefinition. The text methods take the node from AsJson and differ only in the arguments and
 * text mode given to WriteToStringBuilder.
 */
using System.Collections.Generic;
using Launcher.Core.Versioning;

namespace Launcher.Core
{
	public partial class PatchDefinition : IJsonSerializable
	{
		/// <summary>
		/// Fields are assigned one at a time in key order, so if a later step throws, the earlier
		/// fields already hold the new values.
		/// </summary>
		public void ReadDefinition(JSONNode input)
		{
			if (input.HasKey("From"))
			{
				From = new Version(input["From"].Value);
			}
			if (input.HasKey("To"))
			{
				To = new Version(input["To"].Value);
			}
			if (input.HasKey("Hash"))
			{
				Hash = input["Hash"].Value;
			}
			if (input.HasKey("TotalSize"))
			{
				TotalSize = input["TotalSize"].AsLong;
			}

			// Entries is replaced even when the key is absent, so after a read it is never null
			// and holds only rows from this input.
			Entries = new List<PatchDefinitionEntry>();

			if (input.HasKey("Entries"))
			{
				var rows = input["Entries"].AsArray;

				// Rows are added in array order, and an empty array leaves Entries empty.
				for (int i = 0; i < rows.Count; i++)
				{
					var row = rows[i];
					PatchDefinitionEntry entry = new PatchDefinitionEntry();
					entry.ExtractFromJson(row);
					Entries.Add(entry);
				}
			}
		}

		/// <summary>
		/// The explicit implementation sends interface callers to ReadDefinition rather than to the
		/// numbered variants.
		/// </summary>
		void IJsonSerializable.FromJson(JSONNode input) => ReadDefinition(input);

		public void ReadDefinition2(JSONNode input)
		{
			if (input.HasKey("From"))
			{
				From = new Version(input["From"].Value);
			}
			if (input.HasKey("To"))
			{
				To = new Version(input["To"].Value);
			}
			if (input.HasKey("Hash"))
			{
				Hash = input["Hash"].Value;
			}
			if (input.HasKey("TotalSize"))
			{
				TotalSize = input["TotalSize"].AsLong;
			}

			// As in ReadDefinition, the list is rebuilt on every call, whether or not entries follow.
			Entries = new List<PatchDefinitionEntry>();

			if (input.HasKey("Entries"))
			{
				var rows = input["Entries"].AsArray;

				for (int i = 0; i < rows.Count; i++)
				{
					var row = rows[i];
					PatchDefinitionEntry entry = new PatchDefinitionEntry();
					entry.ExtractFromJson(row);
					Entries.Add(entry);
				}
			}
		}

		public string ToDefinitionText()
		{
			var header = AsJson();
			var definition = new System.Text.StringBuilder();
			// Compact mode yields single-line text, and each call re-runs AsJson, so the output
			// follows the current fields.
			header.WriteToStringBuilder(definition, 7, 4, JSONTextMode.Compact);
			return definition.ToString();
		}

		public string ToIndentedDefinitionText()
		{
			var header = AsJson();
			var definition = new System.Text.StringBuilder();
			// Indent mode lays the same AsJson tree out over several lines, so it is easier to
			// read than ToDefinitionText.
			header.WriteToStringBuilder(definition, 2, 2, JSONTextMode.Indent);
			return definition.ToString();
		}
		/// <summary>
		/// Same steps and outcome as ReadDefinition.
		/// </summary>
		public void ReadDefinition3(JSONNode input)
		{
			if (input.HasKey("From"))
			{
				From = new Version(input["From"].Value);
			}
			if (input.HasKey("To"))
			{
				To = new Version(input["To"].Value);
			}
			if (input.HasKey("Hash"))
			{
				Hash = input["Hash"].Value;
			}
			if (input.HasKey("TotalSize"))
			{
				TotalSize = input["TotalSize"].AsLong;
			}

			Entries = new List<PatchDefinitionEntry>();

			if (input.HasKey("Entries"))
			{
				var rows = input["Entries"].AsArray;

				for (int i = 0; i < rows.Count; i++)
				{
					var row = rows[i];
					PatchDefinitionEntry entry = new PatchDefinitionEntry();
					entry.ExtractFromJson(row);
					Entries.Add(entry);
				}
			}
		}

		/// <summary>
		/// Same steps and outcome as ReadDefinition.
		/// </summary>
		public void ReadDefinition4(JSONNode input)
		{
			if (input.HasKey("From"))
			{
				From = new Version(input["From"].Value);
			}
			if (input.HasKey("To"))
			{
				To = new Version(input["To"].Value);
			}
			if (input.HasKey("Hash"))
			{
				Hash = input["Hash"].Value;
			}
			if (input.HasKey("TotalSize"))
			{
				TotalSize = input["TotalSize"].AsLong;
			}

			Entries = new List<PatchDefinitionEntry>();

			if (input.HasKey("Entries"))
			{
				var rows = input["Entries"].AsArray;

				for (int i = 0; i < rows.Count; i++)
				{
					var row = rows[i];
					PatchDefinitionEntry entry = new PatchDefinitionEntry();
					entry.ExtractFromJson(row);
					Entries.Add(entry);
				}
			}
		}

		public string ToDefinitionText2()
		{
			var body = AsJson();
			var definition = new System.Text.StringBuilder();
			// Uses the same Compact mode as ToDefinitionText but passes different numeric
			// arguments.
			body.WriteToStringBuilder(definition, 4, 8, JSONTextMode.Compact);
			return definition.ToString();
		}
	}
}
