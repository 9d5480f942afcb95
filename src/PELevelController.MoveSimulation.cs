/*
 * Simulates one turn of level movement before anything is drawn, filling each element's simulated
 * location, floor and current move and queuing render actions on its element actions.
 * CalculateMoves runs fixed stages in order: reset non-static positions, river tiles carrying
 * boxes, puppet corpses, boulders, then the main character. Later stages read values earlier ones
 * set, such as simulated locations and tiles flagged deadly. The river stage reads
 * characterWalkStart, which only the character stage assigns. PreCheckForUnblancedMove separately
 * decides whether a step onto the character's target tile fails the first time.
 */
using System.Collections.Generic;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
public partial class PELevelController : MonoBehaviour
{
    private void CalculateMoves(Vector3 characterMoveDirection, bool characterDeathOnSpawn)
    {
		//calculate new positions of all the elements being pushed first
		if(!characterDeathOnSpawn){
			// Each non-static element's simulated location and floor are set to its current
			// position, so moves computed below start from where things stand. Elements without an
			// IsoTransform keep their earlier simulated values, and the whole reset is skipped
			// when the character dies on spawn.
			foreach (PEElementInfo currentNonStatic in this.GetElementInfoIsStatic(false))
			{
				IsoTransform nonStaticTransform = currentNonStatic.GetComponent<IsoTransform>();
				if (nonStaticTransform != null)
				{
					currentNonStatic.SetSimulatedLoaction(nonStaticTransform.Position);
					currentNonStatic.SetSimulatedFloor(currentNonStatic.Floor);		
				}
			}
		}
		List<PEElementInfo> riverTilesForEval = this.GetElementInfoForTag (PEValuesMapping.TAG_RIVER_TILE);
		foreach (PEElementInfo currentRiverTile in riverTilesForEval) {
			// Looks up whatever shares the river tile's normalized coordinate, excluding river
			// tiles, so a box sitting on the river is found.
			PEElementInfo yOccupant = this.GetInfoForCoordinate (NormalizeCoordinate(currentRiverTile, false), false, PEValuesMapping.TAG_RIVER_TILE, false);
			if (yOccupant != null) {
				if (yOccupant.gameObject.tag == PEValuesMapping.TAG_BOX_TILE) {
					((PEBoxElement)yOccupant.GetComponent<PEElementInfo>().GetElementActions()).SetInRiver ();
					Vector3 flowDirection = ((PERiverTile)currentRiverTile.GetElementActions ()).GetFlowDirection ();
					List<PEElementInfo> occupationOfFlowDirection = this.GetInfosForCoordinate (NormalizeCoordinate(currentRiverTile, false) + flowDirection, false);
					//check for anything but an arrow up
					PEElementInfo riderAbove = this.GetAboveElement (yOccupant, true, false, PEValuesMapping.TAG_FX_ARROW, false);
					// A rider other than the character is carried one flow step at order 0,
					// whether or not the box itself ends up moving.
					if (riderAbove != null) {
						if (riderAbove.gameObject.tag != PEValuesMapping.TAG_CHARACTER) {
							(riderAbove.GetElementActions () as PEGameElement).AddRenderAction (PEGameElement.GetStandardMoveAction(flowDirection, this.gameController.GetUnifiedSpeed(), 0));
						}
					}
					if (occupationOfFlowDirection.Count > 0) {
						//too complex to deal closer to the visual loop so I'm anticipating here
						foreach (PEElementInfo potentialFlowOccupant in occupationOfFlowDirection) {
							if (potentialFlowOccupant.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE || potentialFlowOccupant.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE) {
								// Set when the next water tile is blocked, either by a corpse
								// holding the stone artefact or by a box that CascadeCheckRiverBox
								// reports. The |= keeps it true once any occupant blocks, whatever
								// order the occupants come in.
								bool auxCheck = false;
								List<PEElementInfo> occupationOfNextRiverTile = GetInfosForCoordinate (potentialFlowOccupant.GetComponent<IsoTransform> ().Position, false);
								// Occupants are only inspected when more than one element shares
								// that coordinate.
								if (occupationOfNextRiverTile.Count > 1) {
									foreach (PEElementInfo occupantOfNextRiverTile in occupationOfNextRiverTile) {
										if (occupantOfNextRiverTile.tag == PEValuesMapping.TAG_CORPS && occupantOfNextRiverTile.GetComponent<PEMainCharacter> ().GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
											auxCheck = true;
										} else if (occupantOfNextRiverTile.tag == PEValuesMapping.TAG_BOX_TILE) {
											auxCheck |= this.CascadeCheckRiverBox (occupantOfNextRiverTile, flowDirection);
										}
									}
								}
								// Unblocked, so the box drifts one tile. The destination stops
								// being deadly and the source tile becomes deadly once the box
								// leaves it.
								if(!auxCheck){
									potentialFlowOccupant.isDeadlyToWalkOn = false;
									// characterWalkStart is only assigned further down in the
									// character stage, so here it still holds the action from the
									// previous call, or null on the first one.
									if (this.characterWalkStart != null) {
										(yOccupant.GetElementActions () as PEBoxElement).AddRenderAction (PEGameElement.GetStandarddWaitForAction (this.characterWalkStart, 0));
									}
									(yOccupant.GetElementActions () as PEBoxElement).AddRenderAction (PEGameElement.GetStandardMoveAction (flowDirection, this.gameController.GetUnifiedSpeed (), 1));
									yOccupant.SetCurrentMove (flowDirection);
									yOccupant.SetSimulatedLoaction (yOccupant.gameObject.GetComponent<IsoTransform> ().Position + flowDirection);
									currentRiverTile.isDeadlyToWalkOn = true;						
								}
							}
						}
					} else {
						// With nothing downstream the box slides off and falls. For a flow of
						// (1,0,0) it moves 0.6 at six tenths speed, plays the fall animation, then
						// jumps the remaining 0.4, covering one tile in total before being marked
						// for destruction.
						Vector3 auxDirection = flowDirection / 10f;
						float auxSpeed = this.gameController.GetUnifiedSpeed () / 10f;
						int framesIntilDivergence = 6;
						PERenderAction objectForce = PEGameElement.GetStandardMoveAction (auxDirection * framesIntilDivergence, auxSpeed * framesIntilDivergence, 0);
						(yOccupant.GetElementActions () as PEBoxElement).AddRenderAction (objectForce);
						(yOccupant.GetElementActions () as PEBoxElement).AddRenderAction (PEBoxElement.GetAnimationActionFall (1));
						(yOccupant.GetElementActions () as PEBoxElement).AddRenderAction (PEGameElement.GetInstantMoveAction (auxDirection * (10-framesIntilDivergence), 1));
						currentRiverTile.isDeadlyToWalkOn = true;
						yOccupant.MarkForDestruction (false);
					}
				}
				// Runs once for every river tile that has an occupant, whether or not that
				// occupant is a box.
				this.SpawnElements (true);
			}
		}
		//calculate puppet corps moves
		if (this.corpsLine != null && this.corpsLine.Count > 0) {
			foreach(PEElementInfo corps in corpsLine){
				if(((PEMainCharacter)corps.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_PUPPET){
					if(characterMoveDirection != PEDirections.None){
						if(!characterDeathOnSpawn){
							// A puppet corpse mirrors the character's direction only if CanMove
							// allows it. A static puppet passes that check but only plays walk
							// start and idle, without changing position.
							if(this.CanMove(corps, characterMoveDirection, false, true)){

								if(!corps.IsStatic()){
									corps.SetCurrentMove(characterMoveDirection);
									corps.SetSimulatedLoaction(this.NormalizeCoordinate(corps.GetComponent<PEElementInfo>(), false) + characterMoveDirection);
									corps.SetSimulatedFloor(corps.GetComponent<PEElementInfo>().floor);
									// Pushes whatever the puppet walks into, using the same
									// arguments as the character's own push below.
									this.CascadeObstacleMove(corps, characterMoveDirection, 1, 0.02f);
									PERenderAction auxCharacterMove = null;
									// Arrival ground is checked for its return-to-idle result
									// only. The move action it fills through ref is not queued for
									// the puppet.
									bool auxMustReturnOnIdle = this.CheckAndApplyCharacterArrivalGround(corps.gameObject, characterMoveDirection, true, ref auxCharacterMove);
									((PEMainCharacter)corps.GetElementActions()).AddRenderAction(PEMainCharacter.GetSetCharacterDirection(characterMoveDirection, 0));
									((PEMainCharacter)corps.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationWalkStart(this.characterMoveOrder));
									if(auxMustReturnOnIdle){
										((PEMainCharacter)corps.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationReturnIdle(3));
									}
								}else{
									((PEMainCharacter)corps.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationWalkStart(this.characterMoveOrder));
									((PEMainCharacter)corps.GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationReturnIdle(3));
								}
							}
						}
					}
				}
			}
		}
		//calculate boulder enemys's moves
		List<PEElementInfo> boulders = this.GetElementInfoForTag (PEValuesMapping.TAG_BOLDER_ENEMIES);
		// Every boulder not already marked is advanced by its final move vector. If
		// GetBelowElement finds nothing under it, a falling animation is queued and it is marked
		// for destruction.
		foreach (PEElementInfo boulder in boulders) {
			if (!boulder.IsMarkedForDestruction ()) {
				PEBoulderElement boulderMove = (PEBoulderElement)boulder.GetElementActions ();
				boulder.SetCurrentMove (boulderMove.GetFinalMoveVector ());
				boulder.SetSimulatedLoaction (this.NormalizeCoordinate (boulder, false) + boulderMove.GetFinalMoveVector ());
				boulder.SetSimulatedFloor (boulder.Floor);
				boulderMove.AddRenderAction (PEGameElement.GetStandardMoveAction (boulderMove.GetFinalMoveVector (), this.gameController.GetUnifiedSpeed (), 1));
				PEElementInfo belowElement = this.GetBelowElement (boulder, true, string.Empty, false);
				if (belowElement == null){
					((PEBoulderElement)boulder.GetElementActions ()).AddRenderAction (PEBoulderElement.GetFallingAnimationAction (((PEBoulderElement)boulder.GetElementActions ()).GetSimpleMoveDirection ()));
					boulder.MarkForDestruction (false);
				}
			}
		}

		//calculate main character move
		if (characterMoveDirection != PEDirections.None) {
			if (!characterDeathOnSpawn) {
				this.currentPlayableCharacter.GetComponent<PEElementInfo> ().SetCurrentMove (characterMoveDirection);
				this.currentPlayableCharacter.GetComponent<PEElementInfo> ().SetSimulatedLoaction (NormalizeCoordinate (this.currentPlayableCharacter.GetComponent<PEElementInfo> (), false) + characterMoveDirection);
				this.currentPlayableCharacter.GetComponent<PEElementInfo> ().SetSimulatedFloor (this.currentPlayableCharacter.GetComponent<PEElementInfo> ().floor);
			}
		}

		// Cleared so CheckAndApplyCharacterArrivalGround fills it afresh through ref for this
		// turn.
		this.characterMove = null;
		if (characterMoveDirection != PEDirections.None) {
			if (!characterDeathOnSpawn) {
				this.mustReturnOnIdle = this.CheckAndApplyCharacterArrivalGround (this.currentPlayableCharacter, characterMoveDirection, true, ref this.characterMove);
				this.CascadeObstacleMove (this.currentPlayableCharacter.GetComponent<PEElementInfo>(), characterMoveDirection, 1, 0.02f);
				((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetSetCharacterDirection(characterMoveDirection, 0));
				// Stored in a field so river boxes processed on a later call can wait for this
				// walk start before drifting.
				this.characterWalkStart = PEMainCharacter.GetAnimationWalkStart(this.characterStartWalkOrder);
				((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(this.characterWalkStart);
				// Activation is checked before and after impact and attack resolution, with the
				// false and true flags respectively.
				this.CheckActivation(false, characterMoveDirection);
				bool isTransitioningFromMovement = this.CheckImpactAndAttack();
				this.CheckActivation(true, characterMoveDirection);
				// Idle is queued only when arrival ground asked for it and impact resolution did
				// not report a transition into another movement.
				if(this.mustReturnOnIdle && !isTransitioningFromMovement){
					((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(PEMainCharacter.GetAnimationReturnIdle(this.characterStopWalkOrder));
				}
			}
		}
    }

	/// <summary>
	/// Returns true only when FirstTryPassed returns false in one of three cases: a closed bridge
	/// over void, broken ground with nothing above it but an arrow, or an empty target coordinate.
	/// Any other occupant makes it return false.
	/// </summary>
	private bool PreCheckForUnblancedMove(Vector3 characterMoveDirection)
	{
		// Target x and z are the character position plus the direction, and y is rebuilt from
		// floor and platform. For floor 2, snap y 0.5, platform 1, yOffsetTiles 4 and platform
		// offset 2, y = 1*0.5 + 1*(4*0.5) + 2*0.5 = 3.5.
		Vector3 newCoordinates = new Vector3 (this.currentPlayableCharacter.gameObject.GetComponent<IsoTransform> ().Position.x + characterMoveDirection.x,
			                         (this.currentPlayableCharacter.GetComponent<PEElementInfo>().Floor - 1) * this.gameController.GetSnapDistances().y + this.currentPlatform * (this.yOffsetTiles * this.gameController.GetSnapDistances().y) + this.platformPositionOffsets[this.currentPlatform] * this.gameController.GetSnapDistances().y,
				this.currentPlayableCharacter.gameObject.GetComponent<IsoTransform> ().Position.z + characterMoveDirection.z);
		PEElementInfo yOccupant = this.GetInfoForCoordinate (newCoordinates, false, "",  false);
		if (yOccupant != null) {
			//first thing we must pass even without id check is the broken bridge failed step
			if (yOccupant.tag == PEValuesMapping.TAG_BRIDGE_TILE && ((PEBridgeTile)yOccupant.GetElementActions ()).underVoid && !((PEBridgeTile)yOccupant.GetElementActions ()).open) {
				if (((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo> ().GetElementActions ()).FirstTryPassed (characterMoveDirection)) {
					return false;
				} else {
					return true; 
				}
			} else if (yOccupant.tag == PEValuesMapping.TAG_GROUND_BREAKING && ((PEGroundBreakTile)yOccupant.GetElementActions ()).IsBreaked ()) {
				// Anything but an arrow above broken ground means the step is always allowed.
				PEElementInfo theOneAlwaysAbove = this.GetAboveElement (yOccupant, false,  false, PEValuesMapping.TAG_FX_ARROW, false);
				if(theOneAlwaysAbove != null){
					return false;
				}
				if (((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo> ().GetElementActions ()).FirstTryPassed (characterMoveDirection)) {
					return false;
				} else {
					return true; 
				}
			} else {
				return false;
			}
		} else {
			// An empty target coordinate is treated like the failing tiles and also depends on
			// FirstTryPassed.
			if (((PEMainCharacter)this.currentPlayableCharacter.GetComponent<PEElementInfo> ().GetElementActions ()).FirstTryPassed (characterMoveDirection)) {
				return false;
			} else {
				return true; 
			}
		}
	}
}
