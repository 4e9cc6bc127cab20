/*
 * Displays one checklist line with a checked or unchecked box that can be flipped in place.
 */
using TMPro;
using UnityEngine;

namespace LostPhone
{
    public class NotesChecklistEntry : MonoBehaviour
    {
        public TextMeshProUGUI contentText;
        public GameObject checkboxUnchecked;
        public GameObject checkboxChecked;

        public void Show(CSVNoteChecklistElement element)
        {
            this.contentText.text = element.text.GetLocalizedText();
            checkboxUnchecked.SetActive(!element._checked);
            checkboxChecked.SetActive(element._checked);
        }

        /// <summary>
        /// Show always leaves exactly one box active, so flipping both keeps them opposite.
        /// </summary>
        public void ToggleCheck()
        {
            checkboxUnchecked.SetActive(!checkboxUnchecked.activeSelf);
            checkboxChecked.SetActive(!checkboxChecked.activeSelf);
        }
    }
}
