/*
 * Water tile that handles only wait-for actions; every other action type is completed at once and
 * logged as dismissed for an unused type.
 */
using UnityEngine;
using UnityEngine.Events;

public class PEStillWaterTile : PEGameElement
{

    public override void Initialize()
    {
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.WaitFor)
        {
            RunWaitingAction(action);
        }
        else
        {
            action.Done();
            PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
        }
    }
}
