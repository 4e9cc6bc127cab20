using UnityEngine.SceneManagement;

namespace LostPhone
{
	public static class RestartManager
	{
		/// <summary>
		/// Starts a new game: the save is deleted (settings and achievements stay) and the scene
		/// reloaded.
		/// </summary>
		public static void RestartGame()
		{
			ES2.Delete("save");
			SceneManager.LoadScene(0);
		}
	}
}
