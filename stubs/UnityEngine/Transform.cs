// Stand-in for UnityEngine.Transform: the parent/child hierarchy with local position, scale and rotation.
// World position is the plain sum of the local positions up the hierarchy (no rotation or scale).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		// Setting the parent keeps the world position, as in Unity.
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
			{
				return;
			}
			Vector3 world = position;
			bool before = gameObject.activeInHierarchy;
			if (m_parent != null)
			{
				m_parent.children.Remove(this);
			}
			m_parent = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			if (worldPositionStays)
			{
				position = world;
			}
			Engine.ActiveChanged(gameObject, before);
		}

		public Transform root
		{
			get { return m_parent == null ? this : m_parent.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string name)
		{
			return FindChild(name);
		}

		// Path of child names separated by '/'. On a placeholder the missing children are created (as placeholders).
		public Transform FindChild(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.children)
				{
					if (c.gameObject.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					if (!cur.gameObject.placeholder)
					{
						return null;
					}
					GameObject go = new GameObject(part);
					go.placeholder = true;
					go.transform.SetParent(cur, false);
					next = go.transform;
				}
				cur = next;
			}
			return cur;
		}
	}
}
