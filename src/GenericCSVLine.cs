using System;
using System.Collections.Generic;
using System.Globalization;

namespace LostPhone
{
	/// <summary>
	/// One row of a table, its fields found by column name.
	/// </summary>
	public class GenericCSVLine
	{
		private Dictionary<string, GenericCSVField> fields = new Dictionary<string, GenericCSVField>();

		public GenericCSVLine(List<string> header, List<string> values)
		{
			for (int i = 0; i < header.Count; i++)
			{
				fields[header[i]] = new GenericCSVField(i < values.Count ? values[i] : string.Empty);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a column the table does not have.
		/// </summary>
		public GenericCSVField this[string column]
		{
			get
			{
				return fields[column];
			}
		}

		/// <summary>
		/// The field in every locale, from the columns name + locale, e.g. titleEn and titleFr.
		/// </summary>
		public LocalizedCSVField GetLocalizedField(string name)
		{
			LocalizedCSVField field = new LocalizedCSVField();
			foreach (KeyValuePair<string, GenericCSVField> column in fields)
			{
				if (column.Key.Length > name.Length && column.Key.StartsWith(name))
				{
					field.texts[column.Key.Substring(name.Length)] = column.Value.asString();
				}
			}
			return field;
		}
	}

	public class GenericCSVField
	{
		private string value;

		public GenericCSVField(string value)
		{
			this.value = value;
		}

		public string asString()
		{
			return value;
		}

		public int asInt()
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Dates in the tables are written yyyy-MM-dd HH:mm.
		/// </summary>
		public DateTime asDateTime()
		{
			return DateTime.ParseExact(value, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		}
	}
}
