/*
 * Exercises the music app against SoundManager's music source. It checks which clip plays and
 * whether it plays, seeking, shuffle, the saved track and shuffle state across a restart, and the
 * layout at two screen sizes.
 */
using LostPhone;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class MusicTests : PhoneTest
	{
		private static AudioSource source
		{
			get { return SoundManager.Instance.musicAudioSource; }
		}

		[Fact]
		public void MusicPlayer()
		{
			Start();
			Tap("MusicIcon");
			Tap("MenuToggle");
			Shows("EntryTitle: Paper Boats", "EntryArtist: Mira Vale");
			// The second playlist entry is Paper Boats, and picking it starts playback at once.
			Tap("PlaylistEntry", 2);
			Assert.True(source.isPlaying);
			Assert.Equal("Paper Boats", source.clip.name);
			Tap("MenuToggle");
			Shows("SongTitle: Paper Boats", "SongArtist: Mira Vale", "ElapsedTime: 0:00", "TotalTime: 2:10");
		}

		[Fact]
		public void PlayPauseAndTracksWrapBothWays()
		{
			Start();
			Tap("MusicIcon");
			Shows("PlayPauseButton: Pause");
			Tap("PlayPauseButton");
			Shows("PlayPauseButton: Play");
			Tap("PlayPauseButton");
			Assert.True(source.isPlaying);
			// Prev from the first track, Night Drive, wraps to Last Train, and Next wraps back to
			// Night Drive.
			Tap("PrevButton");
			Shows("SongTitle: Last Train");
			Tap("NextButton");
			Shows("SongTitle: Night Drive");
			Assert.True(source.isPlaying);
			Tap("PlayPauseButton");
			Assert.False(source.isPlaying);
			// Pausing also saves MusicPlayerPlaying as false.
			Assert.False(ES2.Load<bool>("save?tag=MusicPlayerPlaying"));
		}

		[Fact]
		public void ShuffleNeverRepeatsTheTrack()
		{
			Start();
			Tap("MusicIcon");
			Tap("ShuffleButton");
			Shows("ShuffleButton: Shuffle: on");
			// Ten taps alternate Next and Prev, and none may land on the same clip as before.
			for (int i = 0; i < 10; i++)
			{
				string before = source.clip.name;
				Tap(i % 2 == 0 ? "NextButton" : "PrevButton");
				Assert.NotEqual(before, source.clip.name);
			}
		}

		[Fact]
		public void SeekAndTheNextTrackAtTheEnd()
		{
			Start();
			Tap("MusicIcon");
			Tap("PlayPauseButton");
			Tap("PlayPauseButton");
			Player.Drag("ProgressBar", 0.5f);
			// 0.5 × (95.55 − 0.2) = 47.675 seconds, compared to one decimal place. After 0.5 s the
			// clip is at about 48.2, which is shown as 0:48.
			Assert.Equal(0.5f * (95.55f - 0.2f), source.time, 1);
			Player.Wait(0.5f);
			Shows("ElapsedTime: 0:48");
			Player.Drag("ProgressBar", 1f);
			// Dragging to the end and waiting one second moves on to the next track, Paper Boats,
			// which is still playing.
			Player.Wait(1f);
			Assert.Equal("Paper Boats", source.clip.name);
			Assert.True(source.isPlaying);
		}

		[Fact]
		public void TrackPlayingAndShuffleAreRestored()
		{
			Start();
			Tap("MusicIcon");
			Tap("MenuToggle");
			Tap("PlaylistEntry", 3);
			Tap("MenuToggle");
			Tap("ShuffleButton");
			// The restart restores the chosen track, Last Train, still playing, with shuffle on,
			// so Next gives a different clip.
			Start();
			Assert.Equal("Last Train", source.clip.name);
			Assert.True(source.isPlaying);
			Tap("MusicIcon");
			Shows("SongTitle: Last Train");
			Shows("ShuffleButton: Shuffle: on");
			Tap("NextButton");
			Assert.NotEqual("Last Train", source.clip.name);
		}

		[Fact]
		public void LayoutFitsWideAndNarrowScreens()
		{
			Start();
			Assert.Equal(55, App<MusicApp>("music").sidebarLayoutGroup.spacing);
			// The tweak resizes AppContainer to 1920 by 1080; the sidebar spacing drops from 55 to
			// 50 and the title's maximum font size becomes 70.
			Start(tweak: () => ((RectTransform)GameObject.Find("AppContainer").transform).sizeDelta = new Vector2(1920, 1080));
			MusicApp music = App<MusicApp>("music");
			Assert.Equal(50, music.sidebarLayoutGroup.spacing);
			Assert.Equal(70, music.titleText.fontSizeMax);
		}
	}
}
