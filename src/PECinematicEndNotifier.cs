using UnityEngine;

/// <summary>
/// Called by an animation event; relays the end of a cinematic to the director object found by
/// name.
/// </summary>
public class PECinematicEndNotifier : MonoBehaviour
{
    /// <summary>
    /// Notify the end of a cinematic animation.
    /// </summary>
    public void NotifyEndCinematic()
    {
        GameObject.Find(PEValuesMapping.CINEMATIC_DIRECTOR).GetComponent<PECinematicScript>().EndCinematic();
    }
}
