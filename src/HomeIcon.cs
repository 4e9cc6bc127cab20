using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	[RequireComponent(typeof(Button))]
	public class HomeIcon : MonoBehaviour
	{
		// Read at each tap, so changing it changes the app that the icon opens.
		public string appName;

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(() =>
			{
				SoundManager.Instance.PlaySFX("pop");
				FakeOS.Instance.LoadApp(appName);
			});
		}
	}
}
