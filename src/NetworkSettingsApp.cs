namespace LostPhone
{
	/// <summary>
	/// Settings page that turns the Wi-Fi and the location on and off.
	/// </summary>
	public class NetworkSettingsApp : AbstractApp
	{
		public ToggleButton wifiToggle;
		public ToggleButton locationToggle;

		public override string family
		{
			get
			{
				return "settings";
			}
		}

		void Start()
		{
			wifiToggle.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySFX("pop");
				WifiManager.Instance.Toggle();
			});
			locationToggle.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySFX("pop");
				LocationManager.Instance.Toggle();
			});
		}

		public override void OnResume()
		{
			// The default state of each toggle shows the feature on.
			wifiToggle.Set(WifiManager.Instance.Connected);
			locationToggle.Set(LocationManager.Instance.Connected);
		}
	}
}
