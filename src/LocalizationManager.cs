using System.Collections.Generic;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// Texts of the game in the current locale ("En" or "Fr"), from localization.csv. The locale is
	/// kept in its own save file, so erasing the game keeps it.
	/// </summary>
	public class LocalizationManager : MonoBehaviour
	{
		private static LocalizationManager instance;

		private Dictionary<string, GenericCSVLine> texts;
		private List<AbstractApp> registeredApps = new List<AbstractApp>();

		public string CurrentLocale { get; private set; }

		public static LocalizationManager Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
			CurrentLocale = ES2.Exists("settings?tag=Locale") ? ES2.Load<string>("settings?tag=Locale") : "En";
		}

		/// <summary>
		/// A missing key is logged and the key itself returned.
		/// </summary>
		public string GetText(string key)
		{
			if (texts == null)
			{
				texts = new Dictionary<string, GenericCSVLine>();
				foreach (GenericCSVLine line in CSVImporter.Instance.ParseFile("localization"))
				{
					texts[line["key"].asString()] = line;
				}
			}
			if (!texts.ContainsKey(key))
			{
				Debug.LogError("Missing localization : key " + key + " not found");
				return key;
			}
			return texts[key][CurrentLocale].asString();
		}

		/// <summary>
		/// Registered apps are marked dirty on a language change, so they rebuild their texts.
		/// </summary>
		public void RegisterApp(AbstractApp app)
		{
			if (!registeredApps.Contains(app))
			{
				registeredApps.Add(app);
			}
		}

		public void SetLocale(string locale)
		{
			CurrentLocale = locale;
			ES2.Save(locale, "settings?tag=Locale");
			registeredApps.ForEach(a => a.isDirty = true);
		}
	}
}
