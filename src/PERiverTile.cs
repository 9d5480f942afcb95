/*
 * River tile that reports a flow direction from its inspector flags and can switch whether walking
 * on it is deadly, through Activation actions built by GetDeadlyOnOffAction.
 */
using UnityEngine;
using UnityEngine.Events;

public class PERiverTile : PEGameElement
{

    public bool goNord = false;
    public bool goEst = false;
    public bool goSud = false;
    public bool goWest = false;

    public override void Initialize()
    {

    }

    /// <summary>
    /// The flags are checked in the order north, east, south, west, so the first one set wins; e.g.
    /// with goEst and goSud both set the result is east, and with no flag set it is None.
    /// </summary>
    public Vector3 GetFlowDirection()
    {
        if (goNord) return PEDirections.Nord;
        if (goEst) return PEDirections.Est;
        if (goSud) return PEDirections.Sud;
        if (goWest) return PEDirections.West;
        return PEDirections.None;
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.Activation)
        {
            string deadly = PERenderAction.GetParameterValue("deadly", action.GetActionParameters());
            // Any value other than PARAMETER_TRUE, including a missing parameter, makes the tile
            // safe.
            if(deadly == PEValuesMapping.PARAMETER_TRUE)
            {
                gameObject.GetComponent<PEElementInfo>().isDeadlyToWalkOn = true;
            }
            else
            {
                gameObject.GetComponent<PEElementInfo>().isDeadlyToWalkOn = false;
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

    public static PERenderAction GetDeadlyOnOffAction(bool deadly, int order)
    {
        // Any value other than PARAMETER_TRUE counts as not deadly in RunAction.
        string param = "false";
        if (deadly)
        {
            param = PEValuesMapping.PARAMETER_TRUE;
        }
        string[] parameters = new string[1];
        parameters[0] = "deadly=" + param;
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Activation, "riverDeadlyOnOff", parameters, order);
        return action;
    }
}
