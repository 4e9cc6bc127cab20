namespace LostPhone
{
	public class OpenMessengerIntent : AbstractIntent
	{
		private CSVMessengerContact contact;

		public OpenMessengerIntent(CSVMessengerContact contact)
		{
			this.contact = contact;
		}

		/// <summary>
		/// Opens the messenger on the contact's conversation.
		/// </summary>
		public override void Execute()
		{
			FakeOS.Instance.LoadApp("messenger");
			((MessengerApp)FakeOS.Instance.existingApps["messenger"]).OpenConversation(contact);
		}
	}
}
