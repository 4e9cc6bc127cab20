/*
 * Groups messenger.csv lines into contacts in Start, then shows either a list of those contacts or
 * one contact's conversation, switching between the two views. A locale change marks the app
 * dirty, and the next resume rebuilds the list and returns to it. Back closes an open conversation
 * and otherwise leaves the press to the caller.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// Chat app: a list of contacts with their last message, and one conversation at a time.
	/// </summary>
	public class MessengerApp : AbstractApp
	{
		public Sprite[] portraits;

		[Header("List view")]
		public GameObject listView;
		public GameObjectPool contactsPool;

		[Header("Conversation view")]
		public GameObject conversationView;
		public TextMeshProUGUI conversationTitle;
		public GameObjectPool messagesPool;

		private List<CSVMessengerContact> contacts = new List<CSVMessengerContact>();

		void Start()
		{
			// Lines are grouped by their contact column, in the order of the file.
			foreach (GenericCSVLine line in CSVImporter.Instance.ParseFile("messenger"))
			{
				// Ids are matched exactly; the first line of each id gives the contact's name and
				// portrait, and later lines only add messages.
				CSVMessengerContact contact = contacts.Find(c => c.id == line["contact"].asString());
				if (contact == null)
				{
					contact = new CSVMessengerContact(line);
					// The portrait stays null when no sprite in portraits has that filename as its
					// name.
					contact.portrait = System.Array.Find(portraits, s => s.name == contact.portraitFilename);
					contacts.Add(contact);
				}
				contact.messages.Add(new CSVMessengerMessage(line));
			}

			// Registered so that a locale change sets isDirty, which OnResume checks.
			LocalizationManager.Instance.RegisterApp(this);
			RefreshList();
			// Ensures the app starts on the list view.
			CloseConversation();
		}

		private void RefreshList()
		{
			contactsPool.UnspawnAll();
			for (int i = 0; i < contacts.Count; i++)
			{
				GameObject entryGo = contactsPool.Spawn();
				// Passes the entry's position in the list along with the contact.
				entryGo.GetComponent<MessengerListEntry>().Show(contacts[i], i);
				entryGo.transform.SetAsLastSibling();
			}
			isDirty = false;
		}

		public override void OnResume()
		{
			if (isDirty)
			{
				RefreshList();
				CloseConversation();
			}
		}

		public void OpenConversation(CSVMessengerContact contact)
		{
			conversationTitle.text = contact.name.GetLocalizedText();
			messagesPool.UnspawnAll();
			foreach (CSVMessengerMessage message in contact.messages)
			{
				GameObject entryGo = messagesPool.Spawn();
				// Each line reads "sender: text"; sent messages take the localized
				// messenger-list-me text as the sender.
				entryGo.GetComponent<TextMeshProUGUI>().text = (message.sent ? LocalizationManager.Instance.GetText("messenger-list-me") : contact.name.GetLocalizedText()) + ": " + message.text.GetLocalizedText();
				entryGo.transform.SetAsLastSibling();
			}
			listView.SetActive(false);
			conversationView.SetActive(true);
		}

		private void CloseConversation()
		{
			conversationView.SetActive(false);
			listView.SetActive(true);
		}

		public override bool Back()
		{
			// While the list is showing this returns false, so the caller handles the press.
			if (conversationView.activeSelf)
			{
				CloseConversation();
				return true;
			}
			return false;
		}
	}
}
