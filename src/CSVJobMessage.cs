namespace LostPhone
{
	/// <summary>
	/// A message of jobmessages.csv, read as a messenger message.
	/// </summary>
	public class CSVJobMessage : CSVMessengerMessage
	{
		public CSVJobMessage(GenericCSVLine line) : base(line)
		{
		}
	}
}
