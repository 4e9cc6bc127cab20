using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// A phone feature that the network settings turn on and off; its state is saved and off in a
	/// new game.
	/// </summary>
	public abstract class ConnectionManager : MonoBehaviour
	{
		private bool connected;

		protected abstract string saveTag { get; }

		public bool Connected
		{
			get
			{
				return connected;
			}
		}

		protected void Load()
		{
			connected = ES2.Exists(saveTag) && ES2.Load<bool>(saveTag);
		}

		public void Toggle()
		{
			connected = !connected;
			ES2.Save(connected, saveTag);
		}
	}
}
