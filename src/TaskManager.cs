/*
 * Keeps the recent-apps switcher. Apps are grouped into families, each holding a stack of app
 * names, and the family list is ordered by recency with the newest last. LoadApp moves or adds the
 * app's family at the end and pushes the app; Back pops within the newest family; closing a family
 * kills its apps through FakeOS. The list is saved through ES2 on each change and reloaded in
 * Awake with every stack cut to its first entry.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone{

public class TaskManager : MonoBehaviour {

  private static TaskManager instance;
  public static TaskManager Instance {get { return instance;}}

  private List<TaskFamily> taskFamilies;
  public GameObjectPool taskEntriesPool;
  public CanvasGroup canvasGroup;
  public bool isOpen;

  void Awake () {
    instance = this;
    if (ES2.Exists("save?tag=TaskManagerTaskFamilies")) {
      taskFamilies = ES2.LoadList<TaskFamily>("save?tag=TaskManagerTaskFamilies");
      // Flatten keeps only each stack's first app, so a reloaded family resumes at its root.
      taskFamilies.ForEach(delegate(TaskFamily f) {
        f.Flatten();
      });
    } else {
      taskFamilies = new List<TaskFamily>();
    }
  }

  private void Start() {
    CloseInstant();
  }

  public void LoadApp(AbstractApp app) {
    // Apps whose family is named hidden are never listed.
    if (app.family == "hidden") {
      return;
    }
    TaskFamily family = taskFamilies.Find(f => f.name == app.family);
    if (family == null) {
      family = new TaskFamily();
      family.name = app.family;
    } else {
      // Removing and then re-adding moves an existing family to the end, which marks it as most
      // recent.
      taskFamilies.Remove(family);
    }
    family.Stack(app);
    taskFamilies.Add(family);
    Persist();
  }

  public void BlindClose() {
    Close();
  }

  public bool Close() {
    if (gameObject.activeSelf && isOpen) {
      Sequence seq = DOTween.Sequence();
      // The object is deactivated only after the fade ends, so the fade stays visible, and only
      // if the switcher was not opened again meanwhile.
      seq.Append(DOTween.To(x => {
        canvasGroup.alpha = x;
      }, 1f, 0f, 0.3f));
      seq.AppendCallback(() => {
        if (!isOpen) {
          gameObject.SetActive(false);
        }
      });
      FakeOS.Instance.RemoveNavBarGradientOverride("taskmanager");
      isOpen = false;
      return true;
    }
    return false;
  }

  public void CloseInstant() {
    canvasGroup.alpha = 0f;
    FakeOS.Instance.RemoveNavBarGradientOverride("taskmanager");
    gameObject.SetActive(false);
    isOpen = false;
  }

  public void ResumeApp(AbstractApp targetApp) {
    FakeOS.Instance.LoadApp(targetApp.name, true);
    Instance.Close();
  }

  public void CloseAppFamily(AbstractApp targetApp) {
    TaskFamily family = taskFamilies.Find(f => f.name == targetApp.family);
    family.Close();
    taskFamilies.Remove(family);
    Persist();
    FakeOS.Instance.OpenHomeInBackground();
    RefreshList();
  }

  public void CloseAll() {
    SoundManager.Instance.PlaySFX("pop");
    taskFamilies.ForEach(delegate(TaskFamily f) {
        f.Close();
    });
    taskFamilies.Clear();
    Persist();
    RefreshList();
    FakeOS.Instance.Home();
  }

  public void RefreshList() {
    taskEntriesPool.UnspawnAll();
    foreach(TaskFamily family in taskFamilies) {
      GameObject entryGo = taskEntriesPool.Spawn();
      TaskEntry entry = entryGo.GetComponent<TaskEntry>();
      entry.Show(family.GetLastApp());
      // Pooled entries are reused, so the old listeners are cleared first; otherwise one tap would
      // fire several actions.
      entry.resumeButton.onClick.RemoveAllListeners();
      entry.closeButton.onClick.RemoveAllListeners();
      entry.resumeButton.onClick.AddListener(delegate {
        SoundManager.Instance.PlaySFX("pop");
        // Each handler reads the family's top app at tap time, not when the list was built.
        ResumeApp(family.GetLastApp());
      });
      entry.closeButton.onClick.AddListener(delegate {
        SoundManager.Instance.PlaySFX("pop");
        CloseAppFamily(family.GetLastApp());
      });
    }
  }

  public void Show() {
    SoundManager.Instance.PlaySFX("pop");
    if (isOpen) {
      return;
    }
    if (FullscreenKeyboard.Instance.isOpen) {
      FullscreenKeyboard.Instance.Close();
    }

    NotificationManager.Instance.CloseAnyPopup();
    FullscreenListBox.Instance.Back();
    FakeOS.Instance.AddNavBarGradientOverride("taskmanager", false);
    RefreshList();
    gameObject.SetActive(true);
    // Setting isOpen makes any fade-out still running from Close skip its deactivation.
    isOpen = true;
    DOTween.To(x => {
      canvasGroup.alpha = x;
    }, 0f, 1f, 0.3f);
  }

  public AbstractApp Back() {
    // With no families, null is returned; otherwise the newest family decides.
    if (taskFamilies.Count == 0) {
      return null;
    }
    TaskFamily lastFamily = taskFamilies[taskFamilies.Count - 1];
    return lastFamily.Back();
  }

  public void Persist() {
    ES2.Save(taskFamilies, "save?tag=TaskManagerTaskFamilies");
  }
}

/// <summary>
/// Holds app names in the order they were opened, with the last one shown; names are resolved
/// through FakeOS.existingApps when an app object is needed.
/// </summary>
public class TaskFamily {
  public string name;
  public List<string> stack = new List<string>();

  public void Close() {
    stack.ForEach(delegate(string a) { FakeOS.Instance.KillApp(a); });
    stack.Clear();
  }

  public void Stack(AbstractApp app) {
    // Opening the app named job starts the family over with an empty stack.
    if (app.name == "job") {
      stack = new List<string>();
    }
    // Reopening an app already in the stack drops it and everything above it, then pushes it
    // again. Example: [a, b, c] plus b gives [a, b].
    int previousIndex = stack.FindLastIndex(a => a == app.name);
    if (previousIndex != -1) {
      stack.RemoveRange(previousIndex, stack.Count - previousIndex);
    }
    stack.Add(app.name);
    TaskManager.Instance.Persist();
  }

  public AbstractApp Back() {
    // The bottom app is never popped: with one entry, Back returns null and leaves the stack
    // unchanged.
    if (stack.Count > 1) {
      stack.RemoveAt(stack.Count - 1);
      TaskManager.Instance.Persist();
      return FakeOS.Instance.existingApps[stack[stack.Count - 1]];
    }
    return null;
  }

  public AbstractApp GetLastApp() {
    return FakeOS.Instance.existingApps[stack[stack.Count - 1]];
  }

  public void Flatten() {
    // Expects at least one entry; [a, b, c] becomes [a].
    stack.RemoveRange(1, stack.Count - 1);
  }
}
}
