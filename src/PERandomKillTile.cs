/*
 * Hazard tile that warns the player for a set number of turns and then kills, driven by a boss
 * fight manager it registers with on Awake. TelegraphAndWait starts a countdown and queues the
 * first warning. NotifyCalculate, called each turn, advances the countdown, queuing a second
 * warning one turn before the kill and then the kill itself, and it flags the tile deadly for that
 * turn. RunAction routes each trigger to one of three effect animators chosen by the pattern
 * flags: mushroom for pattern 2, the tinted maze effect for other patterns, and spikes for random
 * tiles.
 */
using UnityEngine;
using UnityEngine.Events;

public class PERandomKillTile : PEGameElement
{

    /// <summary>
    /// -1 means idle; otherwise it holds the number of turns to wait before the kill.
    /// </summary>
    private int waitingTurn = -1;
    /// <summary>
    /// Tint applied to the maze effect; it stays black unless the colour overload of
    /// TelegraphAndWait sets it.
    /// </summary>
    private UnityEngine.Color spriteColor = Color.black;
    private int waitedTurn;
    private bool deadly;

    public bool isPartOfAPattern = false;
    public bool isPattern2 = false;
    public int patternPosition = 0;
    public Animator FX_spike_Element;
    public Animator FX_mushrom_Element;
    public Animator FX_maze_Element;

    private void Awake()
    {
        // Registration happens in Awake and needs the boss fight manager object to be findable by
        // name in the scene.
        if (isPartOfAPattern)
        {
            // Pattern 2 tiles keep their mushroom effect active, since their triggers are sent to
            // it; every other tile hides it.
            if (isPattern2)
            {
                GameObject.Find(PEValuesMapping.BOSS_FIGHT_MANAGER).GetComponent<PEBossFightManager>().RegisterAsPatternKill2(gameObject, patternPosition);
            }
            else
            {
                if (FX_mushrom_Element != null)
                {
                    FX_mushrom_Element.gameObject.SetActive(false);
                }
                GameObject.Find(PEValuesMapping.BOSS_FIGHT_MANAGER).GetComponent<PEBossFightManager>().RegisterAsPatternKill(gameObject, patternPosition);
            }
        }
        else
        {
            if (FX_mushrom_Element != null)
            {
                FX_mushrom_Element.gameObject.SetActive(false);
            }
            GameObject.Find(PEValuesMapping.BOSS_FIGHT_MANAGER).GetComponent<PEBossFightManager>().RegisterAsRandomKill(gameObject);
        }
    }

    public override void Initialize()
    {
        
    }

    public void TelegraphAndWait(int waitFor)
    {
        waitedTurn = 0;
        // Calling this again mid-countdown restarts it from zero with the new length.
        waitingTurn = waitFor;

        // The first warning is queued at once; the second one comes from NotifyCalculate.
        AddRenderAction(GeTelegraphAnimation(0));
    }

    public void TelegraphAndWait(int waitFor, UnityEngine.Color c)
    {
        spriteColor = c;
        waitedTurn = 0;
        waitingTurn = waitFor;

        AddRenderAction(GeTelegraphAnimation(0));
    }

    public bool IsWaiting()
    {
        if(waitingTurn != -1)
        {
            return true;
        }

        return false;
    }

    public bool IsDeadlyThisTurn()
    {
        return deadly;
    }

    /// <summary>
    /// Called once per turn. With waitFor 3: turn 2 plays the second telegraph, turn 3 kills and
    /// resets to idle; the tile stays deadly until the next turn clears it.
    /// </summary>
    public void NotifyCalculate()
    {
        if (waitingTurn != -1)
        {
            // Warned again right after a kill: the kill is over.
            deadly = false;
            waitedTurn++;

            if (waitedTurn >= waitingTurn)
            {
                // When the character has a move this turn, a wait on that move is queued at order
                // 0, ahead of the order-1 animation.
                PERenderAction move = PEGameController.GetInstance().GetCurrentLevelController().GetCharacterMove();
                if(move != null)
                {
                    AddRenderAction(PEGameElement.GetStandarddWaitForAction(move, 0));
                }

                AddRenderAction(GeKillAnimation(1));
                // Resetting here makes the next call take the idle branch, which clears deadly one
                // turn later, unless the tile is warned again before it.
                waitedTurn = 0;
                waitingTurn = -1;
                deadly = true;
            }
            else if (waitedTurn >= waitingTurn - 1)
            {
                // Reached one turn before the kill. With waitFor 2 the first call lands here; with
                // waitFor 1 the first call kills straight away and this warning never plays.
                PERenderAction move = PEGameController.GetInstance().GetCurrentLevelController().GetCharacterMove();
                if (move != null)
                {
                    AddRenderAction(PEGameElement.GetStandarddWaitForAction(move, 0));
                }

                AddRenderAction(GeTelegraph2Animation(1));
            }
        }
        else
        {
            deadly = false;
        }
    }

    public void Pattern2RemoveMush()
    {
        // The remove trigger also makes a pattern 2 tile walkable again in RunAction.
        AddRenderAction(GeRemoveAnimation(4));
    }

    public override void RunAction(PERenderAction action)
    {

        if (action.GetActionType() == PERenderAction.actionType.Animation)
        {
            string trigger = PERenderAction.GetParameterValue(PEValuesMapping.PARAMETER_TRIGGER, action.GetActionParameters());

            if (trigger != null)
            {  
                // Pattern 2 tiles also block walking while the mushroom is up: kill sets canWalkOn
                // to false and remove sets it back to true.
                if(isPartOfAPattern && isPattern2)
                {
                    FX_mushrom_Element.SetTrigger(trigger);

                    if(trigger == "kill")
                    {
                        gameObject.GetComponent<PEElementInfo>().canWalkOn = false;
                    }else if(trigger == "remove")
                    {
                        gameObject.GetComponent<PEElementInfo>().canWalkOn = true;
                    }
                }
                else if (isPartOfAPattern)
                {
                    // The tint is reapplied before every maze trigger, so the latest colour passed
                    // to TelegraphAndWait is used.
                    FX_maze_Element.gameObject.GetComponent<SpriteRenderer>().material.SetColor("_Color", spriteColor);
                    FX_maze_Element.SetTrigger(trigger);
                }
                else
                {
                    
                    FX_spike_Element.SetTrigger(trigger);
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
        else
        {
            action.Done();
            PEDebugUtils.ActionDismissed(action, GetType(), PEDebugUtils.causes.TypeNotUsed);
        }
    }

    /// <summary>
    /// RunAction in this class reads only the trigger, not the direction parameter.
    /// </summary>
    public static PERenderAction GetArrowLinesAnimation(Vector3 fireDirection, int order)
    {
        string[] parameters = new string[2];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=shot";
        parameters[1] = "direction=" + fireDirection.ToString();
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "arrowLineAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GeTelegraphAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=telegraph";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "randomKillTelegraphAnimation", parameters, order);
        return action;
    }

    public static PERenderAction GeKillAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=kill";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "randomKill_killAnimation", parameters, order);
        return action;
    }
    public static PERenderAction GeTelegraph2Animation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=telegraph2";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "randomKillTelegraph2Animation", parameters, order);
        return action;
    }

    public static PERenderAction GeRemoveAnimation(int order)
    {
        string[] parameters = new string[1];
        parameters[0] = PEValuesMapping.PARAMETER_TRIGGER + "=remove";
        PERenderAction action = new PERenderAction(PERenderAction.actionType.Animation, "randomKill_RemoveAnimation", parameters, order);
        return action;
    }
}
