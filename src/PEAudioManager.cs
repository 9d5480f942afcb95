using UnityEngine;

/// <summary>
/// Persistent singleton for the sounds of the cinematics, as PEMusicManager is for the music.
/// </summary>
public class PEAudioManager : MonoBehaviour {

	public PEElementAudio cinematicWallOpen;

	private static PEAudioManager singleton;

	public static PEAudioManager GetInstance () {
		return singleton;
	}

	private void Awake () {
		// The first instance survives scene loads; later ones destroy themselves.
		if (singleton == null) {
			DontDestroyOnLoad (gameObject);
			singleton = this;
		} else if (singleton != this) {
			Destroy (gameObject);
		}
	}

	public void PlayACinematicWallOpen () {
		cinematicWallOpen.PlayClip ();
	}
}
