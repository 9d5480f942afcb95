/*
 * Spawner tile that launches boulders. Initialize checks the attached smoke object, sorts its
 * sprite by this element's floor, and sets the base spawner's frequency, resource and direction.
 * The direction follows the hole sprite's flip: East when flipped, South otherwise. It is also
 * stored for GetBolderMovingDirection. RunAction fires Animation triggers on the smoke's child
 * Animator, and completes and dismisses every other type, WaitFor included.
 */
using UnityEngine;

public class PELaunchBolderTile : PESpawnerTile
{
	//	Properties
	public int frequency = 1;
	public int bolderDistanceMultiplicator = 1;
	public SpriteRenderer hole;
	public GameObject attachedSmoke;
	private Vector3 bolderMovingDirection;

	//	Methods
	public PELaunchBolderTile() : base()
	{
	}

	public override void Initialize()
	{
		if (attachedSmoke == null)
		{
			// This is thrown before any spawner setup, so a tile missing its smoke is left
			// unconfigured.
			throw new PEException("Attached smoke for : " + gameObject.name + " is not set !");
		}
		// The floor number is used directly as the sorting order, so floor 2 gives order 2.
		attachedSmoke.GetComponent<SpriteRenderer>().sortingOrder = gameObject.GetComponent<PEElementInfo>().Floor;
		SetSpawningFrequency(frequency);
    	SetSpawn(PEValuesMapping.RES_BOULDER);
		if (hole.flipX)
		{
			bolderMovingDirection = PEDirections.Est;
			SetSpawnDirection(PEDirections.Est);
		}
		else
		{
			bolderMovingDirection = PEDirections.Sud;
			SetSpawnDirection(PEDirections.Sud);
		}
	}

	public int GetBolderDistanceMultiplicator()
	{
		return bolderDistanceMultiplicator;
	}

	public Vector3 GetBolderMovingDirection()
	{
		return bolderMovingDirection;
	}

	public override void RunAction(PERenderAction action)
	{
		if (action.GetActionType().Equals(PERenderAction.actionType.Animation))
		{
			string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
			if (trigger != null)
			{
				Animator animation = attachedSmoke.GetComponentInChildren<Animator>();
				animation.SetTrigger(trigger);
				action.Done();
			}
			else
			{
				action.Done();
				PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
			}
		}
		else
		{
			action.Done();
			PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
		}
	}

	public static PERenderAction GetAnimationSmokeFire(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "smokeFireAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER + "=" + "fire" }, order);
	}
}
