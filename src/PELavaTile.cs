/*
 * Lava tile that reacts to an Animation action whose trigger equals "smokeFireLavaAnimation". It
 * casts the linked element's actions to PEFireSmokeLavaTile and has them play smoke and fire.
 * WaitFor goes to the base wait handler, and other types are completed and dismissed.
 * GetAnimationSmokeFire builds the one trigger value this tile acts on.
 */
using UnityEngine;

public class PELavaTile : PEGameElement
{
	//	Properties
	public PEElementInfo smokeAdnFireTile;

	//	Methods
	public PELavaTile() : base()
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
			if (trigger != null && trigger.Equals("smokeFireLavaAnimation"))
			{
				// With no linked tile, the action still completes and simply skips the effect.
				if (smokeAdnFireTile != null)
				{
					((PEFireSmokeLavaTile) smokeAdnFireTile.GetElementActions()).TriggerSmokeAndFireAnimations();
				}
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
		{
			action.Done();
			PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
		}
	}

	public static PERenderAction GetAnimationSmokeFire(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "smokeFireLavaAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER + "=" + "smokeFireLavaAnimation" }, order);
	}
}
