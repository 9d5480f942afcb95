/*
 * Spike hole trap whose animator, on the same object, plays enable or disable triggers, and whose
 * deadliness is switched by Activation actions. The two static builders produce these actions: one
 * carries a trigger parameter and the other an active flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class PESpikeHoleTile : PEGameElement
{

    public override void Initialize()
    {
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            // Reads the literal key trigger, which matches the key GetTrapTriggerAnimation writes.
            string trigger = PERenderAction.GetParameterValue("trigger", action.GetActionParameters());
            if (trigger != null)
            {
                Animator spikeHoleAnimator = gameObject.GetComponent<Animator>();
                spikeHoleAnimator.SetTrigger(trigger);
                action.Done();
            }
            else
            {
                action.Done();
                PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
            }

        }
        else if (action.GetActionType() == PERenderAction.actionType.Activation)
        {
            string active = PERenderAction.GetParameterValue("active", action.GetActionParameters());
            if(active != null)
            {
                // GetTrapTriggerActivation writes the bool through string concatenation, giving
                // True or False, so true makes the tile deadly and false makes it safe.
                if(active == "True")
                {
                    gameObject.GetComponent<PEElementInfo>().isDeadlyToWalkOn = true;
                }
                else
                {
                    gameObject.GetComponent<PEElementInfo>().isDeadlyToWalkOn = false;
                }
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

    /// <summary>
    /// enable true builds trigger=enable; false builds trigger=disable.
    /// </summary>
    public static PERenderAction GetTrapTriggerAnimation(int order, bool enable)
    {
        string param;
        if(enable)
        {
            param = "enable";
        }
        else
        {
            param = "disable";
        }
        string[] parameters = new string[1];
        parameters[0] = "trigger=" + param;
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "trapTriggerAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GetTrapTriggerActivation(bool active, int order = 0)
    {
        string[] parameters = new string[1];
        // e.g. active true produces the parameter active=True.
        parameters[0] = "active=" + active;
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Activation, "trapTriggerActivation", parameters, order);
        return action;
    }
}
