/*
 * Fills one contacts-list row with a portrait, a localized name, the number of linked messages and
 * the contactsCount value, each count followed by a localized label.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace LostPhone
{
    public class JobContactsEntry : MonoBehaviour
    {
        public Image portrait;
        public TextMeshProUGUI contactName;
        public TextMeshProUGUI messagesCount;
        public TextMeshProUGUI connectionsCount;

        void Start()
        {

        }

        public void Show(CSVJobContact contact)
        {
            portrait.sprite = contact.portrait;
            contactName.text = contact.name.GetLocalizedText();
            messagesCount.text = contact.messages.Count.ToString() + " " + LocalizationManager.Instance.GetText("powerjob-contacts-messages");
            // This figure comes from contactsCount, while the messages figure counts the linked
            // list.
            connectionsCount.text = contact.contactsCount + " " + LocalizationManager.Instance.GetText("powerjob-contacts-connections");
        }
    }
}
