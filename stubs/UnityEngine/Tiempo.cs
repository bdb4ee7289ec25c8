// Part of the stand-in for the Unity engine (see README.md): Time, advanced by Motor.Fotograma
// from the real clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static readonly Stopwatch reloj = Stopwatch.StartNew();

		public static float realtimeSinceStartup => (float)reloj.Elapsed.TotalSeconds;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1;
		internal static int frameCount;

		internal static void Reinicia()
		{
			time = deltaTime = unscaledDeltaTime = 0;
			fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0;
			reloj.Restart();
		}
	}
}
