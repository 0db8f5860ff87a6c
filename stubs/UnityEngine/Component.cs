// Stand-in for Unity's UnityEngine.Component: the link to its GameObject and the GetComponent family forwarded to it.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}
	}
}
