/*
 * Tests the phone shell: the boot state and restored saves, the back and home buttons, the app
 * stack and settings pages, and toasts. It also covers the nav bar gradient and its overrides, the
 * recent-apps task manager and its saved families, and the fullscreen numeric keyboard.
 */
using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class NavigationTests : PhoneTest
	{
		[Fact]
		public void StartThePhone()
		{
			Start();
			Assert.Equal("home", Current);
			// A fresh boot knows 12 apps, and the clock starts within a minute after 14:00 on 6
			// June 2017.
			Assert.Equal(12, FakeOS.Instance.existingApps.Count);
			Shows("MusicIcon: Music");
			Assert.InRange(FakeOS.Instance.GetCurrentDate(), new DateTime(2017, 6, 6, 14, 0, 0), new DateTime(2017, 6, 6, 14, 1, 0));
			// The first track's total time, 1:35, is already set before the music app is opened.
			Assert.Equal("1:35", App<MusicApp>("music").totalTimeText.text);
			Assert.Equal(1f, App<AudioSettingsApp>("audiosettings").musicVolumeSlider.value);
		}

		[Fact]
		public void StartRestoresTheSavedClockAndVolume()
		{
			// A saved clock and music volume are seeded before Start, and both the audio source
			// and the volume slider must pick up 0.4.
			ES2.Save(new DateTime(2017, 6, 9, 8, 30, 0), "save?tag=CurrentDate");
			ES2.Save(0.4f, "save?tag=MusicVolume");
			Start();
			Assert.InRange(FakeOS.Instance.GetCurrentDate(), new DateTime(2017, 6, 9, 8, 30, 0), new DateTime(2017, 6, 9, 8, 31, 0));
			Assert.Equal(0.4f, SoundManager.Instance.musicAudioSource.volume);
			Assert.Equal(0.4f, App<AudioSettingsApp>("audiosettings").musicVolumeSlider.value);
		}

		[Fact]
		public void Navigate()
		{
			Start();
			Tap("MusicIcon");
			Assert.Equal("music", Current);
			Shows("SongTitle: Night Drive");
			Tap("BackButton");
			Assert.Equal("home", Current);
			Hides("SongTitle");
			Tap("NotesIcon");
			Tap("HomeButton");
			Assert.Equal("home", Current);
			Hides("NoteTitle");
			Tap("SettingsIcon");
			// Home from the audio settings leaves the settings stack, so Back from home stays on
			// home.
			Tap("AudioSettingsButton");
			Tap("HomeButton");
			Tap("BackButton");
			Assert.Equal("home", Current);
		}

		[Fact]
		public void NavBarIsLockedOnlyWhileAnAppOpens()
		{
			Start();
			// Back and home clicks made while the music app is still opening are dropped: half a
			// second later music is still current, and a later Back works.
			Player.Click("MusicIcon");
			Player.Click("BackButton");
			Player.Click("HomeButton");
			Player.Wait(0.5f);
			Assert.Equal("music", Current);
			Tap("BackButton");
			Assert.Equal("home", Current);
		}

		[Fact]
		public void StackMovesReopenedAppsUpAndSettingsPagesReplaceEachOther()
		{
			Start();
			Tap("MusicIcon");
			// NetworkButton opens networksettings over settings, and AudioButton then replaces it,
			// so the Back presses go to settings, then music, then home.
			Tap("NetworkButton");
			Assert.Equal("networksettings", Current);
			Tap("AudioButton");
			Assert.Equal("audiosettings", Current);
			Tap("BackButton");
			Assert.Equal("settings", Current);
			Tap("BackButton");
			Assert.Equal("music", Current);
			Tap("BackButton");
			Assert.Equal("home", Current);
		}

		[Fact]
		public void SimAndBatteryShowToastsThatGo()
		{
			Start();
			Tap("SimButton");
			Shows("Toast: No SIM card");
			Tap("BatteryButton");
			// The battery toast starts with "Battery: ", and both toasts are gone two seconds
			// later.
			Shows("Toast: Battery: ");
			Player.Wait(2f);
			Hides("Toast:");
		}

		[Fact]
		public void NavBarGradientFollowsTheAppUnlessOverridden()
		{
			Start();
			FakeOS os = FakeOS.Instance;
			Tap("GalleryIcon");
			Assert.True(os.navBarGradientState);
			Assert.Equal(1f, os.navBarGradient.color.a);
			// Overrides are keyed, and the last one added wins. Adding a as false and then b as
			// true gives true. Adding a again puts it above b, giving false, and removing a
			// returns to b's true. With none left, the home screen's own state applies: off, with
			// alpha 0.
			os.AddNavBarGradientOverride("a", false);
			os.AddNavBarGradientOverride("b", true);
			Assert.True(os.navBarGradientState);
			os.AddNavBarGradientOverride("a", false);
			Assert.False(os.navBarGradientState);
			os.RemoveNavBarGradientOverride("a");
			Assert.True(os.navBarGradientState);
			os.RemoveNavBarGradientOverride("b");
			Tap("HomeButton");
			Assert.False(os.navBarGradientState);
			Assert.Equal(0f, os.navBarGradient.color.a);
		}

		[Fact]
		public void EraseContentAchievementEndsOutsideItsApps()
		{
			Start();
			Tap("SettingsIcon");
			// The erase-content achievement is available inside settings, is lost once another app
			// is opened, and stays lost after a restart.
			Assert.True(FakeOS.Instance.eraseContentAchievementAvailable);
			Open("MusicIcon");
			Assert.False(FakeOS.Instance.eraseContentAchievementAvailable);
			Start();
			Assert.False(FakeOS.Instance.eraseContentAchievementAvailable);
		}

		[Fact]
		public void RecentApps()
		{
			Start();
			Tap("MusicIcon");
			Open("NotesIcon");
			Tap("TasksButton");
			// Both opened apps are listed as tasks, and the home screen is not.
			Shows("TaskName: Music");
			Shows("TaskName: Notes");
			Hides("TaskName: home");
			// Resuming the first task goes back to music and closes the task manager.
			Tap("ResumeTask", 1);
			Assert.Equal("music", Current);
			Assert.False(TaskManager.Instance.isOpen);
			// Opened again while it fades out, it stays open.
			Tap("TasksButton");
			Player.Click("BackButton");
			Tap("TasksButton");
			Shows("TaskName: Music");
		}

		[Fact]
		public void RecentAppsCloseOneFamilyOrAll()
		{
			Start();
			Tap("MusicIcon");
			Tap("NetworkButton");
			Tap("TasksButton");
			// Music and settings form two families, so two TaskName labels show. Closing the
			// second removes settings and leaves the phone on home.
			Assert.Equal(2, Player.Screen().Split("TaskName:").Length - 1);
			Tap("CloseTask", 2);
			Hides("TaskName: Settings");
			Shows("TaskName: Music");
			Assert.Equal("home", Current);
			Tap("CloseAllTasks");
			Hides("TaskName");
			// CloseAllTasks also empties the saved TaskManagerTaskFamilies list.
			Assert.Empty(ES2.LoadList<TaskFamily>("save?tag=TaskManagerTaskFamilies"));
		}

		[Fact]
		public void TaskFamiliesAreSavedAndCutToTheirFirstApp()
		{
			ES2.Save(true, "save?tag=JobLoginUnlocked");
			Start();
			Tap("NetworkButton");
			Open("JobIcon");
			Player.Wait(0.5f);
			List<TaskFamily> families = ES2.LoadList<TaskFamily>("save?tag=TaskManagerTaskFamilies");
			// The saved stacks keep each app in order, settings then networksettings, with job in
			// a family of its own. After a restart, resuming the first family opens settings, its
			// first app, rather than networksettings.
			Assert.Equal(new[] { "settings", "networksettings" }, families[0].stack);
			Assert.Equal(new[] { "job" }, families[1].stack);
			Start();
			Tap("TasksButton");
			Tap("ResumeTask", 1);
			Assert.Equal("settings", Current);
		}

		[Fact]
		public void NumericInput()
		{
			Start();
			Tap("NetworkButton");
			Tap("WifiPassword");
			Tap("Key1");
			// Number-row and keypad keys both type digits, so 1, 2 and 3 give 123.
			Player.Press(KeyCode.Alpha2);
			Player.Press(KeyCode.Keypad3);
			Shows("KeyboardDisplay: 123");
			Tap("Submit");
			Hides("KeyboardDisplay");
			// The field shows one bullet per digit, while GetText returns the digits themselves.
			Shows("WifiPassword: •••");
			Assert.Equal("123", Find<FullscreenInput>("WifiPassword").GetText());
		}

		[Fact]
		public void KeyboardKeepsItsLengthAndClosesWithoutWriting()
		{
			Start();
			Tap("NetworkButton");
			Tap("WifiPassword");
			for (int i = 0; i < 7; i++)
			{
				// Seven presses leave five nines, so input stops at five digits. A tapped
				// Backspace and a pressed Backspace remove one digit each, leaving 999.
				Player.Press(KeyCode.Alpha9);
			}
			Shows("KeyboardDisplay: 99999");
			Tap("Backspace");
			Player.Press(KeyCode.Backspace);
			Shows("KeyboardDisplay: 999");
			// Back and Home both close the keyboard without writing to the field and leave
			// networksettings current, while Return writes the typed text as Submit does.
			Tap("BackButton");
			Hides("KeyboardDisplay");
			Assert.Equal("networksettings", Current);
			Tap("WifiPassword");
			Tap("Key4");
			Tap("HomeButton");
			Assert.Equal("networksettings", Current);
			Assert.Equal("", Find<FullscreenInput>("WifiPassword").GetText());
			Tap("WifiPassword");
			Player.Press(KeyCode.Keypad8);
			Player.Press(KeyCode.Return);
			Assert.Equal("8", Find<FullscreenInput>("WifiPassword").GetText());
		}
	}
}
