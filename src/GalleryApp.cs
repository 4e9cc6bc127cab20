/*
 * Builds a picture gallery from the "gallery" CSV and adds inspector-assigned sprites to its rows.
 * It shows the pictures in a grid grouped by download day, and a three-page swipe view shows one
 * picture at a time. Start parses the rows, matches sprites, merges downloaded attachments and
 * draws once. After that, OnResume redraws only when attachments changed or the inherited dirty
 * flag is set. Every method shares the entries list, which is kept sorted by date, so grid order,
 * day headers and prev/next navigation all follow that sort.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.UI.Extensions;

namespace LostPhone
{
    public class GalleryApp : AbstractApp
    {
        /// <summary>
        /// Pairs a picture's grid image with its full-size image; full.name is what ties the pair
        /// to a CSV row in Start.
        /// </summary>
        [System.Serializable]
        public struct GalleryPictureSprites
        {
            public Sprite thumbnail;
            public Sprite full;
        }

		enum GalleryMode
		{
			Grid,
			Single
		}

		private List<CSVGalleryPicture> entries;
		public Transform gridViewTransform;
		private GameObjectPool _gridsPool;
		/// <summary>
		/// Lazily takes the first GameObjectPool on gridViewTransform, which spawns one grid per
		/// day; each spawned grid carries its own thumbnail pool.
		/// </summary>
		private GameObjectPool gridsPool
		{
			get
			{
				if (_gridsPool == null)
				{
					_gridsPool = gridViewTransform.GetComponents<GameObjectPool>()[0];
				}
				return _gridsPool;
			}
			set { _gridsPool = value; }
		}
		private GameObjectPool _separatorsPool;
		/// <summary>
		/// Takes the second pool on the same transform, so component order on gridViewTransform
		/// decides which pool spawns separators and which spawns grids.
		/// </summary>
		private GameObjectPool separatorsPool
		{
			get
			{
				if (_separatorsPool == null)
				{
					_separatorsPool = gridViewTransform.GetComponents<GameObjectPool>()[1];
				}
				return _separatorsPool;
			}
			set { _separatorsPool = value; }
		}
		public Transform singleViewTransform;
		public HorizontalScrollSnap swipeController;
		public Image[] singleViewPages;
		public TextMeshProUGUI metadataFilename;
		public TextMeshProUGUI metadataDateTime;

		public GalleryPictureSprites[] pictureSprites;

		private GalleryMode currentMode;
		/// <summary>
		/// Indexes entries, not the displayed pictures, so hidden attachments can sit between
		/// neighbours.
		/// </summary>
		private int selectedIndex;

		private bool started = false;

		private void Start()
		{
			entries = CSVImporter.Instance.ParseFile<CSVGalleryPicture>("gallery", l => new CSVGalleryPicture(l));

			foreach (GalleryPictureSprites p in pictureSprites)
			{
				// Drops the last four characters of the CSV filename, so a row "beach.jpg" matches
				// a sprite named "beach"; an extension of another length would not match.
				CSVGalleryPicture entry = entries.Find(e => e.filename.Substring(0, e.filename.Length - 4) == p.full.name);
				if (entry != null)
				{
					entry.thumbnail = p.thumbnail;
					entry.full = p.full;
				}
				else
				{
					Debug.LogError("Entry " + p.full.name + " not found in the .csv!");
				}
			}

			DownloadAttachments();
			UpdateDisplay();
			swipeController.OnScreenChanged += OnSwipe;

			started = true;
		}
		
		public void DownloadAttachments()
		{
			foreach (CSVAttachment att in AttachmentManager.Instance.existingAttachments)
			{
				// Targets an entry whose in-game filename matches an attachment the manager marks
				// downloaded, while the entry itself is not yet downloaded; Find repeats the same
				// test to get the first such entry.
				if (entries.Exists(e => e.inGameFilename == att.inGameFilename && att.downloaded && !e.downloaded))
				{
					entries.Find(e => e.inGameFilename == att.inGameFilename && att.downloaded && !e.downloaded).Download(FakeOS.Instance.GetCurrentDate());
				}
			}
			// Re-sorts after every merge, because UpdateDisplay's day grouping and GetPrev/GetNext
			// depend on list order.
			entries.Sort(CSVGalleryPicture.SortByDateAscending);
			// Clearing the manager flag stops OnResume from merging again until new content
			// arrives, while isDirty forces the next redraw.
			AttachmentManager.Instance.newContentAvailable = false;
			isDirty = true;
		}

		public override void OnResume()
		{
			if (started)
			{
				if (AttachmentManager.Instance.newContentAvailable)
				{
					DownloadAttachments();
				}

				if (isDirty)
				{
					UpdateDisplay();
				}
			}
		}

		/// <summary>
		/// Rebuilds the grid from scratch by returning all separators and grids to their pools,
		/// then walking entries in order. A new header and grid open whenever the dd/MM/yyyy string
		/// of downloadDateTime changes, so two pictures from one day share a grid and a third from
		/// the next day starts another.
		/// </summary>
		private void UpdateDisplay()
		{
			separatorsPool.UnspawnAll();
			gridsPool.UnspawnAll();

			string currentDate = string.Empty;
			GameObjectPool currentGrid = null;

			gridViewTransform.gameObject.SetActive(false);

			foreach (CSVGalleryPicture entry in entries)
			{
				if (!ShouldDisplay(entry))
					continue;

				// Relies on the sort: an unsorted list would repeat headers for the same day.
				if (entry.downloadDateTime.ToString("dd/MM/yyyy") != currentDate)
				{
					currentDate = entry.downloadDateTime.ToString("dd/MM/yyyy");
					GameObject separator = separatorsPool.Spawn();
					separator.transform.GetComponentInChildren<TextMeshProUGUI>().text = LocalizedDateFormat.GetShortTextDate(entry.downloadDateTime);
					separator.transform.SetAsLastSibling();
					GameObject currentGridGo = gridsPool.Spawn();
					currentGridGo.transform.SetAsLastSibling();
					currentGrid = currentGridGo.GetComponent<GameObjectPool>();
					// A reused grid may still hold old thumbnails, so its inner pool is emptied
					// first.
					currentGrid.UnspawnAll();
				}

				GameObject entryGo = currentGrid.Spawn();
				entryGo.GetComponent<Image>().sprite = entry.thumbnail;
				// A pooled thumbnail keeps its listeners, so old ones are removed first.
				entryGo.GetComponent<Button>().onClick.RemoveAllListeners();
				// The lambda captures this iteration's entry, so each button opens its own
				// picture.
				entryGo.GetComponent<Button>().onClick.AddListener(() => { OnSelectEntry(entry); });
				entryGo.transform.SetAsLastSibling();
			}

			gridViewTransform.gameObject.SetActive(true);

			isDirty = false;
		}

		private bool ShouldDisplay(CSVGalleryPicture e)
		{
			// Non-attachment pictures always show; attachments show only once downloaded.
			return !e.attachment || e.downloaded;
		}

		/// <summary>
		/// Steps backwards with wraparound until it finds a displayable entry; with five entries
		/// and index 0 it tries 4, then 3. If the start is the only displayable entry, the loop
		/// comes round and returns it.
		/// </summary>
		private CSVGalleryPicture GetPrev(int index)
		{
			CSVGalleryPicture prev;
			do
			{
				index--;
				if (index < 0)
				{
					index = entries.Count - 1;
				}
				prev = entries[index];
			} while (!ShouldDisplay(prev));
			return prev;
		}

		/// <summary>
		/// Mirrors GetPrev, wrapping from the last index to 0.
		/// </summary>
		private CSVGalleryPicture GetNext(int index)
		{
			CSVGalleryPicture next;
			do
			{
				index++;
				if (index >= entries.Count)
				{
					index = 0;
				}
				next = entries[index];
			} while (!ShouldDisplay(next));
			return next;
		}

		private void OpenSingleMode(CSVGalleryPicture entry)
        {
			ForceNavBarGradient(false);

			selectedIndex = entries.FindIndex(e => e.inGameFilename == entry.inGameFilename);
			metadataDateTime.text = LocalizedDateFormat.GetShortTextDate(entry.dateTime) + " " + LocalizedDateFormat.GetTime(entry.dateTime);
			metadataFilename.text = entry.inGameFilename;
			// Page 0 holds the previous picture and page 2 the next, so a swipe already shows the
			// right image before recentring.
			singleViewPages[0].sprite = GetPrev(selectedIndex).full;
			singleViewPages[1].sprite = entry.full;
			singleViewPages[2].sprite = GetNext(selectedIndex).full;

			currentMode = GalleryMode.Single;
			singleViewTransform.gameObject.SetActive(true);
		}

		private void CloseSingleMode()
		{
			ForceNavBarGradient(true);
			currentMode = GalleryMode.Grid;
			singleViewTransform.gameObject.SetActive(false);
		}

		/// <summary>
		/// Page 0 means a swipe back and page 2 a swipe forward, while page 1 changes nothing.
		/// After rebuilding, the scroller snaps to the centre so both neighbours stay reachable.
		/// </summary>
		private void OnSwipe(int pageIndex)
		{
			CSVGalleryPicture newEntry;
			switch (pageIndex)
			{
				case 0:
					newEntry = GetPrev(selectedIndex);
					break;
				case 2:
					newEntry = GetNext(selectedIndex);
					break;
				default:
					return;
			}
			OpenSingleMode(newEntry);

			swipeController.Center();
		}

		/// <summary>
		/// Negative direction goes back and zero or positive goes forward; unlike OnSwipe it does
		/// not recentre the scroller.
		/// </summary>
		public void Swipe(int direction)
		{
			CSVGalleryPicture newEntry;
			if (direction < 0)
			{
				newEntry = GetPrev(selectedIndex);
			}
			else
			{
				newEntry = GetNext(selectedIndex);
			}
			OpenSingleMode(newEntry);
		}

		private void OnSelectEntry(CSVGalleryPicture selectedEntry)
		{
			SoundManager.Instance.PlaySFX("pop");
			OpenSingleMode(selectedEntry);
		}

		/// <summary>
		/// Returns true when leaving single mode consumes the back action.
		/// </summary>
		public override bool Back()
		{
			if (currentMode == GalleryMode.Single)
			{
				CloseSingleMode();
				return true;
			}
			return false;
		}
	}
}
