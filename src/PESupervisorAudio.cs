/*
 * Indexes child PEElementAudio components by game object name in Awake, then plays one clip by
 * name or stops them all; IgnoreNextPlay swallows exactly one PlayClip call.
 */
using System.Collections.Generic;
using UnityEngine;

public class PESupervisorAudio : MonoBehaviour
{
	private Dictionary<string, PEElementAudio> audioElements= new Dictionary<string, PEElementAudio> ();
	private bool ignoreNextPlay = false;

	// Use this for initialization
	private void Awake ()
	{
		PEElementAudio[] audios = this.gameObject.GetComponentsInChildren<PEElementAudio> ();
		foreach (PEElementAudio audio in audios) {
			// Two children with the same name make Add throw.
			this.audioElements.Add (audio.gameObject.name, audio);
		}
	}

	public void PlayClip(string audioGameObjectName){
		if (!this.ignoreNextPlay) {
			// An unknown name throws KeyNotFoundException.
			this.audioElements [audioGameObjectName].PlayClip ();
		} else {
			this.ignoreNextPlay = false;
		}
	}

	public void StopAllAudio(){
		foreach (PEElementAudio ea in this.audioElements.Values) {
			ea.StopAudio();
		}
	}

	public void IgnoreNextPlay(){
		this.ignoreNextPlay = true;
	}

}
