// Stand-in for the game engine's UI: events, pointer data, graphics, buttons, sliders, scroll
// views and layout components, the scroll snap extension, the TextMeshPro text and the circle
// material modifier. Nothing is drawn; Player.Screen lists texts and sprites.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
			{
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		/// <summary>
		/// These pointer handlers do nothing in this stub, whereas Unity's Selectable uses them to
		/// track whether the control is pressed and to update its selection state.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>
		/// A tap on the button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { onClick.Invoke(); }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		/// <summary>
		/// From 0 to 1; a change is reported to onValueChanged.
		/// </summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				// The stub always clamps to 0..1, while Unity's Slider clamps to its minValue and
				// maxValue (0 and 1 by default) and rounds when wholeNumbers is set.
				float clamped = Mathf.Clamp01(value);
				if (clamped != m_Value)
				{
					m_Value = clamped;
					onValueChanged.Invoke(clamped);
				}
			}
		}
	}

	public class Scrollbar : Selectable
	{
		public float size;
	}

	public class ScrollRect : MonoBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public Scrollbar verticalScrollbar;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		/// <summary>
		/// Raised when a drag starts; the scene wires it as its event trigger would.
		/// </summary>
		public UnityEvent onBeginDrag = new UnityEvent();
		[SerializeField] private Vector2 m_Position = Vector2.one;

		public Vector2 normalizedPosition
		{
			get { return m_Position; }
			set
			{
				Vector2 clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (clamped.x != m_Position.x || clamped.y != m_Position.y)
				{
					m_Position = clamped;
					onValueChanged.Invoke(clamped);
				}
			}
		}

		public float verticalNormalizedPosition
		{
			get { return m_Position.y; }
			set { normalizedPosition = new Vector2(m_Position.x, value); }
		}
	}

	public class VerticalLayoutGroup : MonoBehaviour
	{
		public TextAnchor childAlignment;
		public RectOffset padding = new RectOffset();
		public float spacing;
	}

	public class LayoutElement : MonoBehaviour
	{
		public float preferredHeight;
	}
}

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// Pages that are the children of this object, swiped one at a time.
	/// </summary>
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public delegate void SwipeEvent(int page);

		public SwipeEvent OnScreenChanged;
		public int CurrentPage;

		public void Center() { CurrentPage = transform.childCount / 2; }
	}
}

namespace TMPro
{
	public enum FontStyles { Normal, Bold }

	public enum TextAlignmentOptions { TopLeft, TopRight }

	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text;
		public float fontSize;
		public float fontSizeMax;
		public FontStyles fontStyle;
		public TextAlignmentOptions alignment;
	}
}

namespace SELROFEN
{
	public class CircleWithBlendedTextureMaterialModifier : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Vector2 Blend_TexOffset;
	}
}
