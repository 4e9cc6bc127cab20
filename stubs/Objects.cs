// Stand-in for the game engine's scene objects: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. The lifecycle calls (Awake, OnEnable, Start, Update)
// are made by Player, the stand-in for the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		[SerializeField] private string m_Name;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>
		/// Clones the original's object tree under parent; see Cloner.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			// The clone's root keeps the original's name, whereas Unity's Instantiate adds
			// "(Clone)" to it.
			GameObject clone = Cloner.Clone(source, parent);
			if (original is GameObject)
			{
				return (T)(Object)clone;
			}
			return (T)(Object)clone.GetComponents<Component>()[source.GetComponents<Component>().IndexOf((Component)(Object)original)];
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		[SerializeField] private bool m_Active = true;
		private readonly RectTransform m_Transform;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new RectTransform();
			m_Transform.gameObject = this;
			// Every object here gets a RectTransform, while Unity gives objects outside UI a plain
			// Transform.
			components.Add(m_Transform);
			Player.roots.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.parent;
				return m_Active && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// Deactivating an object calls no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			if (m_Active == value)
			{
				return;
			}
			m_Active = value;
			if (activeInHierarchy)
			{
				Player.Activate(this);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			AddExisting(component);
			return component;
		}

		internal void AddExisting(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy && !Player.loading)
			{
				// Only Awake runs here; Unity's AddComponent on an active object also calls
				// OnEnable at once.
				Player.Wake(component);
			}
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public List<T> GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToList();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		/// <summary>
		/// This object's components and its children's, depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			return Player.Hierarchy(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// The first active object of that name, in hierarchy order.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Player.AllObjects(false).FirstOrDefault(g => g.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal bool awoken;
		internal bool started;

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public List<T> GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Calls the named method of this component after delay seconds, even if it is inactive.
		/// </summary>
		public void Invoke(string methodName, float delay)
		{
			Player.Schedule(this, methodName, delay, -1);
		}

		public void InvokeRepeating(string methodName, float delay, float repeatRate)
		{
			Player.Schedule(this, methodName, delay, repeatRate);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Vector3 m_LocalScale = new Vector3(1, 1, 1);

		public Transform parent { get { return m_Parent; } }
		public int childCount { get { return children.Count; } }
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		/// <summary>
		/// Local position and scale are kept, which Unity does only with worldPositionStays false.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.children.Remove(this);
			}
			else
			{
				Player.roots.Remove(gameObject);
			}
			m_Parent = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			else
			{
				Player.roots.Add(gameObject);
			}
			if (!wasActive && gameObject.activeInHierarchy)
			{
				Player.Activate(gameObject);
			}
		}

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// A direct child of that name, active or not.
		/// </summary>
		public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

		public void SetAsLastSibling()
		{
			List<Transform> siblings = m_Parent != null ? m_Parent.children : null;
			if (siblings != null)
			{
				siblings.Remove(this);
				siblings.Add(this);
			}
			else
			{
				Player.roots.Remove(gameObject);
				Player.roots.Add(gameObject);
			}
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public enum Axis { Vertical }

		public Vector2 anchorMin;
		public Vector2 anchorMax = Vector2.one;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		/// <summary>
		/// The rectangle's size; the scene sets it where a script reads rect.
		/// </summary>
		public Vector2 sizeDelta;

		/// <summary>
		/// This is built from sizeDelta alone; Unity's rect also depends on the anchors and the
		/// parent's size.
		/// </summary>
		public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			// Here sizeDelta.y is simply set; Unity sets the height with the anchors taken into
			// account.
			sizeDelta.y = size;
		}
	}

	/// <summary>
	/// Clones an object tree as the engine's Instantiate does: each component is created anew and
	/// its public and [SerializeField] fields copied; references into the cloned tree point at the
	/// clones, and events start empty.
	/// </summary>
	internal static class Cloner
	{
		public static GameObject Clone(GameObject source, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = Player.loading;
			Player.loading = true;
			GameObject clone = CloneTree(source, parent, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			Player.loading = wasLoading;
			if (clone.activeInHierarchy && !wasLoading)
			{
				Player.Activate(clone);
			}
			return clone;
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.AddExisting(copy);
				map[c] = copy;
			}
			clone.transform.SetParent(parent);
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
					{
						continue;
					}
					// Lists and other values that are not Objects are copied by reference, so the
					// clone and the original share them; Unity gives the clone its own serialized
					// copy.
					f.SetValue(to, Map(f.GetValue(from), map));
				}
			}
		}

		private static object Map(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Events.UnityEventBase)
			{
				// The clone gets a new, empty event; Unity would copy the listeners set up in the
				// editor.
				return Activator.CreateInstance(value.GetType());
			}
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Map(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}
	}
}
