using UnityEngine;

/// <summary>
/// Reports an animation end once, then swaps itself for a no-op receiver.
/// </summary>
public class PEEndAnimationNotification : MonoBehaviour
{
    /// <summary>
    /// Notify the end of any animation (triggered using the animation events)
    /// </summary>
    /// <param name="clipName">Clip name.</param>
    public void NotifyEnd(string clipName)
    {
        // Notification goes out first, before this component is replaced.
        PEGameElement.RelayedNotificationAnimationEnd(clipName);

        //This destructs this component on the end of the animation in this game object
        gameObject.AddComponent<PEEndAnimationNotificationNone>();
        // The no-op receiver keeps later NotifyEnd events from failing while this one is removed
        // after half a second.
        Destroy(this, 0.5f);
    }
}
