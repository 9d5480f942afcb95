// Stand-in for Unity's animation system (UnityEngine.Animator and its clips): the host's controller
// ties a clip to a trigger; the clip plays when that trigger is set and its AnimationEvents are sent
// by SendMessage when its play time passes them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName;
		public float time;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent> ();

		public AnimationClip (string name, float length, params AnimationEvent[] events)
		{
			this.name = name;
			this.length = length;
			eventList.AddRange (events);
		}

		public float length { get; set; }

		public AnimationEvent[] events { get { return eventList.ToArray (); } }

		public void AddEvent (AnimationEvent evt) { eventList.Add (evt); }
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>Host data: which clip each trigger plays.</summary>
		public readonly Dictionary<string, AnimationClip> triggerClips = new Dictionary<string, AnimationClip> ();
		/// <summary>Host data: the clip of the entry state, played when the animator is enabled.</summary>
		public AnimationClip defaultClip;
		readonly List<AnimationClip> clips = new List<AnimationClip> ();

		public AnimationClip[] animationClips { get { return clips.ToArray (); } }

		public RuntimeAnimatorController (string name, params AnimationClip[] clips)
		{
			this.name = name;
			this.clips.AddRange (clips);
		}

		/// <summary>Ties a clip to a trigger (host data).</summary>
		public RuntimeAnimatorController Bind (string trigger, AnimationClip clip)
		{
			if (!clips.Contains (clip)) clips.Add (clip);
			triggerClips [trigger] = clip;
			return this;
		}
	}

	public class Animator : Behaviour, PlayerLoop.IFrameListener
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object> ();
		AnimationClip playing;
		float playTime;
		[System.NonSerialized] bool registered;

		/// <summary>The clip now playing and its play time (for the host's printout).</summary>

		public float speed { get; set; } = 1f;

		void OnEnable ()
		{
			if (runtimeAnimatorController != null && runtimeAnimatorController.defaultClip != null) Play (runtimeAnimatorController.defaultClip);
		}

		public void SetTrigger (string name)
		{
			parameters [name] = true;
			AnimationClip clip;
			if (runtimeAnimatorController != null && runtimeAnimatorController.triggerClips.TryGetValue (name, out clip)) {
				parameters.Remove (name);
				Play (clip);
			}
		}

		public void SetBool (string name, bool value) { parameters [name] = value; }

		public void SetInteger (string name, int value) { parameters [name] = value; }

		public void SetFloat (string name, float value) { parameters [name] = value; }

		public void Play (string stateName)
		{
			AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault (c => c.name == stateName);
			if (clip != null) Play (clip);
		}

		void Play (AnimationClip clip)
		{
			playing = clip;
			playTime = -1e-6f;
			if (!registered) {
				registered = true;
				PlayerLoop.AddFrameListener (this);
			}
		}

		void PlayerLoop.IFrameListener.Tick ()
		{
			if (playing == null || destroyed || !enabled || !gameObject.activeInHierarchy) return;
			float from = playTime;
			playTime += Time.deltaTime * speed;
			AnimationClip clip = playing;
			foreach (AnimationEvent ev in clip.events.OrderBy (e => e.time)) {
				if (ev.time > from && ev.time <= playTime && !destroyed) gameObject.SendMessage (ev.functionName, ev, SendMessageOptions.DontRequireReceiver);
			}
			if (playing == clip && playTime >= clip.length) playing = null;
		}
	}
}
