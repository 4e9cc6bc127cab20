// Stand-in for the game engine's core types: vectors, colours, maths, time, logging, input, the
// application, the machine's battery, random numbers, audio, sprites, canvas groups, attributes
// and scene reloading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Rect
	{
		public float width;
		public float height;
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public class RectOffset
	{
		public int top;
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
	}

	public static class Time
	{
		/// <summary>
		/// Here this is always one thirtieth of a second, the fixed frame of Player, unlike Unity,
		/// which gives the last frame's measured time.
		/// </summary>
		public static float deltaTime { get { return Player.frameTime; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.output.WriteLine(message); }
		public static void LogError(object message) { Player.output.WriteLine("error: " + message); }
	}

	public enum KeyCode
	{
		Backspace, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Player.keysDown.Contains(key); }
		public static bool anyKeyDown { get { return Player.keysDown.Count > 0; } }
	}

	public static class Application
	{
		private static string dataPath;

		/// <summary>
		/// Where saves go: settable; by default a LostPhone folder in the user's local application
		/// data.
		/// </summary>
		public static string persistentDataPath
		{
			get { return dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "LostPhone"); }
			// Unity's persistentDataPath is read-only; here it can be set, and setting it to null
			// brings back the default.
			set { dataPath = value; }
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void Quit()
		{
			// This only prints and sets a flag that ends Player.Run, while Unity closes a built
			// player.
			Player.output.WriteLine("[quit]");
			Player.quitRequested = true;
		}

		/// <summary>
		/// This only prints the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Player.output.WriteLine("[open] " + url); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The machine's battery charge from 0 to 1, or -1 where it has none.
		/// </summary>
		public static float batteryLevel
		{
			get
			{
				string file = Directory.Exists("/sys/class/power_supply") ? Directory.GetFiles("/sys/class/power_supply", "capacity", SearchOption.AllDirectories).FirstOrDefault() : null;
				return file != null && int.TryParse(File.ReadAllText(file).Trim(), out int percent) ? percent / 100f : -1f;
			}
		}
	}

	public enum TextAnchor { UpperLeft, UpperRight }

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>
		/// An int from min (included) to max (excluded).
		/// </summary>
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpaceAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	/// <summary>
	/// Plays clips by printing their names; while playing, time advances with the frames and the
	/// source stops at the clip's end.
	/// </summary>
	public class AudioSource : Behaviour
	{
		internal static readonly List<AudioSource> playing = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public float time;

		public bool isPlaying { get { return playing.Contains(this); } }

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			Player.output.WriteLine("[play] " + clip.name);
			if (!isPlaying)
			{
				playing.Add(this);
			}
		}

		public void Pause() { playing.Remove(this); }

		public void Stop()
		{
			playing.Remove(this);
			time = 0f;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			// This only prints the clip's name and ignores volumeScale; unlike in Unity, the
			// source does not count as playing during the sound.
			Player.output.WriteLine("[sound] " + oneShot.name);
		}

		internal void Advance(float deltaTime)
		{
			time += deltaTime;
			if (time >= clip.length)
			{
				Stop();
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// LoadScene ignores the index and rebuilds, at the next frame, the scene that Player.Load last
	/// built; Unity loads the scene at that build index.
	/// </summary>
	public static class SceneManager
	{
		/// <summary>
		/// Reloads the scene at the start of the next frame.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex) { Player.reloadPending = true; }
	}
}
