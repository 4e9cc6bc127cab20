/*
 * Intent that erases saved data through the settings app.
 */
namespace LostPhone
{
	public class EraseDataIntent : AbstractIntent
	{
		public override void Execute()
		{
			((SettingsApp)FakeOS.Instance.existingApps["settings"]).EraseData();
		}
	}
}
