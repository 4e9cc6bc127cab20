/*
 * Shows one song's title, artist and cover in the playlist and colors its background by selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
    public class PlaylistEntry : MonoBehaviour 
    {
        public Image coverImage;
        public Image backgroundImage;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI artistText;
        public Color defaultColor;
        public Color selectedColor;

        void Start() { }

        public void Show(MusicApp.Song song)
        {
            titleText.text = song.title;
            artistText.text = song.artist;
            coverImage.sprite = song.cover;
        }

        /// <summary>
        /// MusicApp calls this with true for the current track and false when moving away from it.
        /// </summary>
        public void SetSelected(bool selected)
        {
            backgroundImage.color = selected ? selectedColor : defaultColor;
        }
    }
}
