using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// Achievements are kept in their own save file, so erasing the game keeps them.
	/// </summary>
	public class AchievementManager : MonoBehaviour
	{
		private static AchievementManager instance;

		public static AchievementManager Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Records the achievement the first time only.
		/// </summary>
		public void Unlock(string id)
		{
			if (ES2.Exists("achievements?tag=" + id))
			{
				return;
			}
			ES2.Save(true, "achievements?tag=" + id);
			Debug.Log("Achievement unlocked: " + id);
		}
	}
}
