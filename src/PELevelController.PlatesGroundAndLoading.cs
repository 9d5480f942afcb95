/*
 * Handles the activator-driven parts of a turn, the movement checks and the loading of platform
 * scenes for the level controller. TriggerActivator queues the activator's own animation, then
 * toggles each linked door or bridge and deals with whatever stands in or on it. It queues render
 * actions, flags elements for destruction, and moves corpses and the character through shared
 * fields such as currentPlatformMap, characterMove and corpsToBeRemovedFromLine. CleanCurrentMap
 * later removes flagged elements and resets simulated floors. CanMove, CheckGroundStat and
 * CheckWakableGround decide whether an element or a chain of pushed elements may step in a
 * direction. Init loads platform scenes one after another through the AsyncOperation completed
 * callback, places each on a layer and floor band with SetElementsSceneForLayer, and spawns and
 * renders once the last scene is in.
 */
using Assets.UltimateIsometricToolkit.Scripts.Core;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public partial class PELevelController : MonoBehaviour {

    /// <summary>
    /// Runs both when an element steps onto an activator (walkIn true) and when it steps off. Each
    /// branch queues the matching activator animation at order 1. It is preceded, at most once per
    /// activator, by a wait on characterWalkStart at order 0, so the activator animates in step
    /// with the character's walk.
    /// </summary>
    void TriggerActivator(PEElementInfo activator, bool walkIn)
    {
        if (walkIn)
        {
            // The IsAWaitingActionExistForOrder(0) check stops a second wait from being queued
            // when the activator is triggered again before its queue is emptied.
            if (this.characterWalkStart != null &&
                !((PEActivatorTile)activator.GetElementActions()).IsAWaitingActionExistForOrder(0))
            {
                ((PEActivatorTile)activator.GetElementActions()).AddRenderAction(
                        PEGameElement.GetStandarddWaitForAction(this.characterWalkStart, 0));
            }

            ((PEActivatorTile)activator.GetElementActions()).AddRenderAction(PEActivatorTile.GetWalkInAnimationAction(1));
        }
        else
        {
            if (this.characterWalkStart != null &&
                !((PEActivatorTile)activator.GetElementActions()).IsAWaitingActionExistForOrder(0))
            {
                ((PEActivatorTile)activator.GetElementActions()).AddRenderAction(
                        PEGameElement.GetStandarddWaitForAction(this.characterWalkStart, 0));
            }

            ((PEActivatorTile)activator.GetElementActions()).AddRenderAction(PEActivatorTile.GetWalkOutAnimationAction(1));
        }

        // Keeps the burning box across loop iterations. The activator's wasABurningWoodBox is set
        // to null after the first linked door or bridge uses it, so later linked tiles read the
        // box from this local instead.
        PEElementInfo wasaboxburning = null;

        // Only linked objects tagged as door or bridge are handled; any other tag is skipped.
        foreach (GameObject linkedGO in ((PEActivatorTile)activator.GetElementActions()).GetLinkedGameObject())
        {
            if (linkedGO.tag == PEValuesMapping.TAG_DOOR_TILE)
            {
                // The door's queued render actions are cleared before this trigger adds its own,
                // so stale actions from an earlier trigger do not run ahead of the new ones.
                PEElementInfo door = linkedGO.GetComponent<PEElementInfo>();
                ((PEDoorTile)door.GetElementActions()).RemoveAllRenderAction();

                // Runs when the activator was pressed by a burning wood box, or when an earlier
                // linked tile in this loop already took that box.
                if (((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox != null
                    || wasaboxburning != null)
                {
                    if (((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox != null)
                    {
                        wasaboxburning = ((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox;
                    }

                    // The door waits at order 0 for the box's "box_burn" clip to finish on the
                    // box's own animator before its open or close animation at order 2 plays.
                    Animator animator = ((PEBoxElement)wasaboxburning.GetElementActions()).boxAnimator;

                    AnimationClip clip = PEGameElement.GetAnimationClipNamed("box_burn", animator);

                    ((PEDoorTile)door.GetElementActions()).AddRenderAction
                        (PEGameElement.GetWaitForAnimationEnd(clip, animator, 0));

                    ((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox = null;
                }

                // The door is open, so this closes it. It becomes an obstacle again, and whatever
                // is standing in the doorway is hit by it.
                if (((PEDoorTile)door.GetElementActions()).IsOpen())
                {
                    ((PEDoorTile)door.GetElementActions()).open = false;
                    door.isAnObstacle = true;
                    ((PEDoorTile)door.GetElementActions()).AddRenderAction(PEDoorTile.GetCloseAnimationAction(2));

                    // GetInfosForCoordinate is called with the door's own position, so this
                    // collects every element sharing the door's cell, the door included.
                    List<PEElementInfo> UpElements =
                        GetInfosForCoordinate(door.GetComponent<IsoTransform>().Position, true);

                    string[] exlusionDoor = { PEValuesMapping.TAG_DOOR_TILE, PEValuesMapping.TAG_FX_ARROW };

                    // Ignoring the door itself and arrow effects leaves the element caught in the
                    // doorway, or null if the doorway is empty.
                    PEElementInfo upElement = GetFirstElementWithoutTag(UpElements, exlusionDoor);

                    if (upElement != null)
                    {
                        // A corpse in the doorway plays an impact animation with the flesh sound
                        // and is taken out of the corpse line.
                        if (upElement.gameObject.tag == PEValuesMapping.TAG_CORPS)
                        {
                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                        PEMainCharacter.GetAnimationActionImpact(0, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));

                            RemoveCorpsFromLine(upElement, false);
                        }
                        else
                            if (upElement.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                        {
                            ((PEBoxElement)upElement.GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroy(0));
                            // A box in the doorway plays its destroy animation at order 0 and is
                            // flagged for destruction, which CleanCurrentMap carries out.
                            upElement.MarkForDestruction(false);
                        }
                        else
                            if (upElement.gameObject.tag == PEValuesMapping.TAG_CHARACTER)
                        {
                            // A character in the doorway waits for characterMove at
                            // characterMoveOrder + 2 if a move is pending. It then plays walk
                            // start and the arrow-kill animation at characterMoveOrder + 3,
                            // followed by the arrow-kill activation action. For example, with
                            // characterMoveOrder 4 these use orders 6 and 7.
                            if (characterMove != null)
                            {
                                ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                    PEGameElement.GetStandarddWaitForAction(this.characterMove, characterMoveOrder + 2));
                            }

                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                        PEMainCharacter.GetAnimationWalkStart(characterMoveOrder + 3));

                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                        PEMainCharacter.GetAnimationActionKillArrow(characterMoveOrder + 3));

                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                        PEMainCharacter.GetActivationActioKillArrow());

                            // Only the fire artefact adds steps here; the none and stone artefacts
                            // fall through to the kill below.
                            if (((PEMainCharacter)upElement.GetElementActions()).GetCurrentArefact()
                                == PEValuesMapping.ARTEFACT_NONE)
                            {
                                //nothing the character is dying on the platform
                            }
                            else
                                if (((PEMainCharacter)upElement.GetElementActions()).GetCurrentArefact()
                                == PEValuesMapping.ARTEFACT_STONE)
                            {
                                //nothing, because what's running to the door is a corpse no the orginal character
                            }
                            else
                                if (((PEMainCharacter)upElement.GetElementActions()).GetCurrentArefact()
                                == PEValuesMapping.ARTEFACT_FIRE)
                            {
                                //make the character hide itself
                                this.currentPlayableCharacter.GetComponent<PEElementInfo>().MarkForDestruction(true);

                                //move the corps back to it's initial position
                                RemoveCorpsFromLine(this.currentPlayableCharacter.GetComponent<PEElementInfo>(), true);

                                ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).
                                    AddRenderAction(PEGameElement.GetTimeWaitAction(0.1f, characterMoveOrder + 3));

                                ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).
                                                        AddRenderAction(PEMainCharacter.GetAnimationActionStartFire(characterMoveOrder + 4));

                                ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).
                                                        AddRenderAction(PEMainCharacter.GetAnimationActionEndFire(characterMoveOrder + 5));

                                // Looks up the element one floor under the playable character's
                                // simulated position, passing the spike-hole tag as the exclusion
                                // tag to GetInfoForCoordinate.
                                PEElementInfo spikeHole = GetBelowElement(this.currentPlayableCharacter.GetComponent<PEElementInfo>(),
                                                        true,
                                                        PEValuesMapping.TAG_SPIKE_HOLE_TILE,
                                                        false);

                                if (spikeHole != null)
                                {
                                    // A spike hole found under the character is set alight with
                                    // ApplyFireOn, with 1.2 as its second argument.
                                    ApplyFireOn(spikeHole, 1.2f);
                                }
                            }

                            // Runs for every artefact value: the current character is killed and
                            // the element in the doorway is removed from the corpse line.
                            KillCurrentCharacter();
                            RemoveCorpsFromLine(upElement, false);
                        }
                        else
                            if (upElement.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE)
                        {
                            ((PEFireCircuitGroundTile)upElement.GetElementActions()).AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFall(0));

                            // A movable powder circuit in the doorway plays its fall animation at
                            // order 0 and is flagged for destruction.
                            upElement.MarkForDestruction(false);
                        }
                    }
                }
                else
                {
                    ((PEDoorTile)door.GetElementActions()).open = true;
                    // Opening clears the obstacle flag so the cell can be entered. The open
                    // animation is queued at order 2.
                    door.isAnObstacle = false;
                    ((PEDoorTile)door.GetElementActions()).AddRenderAction(PEDoorTile.GetOpenAnimationAction(2));

                    //Make corps fall if necessary
                    PEElementInfo corpse = GetAboveElement(door, false, true, string.Empty, false);
                    // GetAboveElement on the door returns whatever rests on top of it, called
                    // corpse here but not filtered by tag.
                    if (corpse != null)
                    {
                        // The element above falls through the opened door, pushed down after a 0.3
                        // delay.
                        PushUpDown(corpse, PEDirections.Down, 0.3f);
                    }
                }
            }
            else
                if (linkedGO.tag == PEValuesMapping.TAG_BRIDGE_TILE)
            {
                // Bridges use the same burning-box wait as doors, after their queued actions are
                // cleared.
                PEElementInfo bridge = linkedGO.GetComponent<PEElementInfo>();
                ((PEBridgeTile)bridge.GetElementActions()).RemoveAllRenderAction();

                if (((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox != null
                    || wasaboxburning != null)
                {
                    if (((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox != null)
                    {
                        wasaboxburning = ((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox;
                    }

                    Animator animator = ((PEBoxElement)wasaboxburning.GetElementActions()).boxAnimator;

                    AnimationClip clip = PEGameElement.GetAnimationClipNamed("box_burn", animator);

                    ((PEBridgeTile)bridge.GetElementActions()).AddRenderAction
                        (PEGameElement.GetWaitForAnimationEnd(clip, animator, 0));

                    ((PEActivatorTile)activator.GetElementActions()).wasABurningWoodBox = null;
                }

                // When IsOpen is true, the bridge is set to not open and its cell stays walkable
                // but becomes deadly. Whatever stands on it falls, each case queuing a time wait,
                // a fall animation and an instant move down.
                if (((PEBridgeTile)bridge.GetElementActions()).IsOpen())
                {
                    ((PEBridgeTile)bridge.GetElementActions()).open = false;
                    // canWalkOn stays true in both bridge branches; only isDeadlyToWalkOn changes,
                    // true here and false when opening.
                    bridge.canWalkOn = true;
                    bridge.isDeadlyToWalkOn = true;

                    // Ties the bridge animation to characterMove at order 0, once, so the bridge
                    // changes only after the character's move is shown.
                    if (this.characterMove != null &&
                        !((PEBridgeTile)bridge.GetElementActions()).IsAWaitingActionExistForOrder(0))
                    {
                        ((PEBridgeTile)bridge.GetElementActions()).AddRenderAction(
                                PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
                    }

                    ((PEBridgeTile)bridge.GetElementActions()).AddRenderAction(PEBridgeTile.GetCloseAnimationAction(2));

                    // Only the single element directly above the bridge is handled; null means
                    // nothing is standing on it.
                    PEElementInfo upElement = GetAboveElement(bridge, false, true, string.Empty, false);
                    if (upElement != null)
                    {
                        // Seconds each falling element waits, at order 1 or 2, before its fall
                        // animation starts.
                        float delayFall = 0.3f;

                        // A box falls at orders 2 to 4: wait, fall animation, then an instant move
                        // down. It is then flagged for destruction.
                        if (upElement.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                        {
                            if(this.characterMove != null &&
                                !((PEBoxElement)upElement.GetElementActions()).IsAWaitingActionExistForOrder(0))
                            {
                                ((PEBoxElement)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
                            }
                             //time to wait while character is falling
                            ((PEBoxElement)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetTimeWaitAction(delayFall, 2));
                            
                            ((PEBoxElement)upElement.gameObject.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEBoxElement.GetAnimationActionFall(3));

                            ((PEBoxElement)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetInstantMoveAction(PEDirections.Down, 4));
                            
                            // The simulated floor is set to 0 immediately so later simulation this
                            // turn treats the element as gone from the bridge, while the render
                            // actions show the fall afterwards.
                            upElement.SetSimulatedFloor(0);

                            // Flagged with false, so the element is removed by the next
                            // CleanCurrentMap rather than kept for another pass.
                            upElement.MarkForDestruction(false);
                        }
                        else
                            if (upElement.gameObject.tag == PEValuesMapping.TAG_CHARACTER)
                        {
                            ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEGameElement.GetTimeWaitAction(delayFall, 1));

                            ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEMainCharacter.GetAnimationActionKillFall(2));

                            ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEGameElement.GetInstantMoveAction(PEDirections.Down, 3));

                            // The simulated floor is set to 0 both before and after queuing the
                            // kill-fall activation action.
                            this.currentPlayableCharacter.GetComponent<PEElementInfo>().SetSimulatedFloor(0);

                            ((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEMainCharacter.GetActivationActionKillFall());

                            this.currentPlayableCharacter.GetComponent<PEElementInfo>().SetSimulatedFloor(0);
                            
                            // mustReturnOnIdle is cleared before KillCurrentCharacter is called.
                            mustReturnOnIdle = false;
                            KillCurrentCharacter();

                            // Passes true to RemoveCorpsFromLine for the killed character, as in
                            // the fire case above.
                            RemoveCorpsFromLine(this.currentPlayableCharacter.GetComponent<PEElementInfo>(), true);
                        }else if (upElement.gameObject.tag == PEValuesMapping.TAG_CORPS) {
                            // A corpse on the bridge follows the character's fall sequence, but
                            // first waits on characterMove at order 0 like the other falling
                            // elements.
                            if(this.characterMove != null && 
                                !((PEMainCharacter)upElement.GetElementActions()).IsAWaitingActionExistForOrder(0))
                            {
                                ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                            PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
                            }

                            //time to wait while character is falling
                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetTimeWaitAction(delayFall, 1));

                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                PEMainCharacter.GetAnimationActionKillFall(2));

                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetInstantMoveAction(PEDirections.Down, 3));

                            // Drops the corpse to simulated floor 0 before it is removed from the
                            // corpse line.
                            upElement.SetSimulatedFloor(0);

                            ((PEMainCharacter)upElement.GetElementActions()).AddRenderAction(
                                                            PEMainCharacter.GetActivationActionKillFall());

                            RemoveCorpsFromLine(upElement.GetComponent<PEElementInfo>(), true);
                        }
                        else
                            if (upElement.gameObject.tag == PEValuesMapping.TAG_POWDER_BOX)
                        {
                            // A powder box, driven as PEOilBarrelElement, falls with the same
                            // orders 0 to 3 as the corpse and is then flagged for destruction.
                            if (this.characterMove != null &&
                                !((PEOilBarrelElement)upElement.GetElementActions()).IsAWaitingActionExistForOrder(0))
                            {
                                ((PEOilBarrelElement)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
                            }
                            //time to wait while powder box is falling
                            ((PEOilBarrelElement)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetTimeWaitAction(delayFall, 1));

                            ((PEOilBarrelElement)upElement.gameObject.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEOilBarrelElement.GetAnimationActionFall(2));

                            ((PEOilBarrelElement)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetInstantMoveAction(PEDirections.Down, 3));

                            upElement.SetSimulatedFloor(0);

                            upElement.MarkForDestruction(false);
                        }
                        else
                            if (upElement.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE)
                        {
                            // A movable powder circuit falls the same way and adds a
                            // circuit-removal animation at order 4 after the move down.
                            if (this.characterMove != null &&
                                !((PEFireCircuitGroundTile)upElement.GetElementActions()).IsAWaitingActionExistForOrder(0))
                            {
                                ((PEFireCircuitGroundTile)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
                            }
                            //time to wait while powder box is falling
                            ((PEFireCircuitGroundTile)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetTimeWaitAction(delayFall, 1));

                            ((PEFireCircuitGroundTile)upElement.gameObject.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEFireCircuitGroundTile.GetAnimationActionFall(2));

                            ((PEFireCircuitGroundTile)upElement.GetElementActions()).AddRenderAction(
                                                PEGameElement.GetInstantMoveAction(PEDirections.Down, 3));

                            upElement.SetSimulatedFloor(0);
                            
                            ((PEFireCircuitGroundTile)upElement.gameObject.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
                                                PEFireCircuitGroundTile.GetRemoveCircuitAnimation(4));

                            upElement.MarkForDestruction(false);
                        }
                    }
                }
                else
                {
                    ((PEBridgeTile)bridge.GetElementActions()).open = true;
                    // Opening makes the bridge safe to cross. Its open animation uses order 1,
                    // while closing uses order 2.
                    bridge.canWalkOn = true;
                    bridge.isDeadlyToWalkOn = false;
                    if (this.characterMove != null &&
                        !((PEBridgeTile)bridge.GetElementActions()).IsAWaitingActionExistForOrder(0))
                    {
                        ((PEBridgeTile)bridge.GetElementActions()).AddRenderAction(
                                PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
                    }

                    ((PEBridgeTile)bridge.GetElementActions()).AddRenderAction(PEBridgeTile.GetOpenAnimationAction(1));
                }
            }
        }
    }

    /// <summary>
    /// Get the four neighbour of the target
    /// </summary>
    /// <param name="simulated">if true, the simulated neighbours will be returned</param>
    private List<PEElementInfo> GetTheFourNeighbours(PEElementInfo target, bool simulated)
    {
        // Scans every element on the target's floor and keeps those one step north, south, east or
        // west of it. All elements sharing a neighbour cell are returned, so the list can hold
        // more than four entries or be empty.
        List<PEElementInfo> result = new List<PEElementInfo>();

        List<PEElementInfo> elements;
        Vector3 pos;

        // With simulated true, both the floor and the position come from the simulated state set
        // during this turn; otherwise the IsoTransform position and real Floor are used.
        if (simulated)
        {
            elements = GetElementInfoFloor(target.GetSimulatedFloor());
            pos = target.GetSimulatedlocation();
        }
        else
        {
            elements = GetElementInfoFloor(target.Floor);
            pos = target.GetComponent<IsoTransform>().Position;
        }

        foreach (PEElementInfo info in elements)
        {
            if (info.GetComponent<IsoTransform>().Position == (pos + PEDirections.Nord) ||
                info.GetComponent<IsoTransform>().Position == (pos + PEDirections.Sud) ||
                info.GetComponent<IsoTransform>().Position == (pos + PEDirections.Est) ||
                info.GetComponent<IsoTransform>().Position == (pos + PEDirections.West))
            {
                // Excludes the target itself in case it also matches one of the four offset
                // positions.
                if (info != target)
                {
                    result.Add(info);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Meant to run between turns. It removes flagged elements, empties the queued corpse-line
    /// removals, clears characterMove and copies each element's real floor into its simulated
    /// floor.
    /// </summary>
    private void CleanCurrentMap()
    {
        // Iterates a ToArray copy because flagged elements are removed from currentPlatformMap
        // inside the loop.
        foreach (PEElementInfo info in this.currentPlatformMap.ToArray())
        {
            if (info.IsMarkedForDestruction())
            {
                // An element flagged to be destroyed on the next cleanup is re-flagged with false
                // and stays in the map this pass, so removal takes two cleanups.
                if (info.IsToBeDestrucOnNextCleanup())
                {
                    info.MarkForDestruction(false);
                }
                else
                {
                    this.currentPlatformMap.Remove(info);
                    // The element is dropped from the map before Unity's Destroy, which takes
                    // effect at the end of the frame.
                    UnityEngine.Object.Destroy(info.gameObject);
                }
            }
        }

        //check for no longer needed corps lined up.
        foreach (PEElementInfo info in this.corpsToBeRemovedFromLine.ToArray())
        {
            // Each queued corpse is taken off the pending list before RemoveCorpsFromLine runs on
            // it, again through a copied array.
            this.corpsToBeRemovedFromLine.Remove(info);
            RemoveCorpsFromLine(info, false);
        }

        this.characterMove = null;

        //Reset simulated floor
        List<PEElementInfo> simulatedElements = GetElementInfoIsStatic(true);
        // Static and non-static elements are both collected, so every element from the two lists
        // has its simulated floor reset.
        simulatedElements.AddRange(GetElementInfoIsStatic(false));

        foreach (PEElementInfo element in simulatedElements)
        {
            element.SetSimulatedFloor(element.Floor);
        }
    }

    /// <summary>
    /// Recursive test of whether info can step one cell in direction. With chaine true, a movable
    /// obstacle ahead is pushed, and the test continues from that obstacle. For example, a box
    /// pushed into a second box passes only if the cell past the second box is free and its ground
    /// check succeeds.
    /// </summary>
    bool CanMove(PEElementInfo info, Vector3 direction, bool simulated, bool chaine = true)
    {
        // PEDirections.None is always allowed, with no lookups.
        if (direction == PEDirections.None)
            return true;

        PEElementInfo target = null;

        if (simulated)
            target = GetInfoForCoordinate(NormalizeCoordinate(info, true) + direction,
                                        true,
                                        PEValuesMapping.TAG_FX_ARROW,
                                        false);
        else
        {
            // Arrow effects are passed as the exclusion tag, so they do not count as the element
            // ahead.
            target = GetInfoForCoordinate(NormalizeCoordinate(info, false) + direction, false,
                                        PEValuesMapping.TAG_FX_ARROW, false);

            // In the real (non-simulated) check, an open door is looked through, and the element
            // standing in the doorway becomes the target instead of the door.
            if (target != null && target.tag == PEValuesMapping.TAG_DOOR_TILE)
            {
                if (((PEDoorTile)target.GetElementActions()).IsOpen())
                {
                    List<PEElementInfo> infosOnDoorPos =
                        GetInfosForCoordinate(NormalizeCoordinate(info, false) + direction, false);

                    string[] exlusionDoor = { PEValuesMapping.TAG_DOOR_TILE, PEValuesMapping.TAG_FX_ARROW };
                    PEElementInfo upElement = GetFirstElementWithoutTag(infosOnDoorPos, exlusionDoor);

                    if (upElement != null)
                    {
                        target = upElement;
                    }
                }
            }
        }

        if (target != null)
        {
            if (target.IsAnObstacle())
            {
                if (chaine)
                {
                    // A static obstacle ends the chain, since it cannot be pushed.
                    if (target.IsStatic())
                    {
                        return false;
                    }

                    //If an element which is static & obstacle & marked for destruction is on the map (means
                    //it will be destroyed WHEN THE CHAIN MOVE OCCURS), ignore it, else test if chaine can move farther on.
                    //This avoid some issues ex: when on a burning spikehole, the burning box forbids the chaine to push
                    if (target.IsMarkedForDestruction() == false)
                    {
                        // The recursion always checks the next link against the real state
                        // (simulated false), whatever the caller asked for.
                        return CanMove(target, direction, false, true);
                    }
                }
                else
                {
                    // Without chaining, any obstacle blocks the move.
                    return false;
                }
            }
            else
            {
                // The cell ahead is occupied but not an obstacle, so the answer depends on the
                // ground beyond the mover's floor tile.
                return CheckGroundStat(info, direction, simulated);
            }

            // Reached only for a chained obstacle that is already flagged for destruction; it is
            // treated as absent and the move is allowed.
            return true;
        }
        else
        {
            // With nothing ahead, only the ground decides.
            return CheckGroundStat(info, direction, simulated);
        }
    }

    /// <summary>
    /// Turns the ground state into a yes or no. Both walkable ground and no ground at all allow the
    /// move; only a blocking tile refuses it.
    /// </summary>
    private bool CheckGroundStat(PEElementInfo info, Vector3 direction, bool simulated)
    {
        GroundStates state = CheckWakableGround(info, direction, simulated);

        switch (state)
        {
            case GroundStates.Blokage:
                return false;

            case GroundStates.Wakable:
                return true;

            case GroundStates.NoGround:
                return true;
            default:
                // Any other enum value is logged as an error and the move is refused.
                PEDebugUtils.LogError(this.GetType(),
                    "CheckWakableGround for : " + info.gameObject.name +
                    " do not returned walid ground state, should not happend !");
                return false;
        }
    }

    /// <summary>
    /// Checks the tile next to the one the element stands on. It finds the floor element one floor
    /// below upperElement, then looks at the cell one step in direction from that floor's real
    /// position.
    /// </summary>
    private GroundStates CheckWakableGround(PEElementInfo upperElement, Vector3 direction, bool simulated)
    {
        //Find the floor under the object we want to check
        PEElementInfo floor = GetBelowElement(upperElement, simulated);
        if (floor != null)
        {
            //If a floor is found, take it position and test if we can exclude limits from play area
            PEElementInfo target = GetInfoForCoordinate(floor.gameObject.GetComponent<IsoTransform>().Position + direction,
                                                        false);
            // An existing tile counts as walkable only if it is not flagged for destruction and
            // allows walking on; any other existing tile blocks.
            if (target != null)
            {
                //If limit can be excluded then let it be replaced by the floor and exclude floor.
                if (target.IsMarkedForDestruction() == false && target.CanWalkOn())
                {
                    return GroundStates.Wakable;
                }

                return GroundStates.Blokage;
            }

            //If no limit can be found, just replace limit by floor
            return GroundStates.NoGround;
        }
        else
        {
            //If no floor is found, just let the chaine goes.
            return GroundStates.NoGround;
        }
    }

    /// <summary>
    /// For every active GameObject in the named scene, moves it up to the band for platform
    /// newPlatformIndex. It also puts the object on the under layer and parks its floor at -200
    /// after saving the real floor into the simulated floor. For example, with yOffsetTiles 10, a
    /// snap y of 0.5, index 2 and a platform offset of 1, the shift is 10 × 0.5 × 2 + 1 × 0.5 =
    /// 10.5.
    /// </summary>
    private void PrepNewLoadedPlatform(string sceneName)
    {
        foreach (GameObject gO in FindObjectsOfType(typeof(GameObject)))
        {
            if (gO.scene.name == sceneName)
            {
                IsoTransform isoTrans = gO.GetComponent<IsoTransform>();
                if (isoTrans != null)
                {
                    isoTrans.Translate(new Vector3(0,
                                                    this.yOffsetTiles * this.gameController.GetSnapDistances().y * this.newPlatformIndex +
                                                    (this.platformPositionOffsets[this.newPlatformIndex] * this.gameController.GetSnapDistances().y),
                                                    0));
                }
                else
                {
                    PEDebugUtils.NoIsoTransform(this.GetType(), gO);
                }

                // The layer is changed on the GameObject itself, not on its children.
                gO.layer = LayerMask.NameToLayer(PEValuesMapping.LAYER_UNDER);
                PEElementInfo info = gO.GetComponent<PEElementInfo>();
                if (info != null)
                {
                    info.SetSimulatedFloor(info.Floor);

                    // -200 places the element outside any real floor. SetElementsSceneForLayer
                    // restores it from the saved simulated floor when called with initPlatform
                    // false.
                    info.Floor = -200;
                }
            }
        }
    }

    public void GoToGoodEnd()
    {
        // Sets the pre-end cinematic as the next scene and starts the GUI fade-in.
        this.gui.SetNextSceneToLoad(PEValuesMapping.SCENENAME_PREENDCINEMATIC);
        this.gui.FadeIn();
    }

    /// <summary>
    /// Completed callback for each additive scene load; initLoading is the index in platformList of
    /// the scene that has just finished loading. In cinematic or secret mode, or for the current
    /// platform, the scene goes on the current layer. Exactly one above the current platform goes
    /// on the next layer, further ahead goes on the under layer, and those two also have their
    /// particles killed. A scene with an index below the current platform matches no branch and is
    /// left as loaded.
    /// </summary>
    public void Init(AsyncOperation op)
    {
        //Set the level into layer under/next/current for the reaction animation(particules!) to happend before the level is even completely obscurated by the fadeOut.
        //Deactivation of the revious platform is done in the GUI fadeOut callback
        if (gameController.IsCinematicModeOn() == true ||
            gameController.IsSecretModeOn() == true ||
            initLoading == gameController.GetCurrentPlatform())
        {
            SetElementsSceneForLayer(this.platformList[this.initLoading], PEValuesMapping.LAYER_CURRENT, true, this.initLoading);
        }
        else
            if (initLoading > gameController.GetCurrentPlatform() + 1)
        {
            SetElementsSceneForLayer(this.platformList[this.initLoading], PEValuesMapping.LAYER_UNDER, true, this.initLoading);
            this.KillSceneParticules(this.platformList[this.initLoading]);
        }
        else
            if (initLoading == gameController.GetCurrentPlatform() + 1)
        {
            SetElementsSceneForLayer(this.platformList[this.initLoading], PEValuesMapping.LAYER_NEXT, true, this.initLoading);
            this.KillSceneParticules(this.platformList[this.initLoading]);
        }

        // Moves to the next scene in platformList. Loading goes on while fewer than
        // maxPlatformAtOnce scenes lie at or above the current platform. For example, with the
        // current platform at 0 and a maximum of 3, scenes 0, 1 and 2 load, and then initLoading
        // is 3 and loading stops.
        this.initLoading++;

        if (this.initLoading - gameController.GetCurrentPlatform() < this.maxPlatformAtOnce &&
            this.initLoading < this.platformList.Length)
        {
            this.loadinOp = SceneManager.LoadSceneAsync(this.platformList[this.initLoading], LoadSceneMode.Additive);
            // Registering Init again chains the loads, so scenes load one at a time, each after
            // the previous completes.
            this.loadinOp.completed += Init;
        }
        else
        {
            // After the last load, outside cinematic mode, the chapter name is taken from the
            // active scene and start-activated tiles are checked. Then the character and elements
            // spawn, the board renders and player input is enabled, in that order.
            if (gameController.IsCinematicModeOn() == false)
            {
                this.gameController.SetCurrentChapterName(SceneManager.GetActiveScene().name);
                CheckStartActivatedTiles();

                this.SpawnACharacter(true);
                this.SpawnElements(true);

                Render();

                this.CalculatePossiblePlayerMove();
                this.gameController.SetPlayerMoveInputActive(true);
            }

            PEMusicManager.GetInstance().PlayMusicFor(gameController.GetCurrentChapterName());

            this.gui.FadeOut();

            // An ad is attempted only in the Free build, and not in start-choice or boss-fight
            // mode.
            if (this.gameController.GetBuildType() == PEGameController.BuildType.Free &&
                this.gameController.IsStartChoiceModeOn() == false &&
                this.gameController.IsBossFightModeOn() == false)
            {
                this.gameController.TryAnAd(false);
            }

            if (this.thirdPartyCameraMove && this.gameController.IsCinematicModeOn() == false &&
                this.cameraThirdPartyAnimator != null)
            {
                this.cameraThirdPartyAnimator.SetTrigger("enter");
            }

            //Analytics

            string levelName = this.gameController.GetCurrentChapterName() + "-" + this.platformList[this.currentPlatform];

            // The analytics level name is the chapter name, a dash, and the scene name of
            // currentPlatform, not the last scene loaded.
            AnalyticsEvent.LevelStart(levelName);
        }
    }

    /// <summary>
    /// Applies a layer and floor band to every root object of a loaded scene. Current-layer
    /// elements are registered in currentPlatformMap and initialized. Next-layer floors are parked
    /// at -100, and under-layer floors at -200 minus platformNumber, unless boss-fight mode is on.
    /// With initPlatform true, the objects are also moved up to their platform's vertical band.
    /// </summary>
    private void SetElementsSceneForLayer(string sceneName, string layerName, bool initPlatform, int platformNumber)
    {
        //Found by scene name
        GameObject[] levelTiles = SceneManager.GetSceneByName(sceneName).GetRootGameObjects();

        foreach (GameObject levelTile in levelTiles)
        {
            Animator[] animators = levelTile.GetComponentsInChildren<Animator>();

            foreach (Animator animator in animators)
            {
                // Every Animator under the root gets a PEEndAnimationNotificationNone component if
                // it does not already have one.
                if (animator.gameObject.GetComponent<PEEndAnimationNotificationNone>() == null)
                {
                    animator.gameObject.AddComponent<PEEndAnimationNotificationNone>();
                }
            }

            IsoTransform isoTrans = levelTile.GetComponent<IsoTransform>();

            if (layerName == PEValuesMapping.LAYER_CURRENT)
            {
                this.SetLayerRecursively(levelTile, LayerMask.NameToLayer(PEValuesMapping.LAYER_CURRENT));

                PEElementInfo info = levelTile.GetComponent<PEElementInfo>();

                if (isoTrans != null && info != null)
                {
                    // When a platform is being activated again rather than first loaded, Floor is
                    // restored from the simulated floor, where the real floor was saved before
                    // parking.
                    if (initPlatform == false)
                    {
                        info.Floor = info.GetSimulatedFloor();
                    }

                    info.SetSimulatedFloor(info.Floor);
                    
                    // Cosmetic-only elements get their layer and floors set but are not
                    // initialized or added to currentPlatformMap.
                    if (!info.isCosmeticOnly())
                    {
                        info.SetSimulatedLoaction(isoTrans.Position);
                        Component puzzleElement = info.GetElementActions();
                        if (puzzleElement != null)
                        {
                            ((PEGameElement)puzzleElement).Initialize();
                        }
                        else
                        {
                            PEDebugUtils.NoPEGameElement(this.GetType(), levelTile);
                        }

                        // currentPlatformMap is appended to without any duplicate check.
                        this.currentPlatformMap.Add(info);
                    }

                }
                else
                {
                    PEDebugUtils.NoIsoTransform(this.GetType(), levelTile);
                }
            }
            else
                if (layerName == PEValuesMapping.LAYER_NEXT)
            {
                this.SetLayerRecursively(levelTile, LayerMask.NameToLayer(PEValuesMapping.LAYER_NEXT));

                PEElementInfo info = levelTile.GetComponent<PEElementInfo>();

                if (info != null)
                {
                    if (initPlatform == false)
                    {
                        info.Floor = info.GetSimulatedFloor();
                    }
                    info.SetSimulatedFloor(info.Floor);

                    //Move all element not on the current platform away in negatives floor
                    if (!this.gameController.IsBossFightModeOn())
                    {
                        info.Floor = -100;
                    }
                }
            }
            else
                    if (layerName == PEValuesMapping.LAYER_UNDER)
            {
                this.SetLayerRecursively(levelTile, LayerMask.NameToLayer(PEValuesMapping.LAYER_UNDER));

                PEElementInfo info = levelTile.GetComponent<PEElementInfo>();

                if (info != null)
                {
                    if (initPlatform == false)
                    {
                        info.Floor = info.GetSimulatedFloor();
                    }

                    info.SetSimulatedFloor(info.Floor);

                    if (!this.gameController.IsBossFightModeOn())
                    {
                        // Each platform below gets its own floor band, for example platform 3 goes
                        // to -203, so elements from different parked platforms do not share a
                        // floor number.
                        info.Floor = -200 - (platformNumber);
                    }
                }
            }
            else if (layerName == PEValuesMapping.LAYER_DEFAULT)
            {
                this.SetLayerRecursively(levelTile, LayerMask.NameToLayer(PEValuesMapping.LAYER_DEFAULT));
            }

            if (initPlatform)
            {
                if (isoTrans != null)
                {
                    // Uses the same vertical offset formula as PrepNewLoadedPlatform, with
                    // platformNumber as the index.
                    isoTrans.Translate(new Vector3(0,
                                                    this.yOffsetTiles * this.gameController.GetSnapDistances().y * platformNumber +
                            (this.platformPositionOffsets[platformNumber] * this.gameController.GetSnapDistances().y),
                                                    0));
                }
                else
                {
                    PEDebugUtils.NoIsoTransform(this.GetType(), levelTile);
                }
            }
        }
    }

    /// <summary>
    /// Compares every pair in currentPlatformMap by the string form of their IsoTransform
    /// positions, so positions that format the same count as equal. Both objects of each matching
    /// pair are added, so an object that shares its cell with several others appears more than
    /// once.
    /// </summary>
    private List<GameObject> CheckSameCoordinateOnCurrentPlatform()
    {
        List<GameObject> superPoseGo = new List<GameObject>();

        if (this.currentPlatformMap != null && this.currentPlatformMap.Count > 0)
        {
            for (int i = 0; i < this.currentPlatformMap.Count; i++)
            {
                string coord = this.currentPlatformMap[i].gameObject.GetComponent<IsoTransform>().Position.ToString();

                for (int j = i + 1; j < this.currentPlatformMap.Count; j++)
                {
                    string coord2 = this.currentPlatformMap[j].gameObject.GetComponent<IsoTransform>().Position.ToString();

                    if (coord2 == coord)
                    {
                        superPoseGo.Add(this.currentPlatformMap[j].gameObject);
                        superPoseGo.Add(this.currentPlatformMap[i].gameObject);
                    }
                }
            }
        }

        return superPoseGo;
    }

    /// <summary>
    /// Builds the position one floor below info, with the y value in world units. It adds the
    /// current platform's band offset and the platform offset, each scaled by snap y. For example,
    /// floor 3, snap y 0.5, currentPlatform 2, yOffsetTiles 10 and offset 1 give 2 × 0.5 + 2 × 10 ×
    /// 0.5 + 1 × 0.5 = 11.5. The band used is always that of currentPlatform.
    /// </summary>
    private PEElementInfo GetBelowElement(PEElementInfo info, bool simulated, string exclusionTag = "", bool inverseExclusion = false)
    {
        Vector3 pos;

        if (simulated)
        {
            pos = new Vector3(info.GetSimulatedlocation().x,
                            ((info.GetSimulatedFloor() - 1) * this.gameController.GetSnapDistances().y) +
                            this.currentPlatform * (this.yOffsetTiles * this.gameController.GetSnapDistances().y) +
                            (this.platformPositionOffsets[this.currentPlatform] *
                                this.gameController.GetSnapDistances().y),
                            info.GetSimulatedlocation().z);
        }
        else
        {
            pos = new Vector3(info.gameObject.GetComponent<IsoTransform>().Position.x,
                        ((info.Floor - 1) * this.gameController.GetSnapDistances().y) +
                        this.currentPlatform * (this.yOffsetTiles * this.gameController.GetSnapDistances().y) +
                        (this.platformPositionOffsets[this.currentPlatform] *
                            this.gameController.GetSnapDistances().y),
                        info.gameObject.GetComponent<IsoTransform>().Position.z);
        }

        // The final lookup is always made against the real (non-simulated) state, even when the
        // position was taken from simulated values.
        return GetInfoForCoordinate(pos, false, exclusionTag, inverseExclusion);
    }
}
