/*
 * Secret-level exit tile that plays render actions. Animation actions fire their trigger on the
 * first Animator found among its children, WaitFor and WaitTime actions go to the base-class wait
 * handlers, and any other type is completed and logged as dismissed. GetEnableAnimationAction
 * builds the matching Animation action with the trigger "enable".
 */
using UnityEngine;

public class PEGoToSecretPointTile : PEGameElement
{
	//	Properties
	public bool FXEffect;
	public int secretLevelNumber;

	//	Methods
	public PEGoToSecretPointTile() : base()
	{
	}
  
	public override void Initialize()
	{
	}

	public override void RunAction(PERenderAction action)
	{
		if (action.GetActionType().Equals(PERenderAction.actionType.Animation))
		{
			string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
			if (trigger != null)
			{
				Animator endPoint = gameObject.GetComponentInChildren<Animator>();
				if(endPoint != null)
				{
					endPoint.SetTrigger(trigger);
				}
				else
				{
					PEDebugUtils.LogWarning(GetType(), "Canot find End animator !");
				}
				// Done is called even when no Animator is found, so a missing animator only logs a
				// warning and never leaves the action pending.
				action.Done();
			}
			else
			{
				action.Done();
				PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
			}
		}
		else
		//  If action type is WaitFor
		if (action.GetActionType().Equals(PERenderAction.actionType.WaitFor))
		{
			RunWaitingAction(action);
		} 
		else
		if (action.GetActionType().Equals(PERenderAction.actionType.WaitTime))
		{
			RuneWaitTimeAction(action);
		}
		else
		{
			action.Done();
			PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
		}
	}

	public static PERenderAction GetEnableAnimationAction(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "enableAnmiation", new string[] { PEValuesMapping.PARAMETER_TRIGGER + "=" + "enable" }, order);
	}
}
