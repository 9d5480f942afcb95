using System.Collections.Generic;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using System;
using UnityEngine;
using UnityEngine.Analytics;

public partial class PELevelController : MonoBehaviour {
	// return true if the character is still alive
	private bool CheckAndApplyCharacterArrivalGround (GameObject character, Vector3 characterMoveDirection, bool makeMove, ref PERenderAction currentCharacterMove)
	{
		bool standardMoveActionAdded = false;
		bool continueMove = true;
		PEMainCharacter peCharacter = (PEMainCharacter)character.GetComponent<PEElementInfo> ().GetElementActions ();

		// RULE: CHARACTER ACTION RULES FOR ALL MOVES: (THIS ONE HANDLES A SINGLE MOVE ACTION FOR A CHARACTER)
		// Cases:
		// 1. Character dead: Nothing to do here, simple do now allow moving the character
		// 2. Character alive: Get used to call GAI DIE() directly on the character, now he can move again.
		PEElementInfo belowElement = GetBelowElement (character.GetComponent<PEElementInfo> (), true, PEValuesMapping.TAG_CORPS, false);
		if (belowElement != null && belowElement.tag == PEValuesMapping.TAG_BOX_TILE && belowElement.GetSimulatedlocation () != character.GetComponent<PEElementInfo> ().GetSimulatedlocation ()) {
			belowElement = GetBelowElement (character.GetComponent<PEElementInfo> (), true, PEValuesMapping.TAG_BOX_TILE, false);
		}
		if (belowElement != null) {
			// Reset all tries;
			peCharacter.ResetAllTry ();
			// For the boss level test if we have multiple platforms in the direction of the move and if yes stop the move when it is also on the movable platform.
			if (gameController.IsBossFightModeOn ()) {
				List<PEElementInfo> elementList = GetBelowElements (character.GetComponent<PEElementInfo> (), true);
				if (elementList.Count > 1) {
					// Get missile tower only
					belowElement = GetBelowElement (character.GetComponent<PEElementInfo> (), true, PEValuesMapping.TAG_BOX_GENERATOR, false);
				}
				if (belowElement.tag == PEValuesMapping.TAG_BF_RANDOM_KILL && (belowElement.GetComponent<PERandomKillTile> ()).IsDeadlyThisTurn ()) {
					peCharacter.AddRenderAction (PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed (), 0));
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationWalkStart (characterMoveOrder + 3));
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillArrow (characterMoveOrder + 3));
					peCharacter.AddRenderAction (PEMainCharacter.GetActivationActioKillArrow ());
					// We want the corps to become invisible and go to the corps layer, but we can not move to the corps layer, as that would trigger infinite
					// loop when making the canWalk checks and and moving the character which is still at the original location, cheating before he has arrived at his location.
					// So we make this corps vanish tricvk:
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationCorpsVanish (characterMoveOrder + 4));
					if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE){
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
						character.GetComponent<PEElementInfo> ().MarkForDestruction (true);
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						peCharacter.AddRenderAction (PEGameElement.GetTimeWaitAction (0.1f, characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionStartFire (characterMoveOrder + 4));
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionEndFire (characterMoveOrder + 5));
						// Find spikeholes under character and proceed as usual with the kill
						PEElementInfo spikeHole = GetBelowElement (character.GetComponent<PEElementInfo> (), true, PEValuesMapping.TAG_SPIKE_HOLE_TILE, false);
						if (spikeHole != null) {
							ApplyFireOn (spikeHole, 1.2f);
						}
					}
					if (character == currentPlayableCharacter) {
						KillCurrentCharacter ();
					}
					// RIght the corpss needs to go to the spots layer, as corpses get killed if not there.
					RemoveCorpsFromLine (peCharacter.GetComponent<PEElementInfo> (), true);
					continueMove = false;
				}
			}

			if (belowElement.IsDeadlyToWalkOn ()) {
				if (belowElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE) {
					Vector3 divMove = characterMoveDirection / 10f;
					int shiftFactor = 6;
					if (makeMove) {
						currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
						peCharacter.AddRenderAction (currentCharacterMove);
					}
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillTrapHole (characterMoveOrder + 1));
					peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillTrapHole ());
					if (makeMove) {
						peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
					} else {
						peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down, characterMoveOrder + 1));							
					}
					character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
					// now animate the spikes, but after the move.
					if (currentCharacterMove != null && makeMove) {
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 2));
					}
					PERenderAction waitAction = PESpikeHoleTile.GetTrapTriggerAnimation (3, true);
					((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (waitAction);
					((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerActivation (false, 0));
					// And also apply a poison or something like that to hinder all further reactions
					if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE) {
						// Kill the character!
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
						character.GetComponent<PEElementInfo> ().MarkForDestruction (true);
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PEGameElement.GetStandarddWaitForAction (waitAction, 3));
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerAnimation (4, false));
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerActivation (true, 4));
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
						character.GetComponent<PEElementInfo> ().MarkForDestruction (true);
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionStartFire (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionEndFire (characterMoveOrder + 4));
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PEGameElement.GetStandarddWaitForAction (waitAction, 3));
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerAnimation (4, false));
						((PESpikeHoleTile)belowElement.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerActivation (true, 4));
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_PUPPET) {
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
					}
					if (character != currentPlayableCharacter) {
						character.GetComponent<PEElementInfo> ().isStatic = true;
					}
					continueMove = false;	
				} else if (belowElement.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE || belowElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE || belowElement.gameObject.tag == PEValuesMapping.TAG_LAVA) {
					Vector3 divMove = characterMoveDirection / 10f;
					int shiftFactor = 6;
					if (makeMove) {
						currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
						peCharacter.AddRenderAction (currentCharacterMove);
						peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
					} else {
						peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down, characterMoveOrder + 1));
					}
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillDrowning (characterMoveOrder + 1));
					peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillStillWater ());
					character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
					if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE){
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
						// Make the water deadly again and make the character being able to walk over it
						// Character cannot sink in water, makes it canWalkOver again...
						character.GetComponent<PEElementInfo> ().canWalkOn = true;
						belowElement.isDeadlyToWalkOn = false;
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_PUPPET) {
						// Do normal check with the corps over the water but above it will die, after moving to the location
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
					}
					if (belowElement.gameObject.tag == PEValuesMapping.TAG_LAVA) {
						// calculate the lava related stuff
						((PELavaTile)belowElement.GetElementActions ()).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 0));
						((PELavaTile)belowElement.GetElementActions ()).AddRenderAction (PELavaTile.GetAnimationSmokeFire (1));
					}
					if (character == currentPlayableCharacter) {
						KillCurrentCharacter ();
					}
					continueMove = false;	
				} else if (belowElement.tag == PEValuesMapping.TAG_BRIDGE_TILE) {
					if (((PEBridgeTile)(belowElement.GetElementActions ())).underVoid) {
						Vector3 divMove = characterMoveDirection / 10f;
						int shiftFactor = 6;
						if (makeMove) {
							currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
							peCharacter.AddRenderAction (currentCharacterMove);
						}
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillFall (characterMoveOrder + 1));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillFall ());
						if (makeMove) {
							peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
						} else {
							peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down, characterMoveOrder + 1));
						}
						character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						continueMove = false;
					} else if (((PEBridgeTile)belowElement.GetElementActions ()).underWater) {
						Vector3 divMove = characterMoveDirection / 10f;
						int shiftFactor = 6;
						if (makeMove) {
							currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
							peCharacter.AddRenderAction (currentCharacterMove);
						} 
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillDrowning (characterMoveOrder + 1));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillStillWater ());
						if (makeMove) {
							peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
						} else {
							peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down, characterMoveOrder + 1));
						}
						character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
						if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE){
							RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
							// Make the water deadly again and make the character being able to walk over it
							// Character cannot sink in water, makes it canWalkOver again...
							character.GetComponent<PEElementInfo> ().canWalkOn = true;
							belowElement.isDeadlyToWalkOn = false;
						} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
							RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_PUPPET) {
							// Do normal check with the corps over the water but above it will die, after moving to the location
							RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						}
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
						continueMove = false;
					} else if (((PEBridgeTile)belowElement.GetElementActions ()).underLava) {
						Vector3 divMove = characterMoveDirection / 10f;
						int shiftFactor = 6;
						if (makeMove) {
							currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
							peCharacter.AddRenderAction (currentCharacterMove);
						} 
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillDrowning (characterMoveOrder + 1));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillStillWater ());
						if (makeMove) {
							peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
						} else {
							peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down, characterMoveOrder + 1));
						}
						character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
						if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE){
							RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
							character.GetComponent<PEElementInfo> ().canWalkOn = true;
							belowElement.isDeadlyToWalkOn = false;
						} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
							RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_PUPPET) {
							// Do normal check with the corps over the water but above it will die, after moving to the location
							RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						}
						belowElement.GetComponentInChildren<PELavaTile> ().AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 0));
						belowElement.GetComponentInChildren<PELavaTile> ().AddRenderAction (PELavaTile.GetAnimationSmokeFire (1));
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
						}
						continueMove = false;
					} 
				} else if (belowElement.tag == PEValuesMapping.TAG_POISON) {
					if (makeMove) {
						currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed (), characterMoveOrder);
						peCharacter.AddRenderAction (currentCharacterMove);
					}
					if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE) {
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillArrow (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActioKillArrow ());
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillArrow (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActioKillArrow ());
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
						character.GetComponent<PEElementInfo> ().MarkForDestruction (true);
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionStartFire (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillArrow (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActioKillArrow ());
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionEndFire (characterMoveOrder + 4));
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_PUPPET && !peCharacter.IsACorps ()) {
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillArrow (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActioKillArrow ());
					}
					if (character == currentPlayableCharacter) {
						KillCurrentCharacter ();
						continueMove = false;
					}
				} else if (belowElement.tag == PEValuesMapping.TAG_POISON_FINAL) {
					if (makeMove) {
						currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed (), characterMoveOrder);
						peCharacter.AddRenderAction (currentCharacterMove);
					}
					if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE) {
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillArrow (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetActivationActioKillArrow ());
					} else if (peCharacter.GetCurrentArefact () == PEValuesMapping.ARTEFACT_FIRE) {
						character.GetComponent<PEElementInfo> ().MarkForDestruction (true);
						RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionStartFire (characterMoveOrder + 3));
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionEndFire (characterMoveOrder + 4));
						gameController.SetBossLevelFinished (true);
						gameController.SetBossBeaten (true);
						// send levelcomplete with current play time...
						string levelName = gameController.GetCurrentChapterName () + "-" + platformList [currentPlatform];
						AnalyticsEvent.LevelComplete (levelName);
						// set the level to the boss level completed...
						gameController.SetCurrentChapterNumber (4);
						gameController.SetCurrentPlatform (10);
						GameObject ge = GameObject.Find ("Element_Flam_end2");
						if (ge != null) {
							Animator gea = ge.GetComponent<Animator> ();
							if (gea != null) {
								gea.SetTrigger ("startFlames");
							}
						}
					}
					if (peCharacter.GetCurrentArefact () != PEValuesMapping.ARTEFACT_FIRE) {
						if (character == currentPlayableCharacter) {
							KillCurrentCharacter ();
							continueMove = false;
						}
					}
				}
			} else if (belowElement.tag == PEValuesMapping.TAG_CHECKPOINT_TILE || belowElement.tag == PEValuesMapping.TAG_START_TILE) {
				if (makeMove) {
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed (), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);						
				}
				// Apply only the changes for the current character to avoid seeing the checkpoint animation being played several times at once
				if (character == currentPlayableCharacter && belowElement != GetEnabledRespawn()) {
					PEElementInfo oldSpawn = GetEnabledRespawn ();
					((PERespawnPointTile)(oldSpawn.GetElementActions ())).AddRenderAction (PERespawnPointTile.GetDisableAnimationAction (0));
					((PERespawnPointTile)(oldSpawn.GetElementActions ())).AddRenderAction (PERespawnPointTile.GetEnableActivationAction (false));
					((PERespawnPointTile)(belowElement.GetElementActions ())).AddRenderAction (PERespawnPointTile.GetEnableAnimationAction (0));
					((PERespawnPointTile)(belowElement.GetElementActions ())).AddRenderAction (PERespawnPointTile.GetEnableActivationAction (true));
				}
			} else if (belowElement.tag == PEValuesMapping.TAG_END_TILE) {
				if (makeMove) {
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed(), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);						
				}
				// Apply only the changes for the current character to avoid seeing the checkpoint animation being played several times at once
				if (character == currentPlayableCharacter) {
					// Deactivate player input to avoid advance during fade and info new data loading
					gameController.SetPlayerMoveInputActive (false);
					// Build actions list for animation
					((PEEndPointTile)(belowElement.GetElementActions ())).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 1));
					((PEEndPointTile)(belowElement.GetElementActions ())).AddRenderAction (PEEndPointTile.GetEnableAnimationAction (2));
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationTeleportOut (characterMoveOrder + 4));
					peCharacter.AddRenderAction (PEGameElement.GetTimeWaitAction (0.5f, characterMoveOrder + 5));
					peCharacter.AddRenderAction (PEGameElement.GetChangePlatformEvent (characterMoveOrder + 6));
				} else {
					continueMove = true;
				}
			} else if (belowElement.tag == PEValuesMapping.TAG_GO_SECRET) {
				if (makeMove) {
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed(), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);						
				}
				// Apply only the changes for the current character to avoid seeing the checkpoint animation being played several times at once
				if (character == currentPlayableCharacter) {
					// Deactivate player input to avoid advance during fade and info new data loading
					gameController.SetPlayerMoveInputActive (false);
					// Build actions list for animation
					if (((PEGoToSecretPointTile)(belowElement.GetElementActions ())).FXEffect) {
						((PEGoToSecretPointTile)(belowElement.GetElementActions ())).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 2));
						((PEGoToSecretPointTile)(belowElement.GetElementActions ())).AddRenderAction (PEGoToSecretPointTile.GetEnableAnimationAction (1));
					}
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationTeleportOut (characterMoveOrder + 4));
					peCharacter.AddRenderAction (PEGameElement.GetTimeWaitAction (0.5f, characterMoveOrder + 5));
					// Update game controller data
					int secretLevelNumber = ((PEGoToSecretPointTile)(belowElement.GetElementActions ())).secretLevelNumber;
					gameController.SetCurrentPlatform (secretLevelNumber);
					gameController.SetSecretModeOn (secretLevelNumber);
					gameController.SetChapterSecretState (gameController.GetCurrentChapterNumber () + 1, secretLevelNumber, 1);
					// Go to the new platform
					peCharacter.AddRenderAction (PEGameElement.GetGoSecretPlatformEvent (characterMoveOrder + 6));
				} else {
					continueMove = true;
				}
			} else if (belowElement.tag == PEValuesMapping.TAG_BACK_SECRET) {
				if (makeMove) {
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed(), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);						
				}
				// Apply only the changes for the current character to avoid seeing the checkpoint animation being played several times at once
				if (character == currentPlayableCharacter) {
					// Deactivate player input to avoid advance during fade and info new data loading
					gameController.SetPlayerMoveInputActive (false);
					// Build actions list for animation
					((PEComeBackFromSecretPointTile)(belowElement.GetElementActions ())).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 2));
					((PEComeBackFromSecretPointTile)(belowElement.GetElementActions ())).AddRenderAction (PEComeBackFromSecretPointTile.GetEnableAnimationAction (1));
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationTeleportOut (characterMoveOrder + 4));
					peCharacter.AddRenderAction (PEGameElement.GetTimeWaitAction (0.5f, characterMoveOrder + 5));
					// Update game controller data
					int comeBackChapterNumber = ((PEComeBackFromSecretPointTile)(belowElement.GetElementActions ())).comeBackChapterNumber;
					int comeBackPlatformNumber = ((PEComeBackFromSecretPointTile)(belowElement.GetElementActions ())).comeBackPlatformNumber;
					gameController.SetCurrentChapterNumber (comeBackChapterNumber);
					gameController.SetCurrentChapterName ("chapter_" + (comeBackChapterNumber + 1));
					gameController.SetCurrentPlatform (comeBackPlatformNumber);
					gameController.SetSecretModeOff ();
					// Go back to the common platform
					peCharacter.AddRenderAction (PEGameElement.GetBackFromSecretPlatformEvent (characterMoveOrder + 6));
				} else {
					continueMove = true;
				}
			} else if (belowElement.tag == PEValuesMapping.TAG_GROUND_BREAKING && ((PEGroundBreakTile)belowElement.GetElementActions ()).IsBreaked ()) {
				Vector3 divMove = characterMoveDirection / 10f;
				int shiftFactor = 6;
				if (makeMove) {
					currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);
				}
				peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillFall (characterMoveOrder + 1));
				peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillFall ());
				peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
				character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
				if (character == currentPlayableCharacter) {
					KillCurrentCharacter ();
				}
				RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
				continueMove = false;
			} else if (belowElement.tag == PEValuesMapping.TAG_GROUND_BREAKING) {
				if (makeMove) {
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed(), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);						
				}
				((PEGroundBreakTile)belowElement.GetElementActions ()).SetBreaked ();
			} else if (belowElement.tag == PEValuesMapping.TAG_TELEPORTER) {
				if (character == currentPlayableCharacter) {
					PEElementInfo otherTeleporter = ((PETeleporterTile)(belowElement.GetElementActions ())).GetLinkedTeleporter ();
					// if there is something above our other teleporter, what is it ?
					PEElementInfo elementAboveTeleporter = GetAboveElement (otherTeleporter, false, true, String.Empty, false);
					Vector3 movement = new Vector3 (otherTeleporter.GetSimulatedlocation ().x, (1f) * gameController.GetSnapDistances ().y + currentPlatform * (yOffsetTiles * gameController.GetSnapDistances ().y) + platformPositionOffsets [currentPlatform] * gameController.GetSnapDistances ().y, otherTeleporter.GetSimulatedlocation ().z) - character.GetComponent<PEElementInfo> ().GetSimulatedlocation ();
					if (makeMove) {
						currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed(), characterMoveOrder);
						peCharacter.AddRenderAction (currentCharacterMove);
						peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (movement, characterMoveOrder + 1));
						// Animate the teleporter after the move and change the environment, as well as apply the effect of stuff that ca be above it
						((PETeleporterTile)(belowElement.GetElementActions ())).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 1));
						if (elementAboveTeleporter != null) {
							if (elementAboveTeleporter.tag == PEValuesMapping.TAG_CORPS && ((PEMainCharacter)elementAboveTeleporter.GetComponent<PEElementInfo> ().GetElementActions ()).GetCurrentArefact () == PEValuesMapping.ARTEFACT_PUPPET) {
								// If puppet then just let the puppet die because the char will die
								PEMainCharacter puppetCharacter = (PEMainCharacter)elementAboveTeleporter.GetComponent<PEElementInfo> ().GetElementActions ();
								List<PERenderAction> puppetActions = puppetCharacter.GetCurrentActions ().FindAll (LEThanCharacterMoveRA);
								puppetCharacter.RemoveAllRenderAction ();
								puppetActions.Add (PEMainCharacter.GetActivationActionKillFall ());
								puppetActions.Add (PEMainCharacter.GetAnimationCorpsVanish (characterMoveOrder + 1));
								puppetCharacter.AddRenderActions (puppetActions);
								elementAboveTeleporter.GetComponent<PEElementInfo> ().MarkForDestruction (true);
								RemoveCorpsFromLine (puppetCharacter.GetComponent<PEElementInfo> (), true);
							} else {
								((PEGameElement)elementAboveTeleporter.GetElementActions ()).AddRenderAction (PEGameElement.GetStandarddWaitForAction (currentCharacterMove, 0));
								((PEGameElement)elementAboveTeleporter.GetElementActions ()).AddRenderAction (PEGameElement.GetInstantMoveAction (movement * -1, 1));
								((PETeleporterTile)(otherTeleporter.GetElementActions ())).AddRenderAction (PETeleporterTile.GetTeleporterAnimationAction (1));
							}
						}
					} 

					// As the current belowElement is the teleporter on which the char is located, animated it
					((PETeleporterTile)belowElement.GetElementActions ()).AddRenderAction (PETeleporterTile.GetTeleporterAnimationAction (1));
				} else {
					if (makeMove) {
						currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed(), characterMoveOrder);
						peCharacter.AddRenderAction (currentCharacterMove);
					}
				}
			} else if (belowElement.tag == PEValuesMapping.TAG_ICE_GROUND && makeMove) {
				int stepsThroughIceGround = 1;
				PEElementInfo endElement = ReturnIceEndSlide(characterMoveDirection, belowElement, ref stepsThroughIceGround);
				if (endElement != null) {
					// now check if char has run against an obstacle
					PEElementInfo aboveStopElement = GetAboveElement (endElement, false, false, PEValuesMapping.TAG_FX_ARROW, false);
					bool wallOnNext = false;
					if (aboveStopElement != null && aboveStopElement.IsAnObstacle () && aboveStopElement.IsStatic ()) {
						if (aboveStopElement.tag == PEValuesMapping.TAG_DOOR_TILE && ((PEDoorTile)(aboveStopElement.GetElementActions ())).IsOpen ()) {
							wallOnNext = false;
						} else {
							wallOnNext = true;
						}
					}
					if (aboveStopElement != null && aboveStopElement.IsAnObstacle () && !wallOnNext) {
						// Check other elements above, push the one in front of the one we can't push and so on, and check if all can be pushed or if there is a 
						// wall after the last impossible to push element
						bool couldMove = CanMove (aboveStopElement, characterMoveDirection, false, true);
						wallOnNext = !couldMove;
					}
					if (!endElement.CanWalkOn () || wallOnNext) {
						stepsThroughIceGround--;
					}
					// Animate all the stuff
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection*(stepsThroughIceGround+1), gameController.GetUnifiedSpeed (), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationSlide (characterMoveOrder));
					character.GetComponent<PEElementInfo> ().SetCurrentMove (characterMoveDirection * (stepsThroughIceGround + 1));
					character.GetComponent<PEElementInfo> ().SetSimulatedLoaction (NormalizeCoordinate (character.GetComponent<PEElementInfo> (), false) + (characterMoveDirection * (stepsThroughIceGround + 1)));
					CascadeObstacleMove (character.GetComponent<PEElementInfo> (), characterMoveDirection, stepsThroughIceGround + 1, 0.02f);
					continueMove = CheckAndApplyCharacterArrivalGround (character, characterMoveDirection * (stepsThroughIceGround + 1), false, ref currentCharacterMove);
				} else {
					Vector3 divMove = characterMoveDirection / 10f;
					int shiftFactor = 6;
					if (makeMove) {
						peCharacter.AddRenderAction (PEMainCharacter.GetAnimationSlide (characterMoveOrder));
						currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection * stepsThroughIceGround + divMove * shiftFactor, gameController.GetUnifiedSpeed (), characterMoveOrder + 1);
						peCharacter.AddRenderAction (currentCharacterMove);
					}
					peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillFall (characterMoveOrder + 2));
					peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillFall ());
					peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 2));
					character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
					if (character == currentPlayableCharacter) {
						KillCurrentCharacter ();
					}
					RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
					continueMove = false;
				}
			} else {
				List<PEElementInfo> enemyBoulderList = GetElementInfoForTag (PEValuesMapping.TAG_BOLDER_ENEMIES);
				if (enemyBoulderList.Count > 0) {
					foreach (PEElementInfo boulder in enemyBoulderList) {
						List<PEElementInfo> belowBoulderElements = GetBelowElements (boulder, false);
						if (belowBoulderElements.Count > 0) {
							PEElementInfo belowBoulderElement = belowBoulderElements [0];
							if (belowBoulderElement == belowElement) {
								// Found the boulder below us, so find the direction it can move (linear) and figure out if it's moving in the same direction as our character
								Vector3 boulderMoveDirection = ((PEBoulderElement)boulder.GetElementActions ()).GetSimpleMoveDirection ();
								if (PEDirections.AreDirectionsOpposed (boulderMoveDirection, characterMoveDirection)) {
									// And the boulder moves against the movement of our poor character, so :
									// 1. Kill the character with the boulder, may also crush the character if next tile is not valid for walk on, corpses disappear as well.
									// 2. Destroy the current boulder along with the anim
									// 3. Change the platform, secret or common, to allow the common/secret check after
									PEElementInfo pC = character.GetComponent<PEElementInfo> ();
									((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionImpact (0, PEValuesMapping.PC_AUDIO_IMPACT_FLESH));
									if (character == currentPlayableCharacter) {
										KillCurrentCharacter ();
									}
									// Now check if there is anythingand and emove corpses from current line. Correct the case for wooden stones, no crush or other
									if (CanMove (pC, boulder.GetCurrentMove (), false, false)) {
										// Next to crush on...
										((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEGameElement.GetStandardMoveAction (boulder.GetCurrentMove (), gameController.GetUnifiedSpeed (), characterMoveOrder + 1));
										pC.SetSimulatedLoaction (pC.GetComponent<IsoTransform> ().Position + boulder.GetCurrentMove ());
										pC.SetSimulatedFloor (pC.Floor);
										PEElementInfo belowElem = GetBelowElement (character.GetComponent<PEElementInfo> (), true, String.Empty, false);
										if (belowElem != null) {
											if (belowElem.gameObject.tag == PEValuesMapping.TAG_GROUND_TILE || belowElem.gameObject.tag == PEValuesMapping.TAG_ACTIVATOR_TILE) {
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionKillBolder (1));
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetActivationActionKillBolder ());
											} else if (belowElem.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE) {
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionKillTrapHole (1));	
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetActivationActionKillTrapHole ());
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down, 2));
												pC.SetSimulatedFloor (0);
												pC.Floor = 0; // When bluffing it seems to go down two levels in the air if we not force the floor to 0...
												((PESpikeHoleTile)belowElem.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerAnimation (1, true));
												((PESpikeHoleTile)belowElem.GetElementActions ()).AddRenderAction (PESpikeHoleTile.GetTrapTriggerActivation (false, 0));
												RemoveCorpsFromLine (pC, true);
											} else if (belowElem.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE) {
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionKillDrowning (2));
												((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetActivationActionKillStillWater ());
												RemoveCorpsFromLine (pC, true);
											} else if (belowElem.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE) {
												if (belowElem.IsDeadlyToWalkOn ()) {
													((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionKillDrowning (2));
													((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetActivationActionKillStillWater ());
													RemoveCorpsFromLine (pC, true);
												} else {
													((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionKillBolder (2));
													((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetActivationActionKillBolder ());
												}
											}
										} else {
											peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillFall (2));
											peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillFall ()); 
											RemoveCorpsFromLine (pC, true);
										}
									} else {
										// Only enemy fights so no corpses to remove
										peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillBolder (characterMoveOrder)); // Place for the sound
										peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillBolder ());
										character.GetComponent<PEElementInfo> ().SetSimulatedLoaction (NormalizeCoordinate (character.GetComponent<PEElementInfo> (), false));
									}
									// And also do the change to the destruction of the corps. If wooden ston it disappears anyway...
									if (((PEMainCharacter)pC.GetElementActions ()).GetCurrentArefact () == PEValuesMapping.ARTEFACT_NONE) {
										((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetAnimationActionKillBolder (0)); // Place for the sound
										((PEMainCharacter)pC.GetElementActions ()).AddRenderAction (PEMainCharacter.GetActivationActionKillBolder ());
									} else if (((PEMainCharacter)pC.GetElementActions ()).GetCurrentArefact () == PEValuesMapping.ARTEFACT_STONE) {
									}
									((PEBoulderElement)boulder.GetElementActions ()).AddRenderAction (PEBoulderElement.GetAnimationActionDestroy (1)); // Corpses destruction anim in secret and enemy case
									boulder.MarkForDestruction (false); // In case of pushing, so not set in the stepping routines
									continueMove = false;
								}

							}
						}
					}
				}
				if (continueMove && !standardMoveActionAdded && makeMove) {
					currentCharacterMove = PEGameElement.GetStandardMoveAction (characterMoveDirection, gameController.GetUnifiedSpeed (), characterMoveOrder);
					peCharacter.AddRenderAction (currentCharacterMove);
					standardMoveActionAdded = true;
				}
			}
		} else if (peCharacter.FirstTryPassed (characterMoveDirection) || currentPlayableCharacter != character) {
			Vector3 divMove = characterMoveDirection / 10f;
			int shiftFactor = 6;
			currentCharacterMove = PEGameElement.GetShaveddMoveAction (characterMoveDirection, divMove * (10 - shiftFactor), gameController.GetUnifiedSpeed (), characterMoveOrder);
			peCharacter.AddRenderAction (currentCharacterMove);
			peCharacter.AddRenderAction (PEMainCharacter.GetAnimationActionKillFall (characterMoveOrder + 1));
			peCharacter.AddRenderAction (PEMainCharacter.GetActivationActionKillFall ());
			peCharacter.AddRenderAction (PEGameElement.GetInstantMoveAction (PEDirections.Down + divMove * (10 - shiftFactor), characterMoveOrder + 1));
			character.GetComponent<PEElementInfo> ().SetSimulatedFloor (0);
			if (character == currentPlayableCharacter) {
				KillCurrentCharacter ();
			}
			RemoveCorpsFromLine (character.GetComponent<PEElementInfo> (), true);
			continueMove = false;
		}
		return continueMove;
	}
}
