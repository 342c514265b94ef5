// Stand-in for Unity's engine (UnityEngine.Time): simulated time; each frame is 1/60 s, scaled by timeScale. Nothing waits on the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		const double Step = 1.0 / 60.0;
		internal static double scaled, unscaled;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return (float)(Step * timeScale); } }
		public static float unscaledDeltaTime { get { return (float)Step; } }
		public static float time { get { return (float)scaled; } }
		public static float unscaledTime { get { return (float)unscaled; } }
		public static int frameCount { get; internal set; }

		internal static void Advance()
		{
			scaled += Step * timeScale;
			unscaled += Step;
		}

		internal static void Reset()
		{
			scaled = unscaled = 0.0;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
