using System;
using System.Collections.Generic;

namespace LostPhone
{
	/// <summary>
	/// A note of notes.csv. A plain note keeps its text in its first element; a checklist has one
	/// element per row sharing its title.
	/// </summary>
	public class CSVNote
	{
		public LocalizedCSVField title;
		public DateTime dateTime;
		public bool recovery;
		public bool read;
		public bool isList;
		public List<CSVNoteChecklistElement> checklistElements = new List<CSVNoteChecklistElement>();

		public CSVNote(GenericCSVLine line)
		{
			title = line.GetLocalizedField("title");
			dateTime = line["dateTime"].asDateTime();
			recovery = line["recovery"].asString() == "true";
			isList = line["isList"].asString() == "true";
			AddElement(line);
		}

		public void AddElement(GenericCSVLine line)
		{
			checklistElements.Add(new CSVNoteChecklistElement(line));
		}

		public static int SortByDateDescending(CSVNote a, CSVNote b)
		{
			return b.dateTime.CompareTo(a.dateTime);
		}
	}
}
