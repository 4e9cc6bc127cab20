namespace LostPhone
{
	/// <summary>
	/// The home screen; its icons are HomeIcon buttons.
	/// </summary>
	public class HomeApp : AbstractApp
	{
		/// <summary>
		/// The home screen is never listed among the recent apps.
		/// </summary>
		public override string family
		{
			get
			{
				return "hidden";
			}
		}

		/// <summary>
		/// Back on the home screen leaves it as it is.
		/// </summary>
		public override bool Back()
		{
			return true;
		}
	}
}
