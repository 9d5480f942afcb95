using UnityEngine;


/// <summary>
/// Lava tile that plays smoke and a flame burst when called directly; it handles no queued actions.
/// </summary>
public class PEFireSmokeLavaTile: PEGameElement {

    /**
     * Smoke cloud animator
     */
    public Animator smokeAnimator;
    /**
     * Flame animator
     */
    public Animator fireAnimator;

    public override void Initialize()
    {
    }

    public override void RunAction(PERenderAction action)
    {
    }

    /**
     * Trigger a flame starting animation and a smoke emission
     */
    public void TriggerSmokeAndFireAnimations()
    {
        this.smokeAnimator.SetTrigger("smoke");
        // Start and end are set in the same frame, so the animator controller decides whether the
        // flame is shown before ending.
        this.fireAnimator.SetTrigger("startFlames");
        this.fireAnimator.SetTrigger("endFlames");
    }
}
