/*
 * Resolves the hazards of a turn and the reactions to it by reading the simulated board and
 * queueing ordered render actions on the elements involved. CheckImpactAndAttack runs first in
 * boss fights, where it destroys boxes that stand on a deadly random kill tile. It then walks
 * currentPlatformMap, firing arrow traps when their frequency matches resolvCount and advancing
 * boulders meter by meter. It marks what gets destroyed, calls SpawnElements and reports whether
 * another resolve pass is needed. CheckActivation reads the resulting state to break ground under
 * moved elements, press or release activators, and transform the playable character next to
 * artefact tiles. Both methods share characterMove, characterMoveOrder and
 * currentPlayableCharacter, and the simulated locations and floors written here feed the later
 * coordinate lookups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.UltimateIsometricToolkit.Scripts.Core;
public partial class PELevelController : MonoBehaviour {

    /// <summary>
    /// Returns true when an arrow cascade or a boulder hitting the character changed the board
    /// enough to need another resolve. Render actions are only queued and elements only marked
    /// here; SpawnElements at the end runs after every trap and boulder in the map has been
    /// processed.
    /// </summary>
    private bool CheckImpactAndAttack()
    {
        // random kill tiles destroy the boxes standing on them
        if (gameController.IsBossFightModeOn())
        {
            // Every box in the level is checked, not only boxes near the character, and only while
            // boss fight mode is on.
            List<PEElementInfo> boxes = GetElementInfoForTag(PEValuesMapping.TAG_BOX_TILE);
            foreach (PEElementInfo boxInfo in boxes)
            {
                // Looks up the element under the box, passing the box generator tag as the filter
                // argument; the result must still carry the random kill tag to count.
                PEElementInfo random = GetBelowElement(boxInfo,true,PEValuesMapping.TAG_BOX_GENERATOR,false);
                // The kill only applies when PERandomKillTile reports itself deadly for this turn,
                // so the same box survives on that tile during safe turns.
                if (random != null && random.tag == PEValuesMapping.TAG_BF_RANDOM_KILL && random.GetComponent<PERandomKillTile>().IsDeadlyThisTurn())
                {
                    ((PEBoxElement)boxInfo.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroy(0));
                    // The box gets its destroy animation at order 0, so it plays at the start of
                    // the render sequence, before the ordered character reactions.
                    boxInfo.MarkForDestruction(true);
                }
            }
        }

        // Set by arrow cascades and by a boulder reaching the character; it is the method's return
        // value.
        bool needNewResolve = false;
        // first the arrows-tiles
        foreach (PEElementInfo element in currentPlatformMap)
        {
            // A trap fires when the resolve counter is a multiple of its frequency; with frequency
            // 3 it fires on resolves 0, 3, 6 and is idle on the others.
            if (element.gameObject.tag == PEValuesMapping.TAG_LAUNCH_ARROW && (resolvCount % ((PEArrowTrapTile)element.GetElementActions()).GetFrequency()) == 0 )
            {
                // shoot if trigger is reach
                if (characterMove != null)
                {
                    ((PEArrowTrapTile)element.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove,0));
                }
                // The shot is aimed one cell from the trap along this direction; for a trap at
                // (2,0,3) firing (1,0,0) the cell checked is (3,0,3).
                Vector3 fireDirection = ((PEArrowTrapTile)element.GetElementActions()).GetFireDirection();
                if (element != null)
                {
                    // Collects every element at the target cell, which can be several when things
                    // are stacked on the same coordinate.
                    List<PEElementInfo> infos = GetInfosForCoordinate(NormalizeCoordinate(element, false) + fireDirection,false);
                    foreach (PEElementInfo info in infos)
                    {
                        // The door lookup uses the coordinate of the element being examined, so a
                        // door sharing that cell is found even when the element itself is
                        // something else.
                        PEElementInfo check = GetInfoForCoordinate(NormalizeCoordinate(info, false), false, PEValuesMapping.TAG_DOOR_TILE, true);
                        // A closed door ends the scan of this cell, so an arrow behind a closed
                        // door is not pushed; an open door lets the scan continue.
                        if (check != null && check.tag == PEValuesMapping.TAG_DOOR_TILE && (!check.gameObject.GetComponent<PEDoorTile>().IsOpen()))
                        {
                            break;
                        }
                        // Only arrow effects at the target cell react: the trap gets its fire
                        // animation at order 1, after the order 0 wait on the character move
                        // queued above.
                        if (info.tag == PEValuesMapping.TAG_FX_ARROW)// resolv collision
                        {
                            ((PEArrowTrapTile)element.GetElementActions()).AddRenderAction(PEArrowTrapTile.GetAnimationActionFire(1));
                            // CascadeArrowLine carries the arrow along the fire direction; when it
                            // reports a change, another resolve pass is requested.
                            if (CascadeArrowLine(info, fireDirection))
                            {
                                needNewResolve = true;
                            }
                        }
                    }
                }
            }

            // Boulders are handled in the same pass as traps, in map order, so a boulder later in
            // the map sees traps already processed earlier.
            if (element.gameObject.tag == PEValuesMapping.TAG_BOLDER_ENEMIES)
            { 
                PERenderAction waitResolve = null;
                // The boulder moves in a single fixed direction; its own location is never updated
                // inside this loop.
                Vector3 moveDir = ((PEBoulderElement)element.GetElementActions()).GetSimpleMoveDirection();
                // Number of cells the boulder sweeps this turn; zero means the loop body never
                // runs and the boulder does nothing.
                int metersToCover = ((PEBoulderElement)element.GetElementActions()).GetMovingMultipicator();
                // a bolder can iterate on agen for N meters !
                for (int i = 0;i <metersToCover;i++)
                {
                    // Once the boulder is marked for destruction, whether before this loop or
                    // during it, its remaining meters are skipped.
                    if (element.IsMarkedForDestruction())
                    {
                        continue;
                    }
                    // Each meter is measured from the boulder's starting cell: at (4,1,2) moving
                    // (0,0,1) with a multiplicator of 3, the checks are (4,1,3), (4,1,4) and
                    // (4,1,5).
                    Vector3 coordinate = NormalizeCoordinate(element, false) + moveDir * (i+1);
                    // Looks for a door at the swept cell before any other element, so a closed
                    // door stops the boulder even if something else shares the cell.
                    PEElementInfo info = GetInfoForCoordinate(coordinate,true, PEValuesMapping.TAG_DOOR_TILE,true);
                    // A closed door destroys the boulder and ends its run; an open door lets the
                    // scan go on to the other elements at that cell.
                    if (info != null && !((PEDoorTile)info.GetElementActions()).IsOpen())
                    {
                        ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                        element.MarkForDestruction(false);
                        break;
                    }

                    // Fetches what occupies the swept cell; a null result means the cell is empty
                    // and the boulder keeps going to the next meter.
                    PEElementInfo nextElement = GetInfoForCoordinate(coordinate,true, PEValuesMapping.TAG_BOLDER_ENEMIES, false);
                    if (nextElement != null)
                    {
                        // Obstacles are sorted by tag: character, corpse, box, bad root, then any
                        // other static element. A non-obstacle only stops the boulder if it is
                        // another boulder.
                        if (nextElement.IsAnObstacle())
                        {

                            // Hitting the living character always ends with the boulder destroyed
                            // and KillCurrentCharacter called, whether or not the character could
                            // be pushed.
                            if (nextElement.gameObject.tag == PEValuesMapping.TAG_CHARACTER)
                            {
                                // A character hit changes too much of the board to finish in this
                                // pass, so a new resolve is always requested.
                                needNewResolve = true;

                                // The artefact picks only the impact sound: stone gives the stone
                                // sound, anything else the flesh sound, both at characterMoveOrder
                                // + 1.
                                if (nextElement.gameObject.GetComponent<PEMainCharacter>().GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                                {
                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(characterMoveOrder+1, PEValuesMapping.PC_AUDIO_IMPACT_STONE));
                                }
                                else
                                {
                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(characterMoveOrder+1, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
                                }

                                // When the character can be pushed one cell along the boulder's
                                // direction, it slides and then dies according to what lies under
                                // its new cell.
                                if (CanMove(nextElement,moveDir,true,false))
                                {
                                    // moving the character along the bolder
                                    PEElementInfo otherObstacle = GetInfoForCoordinate(nextElement.GetSimulatedlocation()+ moveDir, false, PEValuesMapping.TAG_CHARACTER,false);
                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEGameElement.GetStandardMoveAction(moveDir, gameController.GetUnifiedSpeed(), characterMoveOrder + 1));
                                    // The simulated location is moved at once so later lookups in
                                    // this pass see the character in its pushed cell.
                                    nextElement.SetSimulatedLoaction(nextElement.GetSimulatedlocation() + moveDir);
                                    // The floor is reset to the element's current Floor; the spike
                                    // branch below overrides it with 0 when the character drops
                                    // into the hole.
                                    nextElement.SetSimulatedFloor(nextElement.Floor);
                                    // Something already in the cell the character is pushed into
                                    // must be moved as well; CascadeObstacleMove shifts it along
                                    // the same direction.
                                    if (otherObstacle != null)
                                    {
                                        // we need to push the other obstacle if not the bolder wouldn't be moving
                                        CascadeObstacleMove(nextElement, moveDir, 1, 0.02f);
                                    }
                                    //checking the platform below the player character current location
                                    List<PEElementInfo> lowerElements = GetBelowElements(currentPlayableCharacter.GetComponent<PEElementInfo>(),true);
                                    // An empty list means nothing lies below, which leads to the
                                    // fall death in the else branch.
                                    if (lowerElements.Count >0)
                                    {
                                        // Every element below is handled, so stacked tiles can
                                        // each add their own death actions.
                                        foreach (PEElementInfo lowerElement in lowerElements)
                                        {
                                            // Solid floor: the character is simply crushed by the
                                            // boulder at characterMoveOrder + 1.
                                            if (lowerElement.gameObject.tag == PEValuesMapping.TAG_GROUND_TILE || lowerElement.gameObject.tag == PEValuesMapping.TAG_ACTIVATOR_TILE)
                                            {
                                                // function for the char ! with sound
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder + 1));
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                            }
                                            else if (lowerElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
                                            {
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillTrapHole(characterMoveOrder + 2));
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillTrapHole());
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, characterMoveOrder + 3));
                                                // Floor 0 records that the body now lies in the hole
                                                // after the instant move down at characterMoveOrder
                                                // + 3.
                                                nextElement.SetSimulatedFloor(0);
                                                ((PESpikeHoleTile)lowerElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerAnimation(1, true));
                                                ((PESpikeHoleTile)lowerElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerActivation(false,0));
                                                // The body is removed from the line after the spike
                                                // trap, so it does not stay on the board as a
                                                // corpse.
                                                RemoveCorpsFromLine(nextElement, true);
                                            } 
                                            else if (lowerElement.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE || lowerElement.gameObject.tag == PEValuesMapping.TAG_LAVA)
                                            {
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(characterMoveOrder + 3));
                                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
                                                // Still water and lava share the drowning death at
                                                // characterMoveOrder + 3, and the body is removed.
                                                RemoveCorpsFromLine(nextElement, true);
                                            }
                                            else if (lowerElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
                                            {
                                                // A river drowns only where its deadly flag is set;
                                                // otherwise the character is crushed as on solid
                                                // ground.
                                                if (lowerElement.IsDeadlyToWalkOn())
                                                {
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(characterMoveOrder + 3));
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
                                                    RemoveCorpsFromLine(nextElement, true);
                                                } else
                                                {
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder + 2));
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // launch of the animation to back character
                                        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillFall(characterMoveOrder + 3));
                                        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillFall());
                                        // Unlike the other branches, the fall actions go onto
                                        // currentPlayableCharacter itself, and the body is then
                                        // removed from the line.
                                        RemoveCorpsFromLine(nextElement, true);
                                    }
                                } else
                                {
                                    // it cannot move so he died anyway
                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder + 1));
                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                }

                                if (waitResolve != null)
                                {
                                    ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(waitResolve, 1));
                                }
                                ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(2));
                                // The boulder's destroy animation uses order 2 so it plays after
                                // the impact queued at order 1.
                                element.MarkForDestruction(false);
                                // The current character is killed on every path of this branch,
                                // including when it was pushed onto a safe tile.
                                KillCurrentCharacter();
                                // The boulder stops here and scans no further meters.
                                break;
                            }
                            else if (nextElement.gameObject.tag == PEValuesMapping.TAG_CORPS)
                            {
                                ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(0, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
                                // A corpse carrying no artefact is removed and the boulder breaks
                                // against it without pushing anything.
                                if (((PEMainCharacter)nextElement.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
                                {
                                    // if there is no artefact the corps is removed
                                    RemoveCorpsFromLine(nextElement,false);
                                    ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                                    // A stone or puppet corpse is pushed below; a corpse with any
                                    // other artefact only plays the impact, and the boulder stops
                                    // this turn without being marked.
                                    element.MarkForDestruction(false);
                                }
                                else if (((PEMainCharacter)nextElement.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE || ((PEMainCharacter)nextElement.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_PUPPET)
                                {
                                    ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                                    element.MarkForDestruction(false);
                                    // moving the character along the bolder if it can anyway
                                    if (CanMove(nextElement,moveDir,true, true))
                                    {
                                        // Same push logic as for the living character, but the
                                        // body here is always the corpse, and the walk start is
                                        // kept in waitResolve.
                                        PEElementInfo otherObstacle = GetInfoForCoordinate(nextElement.GetSimulatedlocation() + moveDir, false, PEValuesMapping.TAG_CHARACTER,false);
                                        // The walk start animation is queued at characterMoveOrder
                                        // and the move itself at characterMoveOrder + 2.
                                        waitResolve = PEMainCharacter.GetAnimationWalkStart(characterMoveOrder);
                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(waitResolve);
                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEGameElement.GetStandardMoveAction(moveDir, gameController.GetUnifiedSpeed(), characterMoveOrder + 2));
                                        // Moving the corpse's simulated location now lets later
                                        // lookups in this pass see it in the pushed cell.
                                        nextElement.SetSimulatedLoaction(nextElement.GetSimulatedlocation() + moveDir);
                                        nextElement.SetSimulatedFloor(nextElement.Floor);
                                        if (otherObstacle != null)
                                        {
                                            // we need to push the other obstacle if not the bolder wouldn't be moving
                                            CascadeObstacleMove(nextElement, moveDir, 1, 0.02f);
                                        }
                                        //checking the platform below the player character current location
                                        List<PEElementInfo> lowerElements = GetBelowElements(nextElement , true);
                                        // The ground check uses the pushed corpse, not the
                                        // playable character, to decide its fate.
                                        if (lowerElements.Count >0)
                                        {
                                            foreach (PEElementInfo lowerElement in lowerElements)
                                            {
                                                if (lowerElement.gameObject.tag == PEValuesMapping.TAG_GROUND_TILE || lowerElement.gameObject.tag == PEValuesMapping.TAG_ACTIVATOR_TILE)
                                                {
                                                    // function for the char ! with sound
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder + 2));
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                                }
                                                else if (lowerElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
                                                {
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillTrapHole(characterMoveOrder + 3));
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillTrapHole());
                                                    ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, characterMoveOrder + 4));
                                                    // Floor 0 marks the corpse as lying in the spike
                                                    // hole after the instant move down at
                                                    // characterMoveOrder + 4.
                                                    nextElement.SetSimulatedFloor(0);
                                                    ((PESpikeHoleTile)lowerElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerAnimation(1, true));
                                                    ((PESpikeHoleTile)lowerElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerActivation(false,0));
                                                    RemoveCorpsFromLine(nextElement, true);
                                                }
                                                else if (lowerElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE || lowerElement.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE || lowerElement.gameObject.tag == PEValuesMapping.TAG_LAVA)
                                                {
                                                    // Only a tile currently flagged deadly swallows the
                                                    // corpse; safe water, river or lava tiles leave it
                                                    // crushed in place.
                                                    if (lowerElement.IsDeadlyToWalkOn())
                                                    {
                                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(characterMoveOrder + 3));
                                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, characterMoveOrder + 4));
                                                        nextElement.SetSimulatedFloor(0);
                                                        // The corpse's artefact decides what remains: the
                                                        // puppet sinks and is removed, while a stone corpse
                                                        // stays on the board.
                                                        if (((PEMainCharacter)nextElement.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
                                                        {
                                                            RemoveCorpsFromLine(nextElement.GetComponent<PEElementInfo>(), true);
                                                        }
                                                        else if (((PEMainCharacter)nextElement.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                                                        {
                                                            // A stone corpse becomes walkable and clears the
                                                            // deadly flag of the tile under it, so that tile
                                                            // stops killing anyone who walks onto it afterward.
                                                            nextElement.GetComponent<PEElementInfo>().canWalkOn = true;
                                                            lowerElement.isDeadlyToWalkOn = false;
                                                        } else if (((PEMainCharacter)nextElement.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_PUPPET)
                                                        {
                                                            RemoveCorpsFromLine(nextElement.GetComponent<PEElementInfo>(), true);
                                                        }

                                                        // Lava also plays its smoke and fire effect once
                                                        // something falls in, waiting first for the
                                                        // character move when one is running.
                                                        if (lowerElement.gameObject.tag == PEValuesMapping.TAG_LAVA)
                                                        {
                                                            // Waiting on characterMove at order 0 keeps the lava
                                                            // effect from playing before the character has
                                                            // finished moving.
                                                            if (characterMove != null)
                                                            {
                                                                ((PELavaTile)lowerElement.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove,0));
                                                            }
                                                            ((PELavaTile)lowerElement.GetElementActions()).AddRenderAction(PELavaTile.GetAnimationSmokeFire(1));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder + 2));
                                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // launch of the animation to back character
                                            ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillFall(characterMoveOrder + 3));
                                            ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillFall());
                                            // With nothing below, the pushed corpse falls and is
                                            // removed from the line.
                                            RemoveCorpsFromLine(nextElement, true);
                                        }
                                    }
                                    else
                                    {
                                        // it cannot move so he died anyway
                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder + 2));
                                        ((PEMainCharacter)nextElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                    }
                                }
                                // The corpse branch always ends the boulder's run, whether the
                                // boulder was destroyed or only stopped.
                                break;
                            }
                            else if (nextElement.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                            {
                                ((PEBoxElement)nextElement.GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroy(0));
                                // A box and the boulder destroy each other; the box plays first at
                                // order 0, then the boulder at order 1.
                                nextElement.MarkForDestruction(false);
                                ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                                element.MarkForDestruction(false);
                                break;
                            }
                            else if (nextElement.gameObject.tag == PEValuesMapping.TAG_BAD_ROOT)
                            {
                                // The wait on the character move is added only if the root has
                                // none at order 0 yet, so a root hit more than once gets a single
                                // wait.
                                if (characterMove != null && (!((PEBadRoot)nextElement.GetElementActions()).IsAWaitingActionExistForOrder(0)))
                                {
                                    ((PEBadRoot)nextElement.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, 0));
                                }
                                ((PEBadRoot)nextElement.GetElementActions()).AddRenderAction(PEBadRoot.GetAnimationActionImpact(1));
                                ((PEBadRoot)nextElement.GetElementActions()).AddRenderAction(PEBadRoot.GetDieAnimationAction(2));
                                ((PEBadRoot)nextElement.GetElementActions()).RegisterDead();
                                // The bad root plays impact then death at orders 1 and 2, and it
                                // is registered dead before being marked.
                                nextElement.MarkForDestruction(true);
                                ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                                element.MarkForDestruction(false);
                                break;
                            }
                            else if (nextElement.IsStatic()) // destruct elements
                            {
                                ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                                // Any other static obstacle destroys the boulder without being
                                // affected itself.
                                element.MarkForDestruction(false);
                                break;
                            }
                        } else if (nextElement.gameObject.tag == PEValuesMapping.TAG_BOLDER_ENEMIES && nextElement !=element)
                        {
                            ((PEBoulderElement)element.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(1));
                            // Meeting another boulder destroys only this one; the other is left
                            // for its own turn in the loop.
                            element.MarkForDestruction(false);
                            break;
                        }
                    }
                }
            }
        }
        // New elements are spawned only after all traps and boulders have resolved, so they take
        // no part in this pass.
        SpawnElements(true);

        // The caller learns whether another resolve is needed.
        return needNewResolve;
    }

    /// <summary>
    /// When bolderCheck is true, both artefact passes are skipped and only ground breaking and
    /// activators are resolved.
    /// </summary>
    private void CheckActivation(bool bolderCheck, Vector3 characterMoveDirection)
    {
        // this function will manage the action triggered by the crumbling walls and traps (2016-09-05)

        // 1 : manage the presence or absence of creature or elements on static elements (2016-10-21)
        List<PEElementInfo> infos = GetElementInfoIsStatic(false);
        // Runs over every non-static element, checking whether it has moved this turn.
        foreach (PEElementInfo info in infos)
        {
            // An element counts as moved when its drawn IsoTransform position differs from its
            // simulated location; boulders and out-of-game elements never break ground here.
            if (info.gameObject.GetComponent<IsoTransform>().Position != info.GetSimulatedlocation() &&  info.gameObject.tag != PEValuesMapping.TAG_BOLDER_ENEMIES && info.gameObject.tag != PEValuesMapping.TAG_OUT_OF_GAME)
            {
                // The element directly below is fetched with no tag filter.
                PEElementInfo sol = GetBelowElement(info, false, string.Empty, false);
                // Clearing the tile's queued actions before adding break and smoke at order 0
                // makes the break replace anything the tile had pending.
                if (sol != null && sol.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING)
                {
                    ((PEGroundBreakTile)sol.GetElementActions()).SetBreaked();
                    ((PEGroundBreakTile)sol.GetElementActions()).RemoveAllRenderAction();
                    ((PEGroundBreakTile)sol.GetElementActions()).AddRenderAction(PEGroundBreakTile.GetBreakAnimationAction(0));
                    ((PEGroundBreakTile)sol.GetElementActions()).AddRenderAction(PEGroundBreakTile.GetSmokeAnimationAction(0));
                }
            }
            
        }
        // 2 : opening of activators if there is nothing above it (2016-10-25)
        List<PEElementInfo> activators = GetElementInfoForTag(PEValuesMapping.TAG_ACTIVATOR_TILE);
        // Each activator keeps a flag of whether it is already pressed, so it fires only when that
        // state changes.
        foreach (PEElementInfo info in activators)
        {
            // Looks for whatever stands on the activator, passing the arrow effect tag as the
            // filter argument.
            PEElementInfo above = GetAboveElement(info, false, true, PEValuesMapping.TAG_FX_ARROW, false);
            // A boulder passing over does not count as pressing the activator.
            if (above != null && above.tag != PEValuesMapping.TAG_BOLDER_ENEMIES)
            {
                // Something newly standing on the activator triggers it once; a box left there for
                // three turns fires it on the first turn only.
                if (!((PEActivatorTile)info.GetElementActions()).IsSomthingInIt()) // no need to close it if it is already done
                {
                    TriggerActivator(info, true);
                    ((PEActivatorTile)info.GetElementActions()).SetSomthingInIt(true);
                }

            }
            else
            {
                // no need to open it if it is already closed
                if (((PEActivatorTile)info.GetElementActions()).IsSomthingInIt())
                {
                    // The activator is released only if it was pressed, so an empty activator does
                    // not fire again every turn.
                    TriggerActivator(info, false);
                    ((PEActivatorTile)info.GetElementActions()).SetSomthingInIt(false);
                }

            }

        }

        //3 : Artefacts
        if (currentPlayableCharacter.tag != PEValuesMapping.TAG_CORPS && (!bolderCheck))
        {
            // First pass: every proximity artefact returned with the false flag is reset to its
            // deactivate animation, clearing any queued actions.
            List<PEElementInfo> neighbours = GetTheFourNeighbours(currentPlayableCharacter.GetComponent<PEElementInfo>(),false);
            foreach(PEElementInfo neighbour in neighbours)
            {
                // Only elements flagged for proximity activation react; other neighbours are
                // ignored.
                if (neighbour.proximityActivation)
                {
                    if (neighbour.gameObject.tag == PEValuesMapping.TAG_ARTEFACT_STONE)
                    {
                        ((PEArtefactTile)neighbour.GetElementActions()).RemoveAllRenderAction();
                        ((PEArtefactTile)neighbour.GetElementActions()).AddRenderAction(PEArtefactTile.GetDeactivateAnimationAction(0));
                    } else if (neighbour.gameObject.tag == PEValuesMapping.TAG_ARTEFACT_FIRE)
                    {
                        ((PEArtefactTile)neighbour.GetElementActions()).RemoveAllRenderAction();
                        ((PEArtefactTile)neighbour.GetElementActions()).AddRenderAction(PEArtefactTile.GetDeactivateAnimationAction(0));
                    } else if (neighbour.gameObject.tag == PEValuesMapping.TAG_ARTEFACT_PUPPET)
                    {
                        ((PEArtefactTile)neighbour.GetElementActions()).RemoveAllRenderAction();
                        ((PEArtefactTile)neighbour.GetElementActions()).AddRenderAction(PEArtefactTile.GetDeactivateAnimationAction(0));
                    }
                }

            }
        }
        // Second pass runs after the reset, so an artefact returned by both lookups ends with only
        // its activate animation queued.
        if (currentPlayableCharacter.tag != PEValuesMapping.TAG_CORPS && (!bolderCheck))
        {
            // Neighbours are fetched again with the true flag; these drive the activate animations
            // and the transformation.
            List<PEElementInfo> neighbours = GetTheFourNeighbours(currentPlayableCharacter.GetComponent<PEElementInfo>(),true);
            // The transformation actions are queued on the playable character's own element
            // actions.
            PEMainCharacter character = (PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions();
            foreach(PEElementInfo neighbour in neighbours)
            {
                // Only proximity artefacts among these neighbours can activate or transform the
                // character.
                if (neighbour.proximityActivation)
                {
                    if (neighbour.gameObject.tag == PEValuesMapping.TAG_ARTEFACT_STONE)
                    {
                        ((PEArtefactTile)neighbour.GetElementActions()).RemoveAllRenderAction();
                        ((PEArtefactTile)neighbour.GetElementActions()).AddRenderAction(PEArtefactTile.GetActivateAnimationAction(0));
                        // The tile plays its activate animation every time, but the character only
                        // transforms when its artefact differs; a stone character next to a stone
                        // artefact keeps its form.
                        if (character.GetCurrentArefact() != PEValuesMapping.ARTEFACT_STONE)
                        {
                            // that will make the character transformation ! :)
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionStoneGetTrigger(5));
                            // The three form flags are queued at order 4, ahead of the trigger at
                            // order 5, and exactly one of them is true.
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionStoneGetBoolean(4,true));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionFireGetBoolean(4, false));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionPuppetGetBoolean(4, false));
                            // The artefact changes immediately in the simulation, before its
                            // animation plays, so later checks such as the boulder impact sound
                            // see the new form.
                            character.SetCurrentArefact(PEValuesMapping.ARTEFACT_STONE);
                            // A 0.4 second wait at order 6 holds the character after the
                            // transformation animation.
                            character.AddRenderAction(PEGameElement.GetTimeWaitAction(0.4f,6));
                        }
                    }
                    else if (neighbour.gameObject.tag == PEValuesMapping.TAG_ARTEFACT_FIRE)
                    {
                        ((PEArtefactTile)neighbour.GetElementActions()).RemoveAllRenderAction();
                        ((PEArtefactTile)neighbour.GetElementActions()).AddRenderAction(PEArtefactTile.GetActivateAnimationAction(0));
                        // The fire artefact follows the same pattern, with only the fire flag set
                        // true.
                        if (character.GetCurrentArefact() != PEValuesMapping.ARTEFACT_FIRE)
                        {
                            // that will make the character transformation ! :)
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionFireGetTrigger(5));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionStoneGetBoolean(4, false));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionFireGetBoolean(4, true));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionPuppetGetBoolean(4, false));
                            character.SetCurrentArefact(PEValuesMapping.ARTEFACT_FIRE);
                            character.AddRenderAction(PEGameElement.GetTimeWaitAction(0.4f, 6));
                        }
                    }
                    else if (neighbour.gameObject.tag == PEValuesMapping.TAG_ARTEFACT_PUPPET)
                    {
                        ((PEArtefactTile)neighbour.GetElementActions()).RemoveAllRenderAction();
                        ((PEArtefactTile)neighbour.GetElementActions()).AddRenderAction(PEArtefactTile.GetActivateAnimationAction(0));
                        // The puppet artefact follows the same pattern, with only the puppet flag
                        // set true.
                        if (character.GetCurrentArefact() != PEValuesMapping.ARTEFACT_PUPPET)
                        {
                            // that will make the character transformation ! :)
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionPuppetGetTrigger(5));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionStoneGetBoolean(4, false));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionFireGetBoolean(4, false));
                            character.AddRenderAction(PEMainCharacter.GetAnimationActionPuppetGetBoolean(4, true));
                            character.SetCurrentArefact(PEValuesMapping.ARTEFACT_PUPPET);
                            character.AddRenderAction(PEGameElement.GetTimeWaitAction(0.4f, 6));
                        }
                    }



                }

            }
        }

        

    }
}
