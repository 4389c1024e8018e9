// Stands in for the Unity engine (UnityEngine): audio. Nothing is heard: a source plays for its clip's length.
// Sound runs on real time, as in Unity: timeScale does not slow it.
using System.Collections.Generic;

namespace UnityEngine
{
	// The host makes clips with a name and a length in seconds.
	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, time, minDistance = 1f, maxDistance = 500f;
		public bool loop;
		bool playing;
		readonly List<float> shots = new List<float>();

		public bool isPlaying { get { return playing || shots.Count > 0; } }

		// From the start of the clip; nothing plays without one.
		public void Play()
		{
			time = 0f;
			playing = clip != null;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) shots.Add(clip.length); }

		public void Pause() { playing = false; }

		public void Stop()
		{
			playing = false;
			time = 0f;
			shots.Clear();
		}

		internal override void EngineTick(float dt)
		{
			dt = EngineHost.FrameTime;
			for (int i = shots.Count - 1; i >= 0; i--)
				if ((shots[i] -= dt) <= 0f) shots.RemoveAt(i);
			if (!playing) return;
			time += dt;
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}
	}
}
