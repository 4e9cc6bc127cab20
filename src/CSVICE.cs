using System;

namespace LostPhone
{
	/// <summary>
	/// A row of ice.csv: an alert sent earlier.
	/// </summary>
	public class CSVICE
	{
		public DateTime dateTime;

		public CSVICE(GenericCSVLine line)
		{
			dateTime = line["dateTime"].asDateTime();
		}
	}
}
