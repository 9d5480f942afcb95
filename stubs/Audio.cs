// Stand-in for Unity's audio (UnityEngine.AudioSource/AudioClip and UnityEngine.Audio.AudioMixer):
// a source plays its clip for the clip's length; a mixer keeps its exposed values. No sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip (string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake;
		float startedAt = float.NegativeInfinity;
		AudioClip started;

		public bool isPlaying {
			get { return started != null && enabled && (loop || Time.time - startedAt < started.length); }
		}

		public float time { get { return isPlaying ? (Time.time - startedAt) % started.length : 0f; } }

		public void Play ()
		{
			if (clip == null) return;
			started = clip;
			startedAt = Time.time;
		}

		public void Stop () { started = null; }

	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> exposed = new Dictionary<string, float> ();

		public bool SetFloat (string name, float value)
		{
			exposed [name] = value;
			return true;
		}

		public bool GetFloat (string name, out float value) { return exposed.TryGetValue (name, out value); }
	}
}
