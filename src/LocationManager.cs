/*
 * Singleton for the location switch; Awake loads its saved state under its own tag, off when
 * unsaved.
 */
namespace LostPhone
{
	public class LocationManager : ConnectionManager
	{
		private static LocationManager instance;

		public static LocationManager Instance
		{
			get
			{
				return instance;
			}
		}

		protected override string saveTag
		{
			get
			{
				return "save?tag=LocationEnabled";
			}
		}

		void Awake()
		{
			instance = this;
			Load();
		}
	}
}
