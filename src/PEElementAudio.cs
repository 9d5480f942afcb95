using UnityEngine;

/// <summary>
/// Plays the AudioSource of its game object on request (from its supervisor, an animation or an
/// element script).
/// </summary>
public class PEElementAudio : MonoBehaviour {

	public void PlayClip () {
		AudioSource source = GetComponent<AudioSource> ();
		if (source != null) {
			source.Play ();
		}
	}

	public void StopAudio () {
		AudioSource source = GetComponent<AudioSource> ();
		if (source != null) {
			source.Stop ();
		}
	}
}
