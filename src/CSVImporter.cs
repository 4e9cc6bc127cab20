/*
 * Reads a whole file and splits it into records of fields in one pass, then pairs each record
 * after the first with the first record's column names. A quote anywhere outside a quoted run
 * opens one, so ab"c,d" reads as the single field abc,d.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// Reads the game's tables from StreamingAssets/&lt;name&gt;.csv: comma-separated with a header
	/// row; a double-quoted field may hold commas and line breaks, and "" in it is a quote.
	/// </summary>
	public class CSVImporter : MonoBehaviour
	{
		private static CSVImporter instance;

		public static CSVImporter Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		public List<GenericCSVLine> ParseFile(string name)
		{
			List<List<string>> records = ParseRecords(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, name + ".csv")));
			List<GenericCSVLine> lines = new List<GenericCSVLine>();
			// Record 0 is the header; an empty file gives no records and so no lines.
			for (int i = 1; i < records.Count; i++)
			{
				// Blank lines are skipped.
				if (records[i].Count > 1 || records[i][0] != string.Empty)
				{
					lines.Add(new GenericCSVLine(records[0], records[i]));
				}
			}
			return lines;
		}

		public List<T> ParseFile<T>(string name, Func<GenericCSVLine, T> create)
		{
			return ParseFile(name).ConvertAll(l => create(l));
		}

		private static List<List<string>> ParseRecords(string text)
		{
			List<List<string>> records = new List<List<string>>();
			List<string> record = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
					{
						field.Append(c);
					}
					else if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						// Skips the second quote of the pair; e.g. "say ""hi""" reads as say "hi".
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',' || c == '\n')
				{
					// Commas and newlines inside a quoted run never reach here, so they stay in
					// the field.
					record.Add(field.ToString());
					field.Clear();
					if (c == '\n')
					{
						records.Add(record);
						record = new List<string>();
					}
				}
				else if (c != '\r')
				{
					// Carriage returns outside quotes are dropped, so CRLF files read like LF
					// ones.
					field.Append(c);
				}
			}
			// Keeps a last line with no closing newline; a trailing newline leaves both empty, so
			// no empty record is added.
			if (field.Length > 0 || record.Count > 0)
			{
				record.Add(field.ToString());
				records.Add(record);
			}
			return records;
		}
	}
}
