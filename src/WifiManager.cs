/*
 * Awake sets this component as the static Instance and then calls Load; saveTag names the
 * WifiConnected tag of the save file.
 */
namespace LostPhone
{
	public class WifiManager : ConnectionManager
	{
		private static WifiManager instance;

		public static WifiManager Instance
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
				return "save?tag=WifiConnected";
			}
		}

		void Awake()
		{
			instance = this;
			Load();
		}
	}
}
