// Stand-in for Unity's UnityEngine.GL: low-level drawing state; all no-ops.
namespace UnityEngine
{
	public static class GL
	{
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadIdentity() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
