using System.Collections.Generic;

namespace LostPhone
{
	/// <summary>
	/// A text of a table in each locale, keyed by locale ("En", "Fr").
	/// </summary>
	public class LocalizedCSVField
	{
		public Dictionary<string, string> texts = new Dictionary<string, string>();

		public string GetLocalizedText()
		{
			return texts[LocalizationManager.Instance.CurrentLocale];
		}

		/// <summary>
		/// The French text, which identifies rows across tables whatever the locale.
		/// </summary>
		public string GetInvariantText()
		{
			return texts["Fr"];
		}
	}
}
