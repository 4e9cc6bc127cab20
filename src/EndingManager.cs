/*
 * Keeps the ending state across sessions: a saved ending id relaunches its cutscene on start, and
 * a saved flag restores endgameMailRead.
 */
using UnityEngine;

namespace LostPhone
{
	public class EndingManager : MonoBehaviour
	{
		private static EndingManager instance;
		public bool endgameMailRead;
		public EndingCutscene endingCutscene;

		public static EndingManager Instance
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

		// Use this for initialization
		public void Start()
		{
			
			if (ES2.Exists("save?tag=EndgameMailRead"))
			{
				endgameMailRead = true;
			}

			if (ES2.Exists("save?tag=EndingUnlocked"))
			{
				LaunchEnding(ES2.Load<int>("save?tag=EndingUnlocked"));
			}
		}

		public void LaunchEnding(int endingId)
		{
			// The id is saved before the cutscene starts, so a later start reopens the same
			// ending.
			ES2.Save(endingId, "save?tag=EndingUnlocked");
			endingCutscene.Launch(endingId);
		}
	}
}
