/*
 * A bridge tile that can start raised and plays open and close animation actions on its
 * bridgeElement animator. Initialize applies a closed inspector setting by triggering close and
 * making the tile not walkable. The under flags describe what lies beneath and are not read in
 * this class.
 */
using UnityEngine;

public class PEBridgeTile : PEGameElement {
	
	public bool underWater;
	public bool underVoid=true;
	public bool underLava=false;

    public bool open=true;
	public Animator bridgeElement;

	public override void Initialize () {
		// Open bridges keep whatever canWalkOn value the element already has; this only ever
		// clears it.
		if (!open) {
			bridgeElement.SetTrigger("close");
			gameObject.GetComponent<PEElementInfo>().canWalkOn=false;
		}
	}

    /**
     *  Return true if the bridge is down or false it the bridge is locked up
     */
    public bool IsOpen()
    {
		// This class never changes open after start, and open or close animations only drive the
		// animator, so this reports the inspector value unless other code writes the public field.
		return open;
	}

	public static PERenderAction GetOpenAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=open"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"bridgeOpenAnimation",parameters,order);
		return newAction;
	}
	
	public static PERenderAction GetCloseAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=close"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"bridgeCloseAnimation",parameters,order);
		return newAction;
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType() == PERenderAction.actionType.Animation){
			string animationTrigger=PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(animationTrigger!=null){
				bridgeElement.SetTrigger(animationTrigger);
				action.Done();
			}else{
				action.Done();
				PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.ParameterNull);
			}
		}else if(action.GetActionType() == PERenderAction.actionType.WaitFor){
			RunWaitingAction(action);
		}else if(action.GetActionType() == PERenderAction.actionType.WaitTime){
			RuneWaitTimeAction(action);
		}else{
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}
    }
}
