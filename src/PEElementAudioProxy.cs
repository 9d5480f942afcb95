using UnityEngine;

/// <summary>
/// The audio proxy is the script that should be executed by the interested
/// animator events to perform an audio event.
/// 
/// This class will find and relay the audio request to its corrisponding
/// supervisor.
/// </summary>
public class PEElementAudioProxy : MonoBehaviour
{
    /// <summary>
    /// The audio supervisor that plays the clips of this element.
    /// </summary>
    public PESupervisorAudio supervisorAudio;

    /// <summary>
    /// Check whether or not a supervisor was made for the initial gameobject
    /// structure.
    /// If not, we will try to look for it now among the parent's children.
    /// </summary>
    void Awake()
    {
        // Inspector assignment wins; the search only runs when nothing was wired in.
        if (supervisorAudio == null)
        {
            // Searches the siblings' hierarchy, so the parent must hold the supervisor somewhere
            // below it.
            supervisorAudio = transform.parent.GetComponentInChildren<PESupervisorAudio>();
        }
    }

    /// <summary>
    /// Play the specified audio clip.
    /// </summary>
    /// <param name="audioGameObjectName">The audio clip game object name.</param>
    public void PlayClip(string audioGameObjectName)
    {
        // Requests are dropped silently when no supervisor was found.
        if(supervisorAudio!=null)
        supervisorAudio.PlayClip(audioGameObjectName);
    }

    /// <summary>
    /// Stops the element audio sources that are still playing.
    /// </summary>
    public void StopAllAudio()
    {
        // As in PlayClip, requests are dropped silently when no supervisor was found.
        if(supervisorAudio!=null)
        supervisorAudio.StopAllAudio();
    }
}
