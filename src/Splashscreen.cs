/*
 * Runs the first-launch intro: a localized logo, then a disclaimer, then a content-warning panel
 * that reveals in taps, after which Launch fades everything out and starts play. Each main screen
 * waits progressDelay seconds before a blinking prompt appears and any key advances; every screen
 * change goes through ChangeState, which restarts that wait. PostLaunch saves a flag, and once
 * that flag exists Start deactivates the object and skips it all.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone {
public class Splashscreen : MonoBehaviour {
  public enum SplashscreenState { Logo, Disclaimer, ContentWarning }

  public enum ContentWarningState { Hidden, Short, Full }
  private CanvasGroup canvasGroup;

  private SplashscreenState currentState;
  private ContentWarningState currentContentWarningState;

  [Header("Main screen components")]
  public GameObject mainContainer;
  public TextMeshProUGUI blinkText;
  private Tween blinkTween;
  public Sprite logoDefault;
  public Sprite logoKr;
  public Sprite logoZh;
  public Image logoImage;
  public TextMeshProUGUI disclaimerText;
  [Header("Content Warning screen components")]
  public CanvasGroup contentWarningContainer;
  public Graphic shortCWText;
  public Graphic fullCWText;
  public Graphic moreCWText;
  public GameObject moreCWButton;

  public AudioSettingsApp audioSettingsApp;
  public MusicApp musicPlayerApp;

  private bool canProgress;
  private bool launched;

  private float progressTimeout;
  private bool canProgressCW;

  [Header("Timings")]
  public float progressDelay = 3f;
  public float blinkDuration = 2f;
  public float fadeDuration = 0.6f;
  public float CWFadeDuration = 0.6f;

  private void Start() {
    canvasGroup = GetComponent<CanvasGroup>();
    // With the flag saved, the audio and music Init calls below are skipped as well.
    if (ES2.Exists("save?tag=Splashscreen")) {
      transform.gameObject.SetActive(false);
      return;
    }
    canvasGroup.alpha = 1f;
    audioSettingsApp.Init();
    musicPlayerApp.Init();

    contentWarningContainer.alpha = 0f;
    // Texts start fully transparent but keep their colour, so later DOFade calls only animate
    // alpha.
    blinkText.color = GetTransparent(blinkText.color);
    blinkText.text = LocalizationManager.Instance.GetText("splashscreen-tap-to-continue");

    switch(LocalizationManager.Instance.CurrentLocale) {
      case "Kr":
        logoImage.sprite = logoKr;
        break;
      case "Zh": 
        logoImage.sprite = logoZh;
        break;
      default:
        logoImage.sprite = logoDefault;
        break;
    }

    disclaimerText.color = GetTransparent(disclaimerText.color);
    disclaimerText.gameObject.SetActive(false);
    disclaimerText.text = LocalizationManager.Instance.GetText("splashscreen-disclaimer-1") + System.Environment.NewLine + System.Environment.NewLine + LocalizationManager.Instance.GetText("splashscreen-disclaimer-2");

    contentWarningContainer.interactable = false;
    shortCWText.color = GetTransparent(shortCWText.color);
    fullCWText.color = GetTransparent(fullCWText.color);

    ChangeState(SplashscreenState.Logo);
  }

  private Color GetTransparent(Color c) {
    return new Color(c.r, c.g, c.b, 0f);
  }

  private void Update() {
    // Only the logo and disclaimer screens react to time and key presses; the content warning
    // advances through ContentWarningStep.
    switch(currentState) {
      case SplashscreenState.Logo:
      case SplashscreenState.Disclaimer:
        Main_Update();
        break;
      default:
        break;
    }
  }

  private void Main_Update() {
    if(canProgress) {
      if (Input.anyKeyDown) {
        Progress();
      }
    } else {
      // Example: with progressDelay 3, the prompt starts blinking about 3 s after each screen
      // change, and earlier input is ignored.
      progressTimeout -= Time.deltaTime;
      if (progressTimeout <= 0) {
        canProgress = true;
        StartBlink();
      }
    }
  }


  public void Progress() {
    if (!canProgress) {
      return;
    }
    switch(currentState) {
      case SplashscreenState.Logo:
        ChangeState(SplashscreenState.Disclaimer);
        break;
      case SplashscreenState.Disclaimer:
        ChangeState(SplashscreenState.ContentWarning);
        break;
      default:
        break;
    }
  }

  private void ChangeState(SplashscreenState s) {
    progressTimeout = progressDelay;
    canProgress = false;
    currentState = s;
    switch(currentState) {
      case SplashscreenState.Disclaimer:
        StopBlink();

        // The disclaimer is activated only after the logo has faded out, so the two never show
        // together.
        logoImage.DOFade(0f, fadeDuration).OnComplete(() => {
          logoImage.gameObject.SetActive(false);
          disclaimerText.gameObject.SetActive(true);
          disclaimerText.DOFade(1f, fadeDuration);
        });
        break;
      case SplashscreenState.ContentWarning:
        StopBlink();
        // The panel becomes interactable and the main screen is hidden only once the fade-in
        // completes.
        contentWarningContainer.DOFade(1f, fadeDuration).OnComplete(() => {
          contentWarningContainer.interactable = true;
          mainContainer.SetActive(false);
          canProgressCW = true;
        });
        break;
      default:
        break;
    }
  }

  public void ContentWarningStep() {
    // canProgressCW blocks taps while a reveal runs. Hidden goes to Short and re-enables taps;
    // Short goes to Full and leaves them off, so later taps do nothing.
    if (!canProgressCW) {
      return;
    }
    SoundManager.Instance.PlaySFX("pop");
    canProgressCW = false;
    switch(currentContentWarningState) {
      case ContentWarningState.Hidden:
        shortCWText.DOFade(1f, CWFadeDuration).OnComplete(() => {
          currentContentWarningState = ContentWarningState.Short;
          canProgressCW = true;
        });
        break;
      case ContentWarningState.Short:
        moreCWText.color = GetTransparent(moreCWText.color);
        moreCWButton.SetActive(false);
        fullCWText.DOFade(1f, CWFadeDuration).OnComplete(() => {
          currentContentWarningState = ContentWarningState.Full;
        });
        break;
      default:
        break;
    }
  }

  private void StartBlink() {
    // Fades in over half of blinkDuration and out over the other half, looping until StopBlink
    // kills it; alpha is then forced back to zero.
    blinkTween = blinkText.DOFade(1f, blinkDuration / 2f).SetLoops(-1, LoopType.Yoyo);
  }

  private void StopBlink() {
    blinkTween.Kill();
    blinkText.color = new Color(blinkText.color.r, blinkText.color.g, blinkText.color.b, 0f);
  }

  public void Launch() {
    // The guard keeps repeated calls from starting a second fade and a second round of music.
    if (launched) {
      return;
    }
    launched = true;
    canvasGroup.DOFade(0f, 3f);
    musicPlayerApp.Play();
    // PostLaunch runs once the 3-second fade ends: it saves the skip flag, posts the first
    // messages notification and deactivates the splash.
    Invoke("PostLaunch", 3);
  }

  public void PostLaunch() {
    ES2.Save(true, "save?tag=Splashscreen");
    SoundManager.Instance.PlaySFX("sms");
    NotificationManager.Instance.Notify(new OpenMessagesIntent("Ben"), LocalizationManager.Instance.GetText("notification-ben"));
    gameObject.SetActive(false);
  }
}
}
