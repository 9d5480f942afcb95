/*
 * Burnable tile: Initialize locates the flames animator by name, and RunAction sends the
 * startFlames and endFlames triggers to it, playing a sound on start. Every other trigger, such as
 * burn, goes to the main animator assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class PEWoodGroundWallTile : PEGameElement
{

    public Animator mainAnimator;
    private Animator flames;

    public override void Initialize()
    {
        // Includes the tile itself and all its descendants; the last animator named Element_Flams
        // is kept, and flames stays null if there is none.
        Animator[] animFlames = gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator anim in animFlames)
        {
            if (anim.gameObject.name == "Element_Flams")
            {
                flames = anim;
            }
        }
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
            if (trigger != null)
            {
                // Fire triggers go to the flames animator, not the main one; only startFlames also
                // plays the flame audio.
                if (trigger == "startFlames")
                {
                    flames.SetTrigger(trigger);                    
                    flames.GetComponent<PEElementAudio>().PlayClip();
                    action.Done();
                }else if (trigger == "endFlames")
                {
                    flames.SetTrigger(trigger);
                    action.Done();
                }
                else
                {
                    // Any other trigger, such as burn from GetBurnBoxAnimation, goes to the
                    // inspector-assigned main animator.
                    mainAnimator.SetTrigger(trigger);
                    action.Done();
                }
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
        else if (action.GetActionType() == PERenderAction.actionType.WaitTime)
        {
            RuneWaitTimeAction(action);
        }
        else
        {
            action.Done();
            PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
        }
    }

    /// <summary>
    /// Builds the same trigger and action name as the barrel's fire builder, so both elements'
    /// RunAction accept it.
    /// </summary>
    public static PERenderAction GetStartFireAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=startFlames";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "groundStartFireAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GetEndFireAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=endFlames";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "groundEndFireAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GetBurnBoxAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=burn";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "burnBoxAnimation", parameters, order);
        return action;
    }
}
