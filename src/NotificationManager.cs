using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// Toasts that hide themselves after their time, and a notification popup that runs its intent
	/// when tapped.
	/// </summary>
	public class NotificationManager : MonoBehaviour
	{
		private static NotificationManager instance;

		public GameObject toast;
		public TextMeshProUGUI toastText;
		public GameObject popup;
		public TextMeshProUGUI popupText;
		public Button popupButton;
		public float endgameEmailDelay = 10f;

		public bool delayedNotifSent;

		private float toastTimeout;
		private AbstractIntent popupIntent;

		public static NotificationManager Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			toast.SetActive(false);
			popup.SetActive(false);
			popupButton.onClick.AddListener(OnPopupTapped);
		}

		void Update()
		{
			if (toastTimeout > 0)
			{
				toastTimeout -= Time.deltaTime;
				if (toastTimeout <= 0)
				{
					toast.SetActive(false);
				}
			}
		}

		/// <summary>
		/// A new toast replaces the one showing and restarts the time.
		/// </summary>
		public void Toast(string text, float seconds)
		{
			toastText.text = text;
			toast.SetActive(true);
			toastTimeout = seconds;
		}

		/// <summary>
		/// Tapping the popup runs the intent; a null intent only closes it.
		/// </summary>
		public void Notify(AbstractIntent intent, string text)
		{
			popupIntent = intent;
			popupText.text = text;
			popup.SetActive(true);
		}

		private void OnPopupTapped()
		{
			SoundManager.Instance.PlaySFX("pop");
			AbstractIntent intent = popupIntent;
			CloseAnyPopup();
			if (intent != null)
			{
				intent.Execute();
			}
		}

		/// <summary>
		/// Returns whether a popup was open.
		/// </summary>
		public bool CloseAnyPopup()
		{
			if (!popup.activeSelf)
			{
				return false;
			}
			popup.SetActive(false);
			popupIntent = null;
			return true;
		}

		public void DelayedNotifForEndgameEmail()
		{
			delayedNotifSent = true;
			Invoke("NotifyEndgameEmail", endgameEmailDelay);
		}

		private void NotifyEndgameEmail()
		{
			ES2.Save(true, "save?tag=EmailShouldAddEndgameEmail");
			Notify(null, LocalizationManager.Instance.GetText("notification-endgame-email"));
		}

		public void UpdateReadRecoveryEntries()
		{
			((NotesApp)FakeOS.Instance.existingApps["notes"]).CountUnreadRecoveryNotes();
		}
	}
}
