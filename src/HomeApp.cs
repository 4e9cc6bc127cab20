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
	}
}
