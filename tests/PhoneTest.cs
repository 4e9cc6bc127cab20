using System;
using System.IO;
using LostPhone;
using LostPhone.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LostPhone.Tests
{
	/// <summary>
	/// Each test plays the example's scene on a fresh save folder; output is kept in log.
	/// </summary>
	public abstract class PhoneTest : IDisposable
	{
		protected readonly StringWriter log = new StringWriter();
		private readonly string folder = Path.Combine(Path.GetTempPath(), "lostphone-" + Guid.NewGuid());

		protected PhoneTest()
		{
			Application.persistentDataPath = folder;
			Player.output = log;
		}

		public void Dispose()
		{
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// Starts the game, past the splashscreen unless splash is set.
		/// </summary>
		protected static void Start(bool splash = false, Action tweak = null)
		{
			if (!splash)
			{
				ES2.Save(true, "save?tag=Splashscreen");
			}
			Player.Load(() =>
			{
				PhoneScene.Build();
				tweak?.Invoke();
			});
			Player.Wait(0.5f);
		}

		protected static void Tap(string name, int n = 1)
		{
			Player.Click(name, n);
			Player.Wait(0.5f);
		}

		protected static void Open(string icon)
		{
			Tap("HomeButton");
			Tap(icon);
		}

		protected static T App<T>(string name) where T : AbstractApp
		{
			return (T)FakeOS.Instance.existingApps[name];
		}

		protected static string Current
		{
			get { return FakeOS.Instance.GetCurrentAppName(); }
		}

		protected static T Find<T>(string name) where T : class
		{
			return GameObject.Find(name).GetComponent<T>();
		}

		protected int Count(string logged)
		{
			return log.ToString().Split(logged).Length - 1;
		}

		/// <summary>
		/// The screen holds these lines, one after the other.
		/// </summary>
		protected static void Shows(params string[] lines)
		{
			Assert.Contains(string.Join(Environment.NewLine, lines), Player.Screen());
		}

		protected static void Hides(string line)
		{
			Assert.DoesNotContain(line, Player.Screen());
		}
	}
}
