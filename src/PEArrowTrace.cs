using UnityEngine;

/// <summary>
/// One cell of an arrow trap's line; shows the arrow flying through it.
/// </summary>
public class PEArrowTrace : PEGameElement {

	public override void Initialize () {
	}

	/// <summary>
	/// The direction is written with Vector3.ToString and read back in RunAction.
	/// </summary>
	public static PERenderAction GetArrowLinesAnimation (Vector3 fireDirection, int order) {
		string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=shot", "direction=" + fireDirection.ToString () };
		return new PERenderAction (PERenderAction.actionType.Animation, "arrowLineAnimation", parameters, order);
	}

	public override void RunAction (PERenderAction action) {
		if (action.GetActionType () == PERenderAction.actionType.Animation) {
			string trigger = PERenderAction.GetParameterValue (PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters ());
			string direction = PERenderAction.GetParameterValue ("direction", action.GetActionParameters ());
			if (trigger != null) {
				Animator animator = gameObject.GetComponentInChildren<Animator> ();
				// The sprite is drawn along Nord/Sud and flipped for Est/West, as the boulder's is.
				SpriteRenderer sprite = animator.GetComponent<SpriteRenderer> ();
				if (direction != null && sprite != null) {
					Vector3 fireDirection = PERenderAction.GetVectorFromString (direction);
					sprite.flipX = PEDirections.IsVectorOnDirection (PEDirections.Est, fireDirection)
						|| PEDirections.IsVectorOnDirection (PEDirections.West, fireDirection);
				}
				animator.SetTrigger (trigger);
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
