/*
 * Drives the visuals and state of a pushable barrel that can be damaged, broken, burned, dropped
 * into water or carried by a river. Initialize finds child animators and break overlays by object
 * name, and it must run before RunAction, which dereferences them. The static builders create
 * Animation actions whose trigger parameter RunAction later reads back. Impacts reveal one break
 * overlay each, break and inWater hide all the overlays, and startFlames either burns the barrel
 * or clears the powder pile a break left behind. The damage index and the destroyed, inWater and
 * inRiver flags are exposed through getters.
 */
using UnityEngine;
using UnityEngine.Events;

public class PEOilBarrelElement : PEGameElement
{

    /// <summary>
    /// Break overlays indexed by damage level; slots 0 to 2 are filled from children named
    /// BoxBreak_1 to BoxBreak_3, and each starts hidden.
    /// </summary>
    private GameObject[] dammages;
    /// <summary>
    /// -1 means undamaged; otherwise it holds the last damage index applied by an impact action.
    /// </summary>
    private int currentDamage = -1;
    private Animator impact;
    /// <summary>
    /// Number of overlay slots; GetMaxDamage reports 3 - 1 = 2, the highest valid overlay index.
    /// </summary>
    private int maxDamage = 3;
    private bool destroyed = false;
    private Animator flames;
    public Animator barrelAnimator;
    public GameObject powderStack;
    private bool inWater = false;
    private bool inRiver = false;

    public override void Initialize()
    {
        dammages = new GameObject[maxDamage];
        // Searches the barrel and its descendants; if several animators are named impact, the last
        // one found wins.
        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator anim in animators)
        {
            if (anim.gameObject.name == "impact")
            {
                impact = anim;
            }
        }

        // Iterates direct children only; each one is moved to the Current layer, whether or not it
        // is a break overlay.
        foreach(Transform t in transform)
        {

            if (t.gameObject.name == "BoxBreak_1")
            {
                dammages[0] = t.gameObject;
                dammages[0].SetActive(false);
            }
            else if (t.gameObject.name == "BoxBreak_2")
            {
                dammages[1] = t.gameObject;
                dammages[1].SetActive(false);
            }
            else if (t.gameObject.name == "BoxBreak_3")
            {
                dammages[2] = t.gameObject;
                dammages[2].SetActive(false);
            }
            t.gameObject.layer = LayerMask.NameToLayer("Current");              

        } 

        Animator[] animFlames = gameObject.GetComponentsInChildren<Animator>();
        foreach (Animator anim in animFlames)
        {
            if (anim.gameObject.name == "Element_Flams")
            {
                flames = anim;
            }
        }

        // The powder pile stays hidden until a break action shows it.
        powderStack.SetActive(false);
    }

    public int GetCurrentDamage()
    {
        return currentDamage;
    }

    public bool IsDestroyed()
    {
        return destroyed;
    }

    public void SetDestroyed()
    {
        destroyed = true;
    }

    /// <summary>
    /// Returns the highest damage index, not the slot count.
    /// </summary>
    public int GetMaxDamage()
    {
        return maxDamage - 1;
    }

    public bool IsInWater()
    {
        return inWater;
    }

    public bool IsInRiver()
    {
        return inRiver;
    }

    public void SetInRiver()
    {
        inRiver = true;
    }

    public override void RunAction(PERenderAction action)
    {
        if (action.GetActionType() == PERenderAction.actionType.Move)
        {
            string moveVector;
            string duration;

            // These parameters only choose the audio; the move itself runs even when either one is
            // missing.
            moveVector = PERenderAction.GetParameterValue("moveVector", action.GetActionParameters());
            duration = PERenderAction.GetParameterValue("duration", action.GetActionParameters());

            if (moveVector != null && duration != null)
            {
                Vector3 originVector = PERenderAction.GetVectorFromString(moveVector);

                // A move with no vertical component plays the push sound; a move with a y part
                // plays nothing here.
                if (originVector.y == 0)
                {
                    GetComponentInChildren<PESupervisorAudio>().PlayClip(PEValuesMapping.PUSHWOOD_AUDIO);
                }
            } 

            RunMoveAction(action);            
        }
        else if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());
            if (trigger != null)
            {

                if (trigger == "impact")
                {
                    string damage = PERenderAction.GetParameterValue("damage", action.GetActionParameters());
                    if (damage != null)
                    {
                        // The damage value is used directly as an overlay index, so only 0 to 2
                        // address a slot; e.g. damage=1 reveals BoxBreak_2, and overlays revealed
                        // earlier stay visible.
                        currentDamage = int.Parse(damage);
                        dammages[int.Parse(damage)].SetActive(true);                        
                        impact.SetTrigger(trigger);
                        impact.GetComponent<PEElementAudioProxy>().PlayClip("BoxImpact");       
                    }
                    else
                    {
                        PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
                    }
                }
                else if(trigger == "startFlames")
                {                   
                    flames.SetTrigger(trigger);         
                    flames.GetComponent<PEElementAudio>().PlayClip();
                    // An intact barrel plays its burn animation; after a break, the fire hides the
                    // powder pile instead.
                    if (!powderStack.activeSelf)
                    {
                        barrelAnimator.SetTrigger("burn");
                    }
                    else
                    {
                        powderStack.SetActive(false);
                    }
                    action.Done();
                }
                else if(trigger == "endFlames")
                {
                    flames.SetTrigger(trigger);
                    action.Done();
                }
                else
                {
                    // Both break and falling into water clear all three damage overlays; only
                    // break leaves the powder pile showing.
                    if(trigger == "break" || trigger == "inWater")
                    {
                        dammages[0].SetActive(false);
                        dammages[1].SetActive(false);
                        dammages[2].SetActive(false);

                        if (trigger == "break")
                        {
                            powderStack.SetActive(true);
                        }
                    }

                    // inWater is only ever set here; nothing in this class clears it again.
                    if (trigger == "inWater")
                    {
                        inWater = true;
                    }
                    
                    // Any other trigger, such as fall or fallSpike, is passed straight to the
                    // barrel animator.
                    barrelAnimator.SetTrigger(trigger);
                }
                action.Done();
            }
            else
            {
                action.Done();
                PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.ParameterNull);
            }
        }
        else if (action.GetActionType() == PERenderAction.actionType.WaitFor)
        {
            RunWaitingAction(action);
        }
        else if (action.GetActionType() == PERenderAction.actionType.WaitTime)
        {
            RuneWaitTimeAction(action);
        }
        else
        {
            action.Done();
            PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
        }
    }

    /// <summary>
    /// The builders below encode each trigger as a name=value string that RunAction reads back with
    /// GetParameterValue.
    /// </summary>
    public static PERenderAction GetAnimationActionDestroy(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=break";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "boxDestroy", parameters, order);
        return action;
    }

    public static PERenderAction GetAnimationActionInWater(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=inWater";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "boxInWater", parameters, order);
        return action;
    }

    public static PERenderAction GetAnimationActionDestroyHole(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=fallSpike";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "destroyHole", parameters, order);
        return action;
    }

    public static PERenderAction GetAnimationActionFall(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=fall";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "destroyHole", parameters, order);
        return action;
    }

    /// <summary>
    /// damageType becomes the overlay index; e.g. damageType 2 yields damage=2, which reveals
    /// BoxBreak_3.
    /// </summary>
    public static PERenderAction GetAnimationActionDamage(int damageType, int order)
    {
        string[] parameters = new string[2];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=impact";
        parameters[1] = "damage=" + damageType;
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "hitDamage", parameters, order);
        return action;
    }

    public static PERenderAction GetStartFireAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=startFlames";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "groundStartFireAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GetEndFireAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=endFlames";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "groundEndFireAnimation", parameters, order);
        return action;
    }
}
