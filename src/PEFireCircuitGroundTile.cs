/*
 * A piece of ground in a fire circuit that can burn, be removed, sink, fall and be pushed.
 * Initialize gathers every flame animator under it, and RunAction fires the start and end flame
 * triggers on all of them together, hides the circuit object on removal, and sends other triggers
 * to blockAnimator. The connect flags mark which sides join neighbouring circuit pieces and are
 * not read in this class, and the burned flag is set from outside and only read back through
 * IsBurned.
 */
using UnityEngine;
using System.Collections.Generic;

public class PEFireCircuitGroundTile : PEGameElement
{

    public GameObject circuit;
    
    /// <summary>
    /// Receives every animation trigger that RunAction has no special case for.
    /// </summary>
    public Animator blockAnimator;

    // Flame animator
    private List<Animator> flames = new List<Animator>();

    // Booleans to tell on wich side the gound is connected to an other part of the circuit
    public bool connectNord;
    public bool connectEst;
    public bool connectSud;
    public bool connectWest;

    private bool isBurned = false;

    /// <summary>
    /// Appends to flames without clearing it, so calling this twice lists each flame twice.
    /// </summary>
    public override void Initialize()
    {
        // Get Flame 
        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator a in animators)
        {
            // A prefix match allows several flame children, e.g. Element_Flams and Element_Flams
            // (1), unlike the exact name match that boxes and roots use.
            if (a.gameObject.name.StartsWith("Element_Flams"))
            {
                flames.Add(a);
            }
        }
    }

    public override void RunAction(PERenderAction action) {
        if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
            if (trigger != null)
            {
                // Both start and end play each flame's audio clip where that flame has a
                // PEElementAudio; flames without one still get the trigger.
                if (trigger.Equals("startFlames") || trigger.Equals("endFlames"))
                {
                    PEElementAudio audio = null;
                    foreach (Animator a in flames)
                    {
                        a.SetTrigger(trigger);
                        audio = a.GetComponent<PEElementAudio>();
                        if (audio != null)
                        {
                            audio.PlayClip();
                        }
                    }
                    action.Done();
                }
                else if (trigger.Equals("removeCircuit"))
                {
                    // Hides only the circuit object, not this tile.
                    circuit.SetActive(false);
                    action.Done();
                }
                else
                {
                    // Covers the inWater, fall and fallSpike triggers from the builders below.
                    blockAnimator.SetTrigger(trigger);
                    action.Done();
                }
            }
            else
            {
                action.Done();
                PEDebugUtils.ActionDismissed(action, this.GetType(), PEDebugUtils.causes.ParameterNull);
            }

        }else if (action.GetActionType() == PERenderAction.actionType.Move) {
			string moveVectorString=PERenderAction.GetParameterValue("moveVector", action.GetActionParameters());
			string durationString=PERenderAction.GetParameterValue("duration", action.GetActionParameters());
			
			// The ground sound plays only for a horizontal move, y exactly 0, with both parameters
			// present; the move itself runs regardless.
			if (moveVectorString!=null && durationString!=null){
				
				Vector3 moveVector=PERenderAction.GetVectorFromString(moveVectorString);
				
				if (moveVector.y==0){
                    // Needs a PEElementAudio on this object itself, unlike the flame sounds above.
                    GetComponent<PEElementAudio>().PlayClip();
				}
				
			}
			RunMoveAction(action);
		
		} else if(action.GetActionType() == PERenderAction.actionType.WaitFor){
			RunWaitingAction(action);
		}else if(action.GetActionType()==PERenderAction.actionType.WaitTime){
			RuneWaitTimeAction(action);
		}else{
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}


    }

    public bool IsBurned()
    {
        return isBurned;
    }

    public void SetBurned()
    {
        // Burning is one-way: nothing clears it.
        isBurned = true;
    }

    /**
    * Return an Animation action for animation start fires
    */
    public static PERenderAction GetStartFireAnimation(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=startFlames" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "groundStartFireAnimation", parameters, order);
        return newAction;
    }

    public static PERenderAction GetEndFireAnimation(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=endFlames" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "groundEndFireAnimation", parameters, order);
        return newAction;
    }

    /// <summary>
    /// RunAction handles the removeCircuit trigger itself, so it never reaches blockAnimator.
    /// </summary>
    public static PERenderAction GetRemoveCircuitAnimation(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=removeCircuit" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "removeCircuitAnimation", parameters, order);
        return newAction;
    }

    public static PERenderAction GetAnimationActionInWater(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=inWater" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "circuitInWater", parameters, order);
        return newAction;
    }

    public static PERenderAction GetAnimationActionFall(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=fall" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "circuitFall", parameters, order);
        return newAction;
    }

    /// <summary>
    /// Carries the fallSpike trigger, which RunAction sends to blockAnimator just like fall.
    /// </summary>
    public static PERenderAction GetAnimationActionFallHole(int order)
    {
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=fallSpike" };
        PERenderAction newAction = new PERenderAction(PERenderAction.actionType.Animation, "fallHole", parameters, order);
        return newAction;
    }
}
