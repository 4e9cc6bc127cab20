/*
 * Auto-scrolls a credits ScrollRect from top to bottom once launched, fading it in over 3 seconds
 * and unlocking an achievement. speedMultiplier also serves as a pause timer: a negative value
 * counts up to zero with no movement, and then the speed ramps from 0 to full over speedupDuration
 * seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone {
public class ScrollingCredits : MonoBehaviour {
  private bool scrolling;
  private CanvasGroup canvasGroup;
  private ScrollRect scrollRect;
  private float speedMultiplier = 1f;
  public float speed;
  public float pauseDuration;
  public float speedupDuration;
  public GameObject ratingContainer;

  private void Start() {
    ratingContainer.SetActive(false);
  }
  private void Update() {
    if (!scrolling) {
      return;
    }
    // Example: with pauseDuration 2 and speedupDuration 1, SetManualControl sets -2. Scrolling
    // halts for 2 s because Clamp01 gives 0, then reaches full speed 1 s later.
    if (speedMultiplier < 0f) {
      speedMultiplier += Time.deltaTime;
    } else if (speedMultiplier < 1f) {
      speedMultiplier = Mathf.Min(speedMultiplier + Time.deltaTime / speedupDuration, 1f);
    }
    scrollRect.verticalNormalizedPosition = scrollRect.verticalNormalizedPosition - speed * Mathf.Clamp01(speedMultiplier) * Time.deltaTime;

    if (scrollRect.verticalNormalizedPosition <= 0f) {
      scrollRect.verticalNormalizedPosition = 0f;
    }
  }

  public void SetManualControl() {
    speedMultiplier = -pauseDuration;
  }

  public void Launch() {
    AchievementManager.Instance.Unlock("credits_end");
    // Components are fetched here, and Update does nothing until scrolling is set below.
    scrollRect = GetComponent<ScrollRect>();
    canvasGroup = GetComponent<CanvasGroup>();
    canvasGroup.alpha = 0;
    gameObject.SetActive(true);
    canvasGroup.DOFade(1f, 3f);
    scrollRect.verticalNormalizedPosition = 1f;
    scrolling = true;
  }

  public void Restart() {
    RestartManager.RestartGame();
  }

  public void RatingButtonHandler() {
    Application.OpenURL("market://details?id=com.cytenex.anotherlostphone");
  }
}
}
