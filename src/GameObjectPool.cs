using System.Collections.Generic;
using UnityEngine;

namespace LostPhone
{
	/// <summary>
	/// Instances of a prefab under this object, reused once unspawned.
	/// </summary>
	public class GameObjectPool : MonoBehaviour
	{
		public GameObject prefab;

		private List<GameObject> instances = new List<GameObject>();

		/// <summary>
		/// Reactivates a spare instance, or makes a new one when all are in use.
		/// </summary>
		public GameObject Spawn()
		{
			GameObject instance = instances.Find(i => !i.activeSelf);
			if (instance == null)
			{
				instance = Instantiate(prefab, transform);
				instances.Add(instance);
			}
			instance.SetActive(true);
			return instance;
		}

		public void UnspawnAll()
		{
			instances.ForEach(i => i.SetActive(false));
		}
	}
}
