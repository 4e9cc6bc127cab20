/*
 * Drives the ending cutscene, the credits and the splash screen through the PhoneTest helpers.
 * Each test seeds saved keys with ES2 before Start, then checks the labels on screen, the log and
 * the saved state as simulated time passes. Ending 1 is reached by saving EndingUnlocked as 1,
 * while ending 2 is launched directly through EndingManager.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LostPhone.Tests
{
	public class EndingTests : PhoneTest
	{
		[Fact]
		public void Ending()
		{
			// With EndingUnlocked saved as 1 before Start, the test expects the cutscene's first
			// page to be showing as soon as the phone has started.
			ES2.Save(1, "save?tag=EndingUnlocked");
			Start();
			Shows("Page1Message1: Laura?", "Page1Message2: Is it you, Laura?", "Page1Message3: Please answer.", "Page1Date: 6 Jun 2017 · 20:48");
			// Six seconds move the cutscene on by itself: page 1 is gone and page 2 is showing
			// without any tap.
			Player.Wait(6f);
			Hides("Page1Message1");
			Shows("Page2Message1: I got your alert.", "Page2Message2: I'm on my way <sprite name=\"smile\">", "Page2Date: 06-06-2017 · 21:02");
			Tap("Next");
			Shows("Page3Message1: We found her.", "Page3Name: Ben", "Page3Date: 07-06-2017 · 00:05");
			Tap("Prev");
			Shows("Page2Message1: I got your alert.");
			// Dragging the slider to 0.8 lands on page 5 and dragging it to 1 lands on page 6, so
			// these late pages are chosen by slider position rather than by the Next button.
			Player.Drag("EndingSlider", 0.8f);
			Player.Wait(0.5f);
			Shows("Page5Recipient: to the finder", "Page5Sender: Laura B.", "Page5Message1: Thank you, whoever you are.", "Page5Date: 8 Jun 2017 - 09:30");
			Player.Drag("EndingSlider", 1f);
			Player.Wait(0.5f);
			Shows("Page6Message1: The end.", "Page6Message2: Thank you for playing.", "Ending1Button: Credits");
			// After ending 1, only the first ending's credits button is expected to show.
			Hides("Ending2Button");
			// Ten more seconds leave page 6 in place, so the last page does not move on by itself.
			Player.Wait(10f);
			Shows("Page6Message1: The end.");
		}

		[Fact]
		public void EndingFadesTheMusicAndFollowsTheLocale()
		{
			ES2.Save(true, "save?tag=MusicPlayerPlaying");
			ES2.Save("Fr", "settings?tag=Locale");
			Start();
			Assert.True(SoundManager.Instance.musicAudioSource.isPlaying);
			// Within 2.1 seconds of LaunchEnding(2), the music must fade to volume 0 and stop, and
			// the ending theme must be logged as played exactly once.
			EndingManager.Instance.LaunchEnding(2);
			Player.Wait(2.1f);
			Assert.False(SoundManager.Instance.musicAudioSource.isPlaying);
			Assert.Equal(0f, SoundManager.Instance.musicAudioSource.volume);
			Assert.Equal(1, Count("[play] ending_theme"));
			// The French texts keep a space before the question mark, and the date uses French
			// month names.
			Shows("Page1Message1: Laura ?", "Page1Message2: C'est toi, Laura ?", "Page1Message3: Réponds s'il te plaît.", "Page1Date: 6 juin 2017 · 20:48");
			EndingCutscene cutscene = EndingManager.Instance.endingCutscene;
			Assert.Equal("à la personne qui l'a trouvé", cutscene.page5Recipient.text);
			Assert.False(cutscene.ending1Button.activeSelf);
			Assert.Equal("Tu as réussi <sprite name=\"heart\">", cutscene.page4Message3.text);
			// A key with no translation returns the placeholder text, and this single lookup logs
			// exactly one error.
			Assert.Equal("Missing Translation : key page7-message1 not found", cutscene.GetText("page7-message1"));
			Assert.Equal(1, Count("error: Missing Translation : key page7-message1 not found"));
		}

		[Fact]
		public void Credits()
		{
			ES2.Save(1, "save?tag=EndingUnlocked");
			Start();
			Player.Drag("EndingSlider", 1f);
			Tap("Ending1Button");
			Assert.True(ES2.Exists("achievements?tag=credits_end"));
			Shows("CreditsText: A game about a lost phone. Thank you for playing.");
			Player.Wait(2f);
			ScrollRect credits = Find<ScrollRect>("Credits");
			// Two seconds after opening, the credits are expected to have scrolled down from the
			// top to a normalized position between 0.85 and 0.95.
			Assert.InRange(credits.verticalNormalizedPosition, 0.85f, 0.95f);
			Tap("Rate");
			Assert.Contains("[open] market://details?id=", log.ToString());
			Tap("Restart");
			// Restart deletes the EndingUnlocked save and brings the logo back.
			Assert.False(ES2.Exists("save?tag=EndingUnlocked"));
			Hides("Page6Message1");
			Shows("Logo: [logo]");
		}

		[Fact]
		public void CreditsPauseOnADragThenSpeedUp()
		{
			ES2.Save(1, "save?tag=EndingUnlocked");
			Start();
			Player.Drag("EndingSlider", 1f);
			Tap("Ending1Button");
			ScrollRect credits = Find<ScrollRect>("Credits");
			// A drag to 0.5 pauses the automatic scroll: 1.8 seconds later the position is still
			// exactly 0.5. The next second moves it by less than 0.02, and the two seconds after
			// that move it by 0.07 to 0.09, about 0.04 a second, so the scroll restarts slowly and
			// then speeds up.
			Player.Drag("Credits", 0.5f);
			Player.Wait(1.8f);
			Assert.Equal(0.5f, credits.verticalNormalizedPosition);
			Player.Wait(1f);
			float afterOneSecondOfRamp = credits.verticalNormalizedPosition;
			Assert.InRange(afterOneSecondOfRamp, 0.48f, 0.4999f);
			Player.Wait(2f);
			Assert.InRange(afterOneSecondOfRamp - credits.verticalNormalizedPosition, 0.07f, 0.09f);
		}

		[Fact]
		public void Splashscreen()
		{
			Start(splash: true);
			Shows("Logo: [logo]");
			Player.Wait(3f);
			// A Space press three seconds in moves on from the logo to the disclaimer.
			Player.Press(KeyCode.Space);
			Player.Wait(1f);
			Shows("Disclaimer: This is a work of fiction. Names, characters and places are imaginary.");
			Player.Wait(3f);
			Tap("SplashTap");
			Player.Wait(0.5f);
			Shows("ContentWarningTap: Content warning", "MoreWarning: More...");
			Tap("ContentWarningTap");
			Player.Wait(0.5f);
			Tap("MoreButton");
			Player.Wait(0.5f);
			Shows("ShortWarning: This story deals with a disappearance.", "FullWarning: It mentions stalking and violence.");
			Tap("StartButton");
			Assert.True(SoundManager.Instance.musicAudioSource.isPlaying);
			// After StartButton, no Splashscreen key is left in the save.
			Assert.False(ES2.Exists("save?tag=Splashscreen"));
			Player.Wait(2.5f);
			Assert.Equal(1, Count("[sound] sms"));
			Shows("NotificationPopup: New message from Ben");
			Hides("StartButton");
			// A second boot that asks for the splash is expected to show no logo.
			Start(splash: true);
			Hides("Logo");
		}

		[Fact]
		public void SplashscreenIgnoresInputDuringItsDelays()
		{
			Start(splash: true);
			// A Space press two seconds in is too early: a second later the logo is still up.
			Player.Wait(2f);
			Player.Press(KeyCode.Space);
			Player.Wait(1f);
			Shows("Logo: [logo]");
			Player.Press(KeyCode.Space);
			Player.Wait(2f);
			Tap("SplashTap");
			// Right after this tap the disclaimer label is present with empty text, and a tap one
			// second later hides it.
			Shows("Disclaimer: ");
			Player.Wait(1f);
			Tap("SplashTap");
			Player.Wait(1f);
			Hides("Disclaimer");
			// After a Click and a Tap on the content warning and a tap on MoreButton, with no
			// waits between them, the short warning shows but the full warning stays hidden.
			Player.Click("ContentWarningTap");
			Tap("ContentWarningTap");
			Tap("MoreButton");
			Shows("ShortWarning:");
			Hides("FullWarning");
		}
	}
}
