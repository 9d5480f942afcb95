using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State of the different elements in the map.
/// </summary>
public partial class PELevelController : MonoBehaviour
{
    private void KillCurrentCharacter()
    {
        // Renaming and retagging turn the character into a corpse, so later tag checks for
        // TAG_CORPS will match it.
        currentPlayableCharacter.name = "Corps-" + currentPlayableCharacter.GetInstanceID();
        currentPlayableCharacter.tag = PEValuesMapping.TAG_CORPS;
        
        // The body stays in the current platform's scene, so corpses belong to the platform where
        // they died.
        UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(currentPlayableCharacter, GetCurrentPlatformScene());

        // We remove the bottom of the corps line if it goes above the max amount of carps per platform
        if (corpsLine.Count + 1 > gameController.GetCorpsPerPlatform())
        {
            // And the bottom of the corps line is destroyed
            PEElementInfo corpsToDestroy = corpsLine[0];
            corpsLine.RemoveAt(0);
            DestroyCorps(corpsToDestroy, false);
        }

        // The new corpse goes at the end, so index 0 is always the oldest and is the one evicted
        // when the limit is exceeded.
        corpsLine.Add(currentPlayableCharacter.GetComponent<PEElementInfo>());
        // The new character is not spawned here; this flag defers it to SpawnACharacter, which
        // clears it again.
        respawnNeeded = true;

        // Boss fight -> Reset patterns
        if (gameController.IsBossFightModeOn())
        {
            bossFightManager.ResetPatterns();
        }

        // Colours are recomputed after the line changes, because each corpse's colour depends on
        // its position in the line.
        SetCorpsColors();
    }

    /// <summary>
    /// Removes the corpse from the line
    /// </summary>
    /// <param name="corps">The corps to remove from the line</param>
    /// <param name="onCleanUp">if it's the end of an update, so that we apply after loop</param>
    private void RemoveCorpsFromLine(PEElementInfo corps, bool onCleanUp)
    {
        // During cleanup the corpse is only queued, because removing it from corpsLine here could
        // alter the list while a caller is still looping over it.
        if (onCleanUp)
        {
            corpsToBeRemovedFromLine.Add(corps);
        }
        else
        {
            int index = corpsLine.IndexOf(corps);
            // A corpse that is not in the line is ignored, so a duplicate removal does nothing.
            if (index > -1)
            {
                PEElementInfo corpsToDest = corpsLine[index];
                corpsLine.RemoveAt(index);
                DestroyCorps(corpsToDest, false);
            }
        }
    }

    /// <summary>
    /// Change colors of the corps element depending on platform corps number
    /// </summary>
    public void SetCorpsColors()
    {
        // Colour levels count down from the lesser of the limit and the line size: with a limit of
        // 4 and 2 corpses, the oldest gets 2 and the newest gets 1.
        int corpsLinemax = gameController.GetCorpsPerPlatform();
        if (corpsLine.Count < corpsLinemax)
        {
            corpsLinemax = corpsLine.Count;
        }

        foreach (PEElementInfo element in corpsLine)
        {
            if (element != null)
            {
                PEMainCharacter elementActions = element.gameObject.GetComponent<PEMainCharacter>();
                if (elementActions != null)
                {
                    elementActions.SetCorpsColor(corpsLinemax);
                }

                // Decrementing only for non-null entries keeps the countdown aligned with the
                // corpses that actually get a colour.
                corpsLinemax--;
            }
    }
}

/// <summary>
/// Destroys a corps, applying effect on elements above it
/// </summary>
/// <param name="corps">The corps to destroy</param>
/// <param name="immediate">if we need to destroy it right now, without renderAction (needed for cleaning)</param>
private void DestroyCorps(PEElementInfo corps, bool immediate)
{
    // Immediate destruction skips every render action and every effect on the tile below it.
    if (immediate)
    {
        Destroy(corps.gameObject);
        return;
    }
    
    // Waits for move action from main character to end BEFORE starting to die
    if (characterMove != null)
    {
        ((PEMainCharacter)corps.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, 2));
    }

    // Effects on the tile below are queued to wait for this vanish animation, so a trap or liquid
    // reacts only once the corpse has gone.
    PERenderAction animationEnd = PEMainCharacter.GetAnimationCorpsVanish(0);
    ((PEMainCharacter)corps.GetElementActions()).AddRenderAction(animationEnd);

    PEElementInfo belowElement = null;
    // Only a corpse on floor 0 can uncover a tile below, so corpses on higher floors trigger no
    // trap, river or lava effect.
    if (corps.Floor == 0)
    {
        belowElement = GetInfoForCoordinate(corps.GetComponent<Assets.UltimateIsometricToolkit.Scripts.Core.IsoTransform>().Position,
                                                    true, PEValuesMapping.TAG_CORPS, false);
    }

    if (belowElement != null)
    {
        // A corpse holding the stone or fire artefact does not set off a spike hole when it
        // vanishes.
        if (belowElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE && ((PEMainCharacter)corps.GetElementActions()).GetCurrentArefact() != PEValuesMapping.ARTEFACT_STONE
            && ((PEMainCharacter)corps.GetElementActions()).GetCurrentArefact() != PEValuesMapping.ARTEFACT_FIRE)
        {
            // Spike hole tile -> waits to apply threat
            ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(animationEnd, 0));
            ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerAnimation(1, false));
            ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerActivation(true, 0));

            // tiles are checked first, so if there is a direct action by an element on top, we get it
            PEElementInfo elementAbove = GetAboveElement(belowElement, false, true, PEValuesMapping.TAG_FX_ARROW, false);
            // Once the trap fires, whatever now sits on the hole gets its own reaction; a corpse,
            // a box and movable powder are handled, and anything else is left as is.
            if (elementAbove != null)
            {
                if (elementAbove.gameObject.tag == PEValuesMapping.TAG_CORPS)
                {
                    // Death Top dropping on a trap : OW OW OW
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillTrapHole(1));
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillTrapHole());
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));

                    // Trap ending
                    ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerAnimation(1, true));
                    ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerActivation(false, 0));

                    // STONE Artefact -> Deathtop survives on trap
                    if (((PEMainCharacter)elementAbove.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                    {
                        ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerAnimation(2, false));
                        ((PESpikeHoleTile)belowElement.GetElementActions()).AddRenderAction(PESpikeHoleTile.GetTrapTriggerActivation(true, 1));
                    }
                }
                else if (elementAbove.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                {
                    // Box destroyed, falls in the hole
                    ((PEBoxElement)elementAbove.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroyHole(1));
                    // The box is marked but not destroyed at once, so its fall animation still
                    // plays before removal.
                    elementAbove.MarkForDestruction(false);
                    ((PEBoxElement)elementAbove.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));
                }
                else if (elementAbove.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE)
                {
                    // Powder falling into the hole
                    ((PEFireCircuitGroundTile)elementAbove.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFallHole(2));
                    ((PEFireCircuitGroundTile)elementAbove.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));
                    // The powder drops to floor 0 in the simulation, so later collision checks
                    // treat it as inside the hole.
                    elementAbove.SetSimulatedFloor(0);
                }
            }
        }
        else if (belowElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
        {
            // Once the corpse on the river is gone, the river tile becomes deadly again.
            belowElement.isDeadlyToWalkOn = true;

            // tiles are checked first, so if there is a direct action by an element on top, we get it
            PEElementInfo elementAbove = GetAboveElement(belowElement, false, true, string.Empty, false);
            if (elementAbove != null)
            {
                if (elementAbove.gameObject.tag == PEValuesMapping.TAG_CORPS)
                {
                    // Death Top dropping on river water : BLOOP BLOOP BLOOP
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(1));
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));
                    // Under water tile -> not collidable until activated again
                    elementAbove.SetSimulatedFloor(0);

                    // STONE Artefact -> Deathtop survives on tile
                    if (((PEMainCharacter)elementAbove.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                    {
                        // A stone-artefact corpse that sank keeps the river walkable, so this
                        // undoes the deadly flag set above.
                        belowElement.isDeadlyToWalkOn = false;
                    }
                }
                else if (elementAbove.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                {
                    // Box dropping into the river
                    ((PEBoxElement)elementAbove.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionInWater(1));
                    ((PEBoxElement)elementAbove.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));
                    // under water tile -> not collidable
                    elementAbove.SetSimulatedFloor(0);
                }
            }
        }
        else if (belowElement.gameObject.tag == PEValuesMapping.TAG_LAVA)
        {

            // As with the river, the lava tile becomes deadly once the corpse covering it is
            // removed.
            belowElement.isDeadlyToWalkOn = true;

            // tiles are checked first, so if there is a direct action by an element on top, we get it
            PEElementInfo elementAbove = GetAboveElement(belowElement, false, true, PEValuesMapping.TAG_FX, false);
            if (elementAbove != null)
            {
                if (elementAbove.gameObject.tag == PEValuesMapping.TAG_CORPS)
                {
                    // Death Top dropping on lava : BLOOP BLOOP BLOOP
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(1));
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
                    ((PEMainCharacter)elementAbove.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));
                    // Under lava-> not collidable until activated again
                    elementAbove.SetSimulatedFloor(0);

                    // STONE Artefact -> Deathtop survives on tile
                    if (((PEMainCharacter)elementAbove.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                    {
                        // A stone-artefact corpse in the lava keeps the tile walkable.
                        belowElement.isDeadlyToWalkOn = false;
                    }
                }
                else if (elementAbove.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                {
                    // Box dropping into the lava
                    ((PEBoxElement)elementAbove.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionInWater(1));

                    ((PEBoxElement)elementAbove.GetElementActions()).AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, 2));
                    // under lava tile -> not collidable
                    elementAbove.SetSimulatedFloor(0);
                }

                // Lava smoking
                ((PELavaTile)belowElement.GetElementActions()).AddRenderAction(PELavaTile.GetAnimationSmokeFire(1));
            }
        }
    }

    // Destruction is marked last, so every render action queued above is in place before the
    // corpse is processed for removal.
    corps.MarkForDestruction(true);
}

/// <summary>
/// Spawns a character on the enabled respawn
/// </summary>
/// <param name="initSpawn">if it's at the beginning of the game for animation purpose</param>
private void SpawnACharacter(bool initSpawn)
{
    // When no spawn point is enabled an exception is thrown below, so at least one enabled respawn
    // is required.
    PEElementInfo spawnPoint = GetEnabledRespawn();
    if (spawnPoint != null)
    {
        // We must first check if there is anything on the spawn point (cause max 1 corps per dest. we KNOW it's a tile or a destructible element)
        PEElementInfo destroyableElement = GetAboveElement(spawnPoint, false, false, string.Empty, false);
        // Anything still moving, whose drawn position differs from its simulated location, is left
        // alone; only elements that have settled on the spawn point are cleared.
        if (destroyableElement != null && destroyableElement.GetComponent<Assets.UltimateIsometricToolkit.Scripts.Core.IsoTransform>().Position == destroyableElement.GetSimulatedlocation())
        {
                // Tile destruction
                if (destroyableElement.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                {
                    // Box smash -> respawn
                    ((PEBoxElement)destroyableElement.GetElementActions()).AddRenderAction(PEBoxElement.GetAnimationActionDestroy(0));
                    destroyableElement.MarkForDestruction(false);
                }
                else if (destroyableElement.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE)
                {
                    // Powder dissipation -> respawn
                    destroyableElement.MarkForDestruction(false);
                }
                else if (destroyableElement.gameObject.tag == PEValuesMapping.TAG_POWDER_BOX)
                {
                    // Powder explosion -> respawn
                    destroyableElement.MarkForDestruction(false);
                }
                else if (destroyableElement.gameObject.tag == PEValuesMapping.TAG_CORPS && currentPlayableCharacter != destroyableElement.gameObject)
                {
                    // If the corps is in an automatic fall + got killed at the same time by a thumbs up ... fight!
                    // Corps SHOULD check if anything is there before falling with tile speed
                    ((PEMainCharacter)destroyableElement.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionImpact(0, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
                    // The old corpse on the spawn point is destroyed at once rather than queued,
                    // so the new character does not share its tile.
                    RemoveCorpsFromLine(destroyableElement, false);
                }
                else
                {
                    // Should never happen
                    PEDebugUtils.LogWarning(GetType(), "Unknown object on the respawn point : " + destroyableElement.gameObject.name);
                }
        }

        // Player instantiation + Respawn things
        currentPlayableCharacter = ((PERespawnPointTile)spawnPoint.GetElementActions()).GetSpawnInstance();
        // The character is registered in the platform map before positioning, so queries on this
        // platform find it.
        currentPlatformMap.Add(currentPlayableCharacter.GetComponent<PEElementInfo>());
        // The object is kept inactive while it is initialised and moved, then shown again once it
        // is in place.
        currentPlayableCharacter.SetActive(false);
        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).Initialize();
        // Moving the player -> we take the Y normalized position of the spawnPoint
        // plus adding a bit of the current platform to get the player ABOVE the respawn point (in terms of IsoSorting)
        Vector3 normalizedPos = NormalizeCoordinate(spawnPoint, false);
        // Height is the floor above the spawn point plus this platform's stacked offsets, all in
        // snap units: with snap y of 1, spawn floor 0, yOffsetTiles 2, platform 1 and offset 0.5,
        // y is 1 + 2 + 0.5 = 3.5.
        currentPlayableCharacter.GetComponent<Assets.UltimateIsometricToolkit.Scripts.Core.IsoTransform>().Position =
                new Vector3(normalizedPos.x,
                (spawnPoint.Floor + 1) * gameController.GetSnapDistances().y + (yOffsetTiles * gameController.GetSnapDistances().y * currentPlatform) + platformPositionOffsets[currentPlatform] * gameController.GetSnapDistances().y, normalizedPos.z);
        // Dirty
        gameObject.GetComponent<Assets.UltimateIsometricToolkit.Scripts.Core.IsoSorting>().Dirty = true;
        // Move up the player
        currentPlayableCharacter.GetComponent<PEElementInfo>().SetSimulatedFloor(currentPlayableCharacter.GetComponent<PEElementInfo>().Floor);

        // Player is visible now, with respawn animation
        currentPlayableCharacter.SetActive(true);
        // For first spawn at stage begin -> Trigger move once
        if (characterMove != null)
        {
            ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, 0));
            ((PERespawnPointTile)spawnPoint.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove, 0));
        }

        // Respawn anim
        // For init animation
        if (initSpawn)
        {
            ((PERespawnPointTile)spawnPoint.GetElementActions()).AddRenderAction(PERespawnPointTile.GetEnableAnimationAction(0));
        }
        // Opening cave
        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(0.3f, 1));
        ((PERespawnPointTile)spawnPoint.GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(0.3f, 1));
        // Arrival & closing cave
        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationActionArrival(2));
        ((PERespawnPointTile)spawnPoint.GetElementActions()).AddRenderAction(PERespawnPointTile.GetSpawnAnimationAction(2));

        // Resetting flags after a short wait
        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEGameElement.GetTimeWaitAction(0.1f, 4));
        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetEngineActionResetMoveStack(4));

        // Color corps accordingly
        ((PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEGameElement.GetChangeCorpsColors(5));
    }
    else
    {
        throw new PEException("No respawn point found !");
    }

    // The flag is cleared only on success; when no respawn exists the exception leaves it set.
    respawnNeeded = false;
}

/// <summary>
/// Returns the first enabled respawn point in the map
/// </summary>
/// <returns>the first respawn point which is enabled</returns>
private PEElementInfo GetEnabledRespawn()
{
    foreach (PEElementInfo elt in respawnPoints)
    {
        // The first enabled respawn in list order wins, so the order of respawnPoints decides
        // which one is used when several are enabled.
        if (((PERespawnPointTile)elt.GetElementActions()).IsEnabled())
        {
            return elt;
        }
    }

    // Null means no respawn is enabled, which SpawnACharacter treats as an error.
    return null;
}
}
