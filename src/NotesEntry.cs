/*
 * Fills one row of the notes list with a dated title, a text or two-line checklist preview, bold
 * styling for unread recovery notes and a per-row texture offset on the circle icon.
 */
using SELROFEN;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
    public class NotesEntry : MonoBehaviour 
    {
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI contentText;
        public GameObject iconText;
        public GameObject iconChecklist;
        public GameObject recoveryMarker;
        public Image circleImage;
        public Color defaultColor;
        public Color checklistColor;
        public CircleWithBlendedTextureMaterialModifier circleMaterialModifier;
        public Vector2 circleTextureBaseOffset;

        public void Show(int index, CSVNote note, bool overrideRead)
        {
            // An empty invariant title falls back to the note's time after the date.
            if (note.title.GetInvariantText() != string.Empty)
            {
                this.titleText.text = LocalizedDateFormat.GetShortTextDate(note.dateTime) + " - " + note.title.GetLocalizedText();
            }
            else
            {
                this.titleText.text = LocalizedDateFormat.GetShortTextDate(note.dateTime) + " - " + LocalizedDateFormat.GetTime(note.dateTime);
            }

            if (note.isList)
            {
                circleImage.color = checklistColor;
                // Checklist previews show the first two elements as dash lines, so a list note
                // needs at least two elements.
                contentText.text = '-' + note.checklistElements[0].text.GetLocalizedText() + '\n' + '-' + note.checklistElements[1].text.GetLocalizedText();
            }
            else
            {
                circleImage.color = defaultColor;
                contentText.text = note.checklistElements[0].text.GetLocalizedText();
            }
            // Bold only for recovery notes not yet read, unless the caller passes the override.
            if (!note.recovery || note.read || overrideRead)
            {
                titleText.fontStyle = FontStyles.Normal;
                contentText.fontStyle = FontStyles.Normal;
            }
            else
            {
                titleText.fontStyle = FontStyles.Bold;
                contentText.fontStyle = FontStyles.Bold;
            }
            // Offsets the blend texture by 0.375 per index horizontally and 0.375 per block of
            // eight vertically; index / 8 is integer division, so index 10 gives (3.75, 0.375).
            circleMaterialModifier.Blend_TexOffset = new Vector2(index * 0.375f, Mathf.Floor(index / 8) * 0.375f);
            recoveryMarker.SetActive(note.recovery);
            iconText.SetActive(!note.isList);
            iconChecklist.SetActive(note.isList);
        }
    }
}
