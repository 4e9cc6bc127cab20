using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// Colours the screen's border images with the colour of the app that is open.
	/// </summary>
	public class BorderFiller : MonoBehaviour
	{
		[System.Serializable]
		public struct AppColor
		{
			public string appName;
			public Color color;
		}

		public Image[] borders;
		public AppColor[] appColors;
		public Color defaultColor;

		public void SetApp(string appName)
		{
			Color color = defaultColor;
			foreach (AppColor appColor in appColors)
			{
				if (appColor.appName == appName)
				{
					color = appColor.color;
				}
			}
			foreach (Image border in borders)
			{
				border.color = color;
			}
		}
	}
}
