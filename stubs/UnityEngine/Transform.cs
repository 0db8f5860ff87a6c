// Stand-in for Unity's UnityEngine.Transform: the hierarchy (parent, children, Find) and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = new Vector3(1, 1, 1);

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent))
				return;
			bool was = m_GameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if ((object)p != null)
				p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				m_LocalScale = (object)p == null ? scale : Div(scale, p.lossyScale);
			}
			if (was != m_GameObject.activeInHierarchy)
			{
				if (was)
					Engine.Deactivate(m_GameObject);
				else
					Engine.Activate(m_GameObject);
			}
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		/// <summary>
		/// This multiplies the scales axis by axis and ignores rotation. Unity builds this value
		/// from the whole world matrix, so the two differ under a rotated parent whose scale is
		/// uneven.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 right
		{
			get { return rotation * new Vector3(1, 0, 0); }
		}

		public Vector3 up
		{
			get { return rotation * new Vector3(0, 1, 0); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0, 0, 1); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			var v = m_LocalPosition + m_LocalRotation * Mul(m_LocalScale, point);
			return (object)m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if ((object)m_Parent != null)
				point = m_Parent.InverseTransformPoint(point);
			return Div(Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition), m_LocalScale);
		}

		// Follows a "a/b/c" path of direct children by name, inactive ones included.
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.m_Children)
					if (c.m_GameObject.m_Name == part)
					{
						next = c;
						break;
					}
				if ((object)next == null)
					return null;
				t = next;
			}
			return t;
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		/// <summary>
		/// An index outside 0 to childCount - 1 makes the list throw ArgumentOutOfRangeException
		/// here; Unity throws a UnityException instead.
		/// </summary>
		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>
		/// A root transform keeps its place in this stub, while Unity moves it among the scene's
		/// root objects.
		/// </summary>
		public void SetSiblingIndex(int index)
		{
			if ((object)m_Parent == null)
				return;
			var list = m_Parent.m_Children;
			list.Remove(this);
			list.Insert(Math.Clamp(index, 0, list.Count), this);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		internal virtual void CopyFrom(Transform t)
		{
			m_LocalPosition = t.m_LocalPosition;
			m_LocalRotation = t.m_LocalRotation;
			m_LocalScale = t.m_LocalScale;
		}

		static Vector3 Mul(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
