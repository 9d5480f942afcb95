/*
 * Drives the on-screen character and its corpse from the render actions the game sends it.
 * RunAction is the single entry point: it reads each action's type and string parameters, then
 * fires animator triggers or bools, plays sounds and particle bursts, or hands moves, waits and
 * engine work to the PEGameElement base methods. A kill Activation marks the character as a corpse
 * and sets its PEElementInfo flags according to the artefact it carries. SetCorpsColor starts a
 * fade that Update advances each frame. The static factories build the PERenderAction objects that
 * RunAction expects, each parameter written as a "key=value" string.
 */
using System.Collections.Generic;
using UnityEngine;

/**
	This class represent the character on the game

	run animation and move on keywords of type Move, Animation, Activation
*/
public class PEMainCharacter : PEGameElement
{
	// A corpse burns from the order of its kill activation on
	public static int STATE_CORPS_FIRE_OFFSET = 5;

	/// <summary>
	/// Target tints for a corpse, chosen by SetCorpsColor from an age of 1, 2 or 3.
	/// </summary>
	public Color firstCorpsColor;
	public Color secondCorpsColor;
	public Color thirdCorpsColor;

	/// <summary>
	/// The character animator receives most triggers and bools; the impact and flame animators only
	/// receive the impact and flame triggers.
	/// </summary>
	public Animator characterAnimator;
	public Animator impactAnimator;
	public Animator flameAnimator;

	/// <summary>
	/// The impact supervisor plays the clip named in an impact action; the character supervisor
	/// plays push, arrow and boulder sounds.
	/// </summary>
	public PESupervisorAudio impactSupervisorAudio;
	public PESupervisorAudio characterSupervisorAudio;

	/// <summary>
	/// Bursts played when the stone, fire and puppet artefact triggers arrive; tShirtBurst is not
	/// played anywhere in this class.
	/// </summary>
	public ParticleSystem tShirtBurst;
	public ParticleSystem stoneBurst;
	public ParticleSystem firetBurst;
	public ParticleSystem puppetBurst;

	/// <summary>
	/// Holds one of the PEValuesMapping artefact ids, reset to ARTEFACT_NONE by Initialize; it
	/// decides the push sound and the flags set on a kill.
	/// </summary>
	private string currentArtifact;
	/// <summary>
	/// Set to true by any kill Activation that has a killId; nothing in this class sets it back to
	/// false.
	/// </summary>
	private bool isACorp;

	/// <summary>
	/// Fade state: the start colour and start time are captured by SetCorpsColor, and Update keeps
	/// calling ChangeCharacterColor while the flag is true.
	/// </summary>
	private bool changeCorpsColor = false;
	private Color corpsTargetColor;
	private Color originalColor;
	private float startColorTime = 0f;

	/// <summary>
	/// One flag per compass direction, set by SetFirstTry and cleared together by ResetAllTry.
	/// </summary>
	private bool fallNordFirstTry;
	private bool fallSudFirstTry;
	private bool fallEstFirstTry;
	private bool fallWestFirstTry;

	/// <summary>
	/// Length of the corpse colour fade in seconds; the fade fraction is divided by it.
	/// </summary>
	public float colorChangeDuration = 1f;
	public Color aliveColor = Color.white;

	/// <summary>
	/// Same queue instance for the object's whole life, handed out by reference; this class only
	/// empties it, on the ResetMoveStack engine action.
	/// </summary>
	private Queue<Vector2> moveStack = new Queue<Vector2>();

	/// <summary>
	/// Fails fast at load if any of the three animators or either audio supervisor is unassigned,
	/// since RunAction uses them without null checks; the particle systems are not checked.
	/// </summary>
	private void Awake()
	{
		if (this.characterAnimator == null || this.impactAnimator == null || this.flameAnimator == null)
		{
			throw new PEException("At least one of the charcters animator is not connect to the PEMainCharacter !");
		}

		if (this.impactSupervisorAudio == null || this.characterSupervisorAudio == null)
		{
			throw new PEException("At least one of the charcters audio supervisor is not connect to the PEMainCharacter !");
		}
	}
		

	/// <summary>
	/// Returns the live queue, not a copy, so callers' changes are seen here and cleared by
	/// ResetMoveStack.
	/// </summary>
	public Queue<Vector2> GetMoveStack()
	{
		return this.moveStack;
	}

	/// <summary>
	/// Returns the character to a living state: no artefact and the alive tint set directly on the
	/// material, with the fade target matched so a running fade finds nothing to do.
	/// </summary>
	public override void Initialize()
	{
		this.currentArtifact = PEValuesMapping.ARTEFACT_NONE;
		// Takes the first SpriteRenderer found on this object or its children; an object without
		// one throws an index error here and in every other method that tints or flips it.
		SpriteRenderer corpsRenderer = this.gameObject.GetComponentsInChildren<SpriteRenderer>()[0];
		corpsRenderer.material.SetColor("_Color", this.aliveColor);
		this.corpsTargetColor = this.aliveColor;
	}

	public void SetIsACorps(bool corps)
	{
		this.isACorp = corps;
	}

	public void SetCurrentArefact(string artefactId)
	{
		this.currentArtifact = artefactId;
	}

	public string GetCurrentArefact()
	{
		return this.currentArtifact;
	}

	/// <summary>
	/// Starts a fade from whatever tint the material has now toward the colour for the given age,
	/// timed from this moment.
	/// </summary>
	public void SetCorpsColor(int age)
	{
		this.startColorTime = Time.time;
		originalColor = this.gameObject.GetComponentsInChildren<SpriteRenderer>()[0].material.GetColor("_Color");
		// Any age other than 1, 2 or 3 keeps the previous target; the flag is still raised, and
		// the fade simply resumes toward that target or ends on the next frame if it is already
		// reached.
		switch (age)
		{
		case 1:
			this.corpsTargetColor = firstCorpsColor;
			break;
		case 2:
			this.corpsTargetColor = secondCorpsColor;
			break;
		case 3:
			this.corpsTargetColor = thirdCorpsColor;
			break;
		default:
			break;
		}
		this.changeCorpsColor = true;
	}

	/// <summary>
	/// Steps the colour fade before the base class's per-frame work.
	/// </summary>
	public void Update()
	{
		if(this.changeCorpsColor)
		{
			// ChangeCharacterColor returns true once the material equals the target, which lowers
			// the flag and stops further fade steps.
			this.changeCorpsColor = !ChangeCharacterColor();
		}
		base.Update();
	}

	/// <summary>
	/// Sets one fade step and returns false, or returns true when the material colour already
	/// equals the target; the step reaching the target is therefore followed by one more call that
	/// ends the fade.
	/// </summary>
	private bool ChangeCharacterColor()
	{
		SpriteRenderer renderer = this.gameObject.GetComponentsInChildren<SpriteRenderer>()[0];
		Color lastColor = renderer.material.GetColor("_Color");
		if(this.corpsTargetColor != lastColor)
		{
			// Seconds since SetCorpsColor divided by the duration. With a duration of 1 and 0.25 s
			// elapsed, the fraction is 0.25, which SmoothStep eases to 0.15625 of the way from
			// original to target; SmoothStep clamps the fraction at 1, so late frames land exactly
			// on the target.
			float lerping = (Time.time - startColorTime) / this.colorChangeDuration;
			Color newColor = new Color(Mathf.SmoothStep(this.originalColor.r, this.corpsTargetColor.r, lerping),
				Mathf.SmoothStep(this.originalColor.g, this.corpsTargetColor.g, lerping),
				Mathf.SmoothStep(this.originalColor.b, this.corpsTargetColor.b, lerping),
				Mathf.SmoothStep(this.originalColor.a, this.corpsTargetColor.a, lerping));
			renderer.material.SetColor("_Color", newColor);
			// False keeps Update calling, so the next frame computes a later step.
			return false;
		}
		else
		{
			return true;
		}
	}

	public bool IsACorps()
	{
		return this.isACorp;
	}

	/// <summary>
	/// Reports the stored flag for one of the four PEDirections values, matched by exact vector
	/// equality; any other vector logs a warning and reads as false.
	/// </summary>
	public bool FirstTryPassed(Vector3 direction)
	{
		if(direction == PEDirections.Nord)
		{
			return this.fallNordFirstTry;
		}
		else if(direction == PEDirections.Est)
		{
			return this.fallEstFirstTry;
		}
		else if(direction == PEDirections.Sud)
		{
			return this.fallSudFirstTry;
		}
		else if(direction == PEDirections.West)
		{
			return this.fallWestFirstTry;
		}
		// Only reached when no branch matched and returned.
		PEDebugUtils.LogWarning(this.GetType(), "IsFirstTry method receve an unvalid direction");
		return false;
	}

	/// <summary>
	/// Raises the flag for the matching direction; flags are only ever raised here and only lowered
	/// by ResetAllTry.
	/// </summary>
	public void SetFirstTry(Vector3 direction)
	{
		if(direction == PEDirections.Nord)
		{
			this.fallNordFirstTry = true;
		}
		else if(direction == PEDirections.Est)
		{
			this.fallEstFirstTry = true;
		}
		else if(direction == PEDirections.Sud)
		{
			this.fallSudFirstTry = true;
		}
		else if(direction == PEDirections.West)
		{
			this.fallWestFirstTry = true;
		}
		else
		{
			PEDebugUtils.LogWarning(this.GetType(), "SetFirstTry method receve an unvalid direction");
		}
	}

	/// <summary>
	/// Lowers all four flags at once so every direction counts as untried again.
	/// </summary>
	public void ResetAllTry()
	{
		this.fallEstFirstTry = false;
		this.fallNordFirstTry = false;
		this.fallSudFirstTry = false;
		this.fallWestFirstTry = false;
	}

	/// <summary>
	/// Unlike the try flags, direction is tested with PEDirections.IsVectorOnDirection; a vector
	/// matching none of the four leaves flip and animation untouched. North and East flip the
	/// sprite, South and West do not, and North and West show the back idle while East and South
	/// show the face idle.
	/// </summary>
	public void SetCharacterDirection(Vector3 directionVector)
	{
		SpriteRenderer spriteRenderer = this.gameObject.GetComponentsInChildren<SpriteRenderer>()[0];
		if(PEDirections.IsVectorOnDirection(PEDirections.Nord, directionVector))
		{
			spriteRenderer.flipX = true;
			this.characterAnimator.SetTrigger("idleBack");
		}
		else if(PEDirections.IsVectorOnDirection(PEDirections.Est, directionVector))
		{
			spriteRenderer.flipX = true;
			this.characterAnimator.SetTrigger("idleFace");
		}
		else if(PEDirections.IsVectorOnDirection(PEDirections.Sud, directionVector))
		{
			spriteRenderer.flipX = false;
			this.characterAnimator.SetTrigger("idleFace");
		}
		else if(PEDirections.IsVectorOnDirection(PEDirections.West, directionVector))
		{
			spriteRenderer.flipX = false;
			this.characterAnimator.SetTrigger("idleBack");
		}
	}

	/**
		@brief Run the specified action
		@param action the action to run
	*/
	public override void RunAction(PERenderAction action)
	{
		// For a corpse, a move with both moveVector and duration that is horizontal (y of 0) plays
		// a push sound chosen by the artefact: none gives the corpse sound, stone gives the stone
		// sound, fire and puppet give none.
		if(action.GetActionType() == PERenderAction.actionType.Move)
		{
			if (this.isACorp)
			{
				string moveVectorString = PERenderAction.GetParameterValue("moveVector", action.GetActionParameters());
				string durationString = PERenderAction.GetParameterValue("duration", action.GetActionParameters());

				if (moveVectorString != null && durationString != null)
				{
					Vector3 direction = PERenderAction.GetVectorFromString(moveVectorString);

					if (direction.y == 0)
					{
						if (this.currentArtifact == PEValuesMapping.ARTEFACT_NONE)
						{
							this.characterSupervisorAudio.PlayClip(PEValuesMapping.PUSHCORPSE_AUDIO);
						}
						else if (this.currentArtifact == PEValuesMapping.ARTEFACT_STONE)
						{
							this.characterSupervisorAudio.PlayClip(PEValuesMapping.PUSHSTONE_AUDIO);
						}
					}
				}
			}

			// The move itself always goes to the base class, whether or not a sound played, and
			// action.Done is not called in this branch.
			this.RunMoveAction(action);

		}
		else if (action.GetActionType() == PERenderAction.actionType.Animation)
		{

			// All four parameters are read up front; one Animation action is handled by exactly
			// one of them, in the order trigger, bool, direction.
			string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());

			string direction = PERenderAction.GetParameterValue("direction", action.GetActionParameters());
			string boolId = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_BOOLEAN_ID, action.GetActionParameters());
			string boolVal = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_BOOLEAN_VALUE, action.GetActionParameters());

			// Named triggers add extras such as sound, particles or another animator; any trigger
			// not listed falls through to the character animator alone.
			if (trigger != null)
			{
				if (trigger == "impact")
				{
					string impactAudio = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_AUDIOIMPACTINDEX, action.GetActionParameters());
					this.impactSupervisorAudio.PlayClip(impactAudio);
					this.impactAnimator.SetTrigger(trigger);
				}
				else if(trigger == "startFlames")
				{
					flameAnimator.SetTrigger(trigger);
					flameAnimator.GetComponent<PEElementAudio>().PlayClip();
				}
				else if(trigger == "endFlames")
				{
					flameAnimator.SetTrigger(trigger);
				}
				else if(trigger == "stoneArtefact")
				{
					this.stoneBurst.Play();
					this.characterAnimator.SetTrigger(trigger);
				}
				else if(trigger == "fireArtefact")
				{
					this.firetBurst.Play();
					this.characterAnimator.SetTrigger(trigger);
				}
				else if(trigger == "puppetArtefact")
				{
					this.puppetBurst.Play();
					this.characterAnimator.SetTrigger(trigger);
				}
				else if (trigger == "arrival")
				{
					// In start-choice mode, arriving on the last platform silences the character
					// supervisor's next clip and clears the controller's flag, so this happens
					// once; the arrival trigger is still set.
					if (PEGameController.GetInstance().IsStartChoiceModeOn() && PEGameController.GetInstance().IsStartChoiceLastPlatform())
					{
						this.characterSupervisorAudio.IgnoreNextPlay();
						PEGameController.GetInstance().SetStartChoiceLastPlatform(false);
					}
					characterAnimator.SetTrigger(trigger);
				}
				else
				{
					this.characterAnimator.SetTrigger(trigger);
				}
				// Every trigger, named or not, completes the action here.
				action.Done();
			}
			else if(boolId != null && boolVal != null)
			{
				// Only a value equal to PARAMETER_TRUE sets the bool; any other text sets it to
				// false.
				bool val;
				if(boolVal == PEValuesMapping.PARAMETER_TRUE)
				{
					val = true;
				}
				else
				{
					val = false;
				}
				this.characterAnimator.SetBool(boolId, val);
				action.Done();
			}
			else if(direction != null)
			{
				Vector3 directionVector = PERenderAction.GetVectorFromString(direction);
				// Characters whose PEElementInfo marks them static keep their facing, but the
				// action is still completed.
				if (!this.gameObject.GetComponent<PEElementInfo>().isStatic)
				{
					this.SetCharacterDirection(directionVector);
				}
				action.Done();
			}
			else
			{
				// An Animation action with none of the expected parameters is completed before it
				// is logged as dismissed, so the queue does not stall on it.
				action.Done();
				PEDebugUtils.ActionDismissed(action, this.GetType(), PEDebugUtils.causes.ParameterNull);
			}
		}
		else if(action.GetActionType() == PERenderAction.actionType.Activation)
		{
			// Kill activations turn the character into a corpse whose PEElementInfo flags depend
			// on the kill kind and the carried artefact; flags a branch does not set keep their
			// previous values.
			string id = PERenderAction.GetParameterValue("killId", action.GetActionParameters());

			if (id != null)
			{
				// A spike hole leaves a static, non-blocking corpse that can only be walked on
				// when it carries no artefact.
				if (id == "spikeHole")
				{
					if (this.currentArtifact == PEValuesMapping.ARTEFACT_NONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = true;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_STONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_FIRE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_PUPPET)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
				}
				else if (id == "arrow")
				{
					// The flesh sound plays before the artefact check, so it sounds for every
					// artefact; a fire corpse is the only one left non-blocking.
					this.characterSupervisorAudio.PlayClip(PEValuesMapping.ARROW_FLESH_AUDIO);
					if (this.currentArtifact == PEValuesMapping.ARTEFACT_NONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_STONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_FIRE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_PUPPET)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
					}
				}
				else if (id == "bolder")
				{
					// Same flag pattern as the arrow kill, with the boulder sound.
					this.characterSupervisorAudio.PlayClip(PEValuesMapping.BOLDER_FLESH_AUDIO);
					if (this.currentArtifact == PEValuesMapping.ARTEFACT_NONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_STONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_FIRE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_PUPPET)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
					}
				}
				else if (id == "stillWater")
				{
					// Still water leaves a static, non-blocking corpse except with fire, which
					// stays movable; only the stone case sets it walkable.
					if (this.currentArtifact == PEValuesMapping.ARTEFACT_NONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_STONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = true;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_FIRE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = false;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_PUPPET)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
					}
				}
				else if (id == "fall")
				{
					// A fall gives the same static, non-blocking, not walkable corpse for every
					// artefact.
					if (this.currentArtifact == PEValuesMapping.ARTEFACT_NONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_STONE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_FIRE)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
					else if (this.currentArtifact == PEValuesMapping.ARTEFACT_PUPPET)
					{
						this.gameObject.GetComponent<PEElementInfo>().isStatic = true;
						this.gameObject.GetComponent<PEElementInfo>().isAnObstacle = false;
						this.gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
					}
				}
				// Reached for any killId, known or not, so an unrecognised id still makes a corpse
				// without changing its flags.
				this.SetIsACorps(true);
				action.Done();
			}
			else
			{
				action.Done();
				PEDebugUtils.ActionDismissed(action, this.GetType(), PEDebugUtils.causes.ParameterNull);
			}
		}
		else if(action.GetActionType() == PERenderAction.actionType.WaitFor)
		{
			this.RunWaitingAction(action);
		}
		else if(action.GetActionType() == PERenderAction.actionType.WaitTime)
		{
			this.RuneWaitTimeAction(action);
		}
		else if(action.GetActionType() == PERenderAction.actionType.Engine)
		{
			// Engine actions are matched by action id rather than by parameter; only
			// ResetMoveStack is handled here, all others go to the base class.
			if (action.GetActionId() == "ResetMoveStack")
			{
				this.moveStack.Clear();
				action.Done();
			}
			else
			{
				this.RunEngineAction(action);
			}
		}
		else
		{
			// WaitFor and WaitTime are delegated above; any other type is completed and logged so
			// it does not block the queue.
			action.Done();
			PEDebugUtils.ActionDismissed(action, this.GetType(), PEDebugUtils.causes.TypeNotUsed);
		}
	}

	/// <summary>
	/// Each factory builds an action with a type, an id, "key=value" parameter strings and an
	/// order; RunAction later reads the values back by key.
	/// </summary>
	public static PERenderAction GetEngineActionResetMoveStack(int order)
    {
        return new PERenderAction(PERenderAction.actionType.Engine, "ResetMoveStack", new string[] { }, order);
    }


    public static PERenderAction GetAnimationActionArrival(int order)
    {
		// The trigger value is matched exactly in RunAction, so this one also runs the
		// start-choice audio check.
		return new PERenderAction(PERenderAction.actionType.Animation, "arrival", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=arrival" }, order);
    }

	public static PERenderAction GetAnimationActionKillDrowning(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "killDrowning", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=waterDeath" }, order);
	}

	public static PERenderAction GetAnimationActionKillBolder(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation , "killBolder", new string[]{PEValuesMapping.PARAMETER_TRIGGER+"=arrowDeath"}, order);
	}

	public static PERenderAction GetAnimationActionStoneGetTrigger(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "stoneArtefact", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=stoneArtefact" }, order);
	}

	public static PERenderAction GetAnimationActionFireGetTrigger(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "fireArtefact", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=fireArtefact" }, order);
	}

	public static PERenderAction GetAnimationActionPuppetGetTrigger(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "puppetArtefact", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=puppetArtefact" }, order);
	}
		
	public static PERenderAction GetAnimationCorpseBurn(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "corpseBurn", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=burn" }, order);
	}

	/// <summary>
	/// These three boolean factories fill the bool-id and bool-value keys that RunAction passes to
	/// the character animator's SetBool.
	/// </summary>
	public static PERenderAction GetAnimationActionStoneGetBoolean(int order, bool stoneBoolean)
	{
		if(stoneBoolean)
		{
			return new PERenderAction(PERenderAction.actionType.Animation, "stoneArtefactBoolean", new string[] { PEValuesMapping.PARAMETER_BOOLEAN_ID+"=currentIsStone", PEValuesMapping.PARAMETER_BOOLEAN_VALUE+"=" + PEValuesMapping.PARAMETER_TRUE }, order);
		}
		else
		{
			// The value here is not PARAMETER_TRUE, which RunAction reads as false.
			return new PERenderAction(PERenderAction.actionType.Animation, "stoneArtefactBoolean", new string[] { PEValuesMapping.PARAMETER_BOOLEAN_ID+"=currentIsStone", PEValuesMapping.PARAMETER_BOOLEAN_VALUE+"= False" }, order);
		}
	}

	public static PERenderAction GetAnimationActionFireGetBoolean(int order, bool fireBoolean)
	{
		if(fireBoolean)
		{
			return new PERenderAction(PERenderAction.actionType.Animation, "fireArtefactBoolean", new string[] { PEValuesMapping.PARAMETER_BOOLEAN_ID+"=currentIsFire", PEValuesMapping.PARAMETER_BOOLEAN_VALUE+"=" + PEValuesMapping.PARAMETER_TRUE }, order);
		}
		else
		{
			return new PERenderAction(PERenderAction.actionType.Animation, "fireArtefactBoolean", new string[] { PEValuesMapping.PARAMETER_BOOLEAN_ID+"=currentIsFire", PEValuesMapping.PARAMETER_BOOLEAN_VALUE+"= False" }, order);
		}
	}

	public static PERenderAction GetAnimationActionPuppetGetBoolean(int order, bool puppetBoolean)
	{
		if(puppetBoolean)
		{
			return new PERenderAction(PERenderAction.actionType.Animation, "puppetArtefactBoolean", new string[] { PEValuesMapping.PARAMETER_BOOLEAN_ID+"=currentIsPuppet", PEValuesMapping.PARAMETER_BOOLEAN_VALUE+"=" + PEValuesMapping.PARAMETER_TRUE }, order);
		}
		else
		{
			return new PERenderAction(PERenderAction.actionType.Animation, "puppetArtefactBoolean", new string[] { PEValuesMapping.PARAMETER_BOOLEAN_ID+"=currentIsPuppet", PEValuesMapping.PARAMETER_BOOLEAN_VALUE+"= False" }, order);
		}
	}

	public static PERenderAction GetAnimationActionKillTrapHole(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "killTrapHoleAniation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=spikeDeath" }, order);
	}
	public static PERenderAction GetAnimationActionKillFall(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "killTrapHoleAniation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=fallDeath" }, order);
	}

	public static PERenderAction GetActivationActionKillFall()
	{
		// Activation factories take no order argument and always use 5; each passes a killId that
		// selects one branch of the Activation handling.
		return new PERenderAction(PERenderAction.actionType.Activation, "killStillWaterAction", new string[] { "killId=fall" }, 5);
	}

	public static PERenderAction GetActivationActionKillStillWater()
	{
		return new PERenderAction(PERenderAction.actionType.Activation, "killStillWaterAction", new string[] { "killId=stillWater" }, 5);
	}

	public static PERenderAction GetActivationActionKillTrapHole()
	{
		return new PERenderAction(PERenderAction.actionType.Activation, "killTrapHoleAction", new string[] { "killId=spikeHole" }, 5);
	}

	public static PERenderAction GetActivationActionKillBolder()
	{
		return new PERenderAction(PERenderAction.actionType.Activation, "killBolderAction", new string[] { "killId=bolder" }, 5);
	}

	public static PERenderAction GetActivationActioKillArrow()
	{
		return new PERenderAction(PERenderAction.actionType.Activation, "killArrowAction", new string[] { "killId=arrow" }, 5);
	}

	public static PERenderAction GetAnimationActionKillArrow(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "killArrow", new string[]{PEValuesMapping.PARAMETER_TRIGGER+"=arrowDeath"}, order);
	}

	/// <summary>
	/// The given audio type is stored under the impact audio key and passed unchanged to the impact
	/// supervisor's PlayClip.
	/// </summary>
	public static PERenderAction GetAnimationActionImpact(int order, string audioImpactType)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "impactAnimation", new string[]{PEValuesMapping.PARAMETER_TRIGGER+"=impact", PEValuesMapping.PARAMETER_AUDIOIMPACTINDEX+"="+audioImpactType}, order);
	}
	public static PERenderAction GetAnimationActionStartFire(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "startFire", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=startFlames" }, order);
	}

	public static PERenderAction GetAnimationActionEndFire(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "endFire", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=endFlames" }, order);
	}

	public static PERenderAction GetAnimationWalkStart(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "startWalkAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=walk" }, order);
	}

	public static PERenderAction GetAnimationReturnIdle(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "stopWalkAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=stopWalk" }, order);
	}

	public static PERenderAction GetAnimationTeleportOut(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "teleportOutAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=departure" }, order);
	}

	public static PERenderAction GetAnimationCorpsVanish(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "corpsVanishAnimation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=vanishing" }, order);
	}

	public static PERenderAction GetSetCharacterDirection(Vector3 direction, int order)
	{
		// The vector is written with Vector3.ToString and turned back into a vector by
		// GetVectorFromString in RunAction, then applied through SetCharacterDirection.
		return new PERenderAction(PERenderAction.actionType.Animation, "characterDirection", new string[] { "direction=" + direction.ToString() }, order);
	}

	public static PERenderAction GetAnimationActionUnbalanced(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "unblancedAniation", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=unbalanced" }, order);
	}

	public static PERenderAction GetAnimationActionHug(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "hug", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=hug" }, order);
	}

	public static PERenderAction GetAnimationPlantTaken(int order)
	{
		return new PERenderAction(PERenderAction.actionType.Animation, "plantTaken", new string[] { PEValuesMapping.PARAMETER_TRIGGER+"=plantTaken" }, order);
	}
    /// <summary>
    /// Uses the fall-through trigger path, so only the character animator receives "slide".
    /// </summary>
    public static PERenderAction GetAnimationSlide(int order)
    {
        return new PERenderAction(PERenderAction.actionType.Animation, "slide", new string[] {PEValuesMapping.PARAMETER_TRIGGER+"=slide"}, order);
    }
}
