// Stand-in for UnityEngine.Time: game time advances a fixed 1/60 s times timeScale per frame (Engine.Step);
// realtimeSinceStartup is the real wall clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 1f / 60f;

		static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float timeScale = 1f;

		// Scaled game time of the current frame and its step.
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		internal static int frameCount;

		// Unity's default fixed step.
		public static float fixedDeltaTime = 0.02f;

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}
	}
}
