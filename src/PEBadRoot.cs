/*
 * A destructible root that hands its life cycle to a PEBadRootManager and plays its render actions
 * on child animators. Initialize finds the impact and flame animators by child object name and
 * then registers the root as live, so rootsManager must be assigned before it runs. RegisterDead
 * and LaunchHitEvents forward straight to that same manager. RunAction routes each animation
 * trigger to one animator, and the static builders create actions whose trigger values RunAction
 * recognises.
 */
using UnityEngine;

public class PEBadRoot : PEGameElement {

	public PEBadRootManager rootsManager;
	public Animator rootAnimator;

	//Flames 
	private Animator flames;
	//Impact animator
	private Animator impact;

	public override void Initialize () {
		// GetComponentsInChildren also searches this object itself; if two children share one of
		// these names, the later match overwrites the earlier one.
		foreach (Animator a in gameObject.GetComponentsInChildren<Animator>()) {
			if (a.gameObject.name == "impact") {
				impact = a;
			} 
			else if (a.gameObject.name == "Element_Flams") {
				flames = a;
			}
		}
		rootsManager.RegisterLiveRoot (this);
	}

	public void RegisterDead() {
		rootsManager.RegisterDead (this);
	}

	public void LaunchHitEvents() {
		rootsManager.LaunchHitEvents ();
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType()==PERenderAction.actionType.Animation) {
			string trigger=PERenderAction.GetParameterValue( PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(trigger!=null){
				if (trigger.Equals ("impact")) {
					// A missing impact animator is tolerated: the trigger is skipped and the
					// action still completes below.
					if (impact != null) {
						impact.SetTrigger (trigger);
					}
				} else if (trigger.Equals ("startFlames")) {
					flames.SetTrigger (trigger);
					flames.GetComponent<PEElementAudio> ().PlayClip ();
					action.Done ();
				} 
				else if (trigger.Equals ("endFlames")) {
					flames.SetTrigger (trigger);
					action.Done ();
				} 
				else if(rootAnimator!=null){
					rootAnimator.SetTrigger(trigger);
				} 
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

	/**
	 * Return an Animation action for animation "die" of a root 
	 */
	public static PERenderAction GetDieAnimationAction(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=die"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"rootDieAnimateIn",parameters,order);
		return newAction;
	}
	
	public static PERenderAction GetAnimationActionImpact(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=impact"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"hitDamage",parameters,order);
		return newAction;
	}

	public static PERenderAction GetStartFireAnimation(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=startFlames"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"groundStartFireAnimation",parameters,order);
		return newAction;
	}
	
	public static PERenderAction GetEndFireAnimation(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=endFlames"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"groundEndFireAnimation",parameters,order);
		return newAction;
	}
}
