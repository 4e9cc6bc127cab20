/*
 * Plays named sound effects. Effects set up in the inspector are indexed by name on Awake. PlaySFX
 * looks one up, skips it if its category is muted, and plays it on the shared SFX source. The
 * per-category mute flags are loaded from ES2 storage at Start and saved back by ToggleType.
 * Priority effects also ask the audio settings app to reduce volume for the clip's length.
 */
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
public class SoundManager : MonoBehaviour {
  private static SoundManager instance;
  public static SoundManager Instance {get { return instance;}}

  public enum SoundEffectType { UI, Notification }
  [System.Serializable]
  public struct SoundEffect {
    public string name;
    public AudioClip clip;
    public SoundEffectType type;
    public float volume;
    public bool priority;
  }
  public SoundEffect[] soundEffects;
  private Dictionary<string, SoundEffect> soundEffectsDictionary = new Dictionary<string, SoundEffect>();

  public AudioSource sfxAudioSource;
  public AudioSource musicAudioSource;
  public AudioSettingsApp audioSettingsApp;

  public bool uiEnabled = true;
  public bool notificationEnabled = true;

  private void Awake() {
    instance = this;
    foreach(SoundEffect effect in soundEffects) {
      // Dictionary.Add throws on a repeated key, so each effect name must be unique.
      soundEffectsDictionary.Add(effect.name, effect);
    }
  }

  private void Start() {
    if (ES2.Exists("save?tag=SfxUiEnabled")) {
      uiEnabled = ES2.Load<bool>("save?tag=SfxUiEnabled");
    }
    if (ES2.Exists("save?tag=SfxNotificationEnabled")) {
      notificationEnabled = ES2.Load<bool>("save?tag=SfxNotificationEnabled");
    }
  }

  public void PlaySFX(string name) {
    // An unknown name throws KeyNotFoundException; a known entry with no clip only logs an error.
    SoundEffect effect = soundEffectsDictionary[name];
    if (effect.clip != null) {
      if (effect.type == SoundEffectType.UI && !uiEnabled ||
        effect.type == SoundEffectType.Notification && !notificationEnabled) {
        return;
      }
      sfxAudioSource.PlayOneShot(effect.clip, effect.volume);
      if (effect.priority) {
        audioSettingsApp.ReduceForSFX(effect.clip.length);
      }
    } else {
      Debug.LogError("Sound effect "+name+" is missing !");
    }
  }

  public void ToggleType(SoundEffectType type, bool enabled) {
    if (type == SoundEffectType.UI) {
      uiEnabled = enabled;
      ES2.Save(uiEnabled, "save?tag=SfxUiEnabled");
    } else if (type == SoundEffectType.Notification) {
      notificationEnabled = enabled;
      ES2.Save(notificationEnabled, "save?tag=SfxNotificationEnabled");
    }
  }
}
