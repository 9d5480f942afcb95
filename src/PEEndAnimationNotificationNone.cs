using UnityEngine;

/// <summary>
/// Receives NotifyEnd animation events that fire after the real notifier is gone, so they find a
/// receiver.
/// </summary>
public class PEEndAnimationNotificationNone : MonoBehaviour
{
    /// <summary>
    /// Empty method, does nothing
    /// </summary>
    /// <param name="clipName">Clip name.</param>
    public void NotifyEnd(string clipName)
    {
        
    }
}
