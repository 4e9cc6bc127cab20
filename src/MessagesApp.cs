using TMPro;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// Text messages: one conversation at a time, from messages.csv, in message bubbles.
	/// </summary>
	public class MessagesApp : AbstractApp
	{
		public TextMeshProUGUI titleText;
		public GameObjectPool messagesPool;

		public override string family
		{
			get
			{
				return "messages";
			}
		}

		/// <summary>
		/// Received messages show the contact's name and portrait; sent ones do not.
		/// </summary>
		public void OpenConversation(string contact)
		{
			titleText.text = contact;
			messagesPool.UnspawnAll();
			foreach (GenericCSVLine line in CSVImporter.Instance.ParseFile("messages"))
			{
				if (line["contact"].asString() != contact)
					continue;

				bool sent = line["sent"].asString() == "sent";
				GameObject entryGo = messagesPool.Spawn();
				entryGo.GetComponent<EndingMessageEntry>().Show(line, sent ? null : line.GetLocalizedField("name"), FakeOS.Instance.GetCurrentDate());
				entryGo.transform.SetAsLastSibling();
			}
		}
	}
}
