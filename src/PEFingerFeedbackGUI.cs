using UnityEngine;

//This is a script attached to a lean method: Finger Tap.

public class PEFingerFeedbackGUI : MonoBehaviour
{
    /// <summary>
    /// When set, taps that are not over the GUI are ignored.
    /// </summary>
    public bool IgnoreIfNotOnGui;

    /// <summary>
    /// When set, taps must have started over the GUI.
    /// </summary>
    public bool IgnoreIfNotStartedGui;

    /// <summary>
    /// When set, taps over the GUI are ignored; with IgnoreIfNotOnGui also set, no tap passes.
    /// </summary>
    public bool IgnoreIfOnGui;

    //This is pretty much what it says it is: a number for required taps
    [Tooltip("How many times must this finger tap before OnFingerTap gets called? (0 = every time)")]
    public int RequiredTapCount;

    /// <summary>
    /// Example: with 3, tap counts 3, 6 and 9 spawn and the rest are skipped.
    /// </summary>
    [Tooltip("How many times repeating must this finger tap before OnFingerTap gets called? (e.g. 2 = 2, 4, 6, 8, etc) (0 = every time)")]
    public int RequiredTapInterval;

    public GameObject spawn;

    public Camera guiCamera;

    /// <summary>
    /// Called upon enabling this component.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Hook into the events we need
        Lean.Touch.LeanTouch.OnFingerTap += OnFingerTap;
    }

    /// <summary>
    /// Called upon disabling this component.
    /// </summary>
    protected virtual void OnDisable()
    {
        // Unhook the events
        Lean.Touch.LeanTouch.OnFingerTap -= OnFingerTap;
    }

    /// <summary>
    /// This is the feedback for when a finger taps - the 'spawn' material
    /// </summary>
    /// <param name="finger">Finger.</param>
    private void OnFingerTap(Lean.Touch.LeanFinger finger)
    {
        // Ignore?
        if (IgnoreIfNotOnGui == true && finger.IsOverGui == false)
        {
            // Filters run in order and the first match cancels the spawn.
            return;
        }

        if (IgnoreIfOnGui == true && finger.IsOverGui == true)
        {
            return;
        }

        if (IgnoreIfNotStartedGui == true && finger.StartedOverGui == false)
        {
            return;
        }

        //Check for RequiredTapCount
        if (RequiredTapCount > 0 && finger.TapCount != RequiredTapCount)
        {
            // With a count of 2, only the second tap of a multi-tap spawns; a third does not.
            return;
        }

        // Applied after the count check, so both must pass when both are above zero.
        if (RequiredTapInterval > 0 && finger.TapCount % RequiredTapInterval != 0)
        {
            return;
        }

        //Spawn
        Spawn(finger);
    }

    /// <summary>
    /// Public so other code can spawn the feedback without tap filtering.
    /// </summary>
    public void Spawn(Lean.Touch.LeanFinger finger)
    {
        if (spawn != null && finger != null )
        {
            // The effect is placed 10 units in front of guiCamera at the finger position, using
            // this object's rotation.
            Instantiate(spawn, finger.GetWorldPosition(10f,guiCamera), transform.rotation);
        }
    }
}
