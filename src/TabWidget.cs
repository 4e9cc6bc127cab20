/*
 * A tab bar that shows one target panel at a time. Each tab's button calls SelectHandler with its
 * index, which plays a sound and calls Select. Select raises OnTabSelected with the tab's name,
 * then activates the chosen panel and gives its tab the selected colour, scale and x offset, while
 * every other tab gets the default values. Start selects tab 0 without the sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone{
public class TabWidget : MonoBehaviour {
  [System.Serializable]
  public struct Tab {
    public string name;
    public GameObject target;
    public Button button;
    public Image image;
    public RectTransform rectTransform;
  }

  public delegate void TabSelectedEvent(string name);
  public event TabSelectedEvent OnTabSelected;

  public Tab[] tabs;
  public float defaultOffset;
  public float selectedOffset;
  public Color defaultColor = Color.gray;
  public Color selectedColor = Color.white;
  public float defaultScale = 0.8f;
  public float selectedScale = 1f;

  private void Start() {
    for(int i = 0; i < tabs.Length; i++) {
      // The index is copied so each lambda captures its own value rather than the shared loop
      // variable.
      int tabIndex = i;
      tabs[i].button.onClick.AddListener(() => SelectHandler(tabIndex));
    }
    Select(0);
  }

  public void SelectHandler(int selectedTab) {
    SoundManager.Instance.PlaySFX("pop");
    Select(selectedTab);
  }

  public void Select(int selectedTab) {
    if (OnTabSelected != null) {
      OnTabSelected.Invoke(tabs[selectedTab].name);
    }
    for(int i = 0; i < tabs.Length; i++) {
      if (i == selectedTab) {
        tabs[i].target.SetActive(true);
        tabs[i].image.color = selectedColor;
        tabs[i].button.transform.localScale = new Vector3(selectedScale, selectedScale, selectedScale);
        // rectTransform is optional; tabs without one keep their position.
        if(tabs[i].rectTransform != null) {
          Vector3 pos = tabs[i].rectTransform.anchoredPosition;
          pos.x = selectedOffset;
          tabs[i].rectTransform.anchoredPosition = pos;
        }
      } else {
        tabs[i].target.SetActive(false);
        tabs[i].image.color = defaultColor;
        tabs[i].button.transform.localScale = new Vector3(defaultScale, defaultScale, defaultScale);
        if(tabs[i].rectTransform != null) {
          Vector3 pos = tabs[i].rectTransform.anchoredPosition;
          pos.x = defaultOffset;
          tabs[i].rectTransform.anchoredPosition = pos;
        }
      }
    }
  }
}
}
