/*
 * Runs the phone's shell. Open apps sit on a list used as a stack, with the current app last.
 * LoadApp moves an app to the top, pauses the previous one after the new one resumes, and updates
 * the status bar, nav bar gradient and erase-content achievement flag. Back unwinds overlays
 * first: the task manager, keyboard, popups, list box, then the app's own back step, before
 * popping the stack. The game clock is kept as a fixed offset from real time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	// OS launched when the script starts
	// All OS calls happen here
	public class FakeOS : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so Instance is available to other components from their Start on.
		/// </summary>
		private static FakeOS instance;

		// These properties are serialized because their are easier to edit this way
		public RectTransform statusTop;

		/// <summary>
		/// Fades the gradient's alpha to 1 or 0 over half a second.
		/// </summary>
		public void FadeNavBarGradient(bool on)
		{
			navBarGradient.DOFade(on ? 1 : 0, 0.5f);
		}

		public Image navBarGradient;
		/// <summary>
		/// Last state passed to FadeNavBarGradient; UpdateNavBarGradientState compares against it
		/// so the fade runs only on a real change.
		/// </summary>
		public bool navBarGradientState;
		public bool navBarGradientAppState;

		/// <summary>
		/// Keyed by app object name. LoadApp lowercases the requested name before lookup, so only
		/// lowercase names can be opened through it.
		/// </summary>
		public Dictionary<string, AbstractApp> existingApps;
		/// <summary>
		/// LoadApp removes an earlier entry of the same app before appending, so the list reads as
		/// a history with the most recent app last.
		/// </summary>
		private List<AbstractApp> stack;

		/// <summary>
		/// While true, PressHome, PressBack, PressNetwork and PressAudio do nothing; PressSIM and
		/// PressBattery ignore it.
		/// </summary>
		private bool navBarLock;

		public List<GradientStateOverride> navBarGradientStateOverrides = new List<GradientStateOverride>();

		public struct GradientStateOverride
		{
			public string name;
			public bool value;
		}

		/// <summary>
		/// Any override with the same name is dropped first, so re-adding moves it to the end,
		/// where it takes precedence.
		/// </summary>
		public void AddNavBarGradientOverride(string name, bool value)
		{
			navBarGradientStateOverrides.RemoveAll(o => o.name == name);
			var o = new GradientStateOverride()
			{
				name = name,
				value = value
			};
			navBarGradientStateOverrides.Add(o);
			UpdateNavBarGradientState();
		}

		public void RemoveNavBarGradientOverride(string name)
		{
			navBarGradientStateOverrides.RemoveAll(o => o.name == name);
			UpdateNavBarGradientState();
		}

		public void SetNavBarGradientAppState(bool appState)
		{
			navBarGradientAppState = appState;
			UpdateNavBarGradientState();
		}

		/// <summary>
		/// The most recently added override wins over the app's own setting; with no overrides the
		/// app's setting applies. The keyboard, for example, forces false even when the app wants
		/// the gradient.
		/// </summary>
		private void UpdateNavBarGradientState()
		{
			bool state = navBarGradientAppState;
			if (navBarGradientStateOverrides.Count > 0)
			{
				state = navBarGradientStateOverrides[navBarGradientStateOverrides.Count - 1].value;
			}
			if (navBarGradientState != state)
			{
				navBarGradientState = state;
				FadeNavBarGradient(navBarGradientState);
			}
		}

		public void NavBarLock(bool state)
		{
			navBarLock = state;
		}

		/// <summary>
		/// realDate is the session's start time and gameDate the saved game start; their difference
		/// lets GetCurrentDate run the game clock forward in real time.
		/// </summary>
		DateTime realDate;
		DateTime gameDate;
		TimeSpan dateOffset;

		public bool eraseContentAchievementAvailable;

		public static FakeOS Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		// Use this for initialization
		void Start()
		{
			// Find all apps in the container and add them to a dictionary
			existingApps = new Dictionary<string, AbstractApp>();
			// Children without an AbstractApp component or with it disabled are skipped; two apps
			// with the same name make Dictionary.Add throw.
			foreach (Transform child in GameObject.Find("AppContainer").transform)
			{	
				AbstractApp app = child.GetComponent<AbstractApp>();
				if (app == null)
					continue;
				if (!app.enabled)
					continue;
				existingApps.Add(app.name, app);
			}
			
			// Stack is actually a list since we will need to remove/insert app into the stack at some point
			stack = new List<AbstractApp>();

			// Initialize date
			realDate = DateTime.Now;

			// The date is saved only on the very first run, so each session's clock restarts from
			// the same game date.
			if (ES2.Exists("save?tag=CurrentDate"))
			{
				gameDate = ES2.Load<DateTime>("save?tag=CurrentDate");
			}
			else
			{
				gameDate = new DateTime(2017, 6, 6, 14, 0, 0);
				ES2.Save(gameDate, "save?tag=CurrentDate");
			}
			
			if (ES2.Exists("save?tag=EraseContentAchievementAvailable"))
			{
				eraseContentAchievementAvailable = ES2.Load<bool>("save?tag=EraseContentAchievementAvailable");
			}
			else
			{
				eraseContentAchievementAvailable = true;
			}

			// Example: if the session starts at real 10:00, GetCurrentDate returns gameDate at
			// 10:00 and gameDate plus 30 minutes at 10:30.
			dateOffset = realDate - gameDate;

			// Volume
			((AudioSettingsApp)existingApps["audiosettings"]).Init();

			// Music
			((MusicApp)existingApps["music"]).Init();

			// Open homescreen
			LoadApp("home");
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				PressBack();
			}
		}

		/// <summary>
		/// Walks from the top down so RemoveAt never shifts an entry not yet visited; every entry
		/// with the name is paused and removed, and an absent name does nothing.
		/// </summary>
		public void KillApp(string appName)
		{
			if (stack.Count == 0)
			{
				return;
			}

			for (int i = stack.Count - 1; i >= 0; i--)
			{
				if (stack[i].name == appName)
				{
					stack[i].PauseApp(true);
					stack.RemoveAt(i);
				}
			}
		}

		public BorderFiller borderFiller;
		public EscapeMenu escapeMenu;

		/// <summary>
		/// Call when you want to open an App
		/// </summary>
		public void LoadApp(string appName, bool openOnTop = true)
		{
			appName = appName.ToLower();
			// An unknown name makes the dictionary indexer throw.
			AbstractApp app = existingApps[appName];

			// Reloading the current app leaves the stack alone and forces openOnTop off, so its
			// sibling order is unchanged.
			if (GetCurrentAppName() != appName)
			{
				// Example: stack [home, mail, settings] and LoadApp("mail") gives [home, settings,
				// mail].
				int alreadyOpenedApp = stack.FindLastIndex(a => a.name == app.name);
				if (alreadyOpenedApp != -1)
				{
					stack.RemoveAt(alreadyOpenedApp);
				}
				stack.Add(app);
			}
			else
			{
				openOnTop = false;
			}

			TaskManager.Instance.LoadApp(app);

			// Showing and hiding status top
			if (appName != "home")
			{
				ShowStatusTop();
			}
			else
			{
				HideStatusTop();
			}

			if (eraseContentAchievementAvailable)
			{
				// The flag survives only while every opened app is one of these five; the first
				// other app clears it for good and saves false.
				eraseContentAchievementAvailable &= (appName == "home" || appName == "settings" || appName == "messageslist" || appName == "messagesfull" || appName == "appsmenu");
				if (!eraseContentAchievementAvailable)
				{
					ES2.Save(false, "save?tag=EraseContentAchievementAvailable");
				}
			}

			if (openOnTop)
			{
				// The last sibling is drawn in front of the other apps.
				app.transform.SetAsLastSibling();
			}

			// Captured before the resume starts, and paused only in the completion callback, once
			// the new app has finished resuming.
			AbstractApp previousApp = null;
			if (stack.Count > 1)
			{
				previousApp = stack[stack.Count - 2];
			}
			
			// The nav bar stays locked until the app's resume completes.
			NavBarLock(true);
			app.ResumeApp(openOnTop, () =>
			{
				// On app resume complete
				NavBarLock(false);
				if (previousApp != null)
				{
					previousApp.PauseApp(false);
				}
				
				// Pause all apps from the same family except when listing one
				if (app.family == "settings" && app.name != "settings")
				{
					stack.ForEach(a => {
						if (a.family == app.family && a.name != "settings" && a.name != app.name)
						{
							a.PauseApp(true);
						}
					});

					// Example: stack [home, settings, networksettings] and
					// LoadApp("audiosettings") pauses and removes networksettings, leaving [home,
					// settings, audiosettings].
					stack.RemoveAll(a => a.family == app.family && a.name != "settings" && a.name != app.name);
				}

			});

			SetNavBarGradientAppState(app.enableNavBarGradient);

			if (borderFiller != null)
			{
				borderFiller.SetApp(appName);
			}
		}

		/// <summary>
		/// Called when pressing the home button in the navigation bar
		/// </summary>
		public void PressHome()
		{
			if (navBarLock)
				return;

			// The delayed endgame notification is scheduled only when EndgameMailTriggered is
			// saved, it has not been sent yet and EmailShouldAddEndgameEmail is not saved.
			if (ES2.Exists("save?tag=EndgameMailTriggered") && !NotificationManager.Instance.delayedNotifSent && !ES2.Exists("save?tag=EmailShouldAddEndgameEmail"))
			{
				NotificationManager.Instance.DelayedNotifForEndgameEmail();
			}
						
			SoundManager.Instance.PlaySFX("pop");
			Home();
		}

		// Called on home button press
		public void Home()
		{
			// If the keyboard is open, only the keyboard closes and the stack is left as it is.
			TaskManager.Instance.Close();

			if (FullscreenKeyboard.Instance.isOpen)
			{
				FullscreenKeyboard.Instance.Close();
				return;
			}
				
			NotificationManager.Instance.CloseAnyPopup();
			FullscreenListBox.Instance.Back();

			// Only keep first element in the stack
			if (stack.Count >= 2)
			{
				// Keeps the first and last entries: [home, a, b, c] becomes [home, c], then c is
				// paused and removed, leaving [home].
				stack.RemoveRange(1, stack.Count - 2);
				GetCurrentApp().PauseApp(true);
				stack.RemoveAt(stack.Count - 1);
			}

			LoadApp("home", false);
		}

		/// <summary>
		/// Same stack trimming as Home but leaves the task manager, keyboard, popups and list box
		/// untouched.
		/// </summary>
		public void OpenHomeInBackground()
		{
			// Only keep first element in the stack
			if (stack.Count >= 2)
			{
				stack.RemoveRange(1, stack.Count - 2);
				GetCurrentApp().PauseApp(true);
				stack.RemoveAt(stack.Count - 1);
			}

			LoadApp("home", false);
		}

		// Called on back button press
		public void PressBack()
		{
			if (navBarLock)
				return;

			if (ES2.Exists("save?tag=EndgameMailTriggered") && !NotificationManager.Instance.delayedNotifSent && !ES2.Exists("save?tag=EmailShouldAddEndgameEmail"))
			{
				NotificationManager.Instance.DelayedNotifForEndgameEmail();
			}

			SoundManager.Instance.PlaySFX("pop");
			Back();
		}

		/// <summary>
		/// Each step stops the chain when it handles the press: task manager, keyboard, popup, list
		/// box, the current app's own Back, the task manager's previous app, and finally the stack.
		/// </summary>
		public void Back()
		{
			if (TaskManager.Instance.Close())
			{
				return;
			}

			if (FullscreenKeyboard.Instance.isOpen)
			{
				FullscreenKeyboard.Instance.Close();
				return;
			}

			if (NotificationManager.Instance.CloseAnyPopup())
			{
				// PopUp closed
				return;
			}

			if (FullscreenListBox.Instance.Back())
			{
				return;
			}
				
			AbstractApp currentApp = GetCurrentApp();
			if (currentApp.Back())
			{
				return;
			}

			// A non-null app from the task manager replaces the current one, which is paused and
			// removed before the switch.
			AbstractApp prevApp = TaskManager.Instance.Back();
			if (prevApp != null)
			{
				GetCurrentApp().PauseApp(true);
				stack.RemoveAt(stack.Count - 1);
				LoadApp(prevApp.name, false);
				return;
			}

			// End of stack
			if (stack.Count >= 2)
			{
				GetCurrentApp().PauseApp(true);
				stack.RemoveAt(stack.Count - 1);

				AbstractApp targetApp = stack[stack.Count - 1];
				LoadApp(targetApp.name, false);
				return;
			}
		}

		public void PressNetwork()
		{
			if (navBarLock)
				return;
			
			SoundManager.Instance.PlaySFX("pop");

			// Settings is loaded first so it sits under the network page and Back returns to it.
			if (GetCurrentApp().name == "networksettings")
			{
				return;
			}

			LoadApp("settings");
			LoadApp("networksettings");
		}

		public void PressAudio()
		{
			if (navBarLock)
				return;
			
			SoundManager.Instance.PlaySFX("pop");

			if (GetCurrentApp().name == "audiosettings")
			{
				return;
			}

			LoadApp("settings");
			LoadApp("audiosettings");
		}

		public void PressSIM()
		{
			NotificationManager.Instance.Toast(LocalizationManager.Instance.GetText("sim-card-error"), 2f);
		}

		public void PressBattery()
		{
			float battery = SystemInfo.batteryLevel == -1 ? 0.75f : SystemInfo.batteryLevel; // In editor, batteryLevel returns -1
			// Example: a level of 0.75 becomes Mathf.Round(75) = 75, which replaces "$LEVEL" in
			// the localized text.
			NotificationManager.Instance.Toast(LocalizationManager.Instance.GetText("battery-level-info").Replace("$LEVEL", Mathf.Round(battery * 100).ToString()), 2f);
		}

		//right of the screen, above home
		public void ShowStatusTop()
		{
			// Slides the status bar to y 0 to show it and to y 300 to hide it, over 0.4 seconds.
			statusTop.DOAnchorPosY(0, 0.4f);
		}

		public void HideStatusTop()
		{
			statusTop.DOAnchorPosY(300, 0.4f);
		}

		/// <summary>
		/// The date is a simple offset between real date and creation game date
		/// </summary>
		public DateTime GetCurrentDate()
		{
			// The offset is fixed at session start, so this value advances at real-time speed.
			return DateTime.Now - dateOffset;
		}


		/// <summary>
		/// Returns null when the stack is empty.
		/// </summary>
		public AbstractApp GetCurrentApp()
		{
			if (stack.Count > 0)
			{
				return stack[stack.Count - 1];
			}
			return null;
		}

		public string GetCurrentAppName()
		{
			if (stack.Count > 0)
			{
				return stack[stack.Count - 1].name;
			}
			return null;
		}

		/// <summary>
		/// Resumes the current app again without moving it to the front and with no completion
		/// callback.
		/// </summary>
		public void ForceResume()
		{
			GetCurrentApp().ResumeApp(false, null);
		}
	}
}
