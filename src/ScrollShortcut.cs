/*
 * Shows a fading shortcut button over a scroll view that, when tapped, animates the view to the
 * top or to the bottom, following the direction of the last scroll. Mid-range scroll events from
 * the target ScrollRect pick that direction and restart a visibility countdown. Update runs the
 * countdown down and then fades the button out. When a vertical scrollbar is assigned and its
 * handle covers more than 60% of the track, the button is kept at zero alpha and taps do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone{
public class ScrollShortcut : MonoBehaviour {
  public ScrollRect targetScrollRect;
  public float visibilityDuration = 1f;
  public CanvasGroup canvasGroup;
  public Button button;
  public Image arrow;

  private float targetBound = 1f;
  private float visibleTimer;
  private Vector2 prevMovement;
  private bool forceDisable;

  private void Start() {
    targetScrollRect.onValueChanged.AddListener(ValueChangedHandler);
    button.onClick.AddListener(StartAutoScroll);
  }
  private void OnEnable() {
    CheckForceDisable();
  }

  private bool CheckForceDisable() {
    if (targetScrollRect.verticalScrollbar != null) {
      if (targetScrollRect.verticalScrollbar.size > 0.6f) {
        forceDisable = true;
      } else {
        forceDisable = false;
      }
    } 
    return forceDisable;
  }

  private void ValueChangedHandler(Vector2 value) {
    // Normalized y grows toward the top, so an upward scroll picks 1 (top) as the jump target; a
    // downward or unchanged value picks 0 (bottom).
    targetBound = prevMovement.y < value.y ? 1 : 0;
    // Near either end (above 0.99 or below 0.01) the shortcut hides; elsewhere it stays up for
    // visibilityDuration seconds.
    if (value.y > 0.99f || value.y < 0.01f) {
      FadeOut();
    } else {
      visibleTimer = visibilityDuration;
      FadeIn();
    }
    prevMovement = value;
  }

  private void StartAutoScroll() {
    if (forceDisable) {
      return;
    }
    // Taps act only while the countdown from the last mid-range scroll is still running.
    if (visibleTimer > 0) {
      if (targetBound == 0) {
        SoundManager.Instance.PlaySFX("pagedown");      
      } else {
        SoundManager.Instance.PlaySFX("pageup");
      }
      targetScrollRect.DOVerticalNormalizedPos(targetBound,0.5f);
    }
  }

  private void Update() {
    if (visibleTimer > 0) {
      visibleTimer -= Time.deltaTime;
      if (visibleTimer <=  0) {
        visibleTimer = 0;
        FadeOut();
      }
    }
  }

  private void FadeIn() {
    if (CheckForceDisable()) {
      canvasGroup.alpha = 0f;
      return;
    }
    // Mirrors the arrow vertically (scale Y of -1) when the jump goes to the top, and restores 1
    // for the bottom.
    arrow.rectTransform.DOScaleY(targetBound == 1 ? -1 : 1, 0.2f);
    canvasGroup.DOFade(1f, 0.5f);
  }
  private void FadeOut() {
    if (forceDisable) {
      canvasGroup.alpha = 0f;
      return;
    }
    canvasGroup.DOFade(0f, 0.5f);
  }

  public void SetTargetScrollRect(ScrollRect target) {
    // The listener moves from the old ScrollRect to the new one, so only the current target drives
    // the button.
    targetScrollRect.onValueChanged.RemoveListener(ValueChangedHandler);
    targetScrollRect = target;
    targetScrollRect.onValueChanged.AddListener(ValueChangedHandler);
  }
}
}
