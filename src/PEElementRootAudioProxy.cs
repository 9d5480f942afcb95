using UnityEngine;

/// <summary>
/// Needed to emmit any sound from the root game object of any GameElement
/// Needed as well to receive audio-based animation events
/// </summary>
public class PEElementRootAudioProxy : MonoBehaviour {

    /// <summary>
    /// Only looked up below this root object, never assigned from outside.
    /// </summary>
    PESupervisorAudio supervisorAudio;

    /// <summary>
    /// Searches this object and its children, so the supervisor must sit under the element root.
    /// </summary>
    void Awake()
    {
        supervisorAudio = gameObject.GetComponentInChildren<PESupervisorAudio>();
    }

    /// <summary>
    /// Called by animation events on the root; fails if no supervisor was found in Awake.
    /// </summary>
    public void PlayClip(string audioGameObjectName)
    {
        supervisorAudio.PlayClip(audioGameObjectName);
    }

    public void StopAllAudio()
    {
        supervisorAudio.StopAllAudio();
    }
}
