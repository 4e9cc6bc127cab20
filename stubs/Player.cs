// Stand-in for the game engine's player: it loads a scene built in code, calls the scripts'
// lifecycle methods, runs frames (invokes, tweens, audio), takes a player's input (taps, keys,
// drags, swipes) and shows the screen as text. Player.Run reads typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine
{
	public static class Player
	{
		public const float frameTime = 1f / 30f;
		private const int dragSteps = 4;
		public static TextWriter output = Console.Out;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static bool loading;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool reloadPending;
		internal static bool quitRequested;

		private static Action buildScene;
		private static double time;
		private static readonly List<Scheduled> scheduled = new List<Scheduled>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		private class Scheduled
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public float repeatRate;
		}

		/// <summary>
		/// Destroys the scene that is there, builds a new one, then wakes every active component.
		/// </summary>
		public static void Load(Action build)
		{
			buildScene = build;
			roots.Clear();
			scheduled.Clear();
			DOTween.KillAll();
			AudioSource.playing.Clear();
			keysDown.Clear();
			reloadPending = false;
			quitRequested = false;
			loading = true;
			build();
			loading = false;
			foreach (GameObject root in roots.ToList())
			{
				Activate(root);
			}
		}

		/// <summary>
		/// Gives Awake, then OnEnable, to each component of an object that has just become active in
		/// hierarchy, and to its active children.
		/// </summary>
		internal static void Activate(GameObject go)
		{
			if (loading)
			{
				return;
			}
			foreach (Component c in Hierarchy(go, false).SelectMany(g => g.components).ToList())
			{
				if (c.gameObject.activeInHierarchy)
				{
					Wake(c);
					Call(c, "OnEnable");
				}
			}
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
		}

		private static void Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m != null)
			{
				Invoke(m, c);
			}
		}

		private static void Invoke(MethodInfo m, object target)
		{
			try
			{
				m.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		private static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(type, name)] = found;
			}
			return found;
		}

		/// <summary>
		/// The object, then its children depth first; without includeInactive, the children that
		/// are inactive are left out, with theirs.
		/// </summary>
		internal static IEnumerable<GameObject> Hierarchy(GameObject go, bool includeInactive)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
			{
				if (!includeInactive && !child.gameObject.activeSelf)
				{
					continue;
				}
				foreach (GameObject g in Hierarchy(child.gameObject, includeInactive))
				{
					yield return g;
				}
			}
		}

		internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
		{
			return roots.ToList().Where(r => includeInactive || r.activeSelf).SelectMany(r => Hierarchy(r, includeInactive));
		}

		internal static void Schedule(MonoBehaviour target, string method, float delay, float repeatRate)
		{
			scheduled.Add(new Scheduled { target = target, method = method, due = time + delay, repeatRate = repeatRate });
		}

		/// <summary>
		/// One frame: a pending reload, pending Starts, Updates, due invokes, tweens, audio, then the
		/// frame's keys are cleared.
		/// </summary>
		public static void Frame()
		{
			if (reloadPending)
			{
				Load(buildScene);
			}
			time += frameTime;
			List<Component> live = AllObjects(false).SelectMany(g => g.components).ToList();
			foreach (Component c in live)
			{
				if (IsRunning(c) && !c.started)
				{
					c.started = true;
					Call(c, "Start");
				}
			}
			foreach (Component c in live)
			{
				if (IsRunning(c) && c.started)
				{
					Call(c, "Update");
				}
			}
			foreach (Scheduled s in scheduled.Where(s => s.due <= time + 1e-6).ToList())
			{
				if (s.repeatRate < 0)
				{
					scheduled.Remove(s);
				}
				else
				{
					s.due += s.repeatRate;
				}
				Invoke(Find(s.target.GetType(), s.method), s.target);
			}
			DOTween.Step(frameTime);
			foreach (AudioSource source in AudioSource.playing.ToList())
			{
				source.Advance(frameTime);
			}
			keysDown.Clear();
		}

		private static bool IsRunning(Component c)
		{
			Behaviour b = c as Behaviour;
			return b != null && b.enabled && c.awoken && c.gameObject.activeInHierarchy;
		}

		public static void Wait(float seconds)
		{
			for (int i = 0; i < Mathf.RoundToInt(seconds / frameTime); i++)
			{
				Frame();
			}
		}

		/// <summary>
		/// The key reads as pressed during the next frame, which this runs.
		/// </summary>
		public static void Press(KeyCode key)
		{
			keysDown.Add(key);
			Frame();
		}

		/// <summary>
		/// The n-th component T on an object of that name that is active in hierarchy, or null.
		/// </summary>
		private static T OnScreen<T>(string name, int n = 1) where T : class
		{
			return AllObjects(false).Where(g => g.name == name).SelectMany(g => g.GetComponents<T>()).Skip(n - 1).FirstOrDefault();
		}

		private static T Named<T>(string name, int n = 1) where T : class
		{
			T found = OnScreen<T>(name, n);
			if (found == null)
			{
				throw new ArgumentException("no " + typeof(T).Name + " named " + name + " on the screen");
			}
			return found;
		}

		/// <summary>
		/// Taps the n-th button named name that is active in hierarchy.
		/// </summary>
		public static void Click(string name, int n = 1)
		{
			Named<Button>(name, n).OnPointerClick(new EventSystems.PointerEventData());
		}

		public static void Drag(string name, float value)
		{
			Slider slider = OnScreen<Slider>(name);
			if (slider != null)
			{
				slider.OnPointerDown(new EventSystems.PointerEventData());
				slider.value = value;
				slider.OnPointerUp(new EventSystems.PointerEventData());
				return;
			}
			// A finger moves a scroll view over several frames.
			ScrollRect scrollRect = Named<ScrollRect>(name);
			scrollRect.onBeginDrag.Invoke();
			float from = scrollRect.verticalNormalizedPosition;
			for (int step = 1; step <= dragSteps; step++)
			{
				scrollRect.verticalNormalizedPosition = from + (value - from) * step / dragSteps;
				Frame();
			}
		}

		public static void Swipe(string name, int page)
		{
			HorizontalScrollSnap snap = Named<HorizontalScrollSnap>(name);
			snap.CurrentPage = page;
			if (snap.OnScreenChanged != null)
			{
				snap.OnScreenChanged(page);
			}
		}

		/// <summary>
		/// One line per visible object holding a text ("name: text") or a sprite ("name: [sprite]").
		/// Objects under a transparent CanvasGroup, and transparent graphics, are not visible.
		/// </summary>
		public static string Screen()
		{
			List<string> lines = new List<string>();
			foreach (GameObject g in AllObjects(false))
			{
				if (Hidden(g))
				{
					continue;
				}
				TMPro.TextMeshProUGUI text = g.GetComponent<TMPro.TextMeshProUGUI>();
				Image image = g.GetComponent<Image>();
				if (text != null && !string.IsNullOrEmpty(text.text) && text.color.a > 0f)
				{
					lines.Add(g.name + ": " + text.text);
				}
				else if (image != null && image.sprite != null && image.color.a > 0f)
				{
					lines.Add(g.name + ": [" + image.sprite.name + "]");
				}
			}
			return string.Join(Environment.NewLine, lines);
		}

		private static bool Hidden(GameObject g)
		{
			for (Transform t = g.transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.alpha <= 0f)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs half a second of frames, then reads typed commands until the input ends or the game
		/// quits; each is followed by half a second of frames.
		/// </summary>
		public static void Run(TextReader input, TextWriter writer)
		{
			output = writer;
			writer.WriteLine("commands: click NAME [N], key KEYCODE, drag NAME VALUE, swipe NAME PAGE, wait SECONDS, show");
			Wait(0.5f);
			string line;
			while (!quitRequested && (line = input.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
				{
					continue;
				}
				try
				{
					Command(words);
					Wait(0.5f);
				}
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
				{
					writer.WriteLine("? " + e.Message);
				}
			}
		}

		private static void Command(string[] words)
		{
			switch (words[0])
			{
				case "click":
					Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
					break;
				case "key":
					Press(Enum.Parse<KeyCode>(words[1], true));
					break;
				case "drag":
					Drag(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "swipe":
					Swipe(words[1], int.Parse(words[2]));
					break;
				case "wait":
					Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "show":
					output.WriteLine(Screen());
					break;
				default:
					throw new ArgumentException("unknown command " + words[0]);
			}
		}
	}
}
