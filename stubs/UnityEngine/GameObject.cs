// Stand-in for Unity's UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable down the hierarchy), layer, tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			m_Name = name;
			m_IsAsset = Engine.s_AssetDepth > 0;
			m_Transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.s_Objects.Add(this);
			foreach (var t in components)
				if (!typeof(Transform).IsAssignableFrom(t))
					AddComponent(t);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		/// <summary>
		/// Any int is kept as the layer in this stub. Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted as a tag here. Unity throws when the tag set is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
			{
				if (was)
					Engine.Deactivate(this);
				else
					Engine.Activate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			var c = AttachComponent(componentType);
			if (c is MonoBehaviour mb && activeInHierarchy)
				Engine.Wake(mb);
			return c;
		}

		// Adds a component without sending any message.
		internal Component AttachComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb)
				Engine.s_Behaviours.Add(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components)
				if (c is T t)
					return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in m_Components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive, true);
			return list.Count > 0 ? list[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive, false);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive, bool firstOnly)
		{
			if (includeInactive || activeInHierarchy)
				foreach (var c in m_Components)
					if (c is T t)
					{
						list.Add(t);
						if (firstOnly)
							return;
					}
			foreach (var child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(list, includeInactive, firstOnly);
				if (firstOnly && list.Count > 0)
					return;
			}
		}

		/// <summary>
		/// This stub also returns components on inactive objects. Unity's GetComponentInParent
		/// without includeInactive looks only at active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = m_Transform; (object)t != null; t = t.m_Parent)
				foreach (var c in t.m_GameObject.m_Components)
					if (c is T found)
						return found;
			return default;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (var go in Engine.s_Objects.ToArray())
				if (!go.m_Destroyed && !go.m_IsAsset && go.tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}
	}
}
