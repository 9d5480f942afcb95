/*
 * Holds an arrow trap's firing settings, read through its two getters, and plays its fire
 * animation. GetAnimationActionFire builds an Animation action with the fire trigger. RunAction
 * sets that trigger on the child Animator and plays the attached PEElementAudio clip when there is
 * one.
 */
using UnityEngine;

/// <summary>
/// Trap that shoots along its fire direction on every turn that is a multiple of its frequency.
/// </summary>
public class PEArrowTrapTile : PEGameElement {

	/// <summary>
	/// Defaults are a frequency of 1 and a southward direction; both are public fields, so each
	/// trap in a scene can set its own.
	/// </summary>
	public int frequency = 1;
	public Vector3 fireDirection = PEDirections.Sud;

	public override void Initialize () {
	}

	public int GetFrequency () {
		return frequency;
	}

	public Vector3 GetFireDirection () {
		return fireDirection;
	}

	public static PERenderAction GetAnimationActionFire (int order) {
		string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=fire" };
		return new PERenderAction (PERenderAction.actionType.Animation, "arrowTrapFireAnimation", parameters, order);
	}

	public override void RunAction (PERenderAction action) {
		if (action.GetActionType () == PERenderAction.actionType.Animation) {
			string trigger = PERenderAction.GetParameterValue (PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters ());
			if (trigger != null) {
				gameObject.GetComponentInChildren<Animator> ().SetTrigger (trigger);
				PEElementAudio audio = GetComponent<PEElementAudio> ();
				// The sound is optional: a trap without a PEElementAudio still animates and
				// completes the action.
				if (audio != null) {
					audio.PlayClip ();
				}
				action.Done ();
			} else {
				action.Done ();
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.ParameterNull);
			}
		} else if (action.GetActionType () == PERenderAction.actionType.WaitFor) {
			RunWaitingAction (action);
		} else {
			action.Done ();
			PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.TypeNotUsed);
		}
	}
}
