/*
 * Plays the artefact's activate and deactivate animations. The two factories build Animation
 * actions carrying one of those trigger names. RunAction sets the trigger on the first Animator
 * found on the object or its children, hands WaitFor actions to RunWaitingAction, and completes
 * anything else as dismissed.
 */
using UnityEngine;

/// <summary>
/// Artefact (stone, fire or puppet) that lights up while the character stands next to it.
/// </summary>
public class PEArtefactTile : PEGameElement {

	public override void Initialize () {
	}

	public static PERenderAction GetActivateAnimationAction (int order) {
		string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=activate" };
		return new PERenderAction (PERenderAction.actionType.Animation, "artefactActivateAnimation", parameters, order);
	}

	/// <summary>
	/// Same shape as the activate action; only the trigger value and the action name differ.
	/// </summary>
	public static PERenderAction GetDeactivateAnimationAction (int order) {
		string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=deactivate" };
		return new PERenderAction (PERenderAction.actionType.Animation, "artefactDeactivateAnimation", parameters, order);
	}

	public override void RunAction (PERenderAction action) {
		if (action.GetActionType () == PERenderAction.actionType.Animation) {
			string trigger = PERenderAction.GetParameterValue (PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters ());
			if (trigger != null) {
				// The Animator is used without a null check, so the artefact object or one of its
				// children must carry an Animator when an animation action arrives.
				gameObject.GetComponentInChildren<Animator> ().SetTrigger (trigger);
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
