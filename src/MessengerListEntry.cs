/*
 * Fills one row of a messenger contact list from a contact's last message and makes the row open
 * that contact's conversation when tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace LostPhone
{
    public class MessengerListEntry : MonoBehaviour
    {
        public TextMeshProUGUI name;
        public TextMeshProUGUI message;
        public TextMeshProUGUI date;
        public Image backgroundImage;
        public Image portrait;
        public Button button;
        public Color evenColor;
        public Color oddColor;

        private void Start()
        {

        }

        public void Show(CSVMessengerContact contact, int index)
        {
            CSVMessengerMessage lastMessage = contact.GetLastMessage();
            this.name.text = contact.name.GetLocalizedText();
            // The preview is prefixed with the localized "me" label when the last message is
            // marked sent, otherwise with the contact's name, giving "Name: text".
            this.message.text = (lastMessage.sent ? LocalizationManager.Instance.GetText("messenger-list-me") : contact.name.GetLocalizedText()) + ": " + lastMessage.text.GetLocalizedText();
            this.date.text = LocalizedDateFormat.GetShortTextDate(lastMessage.dateTime);
            // Rows alternate colors by index parity, so rows 0, 2 and 4 use evenColor.
            this.backgroundImage.color = index % 2 == 0 ? evenColor : oddColor;
            this.portrait.sprite = contact.portrait;
            // Clears earlier handlers so calling Show again on the same row leaves only the
            // current contact's click handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySFX("pop");
                OpenMessages(contact);
            });
        }

        private void OpenMessages(CSVMessengerContact contact)
        {
            OpenMessengerIntent intent = new OpenMessengerIntent(contact);
            intent.Execute();
        }
    }
}
