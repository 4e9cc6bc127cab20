/*
 * Builds the attachment list from attachments.csv in Start and marks each one downloaded when its
 * in-game filename is in the saved list. Awake sets the singleton first, so other objects can
 * reach it from their own Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// The attachments of attachments.csv, marked downloaded from the saved list of their names.
	/// </summary>
	public class AttachmentManager : MonoBehaviour
	{
		private static AttachmentManager instance;

		public List<CSVAttachment> existingAttachments;
		public bool newContentAvailable;

		public static AttachmentManager Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			List<string> downloaded = new List<string>();
			if (ES2.Exists("save?tag=DownloadedAttachments"))
			{
				downloaded = ES2.LoadList<string>("save?tag=DownloadedAttachments");
			}
			existingAttachments = CSVImporter.Instance.ParseFile<CSVAttachment>("attachments", l => new CSVAttachment(l));
			// A filename missing from the save, or having no save at all, leaves downloaded false.
			existingAttachments.ForEach(a => a.downloaded = downloaded.Contains(a.inGameFilename));
		}
	}
}
