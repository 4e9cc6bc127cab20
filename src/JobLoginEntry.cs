/*
 * Shows one contact's portrait and a button that opens the full list of contact names. The chosen
 * contact is kept, so the quiz can check whether the entry is empty or correct.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// One login question: a contact's portrait, answered by picking a name from the list box.
	/// </summary>
	public class JobLoginEntry : MonoBehaviour
	{
		public Image portrait;
		public Button answerButton;
		public TextMeshProUGUI answerText;

		private CSVJobContact contact;
		private CSVJobContact answer;

		public void Show(CSVJobContact contact, List<CSVJobContact> contacts)
		{
			this.contact = contact;
			// Reusing the entry for another contact clears the previous pick.
			answer = null;
			portrait.sprite = contact.portrait;
			answerText.text = LocalizationManager.Instance.GetText("powerjob-login-choose");
			// Entries can be shown again, so old listeners are cleared before one is added.
			answerButton.onClick.RemoveAllListeners();
			answerButton.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySFX("pop");
				FullscreenListBox.Instance.Open(contacts.ConvertAll(c => c.name.GetLocalizedText()), (i) =>
				{
					// The options were built from contacts in order, so the index maps straight
					// back to the contact.
					answer = contacts[i];
					answerText.text = answer.name.GetLocalizedText();
				});
			});
		}

		public bool isEmpty()
		{
			return answer == null;
		}

		public bool isCorrect()
		{
			// Compares references: only the very object passed to Show counts as right.
			return answer == contact;
		}
	}
}
