/*
 * A spawner tile that produces wooden boxes upward and keeps a reference to the box it last
 * spawned. Callers hand that box in through SetCurrentBox, later activate it through the
 * setCurrentSpawnActive engine action, and ask IsCurrentBoxAlive whether it still exists.
 */
using UnityEngine;

public class PEBoxGenerator : PESpawnerTile {
	
	GameObject currentBox;

	public override void Initialize(){
		SetSpawn(PEValuesMapping.RES_WOOD_BOX);
		SetSpawnDirection(PEDirections.Up);
		SetSpawningFrequency(-1);
	}

	public override void RunAction(PERenderAction action) {
		if (action.GetActionType() == PERenderAction.actionType.WaitFor) {
			RunWaitingAction (action);
		}else if (action.GetActionType() == PERenderAction.actionType.Engine) {
			if(action.GetActionId() == "setCurrentSpawnActive"){
				// Requires SetCurrentBox to have been called first; currentBox is null until then.
				currentBox.SetActive(true);
				action.Done();
			}else{
				action.Done();
				PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
			}
		}
		else{
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}
    }

	public void SetCurrentBox(GameObject box){

		currentBox=box;
	}

	public bool IsCurrentBoxAlive(){
		// Unity's overloaded == also treats a destroyed box as null, so a missing box, a destroyed
		// box and one marked for destruction all count as dead.
		if(currentBox==null || currentBox.GetComponent<PEElementInfo>().IsMarkedForDestruction()){
			return false;
		}
		return true;
	}

	public static PERenderAction GetArrowLinesAnimation(Vector3 fireDirection,int order){
        string[] parameters = { PEValuesMapping.PARAMETER_TRIGGER + "=shot", "direction=" + fireDirection.ToString() };
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation, "arrowLineAnimation",parameters,order);
		return newAction;
	}

	public static PERenderAction GetSetCurrentSpawnActive(int order){
		PERenderAction newEvent=new PERenderAction(PERenderAction.actionType.Engine,"setCurrentSpawnActive",new string[0],order);
		return newEvent;
	}
}
