// Stand-in for the Unity engine (UnityEngine): Time, the game clock that the frame loop advances.
namespace UnityEngine
{
	public static class Time
	{
		// The frame's game time: the frame time scaled by timeScale.
		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }

		// Real time: advances by the frame time every frame, also while the game is paused (timeScale 0).
		public static float realtimeSinceStartup { get; internal set; }

		public static float timeScale { get; set; } = 1f;
	}
}
