/*
 * Teleporter tile that exposes its paired teleporter and plays a trigger on its own animator when
 * an Animation action arrives, such as the activate trigger from GetTeleporterAnimationAction.
 */
using UnityEngine;
using UnityEngine.Events;

public class PETeleporterTile : PEGameElement
{
    public PEElementInfo linkedTeleporter;
    public Animator teleporterHole;

    public override void Initialize()
    {
        // A missing link only raises a warning; GetLinkedTeleporter then returns null, so callers
        // must handle that.
        if (linkedTeleporter == null)
        {
            PEDebugUtils.LogWarning(GetType(), gameObject.name + " is teleporter type and have no linked counterparty");
        }
    }

    public PEElementInfo GetLinkedTeleporter()
    {
        return linkedTeleporter;
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
            if (trigger != null)
            {
                // Uses the Animator on the tile's own object.
                gameObject.GetComponent<Animator>().SetTrigger(trigger);
                action.Done();
            }
            else
            {
                action.Done();
                PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
            }
        }
        else if (action.GetActionType() == PERenderAction.actionType.WaitFor)
        {
            RunWaitingAction(action);
        }
        else
        {
            action.Done();
            PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
        }
    }

    public static PERenderAction GetTeleporterAnimationAction(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=activate";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "teleporterAnimate", parameters, order);
        return action;
    }
}
