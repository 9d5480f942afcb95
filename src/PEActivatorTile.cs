/*
 * Tracks what the pressure plate links to and whether something is on it, and plays its walk-in
 * and walk-out animations. The two static factories build Animation actions carrying a trigger
 * name. RunAction later sets that trigger on the plate's Animator and passes WaitFor actions to
 * RunWaitingAction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pressure plate: something standing on it toggles the doors and bridges linked to it.
/// </summary>
public class PEActivatorTile : PEGameElement {

	public List<GameObject> linkedGameObjects = new List<GameObject> ();

	// A burning box standing on the plate; the linked doors and bridges wait for its burn.
	public PEElementInfo wasABurningWoodBox;

	/// <summary>
	/// Starts false, and only SetSomthingInIt changes it, so the plate keeps whatever a caller last
	/// set until that caller sets it again.
	/// </summary>
	private bool somethingInIt = false;

	public override void Initialize () {
	}

	public bool IsSomthingInIt () {
		return somethingInIt;
	}

	public void SetSomthingInIt (bool inIt) {
		somethingInIt = inIt;
	}

	public List<GameObject> GetLinkedGameObject () {
		return linkedGameObjects;
	}

	public static PERenderAction GetWalkInAnimationAction (int order) {
		// The trigger travels as a key=value string under PARAMETER_TRIGGER, the same key
		// RunAction looks up with GetParameterValue.
		string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=walkIn" };
		return new PERenderAction (PERenderAction.actionType.Animation, "activatorWalkInAnimation", parameters, order);
	}

	public static PERenderAction GetWalkOutAnimationAction (int order) {
		string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=walkOut" };
		return new PERenderAction (PERenderAction.actionType.Animation, "activatorWalkOutAnimation", parameters, order);
	}

	public override void RunAction (PERenderAction action) {
		if (action.GetActionType () == PERenderAction.actionType.Animation) {
			string trigger = PERenderAction.GetParameterValue (PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters ());
			if (trigger != null) {
				gameObject.GetComponentInChildren<Animator> ().SetTrigger (trigger);
				action.Done ();
			} else {
				// Every branch calls action.Done, dismissed ones included, so a malformed or
				// unsupported action is still marked finished instead of being left pending.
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
