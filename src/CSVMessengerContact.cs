using System.Collections.Generic;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// A contact of messenger.csv, built from its first line; MessengerApp adds its messages.
	/// </summary>
	public class CSVMessengerContact
	{
		public string id;
		public LocalizedCSVField name;
		public string portraitFilename;
		public Sprite portrait;
		public List<CSVMessengerMessage> messages = new List<CSVMessengerMessage>();

		public CSVMessengerContact(GenericCSVLine line)
		{
			id = line["contact"].asString();
			name = line.GetLocalizedField("name");
			portraitFilename = line["portrait"].asString();
		}

		public CSVMessengerMessage GetLastMessage()
		{
			return messages[messages.Count - 1];
		}
	}
}
