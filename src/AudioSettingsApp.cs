using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// Settings page for the music volume and the UI and notification sounds; it also lowers the
	/// music under priority sounds and fades it out for the ending.
	/// </summary>
	public class AudioSettingsApp : AbstractApp
	{
		public Slider musicVolumeSlider;
		public AudioSource musicAudioSource;
		public ToggleButton uiSoundsToggle;
		public ToggleButton notificationSoundsToggle;
		public float reducedVolumeFactor = 0.2f;

		private float musicVolume = 1f;
		private bool inited;

		public override string family
		{
			get
			{
				return "settings";
			}
		}

		/// <summary>
		/// Runs once, whoever calls it first (FakeOS or the splashscreen).
		/// </summary>
		public void Init()
		{
			if (inited)
				return;

			if (ES2.Exists("save?tag=MusicVolume"))
			{
				musicVolume = ES2.Load<float>("save?tag=MusicVolume");
			}
			musicVolumeSlider.value = musicVolume;
			musicAudioSource.volume = musicVolume;

			musicVolumeSlider.onValueChanged.AddListener((v) =>
			{
				musicVolume = v;
				musicAudioSource.volume = v;
				ES2.Save(v, "save?tag=MusicVolume");
			});
			// The default state of each toggle shows the sounds on.
			uiSoundsToggle.onClickDefault.AddListener(() => SoundManager.Instance.ToggleType(SoundManager.SoundEffectType.UI, false));
			uiSoundsToggle.onClickAlternate.AddListener(() => SoundManager.Instance.ToggleType(SoundManager.SoundEffectType.UI, true));
			notificationSoundsToggle.onClickDefault.AddListener(() => SoundManager.Instance.ToggleType(SoundManager.SoundEffectType.Notification, false));
			notificationSoundsToggle.onClickAlternate.AddListener(() => SoundManager.Instance.ToggleType(SoundManager.SoundEffectType.Notification, true));

			inited = true;
		}

		public override void OnResume()
		{
			uiSoundsToggle.Set(SoundManager.Instance.uiEnabled);
			notificationSoundsToggle.Set(SoundManager.Instance.notificationEnabled);
		}

		/// <summary>
		/// Lowers the music for the given time, then brings it back.
		/// </summary>
		public void ReduceForSFX(float seconds)
		{
			musicAudioSource.volume = musicVolume * reducedVolumeFactor;
			Invoke("RestoreMusic", seconds);
		}

		private void RestoreMusic()
		{
			musicAudioSource.DOFade(musicVolume, 0.5f);
		}

		public void FadeOutForEnding(float seconds)
		{
			musicAudioSource.DOFade(0f, seconds);
		}
	}
}
