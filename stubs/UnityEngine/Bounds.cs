// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box kept as centre and extents.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}

		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { SetMinMax(Vector3.Min(min, b.min), Vector3.Max(max, b.max)); }

		public override string ToString() => $"Center: {center}, Extents: {extents}";
	}
}
