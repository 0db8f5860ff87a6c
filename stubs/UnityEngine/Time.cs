// Stand-in for Unity's UnityEngine.Time: clocks advanced by Engine.Frame; timeScale scales the scaled ones.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_UnscaledTime, s_FixedTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime;
		internal static bool s_InFixed;

		public static float time
		{
			get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
		}

		public static float deltaTime
		{
			get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)s_UnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		/// <summary>
		/// Here this equals unscaledTime, the sum of the frame steps given to BeginFrame, so it
		/// holds still within a frame; Unity reads the real clock, which keeps moving during a
		/// frame.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return (float)s_UnscaledTime; }
		}

		public static float timeScale { get; set; } = 1f;

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			s_UnscaledDeltaTime = dt;
			s_UnscaledTime += dt;
			s_DeltaTime = dt * timeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0;
			s_InFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
