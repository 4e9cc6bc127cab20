/*
 * Runs a music player over a fixed playlist. Init builds one pooled playlist row per song,
 * restores the saved track, play state and shuffle flag through ES2, wires the buttons, and starts
 * a repeating timer that drives the progress bar. Track changes go through SetTrack, which saves
 * the index, swaps the clip and labels, and resumes playback only if audio was already playing.
 * Next and Prev wrap around the list unless shuffle is on, in which case they pick a random
 * different track. The layout switches between two hard-coded sets of sizes depending on the
 * parent's width-to-height ratio.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
    public class MusicApp : AbstractApp
    {
        /// <summary>
        /// Set near the end of Init; OnResume does nothing until it is true.
        /// </summary>
        private bool started = false;

        [Header("Data & features")]
        public Song[] playlist;
        public GameObjectPool playlistEntriesPool;
        public AudioSource audioSource;
        /// <summary>
        /// Index into both playlist and playlistEntries, which share order because Init adds one
        /// entry per song in sequence.
        /// </summary>
        private int currentSongIndex = 0;
        private bool shuffle = false;

        [Header("General interface")]
        public ToggleButton menuToggle;
        public VerticalLayoutGroup sidebarLayoutGroup;

        [Header("Player interface")]
        public GameObject playerView;
        public Image coverImage;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI artistText;
        public SeekableProgressBar progressBar;
        public ToggleButton playPauseButton;
        public ToggleButton shuffleButton;
        public Button nextButton;
        public Button prevButton;
        public TextMeshProUGUI elapsedTimeText;
        public TextMeshProUGUI totalTimeText;
        /// <summary>
        /// Seconds between UpdateProgressBar calls, also used as the end-of-track margin that
        /// triggers Next.
        /// </summary>
        public float progressBarRefreshRate = 0.2f;

        [Header("Playlist interface")]
        public GameObject playlistView;
        /// <summary>
        /// Row components in playlist order, indexed by song index for selection highlighting.
        /// </summary>
        private List<PlaylistEntry> playlistEntries = new List<PlaylistEntry>();

        [Header("Aspect ratio adjustment")]
        public RectTransform parentTransform;
        /// <summary>
        /// Parent width divided by height, measured once in Init and read by UpdateDisplay.
        /// </summary>
        private float aspectRatio;
        public RectTransform playerViewRectTransform;
        public RectTransform coverContainerRectTransform;
        public RectTransform playerControlsRectTransform;
        public LayoutElement titleLayoutElement;
        public LayoutElement artistLayoutElement;
        public LayoutElement timesLayoutElement;
        /// <summary>
        /// Guards Init so the rows and listeners are created only once, whether Init runs from
        /// Start or from an outside call first.
        /// </summary>
        private bool inited;


        [System.Serializable]
        public struct Song
        {
            public string title;
            public string artist;
            public AudioClip audioClip;
            public Sprite cover;
        }

        void Start()
        {
            if (!inited)
            {
                Init();
            }
        }

        public void Init()
        {
            if (inited)
                return;
            int i = 0;
            foreach (Song song in playlist)
            {
                var playlistEntryInstance = playlistEntriesPool.Spawn();
                playlistEntryInstance.transform.SetAsLastSibling();
                playlistEntryInstance.GetComponent<PlaylistEntry>().Show(song);
                playlistEntries.Add(playlistEntryInstance.GetComponent<PlaylistEntry>());
                // hack
                // https://docs.unity3d.com/ScriptReference/Events.UnityAction.html
                int identifier = i;
                // Clears any existing click handlers before binding this row to its own copied
                // index.
                playlistEntryInstance.GetComponent<Button>().onClick.RemoveAllListeners();
                playlistEntryInstance.GetComponent<Button>().onClick.AddListener(() => ManualSetTrack(identifier));
                i++;
            }


            // fetch data
            if (ES2.Exists("save?tag=MusicPlayerCurrentTrack"))
            {
                // A saved index is used as is; with no save the first track is selected.
                currentSongIndex = ES2.Load<int>("save?tag=MusicPlayerCurrentTrack");
            }
            else
            {
                currentSongIndex = 0;
            }
            // Loads the restored track and highlights its row; playback starts below only if the
            // saved flag says it was playing.
            SetTrack(currentSongIndex);

            if (ES2.Exists("save?tag=MusicPlayerPlaying"))
            {
                if (ES2.Load<bool>("save?tag=MusicPlayerPlaying"))
                {
                    Play();
                    playPauseButton.Set(true);
                }
                else
                {
                    playPauseButton.Set(false);
                }
            }
            else
            {
                // With no saved flag the toggle is set to true without calling Play, so the track
                // is loaded but not started.
                playPauseButton.Set(true);
            }

            if (ES2.Exists("save?tag=MusicPlayerShuffle"))
            {
                if (ES2.Load<bool>("save?tag=MusicPlayerShuffle"))
                {
                    // ToggleShuffle flips the false default to true and writes the flag back; here
                    // the shuffle button's false state goes with shuffle on, and true with shuffle
                    // off.
                    ToggleShuffle();
                    shuffleButton.Set(false);
                }
                else
                {
                    shuffleButton.Set(true);
                }
            }
            else
            {
                shuffleButton.Set(true);
            }

            // refresh progress bar
            InvokeRepeating(nameof(UpdateProgressBar), 0.0f, progressBarRefreshRate);

            // hook up events
            progressBar.onSeek.AddListener((t) => Seek(t));
            // The play/pause toggle fires Pause from its default state and Play from its alternate
            // state.
            playPauseButton.onClickDefault.AddListener(() => { SoundManager.Instance.PlaySFX("pop"); Pause(); });
            playPauseButton.onClickAlternate.AddListener(() => { Play(); SoundManager.Instance.PlaySFX("pop"); });
            shuffleButton.onClick.AddListener(() => { ToggleShuffle(); SoundManager.Instance.PlaySFX("pop"); });
            nextButton.onClick.AddListener(() => { Next(); SoundManager.Instance.PlaySFX("pop"); });
            prevButton.onClick.AddListener(() => { Prev(); SoundManager.Instance.PlaySFX("pop"); });
            // The menu toggle switches between the playlist view and the player view the same way.
            menuToggle.onClickDefault.AddListener(() => { SoundManager.Instance.PlaySFX("pop"); OpenPlaylistView(); });
            menuToggle.onClickAlternate.AddListener(() => { SoundManager.Instance.PlaySFX("pop"); OpenPlayerView(); });

            // Set before the layout pass so later OnResume calls refresh the display.
            started = true;

            // Aspect ratio adjustments
            this.aspectRatio = parentTransform.rect.width / parentTransform.rect.height;
            OpenPlayerView();   // initial
            UpdateDisplay();
            inited = true;
        }

        public override void OnResume()
        {
            // Skips layout work until Init has run, since aspectRatio and the views are set up
            // there.
            if (!started)
                return;
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            // Ratios above 0.625 get the smaller sizes; e.g. a 1080 by 1920 parent gives 0.5625
            // and takes the larger sizes in the else branch.
            if (aspectRatio > 0.625f)
            {
                sidebarLayoutGroup.spacing = 50;
                sidebarLayoutGroup.padding.top = 500;
                titleText.fontSizeMax = 70;
                artistText.fontSizeMax = 60;
                elapsedTimeText.fontSize = 38;
                totalTimeText.fontSize = 38;

                // Only the bottom offset changes; the current x offset is kept.
                coverContainerRectTransform.offsetMin = new Vector2(coverContainerRectTransform.offsetMin.x, 320);
                playerViewRectTransform.offsetMin = new Vector2(playerViewRectTransform.offsetMin.x, 250);
                playerControlsRectTransform.offsetMin = new Vector2(130, playerControlsRectTransform.offsetMin.y);
                playerControlsRectTransform.offsetMax = new Vector2(-160, playerControlsRectTransform.offsetMax.y);
                playerControlsRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 298);

                titleLayoutElement.preferredHeight = 82f;
                artistLayoutElement.preferredHeight = 75f;
                timesLayoutElement.preferredHeight = 70f;
            }
            else
            {
                sidebarLayoutGroup.spacing = 55;
                sidebarLayoutGroup.padding.top = 550;
                titleText.fontSizeMax = 97;
                artistText.fontSizeMax = 83;
                elapsedTimeText.fontSize = 45;
                totalTimeText.fontSize = 45;

                coverContainerRectTransform.offsetMin = new Vector2(coverContainerRectTransform.offsetMin.x, 390);
                playerViewRectTransform.offsetMin = new Vector2(playerViewRectTransform.offsetMin.x, 310);
                playerControlsRectTransform.offsetMin = new Vector2(50, playerControlsRectTransform.offsetMin.y);
                playerControlsRectTransform.offsetMax = new Vector2(-80, playerControlsRectTransform.offsetMax.y);
                playerControlsRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 365);

                titleLayoutElement.preferredHeight = 120f;
                artistLayoutElement.preferredHeight = 100f;
                timesLayoutElement.preferredHeight = 80f;
            }
        }

        private void OpenPlaylistView()
        {
            playerView.SetActive(false);
            playlistView.SetActive(true);
        }

        private void OpenPlayerView()
        {
            playerView.SetActive(true);
            playlistView.SetActive(false);
        }

        private void SetTrack(int index)
        {
            // Persists the index so Init restores this track next time.
            ES2.Save(index, "save?tag=MusicPlayerCurrentTrack");

            // Only highlights the new row; ManualSetTrack, Next and Prev clear the previous row
            // before getting here.
            playlistEntries[index].SetSelected(true);

            // Captured before Stop, so a track change keeps playing if audio was playing and stays
            // silent otherwise.
            bool wasPlaying = audioSource.isPlaying;
            audioSource.Stop();
            audioSource.time = 0f;

            Song track = playlist[index];
            audioSource.clip = track.audioClip;
            coverImage.sprite = track.cover;
            titleText.text = track.title;
            artistText.text = track.artist;
            float songTotalTime = track.audioClip.length;
            // Minutes and zero-padded seconds; e.g. 125.7 s gives 2 and 5, shown as "2:05".
            totalTimeText.text = string.Format("{0}:{1:00}", Mathf.FloorToInt(songTotalTime / 60), Mathf.FloorToInt(songTotalTime % 60));
            elapsedTimeText.text = "0:00";

            if (wasPlaying)
            {
                audioSource.Play();
            }

            // Refreshes the bar right away instead of waiting for the next repeating tick.
            UpdateProgressBar();
        }

        private void UpdateProgressBar()
        {
            // Advances once playback is within one refresh interval of the clip's end; e.g. a 180
            // s clip with a 0.2 s interval calls Next from 179.8 s.
            if (audioSource.time >= audioSource.clip.length - progressBarRefreshRate)
            {
                Next();
            }
            else
            {
                // While the bar is being dragged its value isn't overwritten by the timer.
                if (!progressBar.seeking)
                {
                    // Normalized position from 0 to 1, e.g. 45 s of 180 s gives 0.25.
                    progressBar.value = audioSource.time / audioSource.clip.length;
                    UpdateElapsedTime();
                }
            }
        }

        private void UpdateElapsedTime()
        {
            float elapsedSeconds = audioSource.time;
            elapsedTimeText.text = string.Format("{0}:{1:00}", Mathf.FloorToInt(elapsedSeconds / 60), Mathf.FloorToInt(elapsedSeconds % 60));
        }

        private void Seek(float t)
        {
            // Uses the bar's current value rather than t and scales by the length minus the end
            // margin, so a value of 1.0 on a 180 s clip with 0.2 s margin sets 179.8 s, which the
            // call just below treats as the end and moves to the next track.
            audioSource.time = progressBar.value * (audioSource.clip.length - progressBarRefreshRate);
            UpdateProgressBar();
        }

        public void Play()
        {
            // Saves the playing flag that Init reads to decide whether to resume playback.
            ES2.Save(true, "save?tag=MusicPlayerPlaying");
            audioSource.Play();
        }

        public void Pause()
        {
            ES2.Save(false, "save?tag=MusicPlayerPlaying");
            audioSource.Pause();
        }

        // Returns true if songs were shuffled (should bypass normal prev/next track logic given to Next() & Prev())
        private bool BypassBeforeChangeTrack()
        {
            // Clears the current row's highlight whether or not shuffle takes over the track
            // change.
            playlistEntries[currentSongIndex].SetSelected(false);
            if (shuffle)
            {
                SetRandomTrack();
                return true;
            }

            return false;
        }

        public void ManualSetTrack(int index)
        {
            // Tapping the already selected row does nothing, not even restarting playback.
            if (currentSongIndex == index)
            {
                return;
            }

            playlistEntries[currentSongIndex].SetSelected(false);
            currentSongIndex = index;

            SetTrack(currentSongIndex);
            // A manual pick starts playing and sets the play/pause toggle to match.
            playPauseButton.Set(true);
            Play();
        }

        public void Next()
        {
            if (BypassBeforeChangeTrack())
            {
                return;
            }

            currentSongIndex++;
            // Wraps past the last song to the first, e.g. index 4 of a 5-song list goes to 0.
            if (currentSongIndex >= playlist.Length)
            {
                currentSongIndex = 0;
            }

            SetTrack(currentSongIndex);
        }

        public void Prev()
        {
            if (BypassBeforeChangeTrack())
            {
                return;
            }

            currentSongIndex--;
            if (currentSongIndex < 0)
            {
                // Wraps before the first song to the last.
                currentSongIndex = playlist.Length - 1;
            }

            SetTrack(currentSongIndex);
        }

        public void SetRandomTrack()
        {
            int index = 0;
            // With one song the loop is skipped and index 0 is used, since no different track
            // exists; otherwise Random.Range with int bounds excludes the upper bound and the draw
            // repeats until it differs from the current index.
            if (playlist.Length > 1)
            {
                do
                {
                    index = Random.Range(0, playlist.Length);
                } while (index == currentSongIndex);
            }

            currentSongIndex = index;
            SetTrack(currentSongIndex);
        }

        public void ToggleShuffle()
        {
            // Flips and persists the flag; Next and Prev read it through BypassBeforeChangeTrack,
            // including the automatic advance at track end.
            shuffle = !shuffle;
            ES2.Save(shuffle, "save?tag=MusicPlayerShuffle");
        }
    }
}
