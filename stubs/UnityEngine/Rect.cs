// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle from a corner, a width and a height.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

		// Setting one edge keeps the opposite edge where it is, as in Unity.
		public float xMin { get { return x; } set { float oldMax = xMax; x = value; width = oldMax - x; } }
		public float yMin { get { return y; } set { float oldMax = yMax; y = value; height = oldMax - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center => new Vector2(x + width * 0.5f, y + height * 0.5f);

		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

		public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}
}
