// Stand-in for Unity's UnityEngine.Object: names, "destroyed means null", Destroy, Instantiate (clones a hierarchy and its field values) and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c && (object)c.m_GameObject != null)
					c.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other == null ? m_Destroyed : other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Outside a frame, this stub destroys the object at once. Unity's Destroy always waits
		/// until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			if (Engine.s_InFrame)
				Engine.s_PendingDestroy.Add(obj);
			else
				Engine.DestroyNow(obj);
		}

		// Game extension-style call: destroys the object (a component's whole GameObject); true = at once.
		public void DestroyObject(bool immediate)
		{
			Object target = this is Component c ? c.gameObject : this;
			if (immediate)
				Engine.DestroyNow(target);
			else
				Destroy(target);
		}

		/// <summary>
		/// Only components are searched here, so a GameObject or ScriptableObject type finds
		/// nothing. Unity's FindObjectOfType also finds such objects.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var c in Engine.LiveComponents())
				if (c is T t)
					return t;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var c in Engine.LiveComponents())
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, default, default);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, default, default);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = original.MemberwiseClone() as Object;
				CopyFields(original, copy, original.GetType(), map);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(src, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform))
				{
					if (c is Behaviour b)
						((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
					CopyFields(c, pair.Value, c.GetType(), map);
				}
			root.m_Name = src.m_Name + "(Clone)";
			root.transform.m_LocalPosition = placed ? position : src.transform.position;
			root.transform.m_LocalRotation = placed ? rotation : src.transform.rotation;
			if (root.activeInHierarchy)
				Engine.Activate(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.m_Name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyFrom(src.transform);
			foreach (var c in src.m_Components)
				if (!(c is Transform))
					map[c] = go.AttachComponent(c.GetType());
			foreach (var child in src.transform.m_Children)
			{
				var cc = CloneTree(child.gameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		// Copies the instance fields declared below the engine's own base classes, remapping references into the clone.
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Copied(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		// Unity copies the serialized fields; the others keep what the copy's constructor gave them. The stand-ins' own
		// fields are the engine's state (a colour, a curve's keys), which Unity copies too.
		static bool Copied(FieldInfo f)
		{
			return f.DeclaringType.Assembly == typeof(Object).Assembly || Resources.IsSerialized(f);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			// A null field stays null in the copy. Unity's serializer gives a null field of a
			// serializable class a new default instance.
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate)
				return v;
			if (map.TryGetValue(v, out var done))
				return done;
			if (v is Object)
				return v;
			var type = v.GetType();
			// A copy's events start empty, as in Unity: listeners added from code are not serialized.
			if (v is Events.UnityEventBase)
				return map[v] = Activator.CreateInstance(type);
			if (v is Array a)
			{
				var e = type.GetElementType();
				if (a.Rank != 1 || e.IsPrimitive || e.IsEnum || e == typeof(string))
					return map[v] = a.Clone();
				var na = Array.CreateInstance(e, a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (var item in (IList)v)
					nl.Add(CopyValue(item, map));
				return nl;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly)
				return v;
			var copy = Activator.CreateInstance(type, true);
			// The copy is registered before its fields are filled, so two references to one object
			// both point to one copy. Unity serialises such objects by value, so its clone holds
			// separate copies.
			map[v] = copy;
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Copied(f))
						f.SetValue(copy, CopyValue(f.GetValue(v), map));
			return copy;
		}
	}
}
