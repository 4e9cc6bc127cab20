namespace LostPhone
{
	/// <summary>
	/// A line of a note; the ticks of the checklist are saved.
	/// </summary>
	public class CSVNoteChecklistElement
	{
		public LocalizedCSVField text;
		public bool _checked;

		// For loading from the save.
		public CSVNoteChecklistElement()
		{
		}

		public CSVNoteChecklistElement(GenericCSVLine line)
		{
			text = line.GetLocalizedField("text");
		}

		public void ToggleCheck()
		{
			_checked = !_checked;
		}
	}
}
