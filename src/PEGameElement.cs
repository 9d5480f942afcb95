/*
 * Runs this element's queued render actions in ordered slices. Each frame, Update starts every
 * action of the current order through the subclass's RunAction, then waits until all of them
 * report done before going to the next order, and tells the level controller once the highest
 * order is finished. The static factory methods build the actions. Helpers carry out moves, timed
 * waits, waits on another action or on an animation's end, and engine commands; each stores its
 * pending action in instance fields that Update polls and completes later. Two static collections
 * are shared by all elements. Callers add actions, then call Render.
 */
using Assets.UltimateIsometricToolkit.Scripts.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class PEGameElement : MonoBehaviour {

	Vector3 moveDestination = Vector3.zero;
	/// <summary>
	/// Offset handed to MoveTo on every frame of a move; it stays zero unless the move action
	/// carried a moveShaveDistance parameter.
	/// </summary>
	Vector3 shavedDistance = Vector3.zero;

	bool moveInProgress = false;
	float moveStartTime;
	Vector3 moveStartPos;
	float moveDuration;

	/// <summary>
	/// Shared by every element: GetStandarddWaitForAction puts the awaited action here, and Update
	/// removes it, matched by action id, once it is done.
	/// </summary>
	static List<PERenderAction> waitingRoom= new List<PERenderAction>();

	bool waitOnAnimationEnd = false;
	string animationEndToWait = null;
	PERenderAction waitOnEndAnimationAction = null;
	/// <summary>
	/// Names of clips whose end has not been signalled yet. A name being present keeps a wait open;
	/// removing it releases the wait. Being a set, two waits on the same clip name share one entry
	/// and are released together.
	/// </summary>
	public static HashSet<string> animationEndNotification= new HashSet<string>();


	List<PERenderAction> renderActions = new List<PERenderAction>();
	int currentOrder = 0;

	/// <summary>
	/// -1 means no slice has been computed; CalculateHeighestSlice only ever raises it, so it must
	/// be back at -1 before each Render.
	/// </summary>
	int highestOrder = -1;
	bool doRender = false;
	bool renderSliceInprogress = false;
	/// <summary>
	/// Seconds a slice may run before its unfinished actions are forced to done.
	/// </summary>
	float timeOutSec = 10;

	bool waitingOnAction = false;
	bool waitingOnTime = false;
	float startWaitingAt = -1;
	float mustWait = -1;
	PERenderAction waitOntimeAction = null;
	PERenderAction currentMove;
	string currentWaitingActionId = null;
	PERenderAction currentWaitingAction;

	float resolveSliceStartedAt;


	public static void ResetWaitingRoom ()
	{
		waitingRoom.Clear ();
	}

	public static void ResetAnimationNotifications ()
	{
		animationEndNotification.Clear ();
	}


	/// <summary>
	/// Clears this element's pending state and queue without calling Done on pending actions or
	/// notifying the level controller; the two static collections are left untouched.
	/// </summary>
	public void ResetAll ()
	{
		renderSliceInprogress = false;
		moveInProgress = false ;
		waitingOnAction =false ;
		currentWaitingActionId =null ;
		currentWaitingAction =null ;
		waitingOnTime = false;
		animationEndToWait =null ;
		waitOnAnimationEnd =false ;
		waitOnEndAnimationAction =null ;
		startWaitingAt = -1;
		mustWait = -1;
		waitOntimeAction =null ;
		doRender= false;
		currentOrder= 0;
		highestOrder = -1;
		renderActions.Clear ();
	}



	public bool MoveInProgress()
	{
		return moveInProgress;
	}

	/// <summary>
	/// Slice handling runs first, then the move, action-wait, time-wait and animation-wait pollers,
	/// each of which may finish an action that the next frame's slice check will see.
	/// </summary>
	public void Update ()
	{

		if (doRender ) {

			if (renderSliceInprogress == false) {

				// Each action of a slice is started once, when the slice begins. An order with no
				// actions counts as finished, so with orders 0 and 2 queued, order 1 is passed
				// over after a single frame.
				foreach (PERenderAction action in GetActionsByOrder (currentOrder)) {

					RunAction (action);
				}

				resolveSliceStartedAt = Time.time;
				renderSliceInprogress = true;
			}

			if (AreActionOrderFinished (currentOrder)) { // not waiting anyore, we finished this order of action, go to next order !
				currentOrder += 1;
				renderSliceInprogress = false;
				// After the last order, the element goes idle and the queue is emptied before the
				// level controller is notified.
				if (currentOrder > highestOrder) {
					doRender = false;
					currentOrder = 0;
					highestOrder = -1;
					renderActions.Clear ();
					PEGameController.GetInstance ().GetCurrentLevelController ().NotifyRenderComplete ();
				}
			} else if (Time.time - resolveSliceStartedAt > timeOutSec) {
				// Once the slice has run longer than timeOutSec, every unfinished action in it is
				// marked done and described in one error log; the order then advances at the next
				// check.
				string warnings = string.Empty;
				foreach (PERenderAction action in GetActionsByOrder (currentOrder)) {

					if (action.IsDone () == false) {
						string allParm = string.Empty;
						foreach (string s in action.GetActionParameters ()) {
							allParm += s + " ";
						}
						warnings += "Object Name : " + this.gameObject.name + " Id: " + action.GetActionId () + " type: " + action.GetActionType () + " parameter :" + allParm + " === ";
						action.Done ();
					}
				}

				PEDebugUtils.LogError (this.GetType (), "Render Slice TIMEOUT ! Current Order : " + currentOrder + " details --> " + warnings);
			}
		}


		if (moveInProgress == true) {
			// A move whose destination equals PEDirections.None ends at once without moving the
			// object.
			if (this.moveDestination == PEDirections.None) {
				moveInProgress = false;
				currentMove.Done ();

			} else {
				// MoveTo is called every frame with the start time and position fixed at launch;
				// it returns true on arrival, which ends the move and completes its action.
				moveInProgress = !PETilesToolbox.MoveTo (this.gameObject, this.moveDestination, this.moveDuration, this.moveStartTime, this.moveStartPos,shavedDistance);

				if (moveInProgress == false) {
					currentMove.Done ();
					currentMove = null;
				}
			}
		}

		if (waitingOnAction == true) {
			// The wait ends only when the awaited action is both in the waiting room and done;
			// otherwise only the slice timeout releases it.
			if ( (GetFromWaintingRoom (currentWaitingActionId) != null) && (GetFromWaintingRoom (currentWaitingActionId).IsDone ())) {


				waitingRoom.Remove (GetFromWaintingRoom (currentWaitingActionId));
				waitingOnAction = false;
				currentWaitingActionId = null;
				currentWaitingAction.Done ();
				currentWaitingAction = null;



			}
		}

		if ( waitingOnTime == true) {
			// Strictly greater: a waitTime of 1.5 started at time 3 completes on the first frame
			// after time 4.5.
			if ((Time.time - startWaitingAt) > mustWait) {
				waitingOnTime = false;
				startWaitingAt = -1;
				mustWait = -1;
				waitOntimeAction.Done ();
				waitOntimeAction = null;
			}
		}

		if (waitOnAnimationEnd == true) {
			// The wait ends when the clip's name has been removed from the shared set by
			// RelayedNotificationAnimationEnd.
			if (animationEndNotification.Contains (animationEndToWait) == false) {

				animationEndToWait = null;
				waitOnAnimationEnd = false;
				waitOnEndAnimationAction.Done ();
				waitOnEndAnimationAction = null;



			}
		}


	}





	/// <summary>
	/// Reports whether any queued WaitFor action has the given order.
	/// </summary>
	public bool IsAWaitingActionExistForOrder (int order)
	{
		foreach (PERenderAction action in this.renderActions) {
			if ((action.GetActionType () == PERenderAction.actionType.WaitFor) && (action.GetActionOrder () == order)) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// With nothing queued, the level controller is notified immediately and doRender stays false.
	/// </summary>
	public void Render ()
	{
		if (renderActions.Count > 0) {
			doRender = true;
			CalculateHeighestSlice ();

		} else {
			PEGameController.GetInstance ().GetCurrentLevelController ().NotifyRenderComplete ();
		}
	}

	private List<PERenderAction> GetActionsByOrder (int order)
	{
		List<PERenderAction> actions = new List<PERenderAction> ();
		foreach (PERenderAction action in this.renderActions) {
			if (action.GetActionOrder () == order) {
				actions.Add (action);
			}
		}
		return actions;
	}

	private void CalculateHeighestSlice ()
	{
		foreach (PERenderAction action in this.renderActions) {
			if (action.GetActionOrder () > highestOrder) {
				highestOrder = action.GetActionOrder ();
			}
		}
	}

	/// <summary>
	/// Returns true for an order that has no actions.
	/// </summary>
	private bool AreActionOrderFinished (int order)
	{
		foreach (PERenderAction action in GetActionsByOrder(order)) {
			if (action.IsDone () == false) {
				return false;
			}
		}
		return true;
	}

	public bool IsRenderDone ()
	{
		return !doRender;
	}

	public void AddRenderAction (PERenderAction action)
	{
		this.renderActions.Add (action);

	}



	public void AddRenderActions (List<PERenderAction> actions)
	{
		this.renderActions.AddRange (actions);
	}

	public void RemoveAllRenderAction ()
	{
		this.renderActions.Clear ();
	}

	/// <summary>
	/// Returns the live list, so changes made by the caller change this element's queue.
	/// </summary>
	public List<PERenderAction> GetCurrentActions ()
	{
		return this.renderActions;
	}

	private void SetMoveDirection (Vector3 destination)
	{
		this.moveDestination = destination;
	}


	private Vector3 GetMoveDirection ()
	{
		return this.moveDestination;
	}

	public abstract void RunAction (PERenderAction action);

	/// <summary>
	/// An animationClip parameter takes precedence over waitongActionId. An action of another type,
	/// or one carrying neither parameter, is marked done at once and logged as dismissed.
	/// </summary>
	public void RunWaitingAction (PERenderAction action)
	{
		if (action.GetActionType () == PERenderAction.actionType.WaitFor) {

			string animationClipParameter = PERenderAction.GetParameterValue ("animationClip", action.GetActionParameters ());
			this.currentWaitingActionId = PERenderAction.GetParameterValue ("waitongActionId", action.GetActionParameters ());

			if (animationClipParameter != null) {
				this.waitOnEndAnimationAction = action;
				this.animationEndToWait = animationClipParameter;
				this.waitOnAnimationEnd = true;

			} else if (this.currentWaitingActionId != null) {

				this.currentWaitingAction = action;
				this.waitingOnAction = true;

			} else {
				action.Done ();
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.ParameterNull);
			}

		} else {
			action.Done ();
			PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.TypeNotUsed);
		}

	}

	/// <summary>
	/// The waitTime value goes through float.Parse, which throws if it is not numeric.
	/// </summary>
	public void RuneWaitTimeAction (PERenderAction action)
	{
		if (action.GetActionType () == PERenderAction.actionType.WaitTime) {
			string duringTime = PERenderAction.GetParameterValue ("waitTime", action.GetActionParameters ());
			if (duringTime != null) {
				this.startWaitingAt = Time.time;
				this.mustWait = float.Parse (duringTime);
				this.waitingOnTime = true;
				this.waitOntimeAction = action;
			} else {
				action.Done ();
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.ParameterNull);
			}
		} else {
			action.Done ();
			PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.TypeNotUsed);
		}



	}

	public static PERenderAction GetStandardMoveAction (Vector3 moveVector,float duration, int order)
	{
		return new PERenderAction (PERenderAction.actionType.Move, 
			"moveStandard-" + moveVector.ToString (), 
			new string[]{ "moveVector=" + moveVector.ToString (),"duration="+duration}, order);
	}

	/// <summary>
	/// Uses the same "moveStandard-" id prefix as the standard move, so both give the same id for
	/// the same vector.
	/// </summary>
	public static PERenderAction GetShaveddMoveAction (Vector3 moveVector, Vector3 shavedDistance,float duration, int order)
	{
		return new PERenderAction (PERenderAction.actionType.Move, 
			"moveStandard-" + moveVector.ToString (), 
			new string[]{ "moveVector=" + moveVector.ToString (),"moveShaveDistance="+shavedDistance,"duration="+duration}, order);
	}


	/// <summary>
	/// Carries no duration, which makes RunMoveAction translate the object at once instead of
	/// animating.
	/// </summary>
	public static PERenderAction GetInstantMoveAction (Vector3 moveVector, int order)
	{
		return new PERenderAction (PERenderAction.actionType.Move, 
			"moveInstant-" + moveVector.ToString (), 
			new string[]{ "moveVector=" + moveVector.ToString ()}, order);
	}

	/// <summary>
	/// The awaited action is registered in the shared waiting room when this wait is created, and
	/// the wait refers to it only by its id.
	/// </summary>
	public static PERenderAction GetStandarddWaitForAction (PERenderAction waintingOn, int order = 0)
	{
		PEGameElement.waitingRoom.Add (waintingOn);
		return new PERenderAction (PERenderAction.actionType.WaitFor, 
			"waintForAnAction", 
			new string[]{ "waitongActionId=" + waintingOn.GetActionId () }, order);
	}

	public static PERenderAction GetTimeWaitAction (float timeInSec, int order)
	{
		return new PERenderAction (PERenderAction.actionType.WaitTime, 
			"waintForTime", 
			new string[]{ "waitTime=" + timeInSec }, order);
	}

	public abstract void Initialize();


	/// <summary>
	/// Three cases: a vector with a duration starts an animated move polled by Update; a vector
	/// alone translates immediately and finishes; anything else is dismissed.
	/// </summary>
	public void RunMoveAction (PERenderAction action)
	{

		if (action.GetActionType () == PERenderAction.actionType.Move) {

			string move = PERenderAction.GetParameterValue ("moveVector", action.GetActionParameters ());
			string shave = PERenderAction.GetParameterValue ("moveShaveDistance", action.GetActionParameters ());
			string moveDura = PERenderAction.GetParameterValue ("duration", action.GetActionParameters ());
			if (move != null && moveDura != null) {

				Vector3 moveDirection = PERenderAction.GetVectorFromString (move);
				Vector3 shavedDistance;
				if (shave != null) {
					shavedDistance = PERenderAction.GetVectorFromString (shave);
				} else {
					shavedDistance = Vector3.zero;
				}

				this.moveDuration = float.Parse (moveDura);
				// A move still running is replaced by this one, so its action is done now.
				if (this.moveInProgress) {
					this.currentMove.Done ();
				}
				this.currentMove = action;
				SetMoveDirection (moveDirection);
				this.shavedDistance = shavedDistance;
				// Start time and position are captured once so that MoveTo can interpolate from
				// them on each later frame.
				this.moveStartTime = Time.time;
				this.moveStartPos = this.GetComponent<IsoTransform> ().Position;
				this.moveInProgress = true;
			} else if (move != null && moveDura == null) {
				
				var moveDir = PERenderAction.GetVectorFromString(move);
				// Only a vertical component of exactly -0.8 or 0.8 changes the floor; a move of
				// (0, -0.8, 0) lowers Floor by one, then translates.
				if (moveDir.y == -0.8f) {
					this.gameObject.GetComponent<PEElementInfo> ().Floor -= 1;
				}
				if (moveDir.y == 0.8f) {
					this.gameObject.GetComponent<PEElementInfo> ().Floor += 1;
				}
				this.gameObject.GetComponent<IsoTransform> ().Translate (moveDir);

				action.Done ();

			} else {
				action.Done ();
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.ParameterNull);

			}


		} else {
			// The dismissal cause logged depends on whether a move is currently running.
			action.Done ();
			if (this.moveInProgress) {
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.MoveInProgress);
			} else {
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.TypeNotUsed);
			}

		}



	}

	public static PERenderAction GetChangePlatformEvent(int order){
		return new PERenderAction (PERenderAction.actionType.Engine, "changePlatform",
			new string[]{"command=changePlatform"}, order);
	}

	public static PERenderAction GetGoSecretPlatformEvent(int order){
		return new PERenderAction (PERenderAction.actionType.Engine, "goSecretPlatform",
			new string[]{"command=goSecretPlatform"}, order);
	}

	public static PERenderAction GetBackFromSecretPlatformEvent(int order){
		return new PERenderAction (PERenderAction.actionType.Engine, "backFromSecretPlatform",
			new string[]{"command=backFromSecretPlatform"}, order);
	}

	public static PERenderAction GetChangeCorpsColors(int order){
		return new PERenderAction (PERenderAction.actionType.Engine, "changeCorpsColor",
			new string[]{"command=changeCorpsColors"}, order);
	}


	/// <summary>
	/// Each known command calls the level controller and finishes at once; an unknown command is
	/// dismissed as TypeNotUsed, a missing one as ParameterNull.
	/// </summary>
	public void RunEngineAction(PERenderAction action){
		if (action.GetActionType () == PERenderAction.actionType.Engine) {
			string eventType = PERenderAction.GetParameterValue ("command", action.GetActionParameters ());
			if (eventType != null) {
				if (eventType == "changePlatform") {
					PEGameController.GetInstance ().GetCurrentLevelController ().NextPlatform ();
					action.Done ();
				} else if (eventType == "goSecretPlatform") {
					PEGameController.GetInstance ().GetCurrentLevelController ().GoToSecretPlatform ();
					action.Done ();
				} else if (eventType == "backFromSecretPlatform") {
					PEGameController.GetInstance ().GetCurrentLevelController ().BackFomSecretPlatform ();
					action.Done ();
				} else if ( eventType == "changeCorpsColors"){
					PEGameController.GetInstance ().GetCurrentLevelController ().SetCorpsColors ();
					action.Done ();
				}else {
					action.Done ();
					PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.TypeNotUsed);
				}
			} else {
				action.Done ();
				PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.ParameterNull);
			}
		} else {
			action.Done ();
			PEDebugUtils.ActionDismissed (action, this.GetType (), PEDebugUtils.causes.TypeNotUsed);
		}
	}




	/// <summary>
	/// Registers the end notification before building the action, so the clip name is already
	/// pending when the wait starts.
	/// </summary>
	public static PERenderAction GetWaitForAnimationEnd (AnimationClip animationClip, Animator animator, int order = 0)
	{

		SetNotificationEventOn (animationClip, animator);

		return new PERenderAction (PERenderAction.actionType.WaitFor, "animationEnd", new string[]{ "animationClip=" + animationClip.name }, order);
	}

	/// <summary>
	/// Removing the name releases every wait on a clip with this name.
	/// </summary>
	public static void RelayedNotificationAnimationEnd (string animationClipName)
	{

		if (animationEndNotification.Contains (animationClipName)) {
			animationEndNotification.Remove (animationClipName);
		}
	}

	/// <summary>
	/// Returns the first clip in the animator's controller with a matching name, or null.
	/// </summary>
	public static AnimationClip GetAnimationClipNamed (string clipName, Animator animator)
	{
		foreach (AnimationClip cl in animator.runtimeAnimatorController.animationClips) {
			if (cl.name == clipName) {
				return cl;
			}
		}

		return null;
	}

	private static void SetNotificationEventOn (AnimationClip aClip, Animator animator)
	{
		// The event is only added when the clip has no NotifyEnd event yet. It fires 0.3 s before
		// the clip's end: a 1.2 s clip signals at 0.9 s.
		if (AnimationEventExistWithFunctionName ("NotifyEnd", aClip.events) == false) {
			AnimationEvent notificationEvent = new AnimationEvent ();
			notificationEvent.stringParameter = aClip.name;
			notificationEvent.time = aClip.length - 0.3f;
			notificationEvent.functionName = "NotifyEnd";
			aClip.AddEvent(notificationEvent);
		}

		// Unity calls an animation event's function on components of the animator's GameObject, so
		// this component is added there if it is absent.
		if (animator.gameObject.GetComponent<PEEndAnimationNotification> () == null) {
			animator.gameObject.AddComponent<PEEndAnimationNotification> ();
		}

		// The name is added on every call, even when the event already existed, which reopens the
		// wait for this clip.
		animationEndNotification.Add (aClip.name);
	}

	private static bool AnimationEventExistWithFunctionName (string funcName, AnimationEvent[] events)
	{
		foreach (AnimationEvent anEvent in events) {
			if (anEvent.functionName == funcName) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Linear search of the shared waiting room; returns the first action with the id, or null.
	/// </summary>
	private PERenderAction GetFromWaintingRoom (string id)
	{
		foreach (PERenderAction action in PEGameElement.waitingRoom) {
			if (action.GetActionId () == id) {
				return action;
			}
		}
		return null;
	}



}
