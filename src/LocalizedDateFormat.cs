/*
 * Formats dates with the culture picked from the current locale. The culture is looked up again on
 * each call, so a language change applies to the next text that is built.
 */
using System;
using System.Globalization;

namespace LostPhone
{
	/// <summary>
	/// Dates and times as the current locale writes them (en-GB or fr-FR).
	/// </summary>
	public static class LocalizedDateFormat
	{
		private static CultureInfo culture
		{
			get
			{
				// Any locale other than "Fr" gets en-GB.
				return CultureInfo.GetCultureInfo(LocalizationManager.Instance.CurrentLocale == "Fr" ? "fr-FR" : "en-GB");
			}
		}

		// 6 Jun 2017
		public static string GetShortTextDate(DateTime date)
		{
			// MMM gives the culture's abbreviated month name, so fr-FR writes the month in French.
			return date.ToString("d MMM yyyy", culture);
		}

		// 14:05
		public static string GetTime(DateTime date)
		{
			return date.ToString("HH:mm", culture);
		}

		// 6 Jun 2017 · 14:05
		public static string GetShortTextMonthYearDateMiddotTime(DateTime date)
		{
			return GetShortTextDate(date) + " · " + GetTime(date);
		}

		// 06-06-2017 · 14:05
		public static string GetDashesDateMiddotTime(DateTime date)
		{
			return date.ToString("dd-MM-yyyy", culture) + " · " + GetTime(date);
		}

		// 06/06/2017 - 14:05
		public static string GetSlashesDateDashTime(DateTime date)
		{
			// The slashes are quoted, so the culture's own date separator is never used in their
			// place.
			return date.ToString("dd'/'MM'/'yyyy", culture) + " - " + GetTime(date);
		}
	}
}
