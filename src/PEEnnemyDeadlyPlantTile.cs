/*
 * An enemy plant that plays every animation trigger on its own Animator and, for the four
 * directional kick triggers, also fires a kick trigger on the object attached for that direction.
 * Each of the four attached objects is optional: Initialize logs a warning for each unassigned one
 * and RunAction skips it. The static builders create one kick action per direction, each carrying
 * the trigger that selects the attached object.
 */
using System;
using UnityEngine;


public class PEEnnemyDeadlyPlantTile : PEGameElement {


    /// <summary>
    /// Each attached object needs its own Animator with a kick trigger for RunAction to use.
    /// </summary>
    public GameObject attachedKickNord;
    public GameObject attachedKickEst;
    public GameObject attachedKickSud;
    public GameObject attachedKickWest;

    public override void Initialize()
    {
        if (attachedKickNord == null)
        {
            PEDebugUtils.LogWarning(this.GetType(), "attachedKickNord for : " + gameObject.name + " is not set !");
        }
        if (attachedKickEst == null)
        {
            PEDebugUtils.LogWarning(this.GetType(), "attachedKickEst for : " + gameObject.name + " is not set !");
        }
        if (attachedKickSud == null)
        {
            PEDebugUtils.LogWarning(this.GetType(), "attachedKickSud for : " + gameObject.name + " is not set !");
        }
        if (attachedKickWest == null)
        {
            PEDebugUtils.LogWarning(this.GetType(), "attachedKickWest for : " + gameObject.name + " is not set !");
        }
    }

    public override void RunAction(PERenderAction action) {
		if (action.GetActionType()==PERenderAction.actionType.Animation) {
			string trigger=PERenderAction.GetParameterValue( PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(trigger!=null){
                // GetComponent looks only at this object, so the plant's Animator must sit on it,
                // not on a child.
                Animator a=gameObject.GetComponent<Animator>();
                a.SetTrigger(trigger);

                // The four checks are independent but the trigger names differ, so at most one
                // attached object kicks per action; for example kickEst plays on the plant and
                // sends kick to attachedKickEst only.
                if (trigger.Equals("kickNord") && attachedKickNord != null)
                {
                    attachedKickNord.GetComponent<Animator>().SetTrigger("kick");
                }
                if (trigger.Equals("kickEst") && attachedKickEst != null)
                {
                    attachedKickEst.GetComponent<Animator>().SetTrigger("kick");
                }
                if (trigger.Equals("kickSud") && attachedKickSud != null)
                {
                    attachedKickSud.GetComponent<Animator>().SetTrigger("kick");
                }
                if (trigger.Equals("kickWest") && attachedKickWest != null)
                {
                    attachedKickWest.GetComponent<Animator>().SetTrigger("kick");
                }

				action.Done();
			}else{
				action.Done();
				PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.ParameterNull);
			}
		}else if(action.GetActionType() == PERenderAction.actionType.WaitFor){
			RunWaitingAction(action);
		}else{
			// WaitTime actions are not handled here and are dismissed.
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}

	}

    /// <summary>
    /// Each builder's trigger value must match the string its branch in RunAction compares, e.g.
    /// kickNord here.
    /// </summary>
    public static PERenderAction GetKickNordAnimationAction(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=kickNord" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "EnemyPlantKickNord", parameters, order);
        return newAction;
    }
    public static PERenderAction GetKickEstdAnimationAction(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=kickEst" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "EnemyPlantKickEst", parameters, order);
        return newAction;
    }
    public static PERenderAction GetKickWestdAnimationAction(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=kickWest" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "EnemyPlantKickWest", parameters, order);
        return newAction;
    }
    public static PERenderAction GetKickSuddAnimationAction(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=kickSud" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "EnemyPlantKickSud", parameters, order);
        return newAction;
    }
}
