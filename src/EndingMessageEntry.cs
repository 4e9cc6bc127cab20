/*
 * Fills one message bubble of the ending from an endgame CSV line. It shows or hides the contact's
 * name and portrait, sets the localized text and timestamp, and aligns the bubble right for sent
 * messages or left for received ones.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	public class EndingMessageEntry : MonoBehaviour
	{
		public TextMeshProUGUI name;
		public Image portrait;
		public TextMeshProUGUI messageContent;
		public TextMeshProUGUI dateTime;
		public Image background;
		public RectTransform rectTransformForAlignment;
		public VerticalLayoutGroup layoutGroupForAlignment;
		public Color sentColor;
		public Color receivedColor;

		// Use this for initialization
		void Start()
		{
			
		}

		public void Show(GenericCSVLine message, LocalizedCSVField contactName, DateTime currentDateTime)
		{
			// A null contact name hides both the name and the portrait.
			if (contactName != null)
			{
				name.text = contactName.GetLocalizedText();
				name.gameObject.SetActive(true);
				portrait.gameObject.SetActive(true);
			}
			else
			{
				name.gameObject.SetActive(false);
				portrait.gameObject.SetActive(false);
			}

			// A message is an endgame CSV line
			messageContent.gameObject.SetActive(true);
			messageContent.text = message.GetLocalizedField("text").GetLocalizedText();

			// The timestamp is the given time plus the line's "timeOffset" in minutes, so an
			// offset of 15 on 14:00 shows 14:15.
			this.dateTime.text = LocalizedDateFormat.GetSlashesDateDashTime(currentDateTime.AddMinutes(message["timeOffset"].asInt()));

			// A message is sent if its "sent" csvfield says so
			bool sent = (message["sent"].asString() == "sent");
			background.color = sent ? sentColor : receivedColor;
			layoutGroupForAlignment.childAlignment = sent ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
			// Sent bubbles anchor and pivot on the right edge, received ones on the left, which
			// together with the layout alignment puts them on opposite sides.
			rectTransformForAlignment.anchorMin = sent ? new Vector2(1, 0) : Vector2.zero;
			rectTransformForAlignment.anchorMax = sent ? Vector2.one : new Vector2(0, 1);
			rectTransformForAlignment.pivot = sent ? new Vector2(1, 0.5f) : new Vector2(0, 0.5f);
			this.dateTime.alignment = sent ? TextAlignmentOptions.TopRight : TextAlignmentOptions.TopLeft;
			
		}
	}
}
