/*
 * Fills one history row with a background colour chosen by list position and the time formatted as
 * day-month-year and 24-hour time.
 */
using UnityEngine;
using LostPhone;
using TMPro;
using UnityEngine.UI;

namespace LostPhone
{
    public class ICEEntry : MonoBehaviour
    {
        public Image background;
        public Color oddColor;
        public Color evenColor;
        public TextMeshProUGUI dateTime;

        void Start()
        {

        }

        public void Show(CSVICE entry, int index)
        {
            // Index 0 gets evenColor, 1 gets oddColor, and so on.
            background.color = index % 2 == 0 ? evenColor : oddColor;
            dateTime.text = entry.dateTime.ToString("dd-MM-yyyy - HH:mm");
        }
    }
}
