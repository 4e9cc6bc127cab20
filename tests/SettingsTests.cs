/*
 * Changes audio, network, language, sync and erase settings by taps, then often calls Start again
 * on the same save folder to check which choices were kept. Sound checks count the lines Player
 * writes to the log, such as "[sound] pop", so each played sound adds one to the count.
 */
using LostPhone;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class SettingsTests : PhoneTest
	{
		[Fact]
		public void Sounds()
		{
			Start();
			Tap("AudioButton");
			Shows("UiSoundsToggle: UI sounds: on");
			Tap("UiSoundsToggle");
			Shows("UiSoundsToggle: UI sounds: off");
			Tap("BackButton");
			// With UI sounds off, only one pop was logged over these three taps.
			Assert.Equal(1, Count("[sound] pop"));
			Start();
			Tap("AudioButton");
			Shows("UiSoundsToggle: UI sounds: off");
			Tap("UiSoundsToggle");
			Tap("BackButton");
			// The setting survived the restart, and turning it back on added exactly one more pop.
			Assert.Equal(2, Count("[sound] pop"));
		}

		[Fact]
		public void NotificationSoundsAndMissingClips()
		{
			// The tweak runs right after the scene is built and clears the clip of the fourth
			// sound effect, which the later assertion ties to "error".
			Start(tweak: () => GameObject.Find("Managers").GetComponent<SoundManager>().soundEffects[3].clip = null);
			Tap("AudioButton");
			Tap("NotificationSoundsToggle");
			SoundManager.Instance.PlaySFX("sms");
			SoundManager.Instance.PlaySFX("error");
			// Notification sounds are off, so the sms effect logs nothing.
			Assert.Equal(0, Count("[sound] sms"));
			Assert.Equal(1, Count("error: Sound effect error is missing !"));
			Start();
			Assert.False(SoundManager.Instance.notificationEnabled);
			Assert.True(SoundManager.Instance.uiEnabled);
		}

		[Fact]
		public void MusicVolumeIsSavedAndDuckedUnderPrioritySounds()
		{
			Start();
			Tap("AudioButton");
			Player.Drag("MusicVolumeSlider", 0.5f);
			AudioSource music = SoundManager.Instance.musicAudioSource;
			Assert.Equal(0.5f, music.volume);
			SoundManager.Instance.PlaySFX("success");
			Player.Wait(1f);
			// A priority effect ducks the music to 0.1 within a second, compared to three decimal
			// places, and 2.5 seconds in it is back at 0.5.
			Assert.Equal(0.1f, music.volume, 3);
			Player.Wait(1.5f);
			Assert.Equal(0.5f, music.volume, 3);
			Start();
			Assert.Equal(0.5f, music.volume);
		}

		[Fact]
		public void EscapeMenu()
		{
			Start();
			Tap("MenuButton");
			Shows("EscapeMenuTitle: Paused", "ResumeButton: Resume", "QuitButton: Quit");
			Player.Click("ResumeButton");
			// One frame after Resume the panel still exists; it is gone only after the 0.2 second
			// wait.
			Player.Frame();
			Assert.True(GameObject.Find("EscapeMenuPanel") != null);
			Player.Wait(0.2f);
			Hides("EscapeMenuTitle");
			Tap("MenuButton");
			// A second tap on the menu button closes the menu again.
			Tap("MenuButton");
			Hides("EscapeMenuTitle");
			Tap("MenuButton");
			Tap("QuitButton");
			Assert.Contains("[quit]", log.ToString());
		}

		[Fact]
		public void Settings()
		{
			Start();
			Tap("SettingsIcon");
			Tap("EraseButton");
			Shows("NotificationPopup: Tap here to erase all data");
			Tap("NotificationPopup");
			Assert.True(ES2.Exists("achievements?tag=erase_content"));
			// The splashscreen flag is erased, so the logo shows and the app returns home.
			Assert.False(ES2.Exists("save?tag=Splashscreen"));
			Shows("Logo: [logo]");
			Assert.Equal("home", Current);
		}

		[Fact]
		public void EraseNeedsConfirmingAndGivesTheAchievementOnlyWhileAvailable()
		{
			Start();
			Tap("SettingsIcon");
			Tap("EraseButton");
			// Backing out of the popup cancels the erase.
			Tap("BackButton");
			Hides("NotificationPopup");
			Assert.True(ES2.Exists("save?tag=Splashscreen"));
			Open("MusicIcon");
			Open("SettingsIcon");
			Tap("EraseButton");
			Tap("NotificationPopup");
			// Erasing after a trip to the music app still clears the save but gives no
			// achievement.
			Assert.False(ES2.Exists("achievements?tag=erase_content"));
			Assert.False(ES2.Exists("save?tag=Splashscreen"));
		}

		[Fact]
		public void CloudSyncCountsAndSyncs()
		{
			Start();
			Tap("SettingsIcon");
			Shows("SyncText: 2 elements to sync", "SyncButton: Sync");
			Tap("SyncButton");
			Shows("SyncText: 0 elements to sync");
			Hides("SyncButton");
			Assert.True(ES2.Load<bool>("save?tag=NotesRecoveryEnabled"));
			// Without the messages recovery flag set, syncing gives no cloud_restore achievement.
			Assert.False(ES2.Exists("achievements?tag=cloud_restore"));
			Start();
			Tap("SettingsIcon");
			Shows("SyncText: 0 elements to sync");
			Hides("SyncButton");
		}

		[Fact]
		public void LanguageSwitchOutlivesErasing()
		{
			Start();
			Tap("SettingsIcon");
			Tap("FrenchButton");
			Shows("SyncText: 2 éléments à synchroniser", "SyncButton: Sync", "LanguageText: Langue : français");
			Tap("SimButton");
			Shows("Toast: Pas de carte SIM");
			// EraseData is called directly, and the locale stays French after it.
			App<SettingsApp>("settings").EraseData();
			Player.Wait(0.5f);
			Assert.Equal("Fr", LocalizationManager.Instance.CurrentLocale);
			Open("SettingsIcon");
			Tap("EnglishButton");
			Assert.Equal("En", ES2.Load<string>("settings?tag=Locale"));
		}

		[Fact]
		public void NetworkSettings()
		{
			Start();
			Tap("NetworkButton");
			Shows("WifiToggle: Wi-Fi: off", "LocationToggle: Location: off");
			Tap("WifiToggle");
			Tap("LocationToggle");
			Shows("WifiToggle: Wi-Fi: on", "LocationToggle: Location: on");
			Tap("WifiToggle");
			Start();
			Assert.False(WifiManager.Instance.Connected);
			// Wi-Fi was turned back off before the restart, so only location stays connected.
			Assert.True(LocationManager.Instance.Connected);
			Tap("NetworkButton");
			Shows("WifiToggle: Wi-Fi: off", "LocationToggle: Location: on");
		}

		[Fact]
		public void IceAndLoginFollowTheNetwork()
		{
			Start();
			Tap("IceIcon");
			Shows("SendDisabledHint:");
			Open("JobIcon");
			Tap("NetworkButton");
			Tap("WifiToggle");
			Tap("LocationToggle");
			Tap("TasksButton");
			// With both network toggles on, the first task resumes the ice app and its send hint
			// is gone.
			Tap("ResumeTask", 1);
			Assert.Equal("ice", Current);
			Hides("SendDisabledHint");
			Tap("TasksButton");
			Tap("ResumeTask", 1);
			// The same first entry now resumes the job login.
			Assert.Equal("joblogin", Current);
			Shows("SubmitButton: Log in");
		}
	}
}
