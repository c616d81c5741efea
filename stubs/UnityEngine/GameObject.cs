// Stand-in for UnityEngine.GameObject: a named, activatable holder of components, always with a Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Components in the order they were added; [0] is the Transform.
		internal readonly List<Component> components = new List<Component>();
		internal bool m_active = true;
		internal bool dontDestroyOnLoad;

		// Blank scene content: a placeholder creates the children, components and serialized references it
		// is asked for (see Engine.Fill, Transform.FindChild, GetComponent).
		public bool placeholder;

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.m_gameObject = this;
			components.Add(t);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return m_active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parent;
				return m_active && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		// Runs OnEnable/OnDisable (and a first Awake) over the hierarchy whose active state changes.
		public void SetActive(bool value)
		{
			if (m_active == value)
			{
				return;
			}
			bool before = activeInHierarchy;
			m_active = value;
			Engine.ActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			return Engine.AddComponent(this, type);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			if (placeholder && Engine.IsConcreteComponent(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		// A placeholder holding fewer than two gives two (an IN/OUT pair of tweens).
		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			if (placeholder && Engine.IsConcreteComponent(typeof(T)))
			{
				while (found.Count < 2)
				{
					found.Add((T)(object)AddComponent(typeof(T)));
				}
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, false, null);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, true, value);
		}
	}
}
