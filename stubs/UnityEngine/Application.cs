// Stand-in for Unity's UnityEngine.Application: a playing Android build; OpenURL prints the address.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying
		{
			get { return true; }
		}

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static int targetFrameRate { get; set; } = -1;

		public static string version { get; set; } = "1.0";

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL: " + url);
		}
	}
}
