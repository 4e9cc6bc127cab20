/*
 * Plays the ending sequence. Launch fills each page's labels from the "ending" CSV for the current
 * locale, stamps date labels with the game clock, shows the button for the given ending, fades the
 * music and opens the first page. Update then advances pages on a countdown, and the seek bar lets
 * the player jump between pages. SetPage is the only place that changes currentPage, and it keeps
 * the bar's handle in step. Localized strings are loaded once per locale and cached in
 * endingTexts.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LostPhone
{
	public class EndingCutscene : MonoBehaviour
	{
		/// <summary>
		/// Pages in play order; the index into this array is currentPage, and the seek bar spreads
		/// 0 to 1 evenly across it.
		/// </summary>
		public Page[] pages;
		public SeekableProgressBar slider;

		public float fadeInDuration;
		public float fadeOutDuration;

		public float defaultDelay;
		/// <summary>
		/// Seconds left before the next automatic page. It is set to defaultDelay on launch and
		/// after each advance, and to the current page's duration whenever the slider value
		/// changes.
		/// </summary>
		private float currentTimeout;
		public ScrollingCredits scrollingCredits;
		public AudioSettingsApp audioSettings;
		public MusicApp musicApp;
		public AudioSource audioSource;

		[Header("Page elements")]
		public TextMeshProUGUI page1Message1;
		public TextMeshProUGUI page1Message2;
		public TextMeshProUGUI page1Message3;

		public TextMeshProUGUI page2Message1;
		public TextMeshProUGUI page2Message2;

		public TextMeshProUGUI page3Message1;
		public TextMeshProUGUI page3Name;

		public TextMeshProUGUI page4Message1;
		public TextMeshProUGUI page4Message2;
		public TextMeshProUGUI page4Message3;

		public TextMeshProUGUI page5Message1;
		public TextMeshProUGUI page5Recipient;
		public TextMeshProUGUI page5Sender;

		public TextMeshProUGUI page6Message1;
		public TextMeshProUGUI page6Message2;

		[Header("Final buttons")]
		public GameObject ending1Button;
		public GameObject ending2Button;

		private int currentPage;

		/// <summary>
		/// Cache keyed by locale, then by text key, filled lazily by GetText.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> endingTexts = new Dictionary<string, Dictionary<string, string>>();

		// Use this for initialization
		void Start ()
		{
			// Seek events from the bar are routed to Seek, which turns a 0 to 1 position into a
			// page.
			slider.onSeek.AddListener(Seek);
		}

		public void Launch(int endingId)
		{
			currentTimeout = defaultDelay;
			// Any change of the slider value restarts the countdown with the current page's own
			// duration.
			slider.onValueChanged.AddListener((t) => {
				ResetTimeout();
			});

			page1Message1.text = GetText("page1-message1");
			page1Message2.text = GetText("page1-message2");
			page1Message3.text = GetText("page1-message3");

			page2Message1.text = GetText("page2-message1");
			page2Message2.text = GetEmojiSafeText(GetText("page2-message2"));

			page3Message1.text = GetText("page3-message1");
			page3Name.text = GetText("page3-name");

			page4Message1.text = GetText("page4-message1");
			page4Message2.text = GetText("page4-message2");
			page4Message3.text = GetEmojiSafeText(GetText("page4-message3"));

			page5Message1.text = GetText("page5-message1");
			page5Recipient.text = GetText("page5-recipient");
			page5Sender.text = GetText("page5-sender");

			// The recipient label ends up as the lowercased "email-to" text, a space, then the
			// recipient.
			page5Recipient.text = LocalizationManager.Instance.GetText("email-to").ToLower() + " "  + GetText("page5-recipient");

			page6Message1.text = GetText("page6-message1");
			page6Message2.text = GetText("page6-message2");

			// Passing true includes inactive children, so date labels on hidden pages are filled
			// too.
			foreach (EndingDateTimeText d in GetComponentsInChildren<EndingDateTimeText>(true))
			{
				d.UpdateDateTime(FakeOS.Instance.GetCurrentDate());
			}

			ending1Button.SetActive(endingId == 1);
			ending2Button.SetActive(endingId == 2);

			gameObject.SetActive(true);

			audioSettings.FadeOutForEnding(2);
			// Invoke finds the method by its name string, so renaming StartEndingMusic stops this
			// call without any compile error.
			this.Invoke("StartEndingMusic", 2);
			audioSource.Play();

			SetPage(0);
		}

		/// <summary>
		/// Runs two seconds after Launch, when the audio fade has ended, and pauses the music app.
		/// </summary>
		private void StartEndingMusic()
		{
			musicApp.Pause();
		}

		// Update is called once per frame
		void Update ()
		{
			// The countdown is held while the slider is being dragged; on reaching zero it restarts
			// and the next page shows.
			if (!slider.seeking)
			{
				currentTimeout -= Time.deltaTime;
			}
			if (currentTimeout <= 0)
			{
				// After an automatic advance the countdown uses defaultDelay, not the page's
				// duration; on the last page NextPage does nothing and the countdown just keeps
				// restarting.
				currentTimeout = defaultDelay;
				NextPage();
			}
		}

		public void NextPage()
		{
			if (currentPage < pages.Length - 1)
			{
				SetPage(currentPage + 1);
			}
		}

		public void PrevPage()
		{
			if (currentPage > 0)
			{
				SetPage(currentPage - 1);
			}
		}

		/// <summary>
		/// Shows page p and hides every other page, then moves the seek handle to match.
		/// </summary>
		private void SetPage(int p)
		{
			currentPage = p;
			for (int i = 0; i < pages.Length; i++)
			{
				Page page = pages[i];
				if (i == p)
				{
					// The fade and scroll run only when the page was not already shown, so seeking
					// onto the current page does not restart its animation.
					if (!page.gameObject.activeSelf)
					{
						page.canvasGroup.DOFade(1f, fadeInDuration);
						Vector3 position = page.rectTransform.localPosition;
						position.y = 0;
						page.rectTransform.localPosition = position;
						// The page's first child starts at y 0 and rises 4 units per second of the
						// page's duration; a duration of 5 moves it to y 20 over 5 seconds.
						page.rectTransform.DOLocalMoveY(4f * page.duration, page.duration);
					}
				}
				else
				{
					if (page.gameObject.activeSelf)
					{
						page.canvasGroup.DOFade(0f, fadeOutDuration);
					}
				}
				page.gameObject.SetActive(i == p);
			}

			UpdateSliderHandlePosition();
		}

		private void ResetTimeout()
		{
			// The lookup uses whichever page is current when the slider changes.
			currentTimeout = pages[currentPage].duration;
		}

		private void Seek(float t)
		{
			// The nearest page wins: with 6 pages, t = 0.45 gives round(0.45 * 5) = round(2.25) =
			// 2.
			int page = Mathf.RoundToInt(t * (pages.Length - 1));
			if (page != currentPage)
			{
				SetPage(page);
			}
			Debug.Log("Seek");
			UpdateSliderHandlePosition();
		}

		private void UpdateSliderHandlePosition()
		{
			// Inverse of Seek: with 6 pages, page 2 puts the handle at 2 / 5 = 0.4.
			slider.value = (float)currentPage / (pages.Length - 1);
		}

		public string GetEmojiSafeText(string text)
		{
			string safeText = text;
			// Matches a colon, the shortest run of non-space characters, then a colon, such as
			// ":smile:".
			MatchCollection mc = Regex.Matches(text, @"(\:[^ ]*?\:)", RegexOptions.Multiline);
			foreach (Match m in mc)
			{
				// ":smile:" becomes <sprite name="smile">, a TextMeshPro sprite tag; every
				// occurrence of the same code is replaced at once.
				safeText = safeText.Replace(m.Value, "<sprite name=\"" + m.Value.Substring(1, (m.Value.Length - 2)) + "\">");
			}
			return safeText;
		}

		public string GetText(string key)
		{
			string locale = LocalizationManager.Instance.CurrentLocale;
			// The first request for a locale parses the whole CSV and keeps only that locale's
			// column, keyed by the "key" column.
			if (!endingTexts.ContainsKey(locale))
			{
				List<GenericCSVLine> linesForAllLocales = CSVImporter.Instance.ParseFile("ending");
				Dictionary<string, string> d = new Dictionary<string, string>();
				foreach (GenericCSVLine line in linesForAllLocales)
				{
					// Dictionary.Add throws on a key already present, so each key must appear once
					// in the CSV.
					d.Add(line["key"].asString(), line[locale].asString());
				}
				endingTexts.Add(locale, d);
			}
			if (endingTexts.ContainsKey(locale))
			{
				if (endingTexts[locale].ContainsKey(key))
				{
					return endingTexts[locale][key];
				}
				else
				{
					// The error text is returned as well as logged, so a missing key shows up on
					// screen instead of failing.
					Debug.LogError("Missing Translation : key " + key + " not found");
					return "Missing Translation : key " + key + " not found";
				}
			}
			else
			{
				Debug.LogError("Missing Translation : locale " + locale + " not found");
				return "Missing Translation : locale " + locale + " not found";
			}
		}
	}

	/// <summary>
	/// One Inspector entry per cutscene page, with its root object and its display time in seconds.
	/// The RectTransform and CanvasGroup are looked up on first use and cached.
	/// </summary>
	[Serializable]
	public class Page
	{
		public GameObject gameObject;
		public float duration;

		private RectTransform _rectTransform;
		private CanvasGroup _canvasGroup;

		public RectTransform rectTransform
		{
			get
			{
				if (_rectTransform == null)
				{
					// The scrolling content is the root's first child, not the root itself.
					_rectTransform = gameObject.transform.GetChild(0).GetComponent<RectTransform>();
				}
				return _rectTransform;
			}
		}

		public CanvasGroup canvasGroup
		{
			get
			{
				if (_canvasGroup == null)
				{
					_canvasGroup = gameObject.GetComponent<CanvasGroup>();
				}
				return _canvasGroup;
			}
		}
	}
}
