/*
 * Stores two public return numbers, a chapter and a platform, for other code to read, and plays
 * animation triggers on the first Animator found on itself or its children.
 */
using UnityEngine;

public class PEComeBackFromSecretPointTile : PEGameElement {
	
	/**
	 * Index of chapter to load when exiting the comp
	 */
	public int comeBackChapterNumber;
	/**
	 * Index of platform to load at start of the chapter (>=0)
	 */
	public int comeBackPlatformNumber;

	public override void Initialize () {
		
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType()==PERenderAction.actionType.Animation) {
			string trigger=PERenderAction.GetParameterValue( PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(trigger!=null){
				// GetComponentInChildren checks this object before its children; a missing
				// animator only logs a warning and the action still completes.
				Animator animator=gameObject.GetComponentInChildren<Animator>();
				if(animator!=null){
					animator.SetTrigger(trigger);
				}else{
					PEDebugUtils.LogWarning(this.GetType(),"Canot find End animator !");
					
				}
				action.Done();
				
			}else{
				action.Done();
				PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.ParameterNull);
			}
		}else if(action.GetActionType() == PERenderAction.actionType.WaitFor){
			RunWaitingAction(action);
		}else{
			// WaitTime actions are not handled here and fall into the dismissed branch.
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}
	}

	/// <summary>
	/// The built action carries the enable trigger for RunAction to forward to the animator.
	/// </summary>
	public static PERenderAction GetEnableAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=enable"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"enableAnmiation",parameters,order);
		return newAction;
	}
	
}
