/*
 * A boulder element that stores a movement direction and an integer multiplier, and plays the
 * moves and animation triggers sent to it. Callers set the direction and multiplier, and the two
 * are combined only in GetFinalMoveVector. RunAction plays this object's audio clip after every
 * move and sends any trigger to the Animator on this object.
 */
using UnityEngine;

public class PEBoulderElement : PEGameElement {

	private int movingMultiplicator;
	private Vector3 movingDirection;

	public override void Initialize () {

	}

	public void SetMovingMultiplicator(int m){
		movingMultiplicator=m;
	}

	public void SetBolderMovingDirection(Vector3 direction){
		movingDirection=direction;
	}

	public Vector3 GetSimpleMoveDirection(){
		return movingDirection;
	}

	public int GetMovingMultipicator(){
		return movingMultiplicator;
	}

	/// <summary>
	/// Scales the direction by the multiplier, e.g. direction (1,0,0) with multiplier 3 gives
	/// (3,0,0); both are zero until set.
	/// </summary>
	public Vector3 GetFinalMoveVector(){
		return movingDirection*movingMultiplicator;
	}

	public static PERenderAction GetAnimationActionDestroy(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=destroy"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"destroyBolder",parameters,order);
		return newAction;
	}

	/// <summary>
	/// Uses the same destroy trigger as GetAnimationActionDestroy, adds the direction as text and
	/// always uses order 0.
	/// </summary>
	public static PERenderAction GetFallingAnimationAction(Vector3 fallDirection){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=destroy","direction="+fallDirection.ToString()};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"fallBolder",parameters,0);
		return newAction;
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType()==PERenderAction.actionType.Move) {
			RunMoveAction(action);
			this.GetComponent<PEElementAudio>().PlayClip();
		} else if(action.GetActionType()==PERenderAction.actionType.Animation){
			string trigger=PERenderAction.GetParameterValue( PEValuesMapping.PARAMETER_TRIGGER,action.GetActionParameters());
			if(trigger!=null){
				gameObject.GetComponent<Animator>().SetTrigger(trigger);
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
