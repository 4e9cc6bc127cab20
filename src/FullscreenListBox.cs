using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// A fullscreen list of options to pick one from.
	/// </summary>
	public class FullscreenListBox : MonoBehaviour
	{
		private static FullscreenListBox instance;

		public GameObjectPool optionsPool;

		private bool isOpen;

		public static FullscreenListBox Instance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
			// Starts hidden; Instance is still set because Awake has already run.
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows one button per option; a tap closes the list and gives back the option's index.
		/// </summary>
		public void Open(List<string> options, Action<int> onSelect)
		{
			this.gameObject.SetActive(true);
			isOpen = true;
			optionsPool.UnspawnAll();
			for (int i = 0; i < options.Count; i++)
			{
				GameObject option = optionsPool.Spawn();
				option.GetComponentInChildren<TextMeshProUGUI>().text = options[i];
				int index = i;
				option.GetComponent<Button>().onClick.RemoveAllListeners();
				option.GetComponent<Button>().onClick.AddListener(() =>
				{
					SoundManager.Instance.PlaySFX("pop");
					Close();
					onSelect(index);
				});
				option.transform.SetAsLastSibling();
			}
		}

		/// <summary>
		/// Closes the list if it is open and says whether it was.
		/// </summary>
		public bool Back()
		{
			if (!isOpen)
			{
				return false;
			}
			Close();
			return true;
		}

		private void Close()
		{
			isOpen = false;
			this.gameObject.SetActive(false);
		}
	}
}
