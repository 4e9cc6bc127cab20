/*
 * Reads one contact's row into localized name, job, city and company, plus age, contact count,
 * login flag and portrait filename. The portrait sprite, messages and connections start empty and
 * are filled in from outside, through the Add methods and the public fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// A row of jobcontacts.csv, with the messages and connections that JobApp adds and the login
	/// quiz's record of it.
	/// </summary>
	public class CSVJobContact
	{
		public LocalizedCSVField name;
		public LocalizedCSVField job;
		public LocalizedCSVField city;
		public LocalizedCSVField company;
		public int age;
		public int contactsCount;
		public bool showAtLogin;
		public Sprite portrait;
		public List<CSVJobMessage> messages = new List<CSVJobMessage>();
		public List<CSVJobContact> connections = new List<CSVJobContact>();
		public bool shownInLogin;
		/// <summary>
		/// Starts true; nothing in this class changes it.
		/// </summary>
		public bool neverCorrectInLogin = true;

		/// <summary>
		/// Kept private and read through GetPortraitFilename, so the sprite can be looked up by it.
		/// </summary>
		private string portraitFilename;

		public CSVJobContact(GenericCSVLine line)
		{
			name = line.GetLocalizedField("name");
			job = line.GetLocalizedField("job");
			city = line.GetLocalizedField("city");
			company = line.GetLocalizedField("company");
			// int.Parse throws on a blank or non-numeric cell, so both columns must be filled in
			// every row.
			age = line["age"].asInt();
			contactsCount = line["contactsCount"].asInt();
			// Only the exact text "true" counts; "True" or a blank cell reads false.
			showAtLogin = line["showAtLogin"].asString() == "true";
			portraitFilename = line["portrait"].asString();
		}

		public void AddMessage(CSVJobMessage message)
		{
			messages.Add(message);
		}

		public void AddConnection(CSVJobContact contact)
		{
			connections.Add(contact);
		}

		public string GetPortraitFilename()
		{
			return portraitFilename;
		}

		public static int SortByNameAscending(CSVJobContact a, CSVJobContact b)
		{
			// Compares names in the current locale by character code, so uppercase sorts before
			// lowercase and accented letters after plain ones.
			return string.CompareOrdinal(a.name.GetLocalizedText(), b.name.GetLocalizedText());
		}
	}
}
