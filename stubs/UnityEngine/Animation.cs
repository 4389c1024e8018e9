// Stands in for the Unity engine (UnityEngine): legacy Animation. Clips by name (a blank placeholder clip of 1 s where
// the art is missing), states whose time advances each frame and ends at the clip's length unless it loops, and
// AnimationEvents that call their method by name when passed. No pose is computed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	// The host makes clips with their length (and wrapMode Loop for cycles) and adds them with Animation.AddClip.
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public WrapMode wrapMode;

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public float speed = 1f, time;
		public int layer;
		public bool enabled;
		internal float fadeOut = -1f;

		public float length { get { return clip.length; } }

		// Only shapes the blend of bones, which is not computed here.
		public void AddMixingTransform(Transform mix, bool recursive = true) { }

		internal void Stop()
		{
			enabled = false;
			time = 0f;
			fadeOut = -1f;
		}

		// One frame: a fade-out runs down, time advances, the clip ends or wraps, then the events passed are called.
		internal void Advance(float dt, GameObject go)
		{
			if (fadeOut >= 0f && (fadeOut -= dt) < 0f) {
				Stop();
				return;
			}
			float from = time, to = time + dt * speed, len = clip.length;
			bool loop = clip.wrapMode == WrapMode.Loop && len > 0f;
			float end = !loop && to >= len ? float.MaxValue : to;
			if (loop) time = to % len;
			else if (to >= len) Stop();
			else time = to;
			foreach (AnimationEvent e in clip.events.ToArray())
				if (e.time >= from && e.time < end || loop && e.time + len >= from && e.time + len < to)
					EngineHost.SendMessageInternal(go, e.functionName, null);
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// The state of that name; a missing one gets the default clip if it has that name, else a blank 1 s clip.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { clip = clip != null && clip.name == name ? clip : new AnimationClip(name, 1f) };
				return s;
			}
		}

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { clip = clip }; }

		public AnimationClip GetClip(string name) { return this[name].clip; }

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.enabled;
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			CrossFade(animation, 0f);
			return true;
		}

		// Starts the state (from where it stands: a stopped state stands at 0) and fades out the others of its layer.
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState s = this[animation];
			foreach (AnimationState o in states.Values)
				if (o != s && o.layer == s.layer && o.enabled) {
					if (fadeLength <= 0f) o.Stop();
					else if (o.fadeOut < 0f) o.fadeOut = fadeLength;
				}
			s.enabled = true;
			s.fadeOut = -1f;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values) s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState s;
			if (states.TryGetValue(name, out s)) s.Stop();
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }

		internal override void EngineTick(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
				if (s.enabled) s.Advance(dt, gameObject);
		}
	}
}
