/*
 * One row in the task switcher, showing an app's localized family name and icon; TaskManager wires
 * up its resume and close buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone {
public class TaskEntry : MonoBehaviour {
  public TextMeshProUGUI name;
  public Image icon;
  public Button resumeButton;
  public Button closeButton;

  private void Start() {
  }

  public void Show(AbstractApp app) {
    name.text = LocalizationManager.Instance.GetText("app-name-"+app.family);
    icon.sprite = app.appIcon;
  }

}
}
