/*
 * Tile where the playable character spawns and respawns, registered with the current level
 * controller during Initialize. A start-tagged tile begins enabled and turns on player move input;
 * any other tile starts disabled until an Activation action enables it. Animation actions drive
 * the checkpoint animator and an optional upper element, and IsEnabled exposes the flag that
 * Activation sets.
 */
using UnityEngine;
using UnityEngine.Events;

public class PERespawnPointTile : PESpawnerTile
{
    public Animator upperElement;
    private bool isEnabled = false;
    private Animator checkPoint;
    public override void Initialize()
    {
        SetSpawningFrequency(-1);
        SetSpawn(PEValuesMapping.RES_PLAYABLE_CHARACTER);
        SetSpawnDirection(PEDirections.None);
        // Every respawn tile adds its element info to the level's respawn points, whether it is
        // enabled or not.
        PEGameController.GetInstance().GetCurrentLevelController().AddRespawnPoint(gameObject.GetComponent<PEElementInfo>());
        
        // Only a start-tagged tile turns on player move input and starts enabled here.
        if(gameObject.tag == PEValuesMapping.TAG_START_TILE)
        {
            PEGameController.GetInstance().SetPlayerMoveInputActive(true);
            isEnabled = true;
        }

        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator anim in animators)
        {
            // The checkpoint animator is the one on the descendant named StartPoint; RunAction
            // uses it for every trigger except enable_spawn.
            if (anim.gameObject.name == "StartPoint")
            {
                checkPoint = anim;
            }
        }

        // A missing upper element is only logged; RunAction then skips it.
        if (upperElement == null)
        {
            PEDebugUtils.LogError(GetType(), "No upper element connected on this respawn tile");
        }
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
            if (trigger != null)
            {
                // enable_spawn sends enable to the upper element only and leaves the checkpoint
                // animator untouched.
                if(trigger == "enable_spawn")
                {
                    if (upperElement != null)
                    {
                        upperElement.SetTrigger("enable");
                    }
                }
                else
                {
                    checkPoint.SetTrigger(trigger);
                    if (upperElement != null)
                    {
                        upperElement.SetTrigger(trigger);
                    }
                }

                action.Done();
            }
            else
            {
                action.Done();
                PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
            }
        }
        else if(action.GetActionType() == PERenderAction.actionType.Activation)
        {
            string enable = PERenderAction.GetParameterValue("enable", action.GetActionParameters());
            // Only the exact string True enables the tile; any other value, including a missing
            // parameter, disables it.
            if(enable == "True")
            {
                isEnabled = true;
            }
            else
            {
                isEnabled = false;
            }
            action.Done();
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

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public static PERenderAction GetEnableAnimationAction(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=enable";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "enableAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GetDisableAnimationAction(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=disable";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "disableAnimation", parameters, order);
        return action;
    }

    /// <summary>
    /// Shares the enableAnimation name with GetEnableAnimationAction but carries the enable_spawn
    /// trigger, so only the upper element reacts.
    /// </summary>
    public static PERenderAction GetSpawnAnimationAction(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=enable_spawn";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "enableAnimation", parameters, order);
        return action;
    }

    /// <summary>
    /// Both variants are built with order 0.
    /// </summary>
    public static PERenderAction GetEnableActivationAction(bool enable)
    {
        if (enable)
        {
            string[] parameters = new string[1];
            parameters[0] = "enable=" + PEValuesMapping.PARAMETER_TRUE;
            return new PERenderAction(PERenderAction.actionType.Activation, "enableActivation", parameters, 0);
        }
        else
        {
            string[] parameters = new string[1];
            parameters[0] = "enable=False";
            return new PERenderAction(PERenderAction.actionType.Activation, "enableActivation", parameters, 0);
        }
    }
}
