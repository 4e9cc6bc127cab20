/*
 * Field that takes digits from the fullscreen keyboard when its button is clicked. It keeps the
 * real text in currentText and shows it on targetText, as bullets when hiddenText is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	[RequireComponent(typeof(Button))]
	public class FullscreenInput : MonoBehaviour
	{
		public bool hiddenText;
		public int maxLength = 5;
		public TextMeshProUGUI targetText;

		private string currentText;

		// Use this for initialization
		void Start()
		{
			GetComponent<Button>().onClick.AddListener(() =>
			{
				OpenFullscreenKeyboard();
			});

			// The label's starting text becomes the initial value that the keyboard opens with.
			currentText = targetText.text;
		}

		private void OpenFullscreenKeyboard()
		{
			SoundManager.Instance.PlaySFX("pop");
			FullscreenKeyboard.Instance.Open(this, maxLength);
		}

		public void SetText(string text)
		{
			currentText = text;
			if (hiddenText)
			{
				// One bullet per character, so "1234" shows as "••••" while GetText still returns
				// "1234".
				string bullets = string.Empty;
				for (int i = 0; i < currentText.Length; i++)
				{
					bullets += "•";
				}
				targetText.text = bullets;
			}
			else
			{
				targetText.text = currentText;	
			}
		}

		public string GetText()
		{
			return currentText;
		}

		public void Reset()
		{
			SetText(string.Empty);
		}
	}
}
