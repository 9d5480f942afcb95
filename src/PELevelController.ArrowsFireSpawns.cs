/*
 * Resolves arrow impacts, spreading fire, spawner output and river-pushed box chains for a
 * platform level by queuing render actions on elements at fixed orders, so their animations run in
 * sequence later. ArrowProcessObstacle picks a reaction by tag and reports whether the arrow keeps
 * flying. A character carrying the fire artefact hands off to ApplyFireOn, which walks connected
 * circuit tiles and nearby flammable elements recursively, adding 0.1 s of delay per step.
 * SpawnElements fires boulder launchers on their frequency, refills box generators and settles
 * collisions at each spawn cell. CascadeCheckRiverBox follows boxes along a flow direction looking
 * for a stone corpse. These methods share currentPlatformMap, characterMove and
 * characterMoveOrder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.UltimateIsometricToolkit.Scripts.Core;

/// <summary>
/// Main level controller for platform stages.
/// Each controller stands for a specific platform stage and
/// could not spawn elements outside its borders.
/// Attach this to a Grid element.
/// </summary>
public partial class PELevelController : MonoBehaviour
{

    /// <summary>
    /// Tell the element how to behave when impacted by an arrow.
    /// </summary>
    /// <param name="obsInfo"></param>
    /// <returns>true if should continue flying, false if should stop.</returns>
    private bool ArrowProcessObstacle(PEElementInfo obsInfo)
    {
        // Arrow impact on a box or similar element.
        if (obsInfo.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
        {
            // The damage level is read before any action is queued, so currentDamage + 1 is the
            // level this hit produces; every later test and animation uses that value.
            int currentDamage = ((PEBoxElement)obsInfo.GetElementActions()).GetCurrentDamage();
            // The wait on the character's move is added at most once per element for the impact
            // order, so a second hit in the same pass does not stack another wait at that order.
            if (characterMove != null && !((PEBoxElement)obsInfo.GetElementActions()).IsAWaitingActionExistForOrder(PEValuesMapping.ATTACH_CHARACTER_IMPACT_RENDER_ORDER))
            {
                ((PEBoxElement)obsInfo.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, PEValuesMapping.ATTACH_CHARACTER_IMPACT_RENDER_ORDER));
            }
            // Destroy once the new level passes the maximum. Example: with max damage 2, a box at
            // damage 2 reaches 3 > 2 and is destroyed; a box at damage 1 reaches 2, which is not >
            // 2, so it plays the damage animation for level 2 instead.
            if (currentDamage + 1 > ((PEBoxElement)obsInfo.GetElementActions()).GetMaxDamage())
            {
                ((PEBoxElement)obsInfo.GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroy(PEValuesMapping.PC_DAMAGE_ANIMATION_RENDER_ORDER));
                // The box is flagged for removal at once, while its destroy animation is only
                // queued and runs at the damage render order.
                obsInfo.MarkForDestruction(true);
                // A box made by a generator keeps a link to it; the generator is then held until
                // the box's "boxBreaks" clip ends on the box animator before its own move-order
                // actions run.
                if (((PEBoxElement)obsInfo.GetElementActions()).GetAttachedGenerator() != null)
                {
                    PEElementInfo attGen = ((PEBoxElement)obsInfo.GetElementActions()).GetAttachedGenerator();
                    AnimationClip boxBreaks = PEGameElement.GetAnimationClipNamed("boxBreaks", ((PEBoxElement)obsInfo.GetElementActions()).boxAnimator);
                    ((PEBoxGenerator)attGen.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(boxBreaks, ((PEBoxElement)obsInfo.GetElementActions()).boxAnimator, PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER));
                }
            }
            else
            {
                ((PEBoxElement)obsInfo.GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDamage(currentDamage + 1, PEValuesMapping.PC_DAMAGE_ANIMATION_RENDER_ORDER));
            }
            // Every box path ends here, so a box stops the arrow whether it was only damaged or
            // destroyed.
            return false;
        }
        // Arrow impact on a door.
        else if (obsInfo.gameObject.tag == PEValuesMapping.TAG_DOOR_TILE)
        {
            // returns TRUE and let the arrow FLY THROUGH a door if is open, else it returns false.
            if (!((PEDoorTile)obsInfo.GetElementActions()).IsOpen())
            {
                return false;
            }
            return true;
        }
        else if (obsInfo.gameObject.tag == PEValuesMapping.TAG_POWDER_BOX)
        {
            // A barrel that is already destroyed takes no more damage but still stops the arrow
            // through the return below.
            if (!((PEOilBarrelElement)obsInfo.GetElementActions()).IsDestroyed())
            {
                // Same threshold rule as for boxes: a barrel at damage 2 with max damage 2 is
                // destroyed by the hit, and one at damage 1 moves to level 2.
                int currentDamageO = ((PEOilBarrelElement)obsInfo.GetElementActions()).GetCurrentDamage();
                if (characterMove != null && !((PEOilBarrelElement)obsInfo.GetElementActions()).IsAWaitingActionExistForOrder(PEValuesMapping.ATTACH_CHARACTER_IMPACT_RENDER_ORDER))
                {
                    ((PEOilBarrelElement)obsInfo.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, PEValuesMapping.ATTACH_CHARACTER_IMPACT_RENDER_ORDER));
                }
                if (currentDamageO + 1 > ((PEOilBarrelElement)obsInfo.GetElementActions()).GetMaxDamage() && !((PEOilBarrelElement)obsInfo.GetElementActions()).IsDestroyed())
                {
                    ((PEOilBarrelElement)obsInfo.GetElementActions()).AddRenderAction(PEOilBarrelElement.GetAnimationActionDestroy(PEValuesMapping.PC_DAMAGE_ANIMATION_RENDER_ORDER));
                    ((PEOilBarrelElement)obsInfo.GetElementActions()).SetDestroyed();
                    // Unlike a box, a destroyed barrel is not marked for destruction here; it is
                    // set destroyed, flagged static and stays in the map.
                    obsInfo.isStatic = true;
                }
                else
                {
                    ((PEOilBarrelElement)obsInfo.GetElementActions()).AddRenderAction(PEOilBarrelElement.GetAnimationActionDamage(currentDamageO + 1, PEValuesMapping.PC_DAMAGE_ANIMATION_RENDER_ORDER));
                }
            }
            return false;
        }
        else if (obsInfo.gameObject.tag == PEValuesMapping.TAG_CORPS)
        {
            // With no artefact the arrow passes over a corpse, and a stone corpse stops it; a
            // corpse with any other artefact leaves this chain and reaches the final return false.
            if (((PEMainCharacter)obsInfo.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
            {
                return true;
            }
            else if (((PEMainCharacter)obsInfo.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
            {
                return false;
            }
        }
        // Arrow impact on the main character.
        else if (obsInfo.gameObject.tag == PEValuesMapping.TAG_CHARACTER)
        {
            // If the main character has been spotted by an arrow, then this will kill him and start the failure animation.
            // Note.. We don't want first the character to come to hold then to get him killed, this instead will delete
            // the owner and the lastRenderAction will be removed!
            if (characterMove != null)
            {
                ((PEMainCharacter)obsInfo.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, characterMoveOrder + 2));
            }
            ((PEMainCharacter)obsInfo.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationWalkStart(characterMoveOrder + 3));
            ((PEMainCharacter)obsInfo.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(characterMoveOrder + 3, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
            ((PEMainCharacter)obsInfo.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillArrow(characterMoveOrder + 3));
            ((PEMainCharacter)obsInfo.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActioKillArrow());
            // Only the fire artefact adds anything here; the none and stone branches queue nothing
            // beyond the kill sequence above.
            if (((PEMainCharacter)obsInfo.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
            {
                // no corpse is spawned if the character is killed!!
            }
            else if (((PEMainCharacter)obsInfo.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
            {
            }
            else if (((PEMainCharacter)obsInfo.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_FIRE)
            {
                // A burning character is marked for removal and taken out of the corpse line, then
                // waits 0.1 s at characterMoveOrder + 3 before starting and ending fire at orders
                // + 4 and + 5, after the impact and kill animations at + 3.
                currentPlayableCharacter.GetComponent<PEElementInfo>().MarkForDestruction(true);
                RemoveCorpsFromLine(currentPlayableCharacter.GetComponent<PEElementInfo>(), true);

                ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(0.1f, characterMoveOrder + 3));
                ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionStartFire(characterMoveOrder + 4));
                ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionEndFire(characterMoveOrder + 5));
                // The fire passes to the element below the character; when nothing is found,
                // nothing ignites.
                PEElementInfo elementBelow = GetBelowElement(currentPlayableCharacter.GetComponent<PEElementInfo>(), true, PEValuesMapping.TAG_SPIKE_HOLE_TILE);
                if (elementBelow != null)
                {
                    // Fire reaches the element below 1.2 s in; each further step in ApplyFireOn
                    // adds 0.1 s, so its neighbours burn at 1.3 s, theirs at 1.4 s and so on.
                    ApplyFireOn(elementBelow, 1.2f);
                }
            }
            // The kill runs after all render actions are queued on the character, whatever his
            // artefact, and the arrow stops.
            KillCurrentCharacter();
            return false;
        }
        else if (obsInfo.gameObject.tag == PEValuesMapping.TAG_BAD_ROOT)
        {
            // A bad root uses the fixed orders 0, 1 and 2: an optional wait on the character's
            // move, then impact, then death.
            if (characterMove != null && !((PEBadRoot)obsInfo.GetElementActions()).IsAWaitingActionExistForOrder(0))
            {
                ((PEBadRoot)obsInfo.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, 0));
            }
            ((PEBadRoot)obsInfo.GetElementActions()).AddRenderAction(PEBadRoot.GetAnimationActionImpact(1));
            ((PEBadRoot)obsInfo.GetElementActions()).AddRenderAction(PEBadRoot.GetDieAnimationAction(2));
            ((PEBadRoot)obsInfo.GetElementActions()).RegisterDead();
            obsInfo.MarkForDestruction(true);
            return false;
        }
        // Elements with any other tag stop the arrow, as does a corpse whose artefact matched
        // neither branch above.
        return false;
    }

    /// <summary>
    /// Queues a burn on element after waitFor seconds and recurses into everything the fire
    /// reaches. Circuit tiles follow their connect flags and ignite flammable elements above the
    /// tiles they reach; other flammable elements spread to their four neighbours and to the
    /// elements above and below. Circuit tiles stop repeat visits through IsBurned, and other
    /// elements through the destruction mark checked on entry.
    /// </summary>
    private void ApplyFireOn(PEElementInfo element, float waitFor)
    {
        // Each step of the spread waits this much longer than the one before. Example: called with
        // 1.2, the first ring burns at 1.3 s and the second at 1.4 s.
        float nextElementSleep = 0.1f;
        // Block circuit start if the last movment isnt finished yet.

        if (element.gameObject.tag == PEValuesMapping.TAG_CIRCUIT_GROUND || element.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE)
        {
            PEFireCircuitGroundTile theGround = (PEFireCircuitGroundTile)element.GetElementActions();
            if (!theGround.IsBurned())
            {
                // if its an powder circuit, check if its actually moving atm;
                bool isPowderMovingBurning = false;
                // A movable powder circuit whose IsoTransform position differs from its simulated
                // location is taken to be in the middle of a move during this pass.
                if (element.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE && element.GetComponent<IsoTransform>().Position != element.GetSimulatedlocation())
                {
                    isPowderMovingBurning = true;
                }
                // A still circuit starts at order 0; a moving one starts at characterStopWalkOrder
                // + 3. Example: with characterStopWalkOrder 5, the wait sits at 8, the fire starts
                // at 9, and the end fire and circuit removal both run at 10.
                int startFireOrder = 0;
                if (isPowderMovingBurning)
                {
                    startFireOrder = characterStopWalkOrder + 3;
                }
                theGround.AddRenderAction(PEGameElement.GetTimeWaitAction(waitFor, startFireOrder));
                theGround.AddRenderAction(PEFireCircuitGroundTile.GetStartFireAnimation(startFireOrder + 1));
                theGround.AddRenderAction(PEFireCircuitGroundTile.GetEndFireAnimation(startFireOrder + 2));
                theGround.AddRenderAction(PEFireCircuitGroundTile.GetRemoveCircuitAnimation(startFireOrder + 2));
                // The tile is set burned before the recursion, so a connected neighbour that links
                // back finds IsBurned true and does not come back here; without this, two linked
                // tiles would call each other without end.
                theGround.SetBurned();
                List<PEElementInfo> fromOtherTiles = new List<PEElementInfo>();
                List<PEElementInfo> infosCircuit = new List<PEElementInfo>();
                Vector3 normalizedLoc = NormalizeCoordinate(element, isPowderMovingBurning);

                // Only directions whose connect flag is set are followed, and each lookup may
                // return several elements at that cell, including non-circuit ones that reach the
                // else branch below.
                if (((PEFireCircuitGroundTile)element.GetElementActions()).connectNord)
                {
                    infosCircuit.AddRange(GetInfosForCoordinate(normalizedLoc + PEDirections.Nord, true));
                }
                if (((PEFireCircuitGroundTile)element.GetElementActions()).connectEst)
                {
                    infosCircuit.AddRange(GetInfosForCoordinate(normalizedLoc + PEDirections.Est, true));
                }
                if (((PEFireCircuitGroundTile)element.GetElementActions()).connectSud)
                {
                    infosCircuit.AddRange(GetInfosForCoordinate(normalizedLoc + PEDirections.Sud, true));
                }
                if (((PEFireCircuitGroundTile)element.GetElementActions()).connectWest)
                {
                    infosCircuit.AddRange(GetInfosForCoordinate(normalizedLoc + PEDirections.West, true));
                }

                fromOtherTiles.AddRange(infosCircuit);
                List<PEElementInfo> cFromOtherTiles = new List<PEElementInfo>();
                // For each element the circuit reaches, flammable elements standing above it
                // (boxes, barrels, wooden ground walls, corpses and bad roots) are added as well;
                // anything else above is ignored.
                foreach (PEElementInfo info in infosCircuit)
                {
                    List<PEElementInfo> corpsesAbove = GetAboveElements(info, isPowderMovingBurning);
                    foreach (PEElementInfo aboveInfo in corpsesAbove)
                    {
                        if (aboveInfo != null && (aboveInfo.gameObject.tag == PEValuesMapping.TAG_BOX_TILE || aboveInfo.gameObject.tag == PEValuesMapping.TAG_POWDER_BOX || aboveInfo.gameObject.tag == PEValuesMapping.TAG_WOOD_GROUND_WALL || aboveInfo.gameObject.tag == PEValuesMapping.TAG_CORPS || aboveInfo.gameObject.tag == PEValuesMapping.TAG_BAD_ROOT))
                        {
                            cFromOtherTiles.Add(aboveInfo);
                        }
                    }
                }
                fromOtherTiles.AddRange(cFromOtherTiles);

                // Connected elements come first, then the elements above them; all get the same
                // delay of waitFor + 0.1, and null entries are skipped.
                foreach (PEElementInfo info in fromOtherTiles)
                {
                    if (info != null)
                    {
                        ApplyFireOn(info, waitFor + nextElementSleep);
                    }
                }
            }
        }
        else
        {
            // Dont do anything if it was queued for destruction already. And the start fire
            // would conflict with the destruction.
            if (element.IsMarkedForDestruction())
            {
                return;
            }
            // This list collects the elements the fire moves on to after this one burns.
            List<PEElementInfo> fromTheTilesList = new List<PEElementInfo>();
            if (element.gameObject.tag == PEValuesMapping.TAG_WOOD_GROUND_WALL)
            {
                //start fire
                ((PEWoodGroundWallTile)element.GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(waitFor, PEValuesMapping.CIRC_START_FIRE_ORDER));
                ((PEWoodGroundWallTile)element.GetElementActions()).AddRenderAction(PEWoodGroundWallTile.GetStartFireAnimation(PEValuesMapping.CIRC_END_FIRE_ORDER));
                ((PEWoodGroundWallTile)element.GetElementActions()).AddRenderAction(PEWoodGroundWallTile.GetBurnBoxAnimation(PEValuesMapping.CIRC_PROCESSING_ORDER));
                ((PEWoodGroundWallTile)element.GetElementActions()).AddRenderAction(PEWoodGroundWallTile.GetEndFireAnimation(PEValuesMapping.CIRC_STOP_ORDER));
                // The mark also stops later visits, since marked elements return at the check on
                // entry.
                element.MarkForDestruction(true);
            }
            else if (element.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
            {
                // find its origin belowm is this maybe from an active board ?
                PEElementInfo abo = GetBelowElement(element, false);
                if (abo != null && abo.gameObject.tag == PEValuesMapping.TAG_ACTIVATOR_TILE)
                {
                    ((PEActivatorTile)abo.GetElementActions()).wasABurningWoodBox = element;
                }

                //start fire
                ((PEBoxElement)element.GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(waitFor, PEValuesMapping.CIRC_START_FIRE_ORDER));
                ((PEBoxElement)element.GetElementActions()).AddRenderAction(PEBoxElement.GetStartFireAnimation(PEValuesMapping.CIRC_END_FIRE_ORDER));
                ((PEBoxElement)element.GetElementActions()).AddRenderAction(PEBoxElement.GetBurnBoxAnimation(PEValuesMapping.CIRC_PROCESSING_ORDER));
                ((PEBoxElement)element.GetElementActions()).AddRenderAction(PEBoxElement.GetEndFireAnimation(PEValuesMapping.CIRC_STOP_ORDER));
                element.MarkForDestruction(true);
            }
            else if (element.gameObject.tag == PEValuesMapping.TAG_BAD_ROOT)
            {
                //start fire
                ((PEBadRoot)element.GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(waitFor, PEValuesMapping.CIRC_START_FIRE_ORDER));
                ((PEBadRoot)element.GetElementActions()).AddRenderAction(PEBadRoot.GetStartFireAnimation(PEValuesMapping.CIRC_END_FIRE_ORDER));
                ((PEBadRoot)element.GetElementActions()).AddRenderAction(PEBadRoot.GetDieAnimationAction(PEValuesMapping.CIRC_PROCESSING_ORDER));
                ((PEBadRoot)element.GetElementActions()).RegisterDead();
                ((PEBadRoot)element.GetElementActions()).AddRenderAction(PEBadRoot.GetEndFireAnimation(PEValuesMapping.CIRC_STOP_ORDER));
                element.MarkForDestruction(true);
            }
            else if (element.gameObject.tag == PEValuesMapping.TAG_POWDER_BOX)
            {
                //start fire
                ((PEOilBarrelElement)element.GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(waitFor, PEValuesMapping.CIRC_START_FIRE_ORDER));
                ((PEOilBarrelElement)element.GetElementActions()).AddRenderAction(PEOilBarrelElement.GetStartFireAnimation(PEValuesMapping.CIRC_END_FIRE_ORDER));
                ((PEOilBarrelElement)element.GetElementActions()).AddRenderAction(PEOilBarrelElement.GetEndFireAnimation(PEValuesMapping.CIRC_PROCESSING_ORDER));
                element.MarkForDestruction(true);
                // A barrel also reaches the four neighbours of the element below it, so fire
                // spreads across the floor around the barrel besides the shared spread below.
                List<PEElementInfo> floors = GetTheFourNeighbours(GetBelowElement(element, false), false);
                fromTheTilesList.AddRange(floors);
            }
            else if (element.gameObject.tag == PEValuesMapping.TAG_CORPS)
            {
                // Only a corpse with no artefact burns; its orders are shifted by
                // STATE_CORPS_FIRE_OFFSET, and a corpse with an artefact returns at once and
                // passes no fire.
                if (((PEMainCharacter)element.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
                {
                    //start fire
                    ((PEMainCharacter)element.GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(waitFor, PEMainCharacter.STATE_CORPS_FIRE_OFFSET + PEValuesMapping.CIRC_START_FIRE_ORDER));
                    ((PEMainCharacter)element.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionStartFire(PEMainCharacter.STATE_CORPS_FIRE_OFFSET + PEValuesMapping.CIRC_END_FIRE_ORDER));
                    ((PEMainCharacter)element.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationCorpseBurn(PEMainCharacter.STATE_CORPS_FIRE_OFFSET + PEValuesMapping.CIRC_END_FIRE_ORDER));
                    ((PEMainCharacter)element.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionEndFire(PEMainCharacter.STATE_CORPS_FIRE_OFFSET + PEValuesMapping.CIRC_PROCESSING_ORDER));
                    // The burning corpse leaves the corpse line and is marked, so it is not
                    // visited again.
                    RemoveCorpsFromLine(element, true);
                    element.MarkForDestruction(true);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Nothing to do here
                return;
            }
            // Every element that burned here spreads to its four neighbours, the elements above it
            // and the elements below it, each 0.1 s later; nulls are skipped.
            fromTheTilesList.AddRange(GetTheFourNeighbours(element, false));
            fromTheTilesList.AddRange(GetAboveElements(element, false, true));
            fromTheTilesList.AddRange(GetBelowElements(element, false));
            foreach (PEElementInfo info in fromTheTilesList)
            {
                if (info != null)
                {
                    ApplyFireOn(info, waitFor + nextElementSleep);
                }
            }
        }
   }

    /// <summary>
    /// Spawns for current frameresolv each spawner element.
    /// </summary>
    /// <returns>true if the level should be failed instantly else false</returns>
    private bool SpawnElements(bool boxOnly)
    {
        // Becomes true only when a new boulder hits the playable character, which tells the caller
        // to fail the level.
        bool resolved = false;
        // The loop walks a snapshot because spawned objects are added to currentPlatformMap inside
        // it; adding to a List while enumerating it throws InvalidOperationException, and new
        // spawns are not processed until the next pass.
        foreach (PEElementInfo elInfo in currentPlatformMap.ToArray())
        {
            // With boxOnly set, launchers are skipped and only box generators run.
            if (elInfo.gameObject.tag == PEValuesMapping.TAG_LAUNCH_BOLDER && !boxOnly)
            {
                PEElementInfo spawnElement = null;
                PELaunchBolderTile bolderlauncher = (PELaunchBolderTile)elInfo.GetElementActions();
                // The launcher fires when the next resolve count is a multiple of its frequency.
                // Example: with frequency 3, resolvCount 2 gives 3 % 3 == 0 and spawns, while
                // resolvCount 3 gives 1 and does not.
                if ((resolvCount + 1) % bolderlauncher.GetSpawnFrequency() == 0)
                {
                    GameObject generatedForThis = bolderlauncher.GetSpawnInstance();
                    generatedForThis.name = "Bolder-" + generatedForThis.GetInstanceID();
                    // The boulder stays inactive until its scene, position, set-up, move and flip
                    // are in place, and is activated at the end.
                    generatedForThis.SetActive(false);
                    generatedForThis.GetComponent<PEBoulderElement>().SetMovingMultiplicator(bolderlauncher.GetBolderDistanceMultiplicator());
                    generatedForThis.GetComponent<PEBoulderElement>().SetBolderMovingDirection(bolderlauncher.GetBolderMovingDirection());
                    SceneManager.MoveGameObjectToScene(generatedForThis, GetCurrentPlatformScene());
                    currentPlatformMap.Add(generatedForThis.GetComponent<PEElementInfo>());
                    // The boulder appears one spawn-direction step from the launcher's normalized
                    // cell.
                    Vector3 spawnLocation = NormalizeCoordinate(elInfo, false) + bolderlauncher.GetSpawnDirection();
                    generatedForThis.GetComponent<IsoTransform>().Position = spawnLocation;
                    generatedForThis.GetComponent<PEBoulderElement>().Initialize();
                    PEBoulderElement pbe = (PEBoulderElement)generatedForThis.GetComponent<PEElementInfo>().GetElementActions();
                    // The current move is read from the boulder after Initialize, once the
                    // multiplier and direction set above are applied.
                    generatedForThis.GetComponent<PEElementInfo>().SetCurrentMove(pbe.GetFinalMoveVector());
                    // Boulders heading Est have their sprite mirrored when a SpriteRenderer is
                    // present.
                    if (bolderlauncher.GetBolderMovingDirection() == PEDirections.Est)
                    {
                        SpriteRenderer sprter = generatedForThis.GetComponent<SpriteRenderer>();
                        if (sprter != null)
                        {
                            sprter.flipX = true;
                        }
                    }
                    generatedForThis.SetActive(true);

                    spawnElement = generatedForThis.GetComponent<PEElementInfo>();
                    // The simulated floor starts equal to the real floor so later movement checks
                    // begin from the spawn cell.
                    spawnElement.SetSimulatedFloor(spawnElement.Floor);
                    bolderlauncher.AddRenderAction(PELaunchBolderTile.GetAnimationSmokeFire(1));
                }

                if (spawnElement != null)
                {
                    // Whatever already occupies the spawn cell is resolved at once, before the
                    // boulder moves.
                    PEElementInfo foundB = GetInfoForCoordinate(spawnElement.GetComponent<IsoTransform>().Position, true, PEValuesMapping.TAG_DOOR_TILE);
                    if (foundB != null)
                    {
                        // When two boulders meet at the spawn cell, both are destroyed at the same
                        // move order.
                        if (foundB.gameObject.tag == PEValuesMapping.TAG_BOLDER_ENEMIES && foundB != spawnElement)
                        {
                            ((PEBoulderElement)foundB.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER));
                            foundB.MarkForDestruction(false);
                            ((PEBoulderElement)spawnElement.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER));
                            spawnElement.MarkForDestruction(false);
                            // Only this spawner is done; the next ones in the map still run.
                            continue;
                        }
                        // Only elements that count as obstacles react; anything else shares the
                        // cell with the new boulder.
                        if (foundB.IsAnObstacle())
                        {
                            // The box breaks at the move order and the boulder one order later, so
                            // the box animation plays first.
                            if (foundB.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                            {
                                ((PEBoxElement)foundB.GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroy(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER));
                                foundB.MarkForDestruction(false);
                                ((PEBoulderElement)spawnElement.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER+1));
                                spawnElement.MarkForDestruction(false);
                            }
                            else if (foundB.gameObject.tag == PEValuesMapping.TAG_CHARACTER)
                            {
                                ((PEMainCharacter)foundB.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
                                // The character is pushed one boulder move when CanMove allows it,
                                // and his simulated location is moved by the same vector so later
                                // checks see the new cell.
                                if (CanMove(foundB, spawnElement.GetCurrentMove(), false, false))
                                {
                                    ((PEMainCharacter)foundB.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationWalkStart(characterMoveOrder));
                                    ((PEMainCharacter)foundB.GetElementActions()).AddRenderAction(PEGameElement.GetStandardMoveAction(spawnElement.GetCurrentMove(), gameController.GetUnifiedSpeed(), characterMoveOrder + 1));
                                    foundB.SetSimulatedLoaction(foundB.GetSimulatedlocation() + spawnElement.GetCurrentMove());
                                    foundB.SetSimulatedFloor(foundB.Floor);
                                }
                                // Only a character with no artefact plays the boulder kill
                                // animation, but every character hit here is killed and sets
                                // resolved.
                                if (((PEMainCharacter)foundB.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
                                {
                                    ((PEMainCharacter)foundB.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillBolder(characterMoveOrder));
                                    ((PEMainCharacter)foundB.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillBolder());
                                }
                                ((PEBoulderElement)spawnElement.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER+1));
                                spawnElement.MarkForDestruction(false);
                                resolved = true;
                                KillCurrentCharacter();
                            }
                            else if (foundB.gameObject.tag == PEValuesMapping.TAG_CORPS)
                            {
                                ((PEMainCharacter)foundB.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
                                // A corpse in the spawn cell is removed from the corpse line and
                                // destroys the boulder, but it is not marked for destruction here.
                                RemoveCorpsFromLine(foundB, true);
                                ((PEBoulderElement)spawnElement.GetElementActions()).AddRenderAction(PEBoulderElement.GetAnimationActionDestroy(PEValuesMapping.PC_MOVE_ANIMATION_RENDER_ORDER+1));
                                spawnElement.MarkForDestruction(false);
                            }
                        }
                    }
                }
            }
            else if (elInfo.gameObject.tag == PEValuesMapping.TAG_BOX_GENERATOR)
            {
                // A generator keeps at most one live box and spawns a new one only when that box
                // is gone.
                PEBoxGenerator bg = (PEBoxGenerator)elInfo.GetElementActions();
                Vector3 genLocation = NormalizeCoordinate(elInfo) + bg.GetSpawnDirection();
                // An arrow effect already in the target cell blocks the spawn for this pass; the
                // generator tries again on a later pass.
                PEElementInfo arrowesque = GetInfoForCoordinate(genLocation, true, PEValuesMapping.TAG_FX_ARROW);
                bool validLoc = true;
                if (arrowesque != null)
                {
                    validLoc = false;
                }
                if (!bg.IsCurrentBoxAlive() && validLoc)
                {
                    GameObject newBox = bg.GetSpawnInstance();
                    newBox.name = "GeneratedBox-" + newBox.GetInstanceID();
                    newBox.SetActive(false);
                    SceneManager.MoveGameObjectToScene(newBox, GetCurrentPlatformScene());
                    currentPlatformMap.Add(newBox.GetComponent<PEElementInfo>());
                    newBox.GetComponent<IsoTransform>().Position = genLocation;
                    // The generator link lets an arrow that breaks this box hold the generator
                    // until the break animation ends.
                    newBox.GetComponent<PEBoxElement>().SetAttachedGenerator(bg.GetComponent<PEElementInfo>());
                    newBox.GetComponent<PEBoxElement>().Initialize();
                    newBox.GetComponent<PEElementInfo>().SetSimulatedFloor(newBox.GetComponent<PEElementInfo>().Floor);
                    // Unlike a boulder, the new box has its simulated location set straight to the
                    // spawn cell.
                    newBox.GetComponent<PEElementInfo>().SetSimulatedLoaction(genLocation);
                    // The generator tracks this box, and IsCurrentBoxAlive checks it on later
                    // passes before spawning again.
                    bg.SetCurrentBox(newBox);
                    ((PEBoxGenerator)bg.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEBoxGenerator.GetSetCurrentSpawnActive(1));
                }
            }
        }
        return resolved;
    }


    /// <summary>
    /// Returns true when a stone-artefact corpse sits in the cell ahead of the box along
    /// flowDirection, or ahead of any box reached by following boxes in that direction. Example:
    /// box A, box B, then a stone corpse in a row gives true for A through the recursive call made
    /// on B.
    /// </summary>
    private bool CascadeCheckRiverBox(PEElementInfo box, Vector3 flowDirection)
    {
        bool hadCorpesInLine = false;
        List<PEElementInfo> infosList = GetInfosForCoordinate(NormalizeCoordinate(box) + flowDirection, false);
        // A cell holding a single element is treated as having no blocker, and only cells with two
        // or more elements are examined.
        if (infosList.Count > 1)
        {
            foreach (PEElementInfo blockInfo in infosList)
            {
                if (blockInfo.tag == PEValuesMapping.TAG_CORPS && blockInfo.GetComponent<PEMainCharacter>().GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                {
                    hadCorpesInLine = true;
                }
                else if (blockInfo.tag == PEValuesMapping.TAG_BOX_TILE)
                {
                    // A stone corpse further down the chain blocks this box too.
                    hadCorpesInLine |= CascadeCheckRiverBox(blockInfo, flowDirection);
                }
            }
        }
        // False means no stone corpse was found anywhere along the chain of boxes.
        return hadCorpesInLine;
    }

}
