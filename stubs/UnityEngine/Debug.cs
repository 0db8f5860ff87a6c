// Stand-in for Unity's UnityEngine.Debug: every log goes to standard output; the drawing calls do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message ?? "Null");
		}

		public static void LogFormat(string format, params object[] args)
		{
			Console.Out.WriteLine(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("Warning: " + (message ?? "Null"));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("Error: " + (message ?? "Null"));
		}

		public static void LogException(Exception exception)
		{
			Console.Out.WriteLine("Exception: " + exception);
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}
	}
}
