/*
 * Ice tile that handles only WaitFor actions through the base wait handler and completes and
 * dismisses every other type. Its static builder makes a "shot" Animation action carrying a fire
 * direction, which this class's own RunAction would dismiss.
 */
using UnityEngine;

public class PEIceTile : PEGameElement
{
	//	Methods
	public PEIceTile() : base()
	{
	}

	public override void Initialize()
	{
	}

	public override void RunAction(PERenderAction action)
	{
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

	public static PERenderAction GetArrowLinesAnimation(Vector3 fireDirection, int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "arrowLineAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER + "=" + "shot" , "direction=" + fireDirection }, order);
	}
}
