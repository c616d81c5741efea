// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: parts of a GameObject; behaviours
// can be enabled and get the engine's messages; MonoBehaviours run coroutines (see Engine.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		// A component's name is its GameObject's name.
		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public void SendMessage(string methodName)
		{
			m_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		// OnEnable/OnDisable follow when the behaviour is awake on an active GameObject.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				if (awoken && !destroyed && m_gameObject.activeInHierarchy)
				{
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the enumerator at once up to its first yield; null (and not run) on an inactive GameObject.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, routine, false);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, routine, false);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName, false);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null, true);
		}
	}
}
