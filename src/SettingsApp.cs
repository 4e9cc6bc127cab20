using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// Settings home: cloud sync of the syncable apps, language, and erasing the game. Its
	/// sub-pages (audio, network) are opened by HomeIcon buttons.
	/// </summary>
	public class SettingsApp : AbstractApp
	{
		public TextMeshProUGUI syncText;
		public Button syncButton;
		public TextMeshProUGUI languageText;
		public Button englishButton;
		public Button frenchButton;
		public Button eraseButton;

		void Start()
		{
			syncButton.onClick.AddListener(Sync);
			englishButton.onClick.AddListener(() => SetLocale("En"));
			frenchButton.onClick.AddListener(() => SetLocale("Fr"));
			eraseButton.onClick.AddListener(AskEraseData);
		}

		public override void OnResume()
		{
			UpdateDisplay();
		}

		private void UpdateDisplay()
		{
			int count = 0;
			GetSyncableApps().ForEach(a => count += a.GetSyncableElementsCount());
			syncText.text = LocalizationManager.Instance.GetText("settings-sync-count").Replace("$COUNT", count.ToString());
			syncButton.gameObject.SetActive(count > 0);
			languageText.text = LocalizationManager.Instance.GetText("settings-language");
		}

		private List<SyncableApp> GetSyncableApps()
		{
			List<SyncableApp> apps = new List<SyncableApp>();
			foreach (AbstractApp app in FakeOS.Instance.existingApps.Values)
			{
				if (app is SyncableApp)
				{
					apps.Add((SyncableApp)app);
				}
			}
			return apps;
		}

		/// <summary>
		/// Syncs every app that has something to sync.
		/// </summary>
		public void Sync()
		{
			SoundManager.Instance.PlaySFX("pop");
			GetSyncableApps().FindAll(a => a.GetSyncableElementsCount() > 0).ForEach(a => a.Sync());
			UpdateDisplay();
		}

		public void SetLocale(string locale)
		{
			SoundManager.Instance.PlaySFX("pop");
			LocalizationManager.Instance.SetLocale(locale);
			UpdateDisplay();
		}

		/// <summary>
		/// Erasing is confirmed by tapping the notification that this shows.
		/// </summary>
		public void AskEraseData()
		{
			SoundManager.Instance.PlaySFX("pop");
			NotificationManager.Instance.Notify(new EraseDataIntent(), LocalizationManager.Instance.GetText("settings-erase-confirm"));
		}

		public void EraseData()
		{
			if (FakeOS.Instance.eraseContentAchievementAvailable)
			{
				AchievementManager.Instance.Unlock("erase_content");
			}
			RestartManager.RestartGame();
		}
	}
}
