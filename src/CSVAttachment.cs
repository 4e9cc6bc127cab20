namespace LostPhone
{
	/// <summary>
	/// A row of attachments.csv; downloaded is set by AttachmentManager.
	/// </summary>
	public class CSVAttachment
	{
		public string inGameFilename;
		public bool downloaded;

		public CSVAttachment(GenericCSVLine line)
		{
			inGameFilename = line["inGameFilename"].asString();
		}
	}
}
