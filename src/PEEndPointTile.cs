/*
 * An end tile that plays each animation trigger on its first Animator and mirrors it to an
 * optional upperElement animator.
 */
using UnityEngine;

public class PEEndPointTile : PEGameElement {

	/**
	 * Upper elements
	 */
	public Animator upperElement;

	public override void Initialize () {
		// A missing upperElement is only logged; RunAction then plays triggers on the main
		// animator alone.
		if (upperElement == null) {
			PEDebugUtils.LogError (this.GetType(),"Canot find upper element for this Tile");
		}
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType()==PERenderAction.actionType.Animation) {
			string trigger=PERenderAction.GetParameterValue( PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(trigger!=null){
				// GetComponentInChildren checks this object before its children; if none is found,
				// upperElement is not triggered either and the action still completes with a
				// warning.
				Animator endPoint=gameObject.GetComponentInChildren<Animator>();
				if(endPoint!=null){
					endPoint.SetTrigger(trigger);
					if(upperElement!=null){
						upperElement.SetTrigger(trigger);
					}
				}else{
					PEDebugUtils.LogWarning(this.GetType(), "Canot find End animator !");
					
				}
				action.Done();
			}else{
				action.Done();
				PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.ParameterNull);
			}
		}else if(action.GetActionType() == PERenderAction.actionType.WaitFor){
			RunWaitingAction(action);
		}else{
			// WaitTime actions are not handled here.
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}
	}

	public static PERenderAction GetEnableAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=enable"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"enableAnmiation",parameters,order);
		return newAction;
	}

}
