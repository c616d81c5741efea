// Stand-in for UnityEngine.Object: the base of every engine object (name, destroyed-equals-null,
// Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType). The work is done by Engine (Engine.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		// Set when the object has really been destroyed (at the end of the frame of Destroy).
		internal bool destroyed;

		string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// A destroyed object compares equal to null, as in Unity.
		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null)
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		// Deep copy of a GameObject's hierarchy (or of a component's GameObject, returning the copied component).
		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		// Deferred to the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Engine.Destroy(obj);
		}

		// Keeps the object's root alive across Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		// First object of the type (or a subclass) on an active GameObject, in creation order.
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = Engine.FindObjects(type, true);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.FindObjects(type, false);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
