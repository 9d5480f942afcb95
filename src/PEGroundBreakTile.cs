/*
 * Breakable ground tile that keeps a one-way broken flag and runs Animation actions. A trigger of
 * exactly "smoke" goes to the separate smoke Animator, and any other trigger goes to the Animator
 * on this object itself. WaitFor actions go to the base wait handler, and other types are
 * completed and dismissed. The two static builders create the break and smoke actions that this
 * dispatch consumes.
 */
using UnityEngine;

public class PEGroundBreakTile : PEGameElement
{
	//	Properties
	public Animator smoke;
	private bool isBreaked;

	//	Methods
	public PEGroundBreakTile() : base()
	{
	}

	public override void Initialize()
	{
	}

	public bool IsBreaked()
	{
		return isBreaked;
	}

	/// <summary>
	/// This is one-way: nothing clears the flag again.
	/// </summary>
	public void SetBreaked()
	{
		isBreaked = true;
	}

	public override void RunAction(PERenderAction action)
	{
		if (action.GetActionType().Equals(PERenderAction.actionType.Animation))
		{
			string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
			if (trigger != null)
			{
				// Example: GetSmokeAnimationAction sets the trigger parameter to "smoke", which
				// takes this branch, while GetBreakAnimationAction's "break" reaches the object's
				// own Animator.
				if (trigger.Equals("smoke"))
				{
					smoke.SetTrigger(trigger);
					action.Done();
				}
				else
				{
					Animator animator = gameObject.GetComponent<Animator>();
					animator.SetTrigger(trigger);
					action.Done();
				}
			}
			else
			{
				action.Done();
				PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
			}
		}
		else
		//  If action type is WaitFor
		if (action.GetActionType().Equals(PERenderAction.actionType.WaitFor))
		{
			RunWaitingAction(action);
		} 
		else
		{
			action.Done();
			PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
		}
	}

	public static PERenderAction GetBreakAnimationAction(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "BreakAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER + "=" + "break" }, order);
	}

	/// <summary>
	/// It shares the action name "BreakAnimation" with the break builder, so only the trigger value
	/// tells the two apart.
	/// </summary>
	public static PERenderAction GetSmokeAnimationAction(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "BreakAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER + "=" + "smoke" }, order);
	}
}
