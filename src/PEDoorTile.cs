/*
 * A door tile whose open flag decides, at Awake, whether it starts closed as an obstacle. CloseNow
 * closes it at runtime and clears the flag, while RunAction plays open or close triggers from the
 * static builders without touching the flag or the obstacle setting.
 */
using UnityEngine;

public class PEDoorTile : PEGameElement
{

    /**
     * Is the door open or not
     */
	public bool open = true;

    public void Awake()
    {
        // A door left open in the inspector keeps whatever obstacle setting its PEElementInfo
        // already has.
        if (!open)
        {
            gameObject.GetComponent<Animator>().SetTrigger("close");
            gameObject.GetComponent<PEElementInfo>().isAnObstacle=true;
        }
    }

    public override void Initialize()
    {
    }

    /**
	 *  return true if the door is open or false if it is closed
	 */
    public bool IsOpen() {
		// The inspector value, CloseNow, a subclass or the level controller sets this; the
		// animation actions leave it unchanged.
		return open;
	}

    public void CloseNow()
    {
        // Uses the Animator on this object itself, while RunAction searches this object and then
        // its children.
        gameObject.GetComponent<Animator>().SetTrigger("close");
        gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
        open = false;
    }

	public static PERenderAction GetOpenAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=open"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"doorOpenAnimation",parameters,order);
		return newAction;
	}
	
	public static PERenderAction GetCloseAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=close"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"doorCloseAnimation",parameters,order);
		return newAction;
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType() == PERenderAction.actionType.Animation){
			string animationTrigger=PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(animationTrigger!=null){
				Animator animator=gameObject.GetComponentInChildren<Animator>();
				animator.SetTrigger(animationTrigger);
				action.Done();
			}else{
				action.Done();
				PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.ParameterNull);
			}
		}else if(action.GetActionType() == PERenderAction.actionType.WaitFor){
			RunWaitingAction(action);
		}else{
			// Doors do not handle WaitTime actions, so those land in this dismissed branch.
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}
    }
}
