// Stand-in for UnityEngine's Animation, AnimationState, AudioSource, AudioClip, AudioListener, Camera and
// ParticleEmitter. Nothing is heard or seen: each records what it plays (clip names, speeds, one-shots) and keeps
// game-time so that IsPlaying/isPlaying answer as the clip's length says, and sends a clip's animation events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer, StopAll }
	public enum QueueMode { CompleteOthers, PlayNow }
	public enum WrapMode { Default, Once, Loop, ClampForever }

	public class AnimationState
	{
		public string name;
		public float length = 1, speed = 1, startedAt;
		public int layer;
		public WrapMode wrapMode;
		public float normalizedTime
		{
			get { return (Time.time - startedAt) * speed / length; }
			set { startedAt = Time.time - value * length / (speed == 0 ? 1 : speed); }
		}
		internal bool Running { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.ClampForever || normalizedTime < 1; } }
	}

	public class Animation : Behaviour
	{
		public readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public readonly List<string> played = new List<string>();
		AnimationState current;
		// The clips' animation events, as the clip assets hold them: at a time into the clip, a message to the object.
		readonly List<KeyValuePair<string, KeyValuePair<float, string>>> events = new List<KeyValuePair<string, KeyValuePair<float, string>>>();
		static readonly List<KeyValuePair<float, KeyValuePair<Animation, string>>> due = new List<KeyValuePair<float, KeyValuePair<Animation, string>>>();

		public void AddEvent(string clip, float time, string function) { events.Add(new KeyValuePair<string, KeyValuePair<float, string>>(clip, new KeyValuePair<float, string>(time, function))); }
		internal static void FireEvents()
		{
			foreach (var e in due.ToArray())
			{
				if (e.Key > Time.time) continue;
				due.Remove(e);
				if (e.Value.Key && e.Value.Key.enabled) e.Value.Key.gameObject.SendMessage(e.Value.Value, null, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Clips are known by name; one that the scene did not list is made with a length of one second.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState { name = name }; states[name] = s; }
				return s;
			}
		}
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			current = this[name];
			current.startedAt = Time.time;
			played.Add(name);
			foreach (var e in events)
				if (e.Key == name) due.Add(new KeyValuePair<float, KeyValuePair<Animation, string>>(Time.time + e.Value.Key / (current.speed == 0 ? 1 : current.speed), new KeyValuePair<Animation, string>(this, e.Value.Value)));
			return true;
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fade) { if (!IsPlaying(name)) Play(name); }
		public AnimationState CrossFadeQueued(string name, float fade, QueueMode mode) { Play(name); return current; }
		public void Rewind(string name) { this[name].startedAt = Time.time; }
		public bool IsPlaying(string name) { return current != null && current.name == name && current.Running; }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public static readonly List<string> heard = new List<string>();
		public AudioClip clip;
		public bool loop;
		public float pitch = 1, volume = 1;
		public readonly List<string> played = new List<string>();
		float endsAt = -1;

		public bool isPlaying { get { return clip != null && (loop ? endsAt >= 0 : Time.time < endsAt); } }
		public void Play()
		{
			endsAt = clip == null ? -1 : Time.time + clip.length / (pitch == 0 ? 1 : pitch);
			Record(clip);
		}
		public void Stop() { endsAt = -1; }
		public void PlayOneShot(AudioClip c, float volumeScale) { Record(c); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { heard.Add(c == null ? "(none)" : c.name); }
		void Record(AudioClip c)
		{
			string n = c == null ? "(none)" : c.name;
			played.Add(n);
			heard.Add(n);
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class ParticleEmitter : Component
	{
		public int emitted;
		public void Emit() { emitted++; }
	}
}
