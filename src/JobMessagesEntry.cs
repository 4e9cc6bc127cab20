/*
 * Fills one job-message row with the message text, its dashed date and time, and the sender's
 * portrait.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	public class JobMessagesEntry : MonoBehaviour
	{
		// Set by JobApp: messages that Laura sent show her portrait.
		public static Sprite lauraPortrait;

		public Image portrait;
		public TextMeshProUGUI messageText;
		public TextMeshProUGUI dateText;

		public void Show(CSVJobContact contact, CSVJobMessage message)
		{
			messageText.text = message.text.GetLocalizedText();
			// For example 06-06-2017 · 14:05 in either locale.
			dateText.text = LocalizedDateFormat.GetDashesDateMiddotTime(message.dateTime);
			portrait.sprite = message.sent ? lauraPortrait : contact.portrait;
		}
	}
}
