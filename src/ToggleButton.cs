using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LostPhone
{
	/// <summary>
	/// A button with two states, each shown by its own child object. A tap runs the event of the
	/// state shown, then flips the state; onClick still runs on every tap.
	/// </summary>
	public class ToggleButton : Button
	{
		public GameObject defaultState;
		public GameObject alternateState;
		public UnityEvent onClickDefault = new UnityEvent();
		public UnityEvent onClickAlternate = new UnityEvent();

		private bool isDefault = true;

		public void Set(bool isDefault)
		{
			this.isDefault = isDefault;
			defaultState.SetActive(isDefault);
			alternateState.SetActive(!isDefault);
		}

		public override void OnPointerClick(PointerEventData eventData)
		{
			if (isDefault)
			{
				onClickDefault.Invoke();
			}
			else
			{
				onClickAlternate.Invoke();
			}
			Set(!isDefault);
			base.OnPointerClick(eventData);
		}
	}
}
