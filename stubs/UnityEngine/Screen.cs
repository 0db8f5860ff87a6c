// Stand-in for Unity's UnityEngine.Screen: a portrait phone screen, settable by the host or a test.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1080;

		public static int height { get; set; } = 1920;

		internal static void Reset()
		{
			width = 1080;
			height = 1920;
		}
	}
}
