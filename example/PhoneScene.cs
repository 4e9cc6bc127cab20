/*
 * Builds the phone's whole scene graph in code and assigns component fields so that the managers,
 * apps and overlays hold references to one another. Build runs the steps in order: the managers,
 * the border filler, one inactive node per app under AppContainer, the per-app BuildX methods, the
 * status and nav bars, and then the overlays, the ending and the splashscreen. Small helpers
 * (Node, Text, Picture, Btn, Toggle, Seekbar, Pool, Prefab, App, Clip) each create one named
 * GameObject with the component it needs. Pooled rows come from inactive root templates handed to
 * GameObjectPool. Order matters wherever a button listener or a field needs an instance built
 * earlier.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace LostPhone.Example
{
	/// <summary>
	/// Builds what the phone's scene holds: the managers, the status and nav bars, every app in the
	/// AppContainer, the overlays, the ending and the splashscreen, with their links and the button
	/// wiring of the scene's events. The art is blank: sprites and clips with names only.
	/// </summary>
	public static class PhoneScene
	{
		/// <summary>
		/// Runs every step in one pass and returns nothing. Objects created with no parent become
		/// scene roots: Managers, Borders, AppContainer, StatusBar, NavBar and each overlay.
		/// Nothing here looks up objects that already exist, so a second call builds a second full
		/// copy.
		/// </summary>
		public static void Build()
		{
			// Managers come first: their order is the scripts' execution order, FakeOS leading.
			GameObject managers = Node("Managers");
			// os and sound are kept in locals because later steps assign their fields.
			// endingManager receives the ending cutscene at the very end of Build. The other
			// managers are added and not referenced again in this method.
			FakeOS os = managers.AddComponent<FakeOS>();
			SoundManager sound = managers.AddComponent<SoundManager>();
			managers.AddComponent<CSVImporter>();
			managers.AddComponent<LocalizationManager>();
			managers.AddComponent<AchievementManager>();
			managers.AddComponent<AttachmentManager>();
			managers.AddComponent<WifiManager>();
			managers.AddComponent<LocationManager>();
			EndingManager endingManager = managers.AddComponent<EndingManager>();
			// Effects and music get separate child AudioSources. The music source is later handed
			// to both the audio settings app and the music app, so all three refer to one
			// AudioSource.
			sound.sfxAudioSource = Node("SfxSource", managers).AddComponent<AudioSource>();
			sound.musicAudioSource = Node("MusicSource", managers).AddComponent<AudioSource>();
			// Each clip lasts the seconds given; for example "success" at 1.5 s becomes 1500
			// samples at 1000 Hz. Only "success" and "sms" set priority, and "sms" is the one
			// Notification-type effect.
			sound.soundEffects = new[]
			{
				Effect("pop", 0.1f, SoundManager.SoundEffectType.UI, false),
				Effect("pageup", 0.3f, SoundManager.SoundEffectType.UI, false),
				Effect("pagedown", 0.3f, SoundManager.SoundEffectType.UI, false),
				Effect("error", 0.5f, SoundManager.SoundEffectType.UI, false),
				Effect("success", 1.5f, SoundManager.SoundEffectType.UI, true),
				Effect("sms", 1f, SoundManager.SoundEffectType.Notification, true),
			};

			GameObject borders = Node("Borders");
			os.borderFiller = borders.AddComponent<BorderFiller>();
			// Picture is called without a sprite name, so both border Images have no sprite and
			// show only their color.
			os.borderFiller.borders = new[] { Picture("BorderTop", borders), Picture("BorderBottom", borders) };
			os.borderFiller.defaultColor = new Color(0.1f, 0.1f, 0.1f);
			// The single app color entry is keyed "job", the same name App gives the job app's
			// node further down.
			os.borderFiller.appColors = new[] { new BorderFiller.AppColor { appName = "job", color = new Color(0.2f, 0.3f, 0.6f) } };

			// Every app node is created under this container. Its RectTransform is also passed to
			// the music app as parentTransform.
			GameObject appContainer = Node("AppContainer");
			((RectTransform)appContainer.transform).sizeDelta = new Vector2(1080, 1920);
			// home passes a null icon, so its appIcon stays null. The three settings apps share
			// "icon_settings", and joblogin and job share "icon_powerjob". Each Sprite is a
			// separate object even when names repeat. App creates every node inactive.
			HomeApp home = App<HomeApp>(appContainer, "home", null);
			SettingsApp settings = App<SettingsApp>(appContainer, "settings", "icon_settings");
			AudioSettingsApp audioSettings = App<AudioSettingsApp>(appContainer, "audiosettings", "icon_settings");
			NetworkSettingsApp networkSettings = App<NetworkSettingsApp>(appContainer, "networksettings", "icon_settings");
			MusicApp music = App<MusicApp>(appContainer, "music", "icon_music");
			NotesApp notes = App<NotesApp>(appContainer, "notes", "icon_notes");
			GalleryApp gallery = App<GalleryApp>(appContainer, "gallery", "icon_gallery");
			ICEApp ice = App<ICEApp>(appContainer, "ice", "icon_ice");
			JobLoginApp jobLogin = App<JobLoginApp>(appContainer, "joblogin", "icon_powerjob");
			JobApp job = App<JobApp>(appContainer, "job", "icon_powerjob");
			MessengerApp messenger = App<MessengerApp>(appContainer, "messenger", "icon_messenger");
			MessagesApp messages = App<MessagesApp>(appContainer, "messagesfull", "icon_messages");

			// The list apps show the nav bar's gradient over their content.
			music.enableNavBarGradient = notes.enableNavBarGradient = gallery.enableNavBarGradient = job.enableNavBarGradient = messenger.enableNavBarGradient = true;

			// These run only after every app exists, because some take two instances. BuildHome
			// hands the job login app its home icon, and BuildSettings links the sound manager and
			// the audio settings app in both directions.
			BuildHome(home, jobLogin);
			BuildSettings(settings, audioSettings, networkSettings, sound);
			BuildMusic(music, sound, appContainer);
			BuildNotes(notes);
			BuildGallery(gallery);
			BuildIce(ice);
			BuildJobLogin(jobLogin);
			BuildJob(job);
			BuildMessenger(messenger);
			BuildMessages(messages);

			GameObject statusBar = Node("StatusBar");
			os.statusTop = (RectTransform)statusBar.transform;
			// The escape menu is built before the status bar buttons because MenuButton's listener
			// is escapeMenu.Toggle, a delegate bound to that specific instance.
			EscapeMenu escapeMenu = BuildEscapeMenu();
			os.escapeMenu = escapeMenu;
			// Each status button binds directly to a method on os, the FakeOS created first in
			// Build. The label is also the button's only visible content.
			Btn("NetworkButton", statusBar, "Network", os.PressNetwork);
			Btn("AudioButton", statusBar, "Audio", os.PressAudio);
			Btn("SimButton", statusBar, "SIM", os.PressSIM);
			Btn("BatteryButton", statusBar, "Battery", os.PressBattery);
			Btn("MenuButton", statusBar, "Menu", escapeMenu.Toggle);

			GameObject navBar = Node("NavBar");
			os.navBarGradient = Picture("NavBarGradient", navBar);
			// Alpha 0 makes the gradient start fully transparent, even for apps flagged with
			// enableNavBarGradient above.
			os.navBarGradient.color = new Color(0, 0, 0, 0);
			Btn("BackButton", navBar, "Back", os.PressBack);
			Btn("HomeButton", navBar, "Home", os.PressHome);

			// The task manager, like the escape menu, must exist before TasksButton so that Show
			// can be bound to that instance.
			TaskManager taskManager = BuildTaskManager();
			Btn("TasksButton", navBar, "Tasks", taskManager.Show);
			// The keyboard, list box and notifications are not kept in any local; each exists only
			// as its own root object.
			BuildKeyboard();
			BuildListBox();
			BuildNotifications();
			// The ending and the splashscreen both receive the same audioSettings and music
			// instances built above.
			endingManager.endingCutscene = BuildEnding(audioSettings, music);
			BuildSplashscreen(audioSettings, music);
		}

		#region Helpers
		/// <summary>
		/// With a null parent the object is a scene root. SetParent is called with one argument, so
		/// the world position is kept. Passing active = false also hides everything created under
		/// the object later, which is how the app nodes, ending pages and templates start hidden.
		/// </summary>
		private static GameObject Node(string name, GameObject parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform);
			}
			go.SetActive(active);
			return go;
		}

		private static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
		{
			// The label sits on a new child of parent. Its text defaults to empty, and callers
			// that fill it at runtime pass no text.
			TextMeshProUGUI label = Node(name, parent).AddComponent<TextMeshProUGUI>();
			label.text = text;
			return label;
		}

		private static Image Picture(string name, GameObject parent, string sprite = null)
		{
			Image image = Node(name, parent).AddComponent<Image>();
			// A null name gives an Image with no sprite. Otherwise a new Sprite is made for each
			// call, so "icon_cloud" in the notes app yields two separate sprites.
			image.sprite = sprite == null ? null : new Sprite(sprite);
			return image;
		}

		/// <summary>
		/// A button labelled with its own text; onClick is the scene's event wiring, if any.
		/// </summary>
		private static Button Btn(string name, GameObject parent, string label, UnityAction onClick = null)
		{
			// The label and the Button live on the same GameObject. That is why
			// GetComponent<TextMeshProUGUI>() on a returned button yields its label, which the
			// Wi-Fi password field, the login answer and the notification popup rely on.
			GameObject go = Node(name, parent);
			go.AddComponent<TextMeshProUGUI>().text = label;
			Button button = go.AddComponent<Button>();
			// A null onClick adds no listener. Many buttons here, such as the number keys, the
			// player controls and the task row buttons, are only stored on a component.
			if (onClick != null)
			{
				button.onClick.AddListener(onClick);
			}
			return button;
		}

		/// <summary>
		/// A two-state button whose state children carry the toggle's name, so a tap on that name
		/// reaches it.
		/// </summary>
		private static ToggleButton Toggle(string name, GameObject parent, string defaultText, string alternateText)
		{
			// The default child is created first and stays active, while the alternate one is
			// switched off. For example, PlayPauseButton starts out showing "Pause".
			ToggleButton toggle = Node(name, parent).AddComponent<ToggleButton>();
			toggle.defaultState = Text(name, toggle.gameObject, defaultText).gameObject;
			toggle.alternateState = Text(name, toggle.gameObject, alternateText).gameObject;
			toggle.alternateState.SetActive(false);
			return toggle;
		}

		private static SeekableProgressBar Seekbar(string name, GameObject parent)
		{
			SeekableProgressBar bar = Node(name, parent).AddComponent<SeekableProgressBar>();
			// onSeek gets a fresh SliderEvent so that listeners can be added to it without a null
			// event.
			bar.onSeek = new Slider.SliderEvent();
			return bar;
		}

		/// <summary>
		/// A pool on host whose prefab is an inactive object outside the screen.
		/// </summary>
		private static GameObjectPool Pool(GameObject host, GameObject prefab)
		{
			// The component is added to host itself. A host given two pools, such as the gallery
			// grid, therefore carries two GameObjectPool components.
			GameObjectPool pool = host.AddComponent<GameObjectPool>();
			pool.prefab = prefab;
			return pool;
		}

		private static GameObject Prefab(string name)
		{
			// The template is an inactive root, so it never shows and lies outside the app tree.
			return Node(name, null, false);
		}

		private static T App<T>(GameObject container, string name, string icon) where T : AbstractApp, new()
		{
			// The node starts inactive under container. Its CanvasGroup is added before the app
			// component, so it is already there when that component is added.
			GameObject go = Node(name, container, false);
			go.AddComponent<CanvasGroup>();
			T app = go.AddComponent<T>();
			app.appIcon = icon == null ? null : new Sprite(icon);
			return app;
		}

		private static AudioClip Clip(string name, float seconds)
		{
			// Uses one channel at 1000 Hz, so seconds*1000 samples last exactly the given seconds,
			// rounded to the nearest millisecond. For example, 71.85 s becomes 71850 samples, and
			// the streaming flag is off.
			return AudioClip.Create(name, Mathf.RoundToInt(seconds * 1000), 1, 1000, false);
		}

		private static SoundManager.SoundEffect Effect(string name, float seconds, SoundManager.SoundEffectType type, bool priority)
		{
			// Every effect is given volume 1; only the clip length, type and priority differ
			// between them.
			return new SoundManager.SoundEffect { name = name, clip = Clip(name, seconds), type = type, volume = 1f, priority = priority };
		}

		private static Sprite[] Sprites(params string[] names)
		{
			// Keeps the argument order, so index i of the result is the sprite for names[i]; the
			// portrait arrays depend on that order.
			return System.Array.ConvertAll(names, n => new Sprite(n));
		}
		#endregion

		#region Apps
		private static void BuildHome(HomeApp home, JobLoginApp jobLogin)
		{
			// Each row is the object name, the visible label and the app name. Every app name
			// matches a node created by App in Build.
			string[][] icons =
			{
				new[] { "MusicIcon", "Music", "music" },
				new[] { "NotesIcon", "Notes", "notes" },
				new[] { "GalleryIcon", "Gallery", "gallery" },
				new[] { "IceIcon", "ICE", "ice" },
				new[] { "JobIcon", "PowerJob", "joblogin" },
				new[] { "MessengerIcon", "Messenger", "messenger" },
				new[] { "SettingsIcon", "Settings", "settings" },
			};
			foreach (string[] icon in icons)
			{
				HomeIcon homeIcon = Btn(icon[0], home.gameObject, icon[1]).gameObject.AddComponent<HomeIcon>();
				homeIcon.appName = icon[2];
				// Only the PowerJob icon, which names "joblogin" rather than "job", is handed to
				// the job login app.
				if (icon[2] == "joblogin")
				{
					jobLogin.homeIcon = homeIcon;
				}
			}
		}

		private static void BuildSettings(SettingsApp settings, AudioSettingsApp audioSettings, NetworkSettingsApp networkSettings, SoundManager sound)
		{
			GameObject page = settings.gameObject;
			Text("SettingsTitle", page, "Settings");
			// These two buttons carry the same HomeIcon component as the home screen's icons.
			// Their app names match the audiosettings and networksettings nodes.
			Btn("AudioSettingsButton", page, "Sounds").gameObject.AddComponent<HomeIcon>().appName = "audiosettings";
			Btn("NetworkSettingsButton", page, "Network").gameObject.AddComponent<HomeIcon>().appName = "networksettings";
			settings.syncText = Text("SyncText", page);
			settings.syncButton = Btn("SyncButton", page, "Sync");
			settings.languageText = Text("LanguageText", page);
			settings.englishButton = Btn("EnglishButton", page, "English");
			// The language labels are literal, so they read the same in any language.
			settings.frenchButton = Btn("FrenchButton", page, "Français");
			settings.eraseButton = Btn("EraseButton", page, "Erase all data");

			page = audioSettings.gameObject;
			Text("AudioSettingsTitle", page, "Sounds");
			Text("MusicVolumeLabel", page, "Music volume");
			audioSettings.musicVolumeSlider = Node("MusicVolumeSlider", page).AddComponent<Slider>();
			// The audio settings app and SoundManager refer to the same music AudioSource.
			audioSettings.musicAudioSource = sound.musicAudioSource;
			audioSettings.uiSoundsToggle = Toggle("UiSoundsToggle", page, "UI sounds: on", "UI sounds: off");
			audioSettings.notificationSoundsToggle = Toggle("NotificationSoundsToggle", page, "Notification sounds: on", "Notification sounds: off");
			// Completes a two-way link: audioSettings holds the music source, and the sound
			// manager holds audioSettings.
			sound.audioSettingsApp = audioSettings;

			page = networkSettings.gameObject;
			Text("NetworkSettingsTitle", page, "Network");
			networkSettings.wifiToggle = Toggle("WifiToggle", page, "Wi-Fi: on", "Wi-Fi: off");
			networkSettings.locationToggle = Toggle("LocationToggle", page, "Location: on", "Location: off");
			Text("WifiPasswordLabel", page, "Wi-Fi password");
			// The password field is an unlabelled Btn turned into a FullscreenInput. Its
			// targetText is the button's own label, because Btn puts the text on the same object;
			// hiddenText is set.
			FullscreenInput password = Btn("WifiPassword", page, "").gameObject.AddComponent<FullscreenInput>();
			password.hiddenText = true;
			password.targetText = password.GetComponent<TextMeshProUGUI>();
		}

		private static void BuildMusic(MusicApp music, SoundManager sound, GameObject appContainer)
		{
			GameObject app = music.gameObject;
			// The music app gets the same AudioSource that SoundManager plays music through.
			music.audioSource = sound.musicAudioSource;
			music.parentTransform = (RectTransform)appContainer.transform;
			// Each row holds a title, an artist and a length in seconds written as text.
			string[][] songs =
			{
				new[] { "Night Drive", "The Lanterns", "95.55" },
				new[] { "Paper Boats", "Mira Vale", "130.25" },
				new[] { "Last Train", "The Lanterns", "71.85" },
			};
			// A cover name is "cover_" plus the lower-cased title without spaces, so "Paper Boats"
			// becomes "cover_paperboats". InvariantCulture makes "130.25" parse as 130.25 even
			// where the locale uses a decimal comma.
			music.playlist = System.Array.ConvertAll(songs, s => new MusicApp.Song
			{
				title = s[0],
				artist = s[1],
				audioClip = Clip(s[0], float.Parse(s[2], System.Globalization.CultureInfo.InvariantCulture)),
				cover = new Sprite("cover_" + s[0].Replace(" ", "").ToLower()),
			});

			GameObject sidebar = Node("Sidebar", app);
			music.sidebarLayoutGroup = sidebar.AddComponent<VerticalLayoutGroup>();
			// The sidebar toggle starts on "Playlist", with "Player" as its alternate text.
			music.menuToggle = Toggle("MenuToggle", sidebar, "Playlist", "Player");

			// The player view and the playlist view are both created active under the app.
			music.playerView = Node("PlayerView", app);
			music.playerViewRectTransform = (RectTransform)music.playerView.transform;
			GameObject cover = Node("CoverContainer", music.playerView);
			music.coverContainerRectTransform = (RectTransform)cover.transform;
			music.coverImage = Picture("CoverImage", cover);
			music.titleText = Text("SongTitle", music.playerView);
			music.titleLayoutElement = music.titleText.gameObject.AddComponent<LayoutElement>();
			music.artistText = Text("SongArtist", music.playerView);
			music.artistLayoutElement = music.artistText.gameObject.AddComponent<LayoutElement>();
			GameObject times = Node("Times", music.playerView);
			music.timesLayoutElement = times.AddComponent<LayoutElement>();
			music.elapsedTimeText = Text("ElapsedTime", times);
			music.totalTimeText = Text("TotalTime", times);
			music.progressBar = Seekbar("ProgressBar", music.playerView);
			GameObject controls = Node("PlayerControls", music.playerView);
			music.playerControlsRectTransform = (RectTransform)controls.transform;
			music.prevButton = Btn("PrevButton", controls, "Prev");
			// Play/pause and shuffle use Toggle, not Btn, so each has two text children and starts
			// on its default text.
			music.playPauseButton = Toggle("PlayPauseButton", controls, "Pause", "Play");
			music.nextButton = Btn("NextButton", controls, "Next");
			music.shuffleButton = Toggle("ShuffleButton", controls, "Shuffle: off", "Shuffle: on");

			music.playlistView = Node("PlaylistView", app);
			// The row template holds its Button, the PlaylistEntry and its background Image all on
			// the root. Its selected color is set apart from the white default.
			GameObject entry = Prefab("PlaylistEntry");
			entry.AddComponent<Button>();
			PlaylistEntry playlistEntry = entry.AddComponent<PlaylistEntry>();
			playlistEntry.backgroundImage = entry.AddComponent<Image>();
			playlistEntry.coverImage = Picture("EntryCover", entry);
			playlistEntry.titleText = Text("EntryTitle", entry);
			playlistEntry.artistText = Text("EntryArtist", entry);
			playlistEntry.defaultColor = Color.white;
			playlistEntry.selectedColor = new Color(1f, 0.8f, 0.4f);
			// The pool is hosted on the playlist view, not on the app root.
			music.playlistEntriesPool = Pool(music.playlistView, entry);
		}

		private static void BuildNotes(NotesApp notes)
		{
			GameObject app = notes.gameObject;
			// The ScrollRect sits on the app root itself. The list and details views are both
			// created active.
			notes.scrollRect = app.AddComponent<ScrollRect>();
			notes.listView = Node("NotesList", app);
			notes.detailsView = Node("NoteDetails", app);

			GameObject entry = Prefab("NoteEntry");
			entry.AddComponent<Button>();
			NotesEntry notesEntry = entry.AddComponent<NotesEntry>();
			notesEntry.circleImage = Picture("Circle", entry);
			// The circle Image also carries the material modifier. Both are stored, so the entry
			// can reach either one.
			notesEntry.circleMaterialModifier = notesEntry.circleImage.gameObject.AddComponent<SELROFEN.CircleWithBlendedTextureMaterialModifier>();
			// Each icon is the GameObject of a named-sprite Picture. The entry holds GameObjects,
			// not Images.
			notesEntry.iconText = Picture("TextIcon", entry, "icon_note_text").gameObject;
			notesEntry.iconChecklist = Picture("ChecklistIcon", entry, "icon_note_checklist").gameObject;
			notesEntry.recoveryMarker = Picture("RecoveryMarker", entry, "icon_cloud").gameObject;
			notesEntry.titleText = Text("NoteTitle", entry);
			notesEntry.contentText = Text("NotePreview", entry);
			notesEntry.defaultColor = new Color(0.9f, 0.8f, 0.3f);
			notesEntry.checklistColor = new Color(0.4f, 0.7f, 0.9f);
			// The notes row pool is hosted on the list view.
			notes.entriesPool = Pool(notes.listView, entry);

			notes.detailsRecoveryMarker = Picture("DetailsRecoveryMarker", notes.detailsView, "icon_cloud").gameObject;
			notes.detailsTitleText = Text("DetailsTitle", notes.detailsView);
			notes.detailsDateText = Text("DetailsDate", notes.detailsView);
			notes.detailsContentText = Text("DetailsContent", notes.detailsView);
			// The checklist row template has separate "[ ]" and "[x]" text children, and both are
			// left active when built.
			GameObject item = Prefab("ChecklistItem");
			item.AddComponent<Button>();
			NotesChecklistEntry checklistEntry = item.AddComponent<NotesChecklistEntry>();
			checklistEntry.checkboxUnchecked = Text("Unchecked", item, "[ ]").gameObject;
			checklistEntry.checkboxChecked = Text("Checked", item, "[x]").gameObject;
			checklistEntry.contentText = Text("ItemText", item);
			// Checklist rows pool on their own "Checklist" node inside the details view.
			notes.detailsChecklistPool = Pool(Node("Checklist", notes.detailsView), item);
		}

		private static void BuildGallery(GalleryApp gallery)
		{
			GameObject app = gallery.gameObject;
			GameObject grid = Node("GridView", app);
			gallery.gridViewTransform = grid.transform;
			// Thumbnails pool inside a "Grid" template, and that template is itself pooled on the
			// grid together with the date separator template. The gallery stores neither grid
			// pool.
			GameObject thumbnail = Prefab("Thumbnail");
			thumbnail.AddComponent<Image>();
			thumbnail.AddComponent<Button>();
			GameObject gridPrefab = Prefab("Grid");
			Pool(gridPrefab, thumbnail);
			GameObject separator = Prefab("Separator");
			Text("SeparatorDate", separator);
			Pool(grid, gridPrefab);
			Pool(grid, separator);

			// The single-picture view starts inactive, while the grid view is active.
			GameObject single = Node("SingleView", app, false);
			gallery.singleViewTransform = single.transform;
			GameObject swipeView = Node("SwipeView", single);
			gallery.swipeController = swipeView.AddComponent<HorizontalScrollSnap>();
			// Page 1 is the middle of the three Images assigned next: index 0 is the previous
			// page, 1 the current one and 2 the next one.
			gallery.swipeController.CurrentPage = 1;
			gallery.singleViewPages = new[] { Picture("PreviousPage", swipeView), Picture("CurrentPage", swipeView), Picture("NextPage", swipeView) };
			gallery.metadataFilename = Text("Filename", single);
			gallery.metadataDateTime = Text("DateTaken", single);
			// Both lambdas capture gallery and pass -1 or 1 to Swipe.
			Btn("PrevPicture", single, "<", () => gallery.Swipe(-1));
			Btn("NextPicture", single, ">", () => gallery.Swipe(1));

			// Each name gives a full sprite and a "_thumb" one; for example, "cat" gives
			// "cat_thumb" and "cat".
			gallery.pictureSprites = System.Array.ConvertAll(new[] { "beach", "cat", "party", "contract" }, n => new GalleryApp.GalleryPictureSprites
			{
				thumbnail = new Sprite(n + "_thumb"),
				full = new Sprite(n),
			});
		}

		private static void BuildIce(ICEApp ice)
		{
			GameObject app = ice.gameObject;
			Text("IceTitle", app, "In Case of Emergency");
			// OpenPopup, TrySend and ClosePopup are bound to this ice instance.
			Btn("InfoButton", app, "?", ice.OpenPopup);
			// Each container has its own SendButton, and both call TrySend. Neither container is
			// hidden here.
			ice.bubbleEnabledContainer = Node("SendEnabled", app);
			Btn("SendButton", ice.bubbleEnabledContainer, "Send alert", ice.TrySend);
			ice.bubbleDisabledContainer = Node("SendDisabled", app);
			Text("SendDisabledHint", ice.bubbleDisabledContainer, "Turn on Wi-Fi and location to send an alert");
			Btn("SendButton", ice.bubbleDisabledContainer, "Send alert", ice.TrySend);

			GameObject row = Prefab("IceEntry");
			ICEEntry entry = row.AddComponent<ICEEntry>();
			entry.background = row.AddComponent<Image>();
			entry.dateTime = Text("AlertDate", row);
			// Rows carry separate even and odd background colors.
			entry.evenColor = Color.white;
			entry.oddColor = Color.gray;
			ice.historyPool = Pool(Node("History", app), row);

			GameObject popup = Node("InfoPopup", app);
			ice.infoPopup = popup.AddComponent<CanvasGroup>();
			// Alpha 0 hides the popup visually while its object stays active.
			ice.infoPopup.alpha = 0f;
			Text("InfoText", popup, "The alert sends your position to your emergency contacts.");
			Btn("ClosePopup", popup, "Close", ice.ClosePopup);
		}

		private static void BuildJobLogin(JobLoginApp jobLogin)
		{
			GameObject app = jobLogin.gameObject;
			app.AddComponent<ScrollRect>();
			// The five portraits keep this order.
			jobLogin.portraits = Sprites("job_marc", "job_sophie", "job_julien", "job_emma", "job_hugo");
			// The offline view and the login form are both created active.
			jobLogin.offlineView = Text("LoginOffline", app, "No connection").gameObject;
			jobLogin.defaultView = Node("LoginForm", app);
			Text("LoginTitle", jobLogin.defaultView, "Who are these contacts?");
			jobLogin.warningMessage = Text("LoginWarning", jobLogin.defaultView, "Wrong answers, try again").gameObject;

			GameObject row = Prefab("LoginEntry");
			JobLoginEntry entry = row.AddComponent<JobLoginEntry>();
			entry.portrait = Picture("Portrait", row);
			// The answer button has an empty label. answerText is that same label, taken from the
			// button's object.
			entry.answerButton = Btn("AnswerButton", row, "");
			entry.answerText = entry.answerButton.GetComponent<TextMeshProUGUI>();
			jobLogin.entriesPool = Pool(jobLogin.defaultView, row);
			// The field stores the submit button's Transform, not the Button. Its listener is
			// CheckLogin on jobLogin.
			jobLogin.submitButton = Btn("SubmitButton", jobLogin.defaultView, "Log in", jobLogin.CheckLogin).transform;
		}

		private static void BuildJob(JobApp job)
		{
			GameObject app = job.gameObject;
			// The list is the login's five portraits with "job_laura" in front, so each shared
			// index here is one higher than in jobLogin.portraits.
			job.portraits = Sprites("job_laura", "job_marc", "job_sophie", "job_julien", "job_emma", "job_hugo");

			// The shortcut starts before the tabs, so its own listener is the one that the tabs move.
			job.sharedScrollbar = Node("Scrollbar", app).AddComponent<Scrollbar>();
			// A size of 0.3 makes the handle cover 30% of the track.
			job.sharedScrollbar.size = 0.3f;
			GameObject shortcut = Node("ScrollShortcut", app);
			job.sharedScrollShortcut = shortcut.AddComponent<ScrollShortcut>();
			job.sharedScrollShortcut.canvasGroup = shortcut.AddComponent<CanvasGroup>();
			job.sharedScrollShortcut.canvasGroup.alpha = 0f;
			job.sharedScrollShortcut.button = shortcut.AddComponent<Button>();
			job.sharedScrollShortcut.arrow = Picture("Arrow", shortcut, "arrow");

			GameObject main = Node("MainScroll", app);
			job.mainScrollRect = main.AddComponent<ScrollRect>();
			// The shared scrollbar and the scroll shortcut both point at the main ScrollRect.
			job.mainScrollRect.verticalScrollbar = job.sharedScrollbar;
			job.sharedScrollShortcut.targetScrollRect = job.mainScrollRect;

			GameObject homeTab = Node("HomeTab", main);
			job.homePortrait = Picture("HomePortrait", homeTab);
			job.homeName = Text("HomeName", homeTab);
			job.homeJob = Text("HomeJob", homeTab);
			job.homeCity = Text("HomeCity", homeTab);
			job.homeCompany = Text("HomeCompany", homeTab);
			job.homeAge = Text("HomeAge", homeTab);

			GameObject contactsTab = Node("ContactsTab", main);
			// The contacts tab has no ScrollRect of its own; contactsScrollRect is the main one,
			// since both tabs sit under MainScroll.
			job.contactsScrollRect = job.mainScrollRect;
			GameObject row = Prefab("ContactEntry");
			row.AddComponent<Button>();
			JobContactsEntry entry = row.AddComponent<JobContactsEntry>();
			entry.portrait = Picture("ContactPortrait", row);
			entry.contactName = Text("ContactName", row);
			entry.messagesCount = Text("MessagesCount", row);
			entry.connectionsCount = Text("ConnectionsCount", row);
			job.contactsEntriesPool = Pool(contactsTab, row);

			// Tab names pair with targets by index, so "home" maps to homeTab. The widget is built
			// only after both tabs exist.
			job.menuTabs = Tabs("MenuTabs", app, new[] { "home", "contacts" }, new[] { homeTab, contactsTab });

			job.detailsView = Node("ContactDetails", app);
			GameObject details = Node("DetailsScroll", job.detailsView);
			job.detailsScrollRect = details.AddComponent<ScrollRect>();
			job.detailsContactPortrait = Picture("DetailsPortrait", details);
			job.detailsContactName = Text("DetailsName", details);
			// The profile and messages tabs each hold a child named "Content", and their fields
			// live there.
			GameObject profileTab = Node("ProfileTab", details);
			GameObject profile = Node("Content", profileTab);
			job.detailsContactAge = Text("DetailsAge", profile);
			job.detailsContactJob = Text("DetailsJob", profile);
			job.detailsContactCompany = Text("DetailsCompany", profile);
			job.detailsContactCity = Text("DetailsCity", profile);
			job.detailsContactsCount = Text("DetailsConnections", profile);
			job.detailsContactCommon = Text("DetailsCommon", profile);
			GameObject messagesTab = Node("MessagesTab", details);
			GameObject messages = Node("Content", messagesTab);
			job.detailsNoMessages = Text("NoMessages", messages, "No messages").gameObject;
			GameObject message = Prefab("JobMessage");
			JobMessagesEntry messageEntry = message.AddComponent<JobMessagesEntry>();
			messageEntry.portrait = Picture("MessagePortrait", message);
			messageEntry.messageText = Text("MessageText", message);
			messageEntry.dateText = Text("MessageDate", message);
			job.detailsMessagesEntriesPool = Pool(messages, message);
			job.detailsMenuTabs = Tabs("DetailsTabs", job.detailsView, new[] { "profile", "messages" }, new[] { profileTab, messagesTab });
		}

		/// <summary>
		/// names and targets pair by index. A shorter targets array throws
		/// IndexOutOfRangeException, and an empty name throws at names[i][0].
		/// </summary>
		private static TabWidget Tabs(string name, GameObject parent, string[] names, GameObject[] targets)
		{
			TabWidget tabs = Node(name, parent).AddComponent<TabWidget>();
			tabs.tabs = new TabWidget.Tab[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				// The first letter is capitalized for the object name only, so "contacts" is named
				// "ContactsTabButton" while its label stays "contacts".
				Button button = Btn(char.ToUpper(names[i][0]) + names[i].Substring(1) + "TabButton", tabs.gameObject, names[i]);
				// The Image is added on the button's own object, which already holds its label and
				// Button.
				tabs.tabs[i] = new TabWidget.Tab
				{
					name = names[i],
					target = targets[i],
					button = button,
					image = button.gameObject.AddComponent<Image>(),
					rectTransform = (RectTransform)button.transform,
				};
			}
			return tabs;
		}

		private static void BuildMessenger(MessengerApp messenger)
		{
			GameObject app = messenger.gameObject;
			// Three messenger portraits are kept in this order.
			messenger.portraits = Sprites("messenger_ben", "messenger_claire", "messenger_nina");
			messenger.listView = Node("MessengerList", app);
			GameObject row = Prefab("MessengerEntry");
			MessengerListEntry entry = row.AddComponent<MessengerListEntry>();
			// The row's background Image and Button sit on the row root.
			entry.backgroundImage = row.AddComponent<Image>();
			entry.button = row.AddComponent<Button>();
			entry.portrait = Picture("EntryPortrait", row);
			entry.name = Text("EntryName", row);
			entry.message = Text("EntryMessage", row);
			entry.date = Text("EntryDate", row);
			entry.evenColor = Color.white;
			entry.oddColor = new Color(0.9f, 0.9f, 0.95f);
			messenger.contactsPool = Pool(messenger.listView, row);

			messenger.conversationView = Node("Conversation", app);
			messenger.conversationTitle = Text("ConversationTitle", messenger.conversationView);
			GameObject line = Prefab("MessengerLine");
			line.AddComponent<TextMeshProUGUI>();
			// Conversation lines are plain text templates, pooled on their own node under the
			// conversation view.
			messenger.messagesPool = Pool(Node("ConversationLines", messenger.conversationView), line);
		}

		private static void BuildMessages(MessagesApp messages)
		{
			GameObject app = messages.gameObject;
			messages.titleText = Text("MessagesTitle", app);
			// The messages app pools the bubble template that MessageBubble builds with no parent.
			messages.messagesPool = Pool(Node("Bubbles", app), MessageBubble("MessageBubble"));
		}

		/// <summary>
		/// A message bubble as the messages app and the ending show them.
		/// </summary>
		private static GameObject MessageBubble(string name, GameObject parent = null)
		{
			// With no parent the bubble is an inactive template; otherwise it is an active child.
			// The only call here passes no parent.
			GameObject bubble = parent == null ? Prefab(name) : Node(name, parent);
			EndingMessageEntry entry = bubble.AddComponent<EndingMessageEntry>();
			entry.background = bubble.AddComponent<Image>();
			entry.layoutGroupForAlignment = bubble.AddComponent<VerticalLayoutGroup>();
			// Every bubble's portrait sprite is made from "portrait_ben".
			entry.portrait = Picture("SenderPortrait", bubble, "portrait_ben");
			entry.name = Text("SenderName", bubble);
			// The inner "Bubble" node holds the text and the time. Its RectTransform and the outer
			// VerticalLayoutGroup are stored as alignment handles, next to separate sent and
			// received colors.
			GameObject content = Node("Bubble", bubble);
			entry.rectTransformForAlignment = (RectTransform)content.transform;
			entry.messageContent = Text("MessageText", content);
			entry.dateTime = Text("MessageTime", content);
			entry.sentColor = new Color(0.3f, 0.6f, 1f);
			entry.receivedColor = new Color(0.9f, 0.9f, 0.9f);
			return bubble;
		}
		#endregion

		#region Overlays
		private static EscapeMenu BuildEscapeMenu()
		{
			GameObject go = Node("EscapeMenu");
			EscapeMenu menu = go.AddComponent<EscapeMenu>();
			// The menu root stays active; the panel is a child with its own CanvasGroup.
			menu.escapeMenu = Node("EscapeMenuPanel", go);
			menu.menuCanvasGroup = menu.escapeMenu.AddComponent<CanvasGroup>();
			Text("EscapeMenuTitle", menu.escapeMenu, "Paused");
			Btn("ResumeButton", menu.escapeMenu, "Resume", menu.Resume);
			Btn("QuitButton", menu.escapeMenu, "Quit", menu.Quit);
			return menu;
		}

		private static TaskManager BuildTaskManager()
		{
			GameObject go = Node("TaskManager");
			TaskManager taskManager = go.AddComponent<TaskManager>();
			// The CanvasGroup sits on the task manager's root, next to the TaskManager.
			taskManager.canvasGroup = go.AddComponent<CanvasGroup>();
			GameObject row = Prefab("TaskEntry");
			TaskEntry entry = row.AddComponent<TaskEntry>();
			entry.icon = Picture("TaskIcon", row);
			entry.name = Text("TaskName", row);
			// The task row buttons get no listeners here; the TaskEntry only stores them.
			entry.resumeButton = Btn("ResumeTask", row, "Open");
			entry.closeButton = Btn("CloseTask", row, "Close");
			taskManager.taskEntriesPool = Pool(Node("TaskList", go), row);
			// Close all sits on the root, outside the pooled TaskList.
			Btn("CloseAllTasks", go, "Close all", taskManager.CloseAll);
			return taskManager;
		}

		private static void BuildKeyboard()
		{
			GameObject go = Node("Keyboard");
			FullscreenKeyboard keyboard = go.AddComponent<FullscreenKeyboard>();
			// backgroundColor receives an Image.
			keyboard.backgroundColor = Picture("KeyboardBackground", go);
			GameObject container = Node("KeyboardContainer", go);
			keyboard.keyboardContainer = (RectTransform)container.transform;
			keyboard.displayText = Text("KeyboardDisplay", container);
			// Index i holds the key labelled i, named "Key0" to "Key9", and the keys get no
			// listeners here.
			keyboard.numberButtons = new Button[10];
			for (int i = 0; i < 10; i++)
			{
				keyboard.numberButtons[i] = Btn("Key" + i, container, i.ToString());
			}
			// Only Backspace and OK are bound to the keyboard's methods.
			Btn("Backspace", container, "⌫", keyboard.Backspace);
			Btn("Submit", container, "OK", keyboard.Submit);
		}

		private static void BuildListBox()
		{
			GameObject go = Node("ListBox");
			FullscreenListBox listBox = go.AddComponent<FullscreenListBox>();
			GameObject option = Prefab("ListOption");
			// The option template's text and Button share one object.
			option.AddComponent<TextMeshProUGUI>();
			option.AddComponent<Button>();
			listBox.optionsPool = Pool(go, option);
		}

		private static void BuildNotifications()
		{
			GameObject go = Node("Notifications");
			NotificationManager notifications = go.AddComponent<NotificationManager>();
			// toast is the toast text's own GameObject. popup, popupButton and popupText likewise
			// all share one object.
			notifications.toastText = Text("Toast", go);
			notifications.toast = notifications.toastText.gameObject;
			notifications.popupButton = Btn("NotificationPopup", go, "");
			notifications.popupText = notifications.popupButton.GetComponent<TextMeshProUGUI>();
			notifications.popup = notifications.popupButton.gameObject;
		}
		#endregion

		#region Ending and splashscreen
		private static EndingCutscene BuildEnding(AudioSettingsApp audioSettings, MusicApp music)
		{
			// The whole cutscene starts inactive, as a root with no parent.
			GameObject go = Node("EndingCutscene", null, false);
			EndingCutscene ending = go.AddComponent<EndingCutscene>();
			ending.audioSource = go.AddComponent<AudioSource>();
			// The 120-second theme becomes 120000 samples.
			ending.audioSource.clip = Clip("ending_theme", 120f);
			ending.audioSettings = audioSettings;
			ending.musicApp = music;
			ending.fadeInDuration = 0.5f;
			ending.fadeOutDuration = 0.5f;
			ending.defaultDelay = 6f;

			// There are six pages, each inactive with alpha 0 and a duration of 6 s, equal to
			// defaultDelay. contents[i] is "Page(i+1)Content", so contents[0] belongs to Page1.
			ending.pages = new Page[6];
			GameObject[] contents = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject page = Node("Page" + (i + 1), go, false);
				page.AddComponent<CanvasGroup>().alpha = 0f;
				contents[i] = Node("Page" + (i + 1) + "Content", page);
				ending.pages[i] = new Page { gameObject = page, duration = 6f };
			}
			// The fields for page N go into contents[N-1].
			ending.page1Message1 = Text("Page1Message1", contents[0]);
			ending.page1Message2 = Text("Page1Message2", contents[0]);
			ending.page1Message3 = Text("Page1Message3", contents[0]);
			// Day offsets are 0 for pages 1 and 2, 1 for page 3 and 2 for page 5. Pages 4 and 6
			// get no date text.
			DateText("Page1Date", contents[0], EndingDateTimeText.DateFormatStyle.Messages, "08:48 PM", 0);
			ending.page2Message1 = Text("Page2Message1", contents[1]);
			ending.page2Message2 = Text("Page2Message2", contents[1]);
			DateText("Page2Date", contents[1], EndingDateTimeText.DateFormatStyle.Messenger, "21:02", 0);
			ending.page3Message1 = Text("Page3Message1", contents[2]);
			ending.page3Name = Text("Page3Name", contents[2]);
			DateText("Page3Date", contents[2], EndingDateTimeText.DateFormatStyle.Job, "12:05 AM", 1);
			ending.page4Message1 = Text("Page4Message1", contents[3]);
			ending.page4Message2 = Text("Page4Message2", contents[3]);
			ending.page4Message3 = Text("Page4Message3", contents[3]);
			ending.page5Recipient = Text("Page5Recipient", contents[4]);
			ending.page5Sender = Text("Page5Sender", contents[4]);
			ending.page5Message1 = Text("Page5Message1", contents[4]);
			DateText("Page5Date", contents[4], EndingDateTimeText.DateFormatStyle.Email, "09:30", 2);
			ending.page6Message1 = Text("Page6Message1", contents[5]);
			ending.page6Message2 = Text("Page6Message2", contents[5]);

			// Prev and Next sit on the ending root, outside every page.
			Btn("Prev", go, "<", ending.PrevPage);
			Btn("Next", go, ">", ending.NextPage);
			ending.slider = Seekbar("EndingSlider", go);
			// The credits are built before the two ending buttons because both bind to
			// scrollingCredits.Launch. Both buttons sit on page 6 with the same label.
			ending.scrollingCredits = BuildCredits();
			ending.ending1Button = Btn("Ending1Button", contents[5], "Credits", ending.scrollingCredits.Launch).gameObject;
			ending.ending2Button = Btn("Ending2Button", contents[5], "Credits", ending.scrollingCredits.Launch).gameObject;
			return ending;
		}

		private static void DateText(string name, GameObject parent, EndingDateTimeText.DateFormatStyle style, string time, int dayOffset)
		{
			// The date component is added to the text's own object.
			EndingDateTimeText date = Text(name, parent).gameObject.AddComponent<EndingDateTimeText>();
			date.dateFormatStyle = style;
			date.timeData = time;
			date.dayOffset = dayOffset;
		}

		private static ScrollingCredits BuildCredits()
		{
			// The credits root is inactive and is not parented to the ending.
			GameObject go = Node("Credits", null, false);
			go.AddComponent<CanvasGroup>();
			ScrollRect scrollRect = go.AddComponent<ScrollRect>();
			ScrollingCredits credits = go.AddComponent<ScrollingCredits>();
			// Starting a drag on the credits' ScrollRect calls SetManualControl.
			scrollRect.onBeginDrag.AddListener(credits.SetManualControl);
			// Speed, pause and speed-up values are fixed here: 0.05, 2 s and 2 s.
			credits.speed = 0.05f;
			credits.pauseDuration = 2f;
			credits.speedupDuration = 2f;
			Text("CreditsText", go, "A game about a lost phone. Thank you for playing.");
			credits.ratingContainer = Text("RatingPrompt", go, "Enjoyed it? Rate the game").gameObject;
			Btn("Rate", go, "Rate", credits.RatingButtonHandler);
			Btn("Restart", go, "Restart", credits.Restart);
			return credits;
		}

		private static void BuildSplashscreen(AudioSettingsApp audioSettings, MusicApp music)
		{
			// Unlike the ending and the credits, the splashscreen root is created active.
			GameObject go = Node("Splashscreen");
			go.AddComponent<CanvasGroup>();
			Splashscreen splash = go.AddComponent<Splashscreen>();
			splash.audioSettingsApp = audioSettings;
			splash.musicPlayerApp = music;
			// Three logo sprites are assigned; none of them is shown by this method.
			splash.logoDefault = new Sprite("logo");
			splash.logoKr = new Sprite("logo_kr");
			splash.logoZh = new Sprite("logo_zh");

			splash.mainContainer = Node("SplashMain", go);
			// The tap area is an unlabelled button that calls Progress.
			Btn("SplashTap", splash.mainContainer, "", splash.Progress);
			splash.logoImage = Picture("Logo", splash.mainContainer);
			splash.disclaimerText = Text("Disclaimer", splash.mainContainer);
			splash.blinkText = Text("TapToContinue", splash.mainContainer);

			GameObject warning = Node("ContentWarning", go);
			splash.contentWarningContainer = warning.AddComponent<CanvasGroup>();
			// ContentWarningTap and MoreButton both call ContentWarningStep. MoreButton's own
			// label is empty, so the visible "More..." text is its child moreCWText.
			Btn("ContentWarningTap", warning, "Content warning", splash.ContentWarningStep);
			splash.shortCWText = Text("ShortWarning", warning, "This story deals with a disappearance.");
			splash.moreCWButton = Btn("MoreButton", warning, "", splash.ContentWarningStep).gameObject;
			splash.moreCWText = Text("MoreWarning", splash.moreCWButton, "More...");
			splash.fullCWText = Text("FullWarning", warning, "It mentions stalking and violence.");
			// Start is the only button in the warning group that calls Launch.
			Btn("StartButton", warning, "Start", splash.Launch);
		}
		#endregion
	}
}
