using System;

namespace LostPhone
{
	/// <summary>
	/// A message of messenger.csv; its sent column holds "sent" or "received".
	/// </summary>
	public class CSVMessengerMessage
	{
		public bool sent;
		public LocalizedCSVField text;
		public DateTime dateTime;

		public CSVMessengerMessage(GenericCSVLine line)
		{
			sent = line["sent"].asString() == "sent";
			text = line.GetLocalizedField("text");
			dateTime = line["dateTime"].asDateTime();
		}
	}
}
