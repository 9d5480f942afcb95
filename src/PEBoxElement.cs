/*
 * A wooden box that shows up to three stages of damage, tracks whether it sits in water or a
 * river, and plays the render actions sent to it. Initialize collects the impact and flame
 * animators and the three BoxBreak child objects, hiding the damage stages until impact actions
 * reveal them. RunAction updates the damage and water state, and the getters report it, while the
 * river flag and attached generator are set only from outside. The static builders produce the
 * actions whose triggers RunAction matches.
 */
using UnityEngine;


public class PEBoxElement : PEGameElement {

    /* 3D gameobjects that will appear when the game object is damaged */
    GameObject[] dammages;
    /// <summary>
    /// Size of the damage array; valid damage values run from 0 to maxDamage - 1.
    /// </summary>
    int maxDamage = 3;
    /// <summary>
    /// -1 means no damage stage has been shown yet; impact actions set it to the parsed damage
    /// value.
    /// </summary>
    int currentDamage = -1;
    // Box impact animator
    Animator impact;

    // In Water animations
    public Animator boxAnimator;
    bool inWater;
    private bool inRiver;

    // Flame animator
    private Animator flames;

    /// <summary>
    /// Stored only for callers, through GetAttachedGenerator and SetAttachedGenerator.
    /// </summary>
    private PEElementInfo attachedGenerator;

	public override void Initialize(){
		dammages = new GameObject[maxDamage];

		// This search runs before the BoxBreak children are deactivated below;
		// GetComponentsInChildren skips inactive objects by default.
		foreach (Animator a in gameObject.GetComponentsInChildren<Animator>()) {
			if (a.gameObject.name == "impact") {
				impact = a;
			} 
		}

		// Iterates direct children only: each BoxBreak child is stored in its slot and hidden, and
		// every direct child is moved to the Current layer.
		foreach (Transform child in transform) {
			if (child.gameObject.name == "BoxBreak_1") {
				dammages [0] = child.gameObject;
				dammages [0].SetActive (false);
			} else if (child.gameObject.name == "BoxBreak_2") {
				dammages [1] = child.gameObject;
				dammages [1].SetActive (false);
			} else if (child.gameObject.name == "BoxBreak_3") {
				dammages [2] = child.gameObject;
				dammages [2].SetActive (false);
			}
			child.gameObject.layer=LayerMask.NameToLayer("Current");
		}

		// Get Flame 
		Animator[] animators=gameObject.GetComponentsInChildren<Animator>();
		foreach(Animator a in animators){
			if(a.gameObject.name=="Element_Flams"){
				flames=a;
			}
		}
	}

    /**
     * Loop methods
     */
    /**
     * Return last damage value
     */
    public int GetCurrentDamage() {
        return currentDamage;
    }

    /**
     * Return max allowed damage
     */
    public int GetMaxDamage() {
        // Returns the highest valid damage index, 2 with maxDamage 3, not the array size.
        return maxDamage-1;
    }

    /**
     * Is the box in water
     */
    public bool IsInWater(){
        return inWater;
    }

    /**
     * Is in river
     */
    public bool IsInRiver(){
        return inRiver;
    }

    /// <summary>
    /// Can only be set, never cleared.
    /// </summary>
    public void SetInRiver(){
        inRiver = true;
    }
    
    public PEElementInfo GetAttachedGenerator(){
    	return attachedGenerator;
    }
    
    public void SetAttachedGenerator(PEElementInfo generator){
    	attachedGenerator = generator;
    }

    /**
     * --------
     * Actions Methods
     */
    /**
     * Run an action on a Box
     */
    public override void RunAction(PERenderAction action){
        if (action.GetActionType() == PERenderAction.actionType.Move) {
            string moveVectorString = PERenderAction.GetParameterValue("moveVector", action.GetActionParameters());
            string durationString = PERenderAction.GetParameterValue("duration", action.GetActionParameters());

            // The push sound needs both moveVector and duration; the move itself runs below even
            // when either one is missing.
            if (moveVectorString != null && durationString != null)
            {

                // GetVectorFromString turns the text back into a Vector3; only an exactly zero y
                // counts as a horizontal push.
                Vector3 moveVector = PERenderAction.GetVectorFromString(moveVectorString);
                
                // Play push sound if the movement is horizontal and the box isnt in a liquid
               if ((moveVector.y == 0) && !inRiver && !inWater)
               {
                    GetComponentInChildren<PESupervisorAudio>().PlayClip(PEValuesMapping.PUSHWOOD_AUDIO);
               }
            }
            RunMoveAction(action);

        } else if (action.GetActionType() == PERenderAction.actionType.Animation) {
            string animationTrigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
            if (animationTrigger != null) {
                if (animationTrigger.Equals("impact")) {
                    string damageType = PERenderAction.GetParameterValue("damage", action.GetActionParameters());
                    if (damageType != null) {
                        // The damage value indexes the stage to show: damage=1 from
                        // GetAnimationActionDamage(1, order) reveals BoxBreak_2 and sets
                        // currentDamage to 1, and earlier stages stay visible; values outside 0 to
                        // 2 make int.Parse or the array index throw.
                        currentDamage = int.Parse(damageType);
                        dammages[int.Parse(damageType)].SetActive(true);
                        impact.SetTrigger(animationTrigger);
                        impact.GetComponent<PEElementAudioProxy>().PlayClip("BoxImpact");
                    } else {
                        PEDebugUtils.ActionDismissed(action, this.GetType(), PEDebugUtils.causes.ParameterNull);
                    }
                }
                else if (animationTrigger.Equals("startFlames")) {
                    // Unlike impact, the flame triggers need a flames child; startFlames also
                    // plays that child's audio clip.
                    flames.SetTrigger(animationTrigger);
                    flames.GetComponent<PEElementAudio>().PlayClip();
                    action.Done();
                } 
                else if (animationTrigger.Equals("endFlames")) {
                    flames.SetTrigger(animationTrigger);
                    action.Done();
                } 
                else {
                    // Breaking or sinking hides all damage stages before the box animator plays
                    // the trigger; other triggers such as fall, fallSpike or burn leave them as
                    // they are.
                    if (animationTrigger.Equals("break") || animationTrigger.Equals("inWater")) {
                        dammages[0].SetActive(false);
                        dammages[1].SetActive(false);
                        dammages[2].SetActive(false);
                    }

                    //Signal the box in water is on
                    if (animationTrigger.Equals("inWater")) {
                        // inWater stays true once set; nothing in this class clears it.
                        inWater = true;
                    }

                    boxAnimator.SetTrigger(animationTrigger);
                }
                action.Done();
            } else {
                action.Done();
                PEDebugUtils.ActionDismissed(action, this.GetType(), PEDebugUtils.causes.ParameterNull);
            }
        } else if (action.GetActionType()==PERenderAction.actionType.WaitFor) {
            RunWaitingAction(action);
        } else if(action.GetActionType()==PERenderAction.actionType.WaitTime){
			RuneWaitTimeAction(action);
		}else{
			action.Done();
			PEDebugUtils.ActionDismissed(action,this.GetType(),PEDebugUtils.causes.TypeNotUsed);
		}
	}

	/**
	 * Return an Animation action for animation "break" of a box
	 */
	public static PERenderAction GetAnimationActionDestroy(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=break"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"boxDestroy",parameters,order);
		return newAction;
	}

	/// <summary>
	/// When run, the inWater trigger both sets the inWater flag and hides the damage stages.
	/// </summary>
	public static PERenderAction GetAnimationActionInWater(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=inWater"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"boxInWater",parameters,order);
		return newAction;
	}

	/// <summary>
	/// fallSpike has no special case in RunAction and goes straight to the box animator.
	/// </summary>
	public static PERenderAction GetAnimationActionDestroyHole(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=fallSpike"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"destroyHole",parameters,order);
		return newAction;
	}

	public static PERenderAction GetAnimationActionFall(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=fall"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"boxFall",parameters,order);
		return newAction;
    
    }

	/// <summary>
	/// RunAction reads damageType back as the damage stage index, so it must be between 0 and
	/// GetMaxDamage().
	/// </summary>
	public static PERenderAction GetAnimationActionDamage(int damageType, int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=impact","damage="+damageType};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"hitDamage",parameters,order);
		return newAction;
	}

	public static PERenderAction GetStartFireAnimation(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=startFlames"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"boxStartFireAnimation",parameters,order);
		return newAction;
	}
	
	public static PERenderAction GetEndFireAnimation(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=endFlames"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"boxEndFireAnimation",parameters,order);
		return newAction;
	}

	public static PERenderAction GetBurnBoxAnimation(int order){
		string[] parameters={PEValuesMapping.PARAMETER_TRIGGER+"=burn"};
		PERenderAction newAction=new PERenderAction(PERenderAction.actionType.Animation,"burnBoxAnimation",parameters,order);
		return newAction;
	}
}
