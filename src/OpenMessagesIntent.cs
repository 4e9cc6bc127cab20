namespace LostPhone
{
	public class OpenMessagesIntent : AbstractIntent
	{
		private string contact;

		public OpenMessagesIntent(string contact)
		{
			this.contact = contact;
		}

		/// <summary>
		/// Opens the messages app on the contact's conversation.
		/// </summary>
		public override void Execute()
		{
			FakeOS.Instance.LoadApp("messagesfull");
			((MessagesApp)FakeOS.Instance.existingApps["messagesfull"]).OpenConversation(contact);
		}
	}
}
