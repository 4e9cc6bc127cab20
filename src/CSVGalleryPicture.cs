using System;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// A row of gallery.csv. Attachments only show once downloaded, and are then dated by their
	/// download.
	/// </summary>
	public class CSVGalleryPicture
	{
		public string filename;
		public string inGameFilename;
		public DateTime dateTime;
		public bool attachment;
		public bool downloaded;
		public DateTime downloadDateTime;
		public Sprite thumbnail;
		public Sprite full;

		public CSVGalleryPicture(GenericCSVLine line)
		{
			filename = line["filename"].asString();
			inGameFilename = line["inGameFilename"].asString();
			dateTime = line["dateTime"].asDateTime();
			attachment = line["attachment"].asString() == "true";
			downloadDateTime = dateTime;
		}

		public void Download(DateTime date)
		{
			downloaded = true;
			downloadDateTime = date;
		}

		public static int SortByDateAscending(CSVGalleryPicture a, CSVGalleryPicture b)
		{
			return a.downloadDateTime.CompareTo(b.downloadDateTime);
		}
	}
}
