// Stand-in for Unity's UnityEngine.RectTransform: the UI layout values are only kept; rect is built from pivot and sizeDelta.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition { get; set; }

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchoredPosition.x, anchoredPosition.y, m_LocalPosition.z); }
			set
			{
				anchoredPosition = new Vector2(value.x, value.y);
				m_LocalPosition.z = value.z;
			}
		}

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 offsetMin { get; set; }

		public Vector2 offsetMax { get; set; }

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r)
			{
				anchoredPosition = r.anchoredPosition;
				anchorMin = r.anchorMin;
				anchorMax = r.anchorMax;
				offsetMin = r.offsetMin;
				offsetMax = r.offsetMax;
				pivot = r.pivot;
				sizeDelta = r.sizeDelta;
			}
		}
	}
}
