/*
 * Passes the cinematic wall-opening sound request to the audio manager singleton fetched in Start.
 */
using UnityEngine;
public class PECinematicWallSoundHandel : MonoBehaviour {

    private PEAudioManager audioManager;

	void Start () {
	    audioManager = PEAudioManager.GetInstance();
	}

    public void PlayACinematicWallOpen()
    {
        audioManager.PlayACinematicWallOpen();
    }
}
