using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public partial class PELevelController : MonoBehaviour
{
    /// <summary>
    /// Pushes the element lying multiplicator cells ahead of pusher one step along moveDirection,
    /// then recurses from that element, so a whole line of obstacles moves in one call. Each
    /// element in the chain gets its own simulated location, floor and render queue, and its final
    /// move is queued last. The chain stops at the first empty cell, static element or
    /// non-obstacle.
    /// </summary>
    void CascadeObstacleMove(PEElementInfo pusher, Vector3 moveDirection, int multiplicator, float waitBeforMove)
    {
        // Each link of the chain waits this much longer than the one pushing it, so a line of
        // crates starts moving one after another rather than all at once. For example, the third
        // crate in a line waits waitBeforMove + 0.04.
        float speedIncrease = 0.02f;
        // Set only in the corpse branches. The corpse is removed from the line once all the
        // branches are done, just before the final move is queued.
        bool rememberIfWillDestroyLine = false;
        // The cell examined is pusher + moveDirection * multiplicator, not always the next cell.
        // Ice slides pass a larger multiplicator so that the chain continues from the cell where
        // the slide ends. Door tiles are looked up first so that an open door can be ignored
        // below.
        PEElementInfo elementThatWillBumpIt = GetInfoForCoordinate(NormalizeCoordinate(pusher) + moveDirection*multiplicator, false, PEValuesMapping.TAG_DOOR_TILE, true);
				//line below purple clean the door part
				// keep purple door lost during moving boxs out of rooms
		if (elementThatWillBumpIt == null) 
		{
            elementThatWillBumpIt = null;
			// No door in the cell: the same cell is looked up again, this time with the
			// arrow-effect tag.
			elementThatWillBumpIt = GetInfoForCoordinate(NormalizeCoordinate(pusher) + moveDirection * multiplicator, false, PEValuesMapping.TAG_FX_ARROW, false);
        }
		// END
		else if (elementThatWillBumpIt.tag == PEValuesMapping.TAG_DOOR_TILE &&
		         ((PEDoorTile)elementThatWillBumpIt.GetElementActions()).IsOpen())
		{
			// si porte close tu fait pas de colision on peut donc le supprimer
			elementThatWillBumpIt = null;
			// on recupere les element dans la porte qui on un tag different que porte
			List<PEElementInfo> elementList =
				GetInfosForCoordinate(NormalizeCoordinate(pusher) + moveDirection*multiplicator, true);
			elementList.Remove(pusher);
			
			//pour le moment on supprime simplement les fleches on verra plus tard pour le reste
			string[] tags = new string[] {PEValuesMapping.TAG_DOOR_TILE, PEValuesMapping.TAG_FX_ARROW};
			// An open door never blocks. The element bumped becomes the first one in that cell
			// that is neither a door nor an arrow, or null if the cell holds only those.
			elementThatWillBumpIt = GetFirstElementWithoutTag(elementList, tags);
		}

        // A null here means nothing stands in the way, and the recursion ends at this point.
        if (elementThatWillBumpIt != null)
        {
            //If the corps is puppet we do not move the kids
            if(pusher.tag==PEValuesMapping.TAG_CORPS && ((PEMainCharacter)pusher.GetElementActions()).GetCurrentArefact()==PEValuesMapping.ARTEFACT_PUPPET
                && elementThatWillBumpIt.tag==PEValuesMapping.TAG_CHARACTER) {return;}
			
			//On verifie que l element suivant soit un element bougeable
            if (!elementThatWillBumpIt.IsStatic() && elementThatWillBumpIt.IsAnObstacle() && elementThatWillBumpIt.GetSimulatedlocation() != NormalizeCoordinate(elementThatWillBumpIt)+ moveDirection)
            {
                // These three are set before the recursive call below. The guard above compares
                // against this simulated location, so an element already pushed this turn is not
                // pushed a second time.
                elementThatWillBumpIt.SetCurrentMove(moveDirection);
                elementThatWillBumpIt.SetSimulatedLoaction(NormalizeCoordinate(elementThatWillBumpIt) + moveDirection);
                // The floor starts at the element's current floor. Every branch in which the
                // element falls or sinks overwrites it with 0.
                elementThatWillBumpIt.SetSimulatedFloor(elementThatWillBumpIt.Floor);
                
                //Affichage du deplacement, une caisse au lieu de faire une pichenette rebondi
                int startObstacleMoveDelay = 2;
                // Default rendering is a plain one-cell slide. Branches that fall, sink or slide
                // on ice replace it. Whatever value it holds at the end is queued as the element's
                // last render action.
                PERenderAction finalMove = PEGameElement.GetStandardMoveAction(moveDirection, gameController.GetUnifiedSpeed()
                                                                               , startObstacleMoveDelay);
                
                //cascade sur le prochain element de la matrice
                //box spawn are considered static so they don't get pushed
                CascadeObstacleMove(elementThatWillBumpIt, moveDirection, 1, waitBeforMove+speedIncrease);
                
                //Si la caisse est une caisse en vrai, pas une caisse magique on fait une gestion particuliere, seule les caisses en verres interagissent avec les buildings
                if (elementThatWillBumpIt.gameObject.tag == PEValuesMapping.TAG_BOX_TILE)
                {
                    // A null below means open void, which is handled by the final else of this
                    // block.
                    PEElementInfo elementBelow = GetBelowElement(elementThatWillBumpIt, true);
                    //S il y a un element en dessous on prend le temps de bien verifier les valeurs Deadly, canWalkOn et isObstacle de tout le monde
                    if (elementBelow != null)
                    {
						//Si c est une box_spike on intervertis les scripts pour laisser un buisson d epine a la place
						if(gameController.IsBossFightModeOn() && elementBelow.tag == PEValuesMapping.TAG_BF_RANDOM_KILL && elementBelow.GetComponent<PERandomKillTile>().IsDeadlyThisTurn())
						{
							// In boss fights, a random-kill tile that is deadly this turn destroys
							// the box. The checks below still run on the same tile afterwards.
							finalMove = PEGameElement.GetStandardMoveAction(moveDirection, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
							
							//Changer le mouvement pour qu il se fasse vite
							((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
							.AddRenderAction(PEBoxElement.GetAnimationActionDestroy(startObstacleMoveDelay+1));
							elementThatWillBumpIt.MarkForDestruction(true);
						}
						
						if (elementBelow.IsDeadlyToWalkOn())
                        {
							//Dans le cas d'un piege on ré-arrange un deplacement et des delais adequats et on supprime la caisse a la fin, il n'y aura plus de caisse d'un point de vu scriptum
							if (elementBelow.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
                            {
                                // A fall is rendered as a partial horizontal step followed by a
                                // drop. With MOVE_UNITY_DIVISION 4 and MOVE_UNITY_MULTIPLICATOR 2,
                                // the box slides 2/4 of a cell at speed*2/4, then the instant move
                                // adds Down plus the remaining 2/4. Horizontally that still totals
                                // one full cell.
                                Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                                float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
                                int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
                                finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
                                    , unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);

                                PEBoxElement box = (PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
                                // Delay startObstacleMoveDelay+1 (3) places the destroy animation
                                // and the snap one step after the slide, which uses delay 2.
                                box.AddRenderAction(PEBoxElement.GetAnimationActionDestroyHole(startObstacleMoveDelay+1));

                                //on triche en mode rapide
                                box.AddRenderAction(PEGameElement.GetInstantMoveAction(
                                    PEDirections.Down
                                    + unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
                                    , startObstacleMoveDelay+1));
                                // A simulated floor of 0 is how the rest of the logic sees that
                                // the element has left the playing level.
                                elementThatWillBumpIt.SetSimulatedFloor(0);

                                PESpikeHoleTile groundHoleTile =
                                    (PESpikeHoleTile) elementBelow.GetElementActions();
                                // The trap fires at delay 3 and resets at delay 4, right after the
                                // box drops in.
                                groundHoleTile.AddRenderAction(
                                    PESpikeHoleTile.GetTrapTriggerAnimation(startObstacleMoveDelay+1, true));
                                groundHoleTile.AddRenderAction(
                                    PESpikeHoleTile.GetTrapTriggerAnimation(startObstacleMoveDelay+2, false));
                                elementThatWillBumpIt.MarkForDestruction(true);
                                // The box is marked for destruction, but the cell is already
                                // treated as walkable for this turn's simulation.
                                elementThatWillBumpIt.canWalkOn = true;
                                
                                //Gestion du cas où la box est en fait une oil barrel
                                if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                                {
                                    PEElementInfo generator =
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                                    AnimationClip anim = PEGameElement.GetAnimationClipNamed("boxFallSpike",
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator);
                                    ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator));
                                }
                                
                                
                            }
							//Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
                            else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||elementBelow.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
                            {
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                                .AddRenderAction(PEBoxElement.GetAnimationActionInWater(startObstacleMoveDelay+1));
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                                    .AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+2));
                                // The sunk box becomes a walkable, non-blocking stepping stone.
                                // The water under it stops being deadly, so later moves can cross
                                // that cell.
                                elementThatWillBumpIt.SetSimulatedFloor(0);
                                elementThatWillBumpIt.isAnObstacle = false;
                                elementThatWillBumpIt.canWalkOn = true;
                                elementBelow.isDeadlyToWalkOn = false;
                            }
                            else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_LAVA)
                            {
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                                    .AddRenderAction(PEBoxElement.GetAnimationActionInWater(startObstacleMoveDelay + 1));
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                                    .AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+2));
                                elementThatWillBumpIt.SetSimulatedFloor(0);
                                elementThatWillBumpIt.isAnObstacle = false;
                                // Lava consumes the box and it blocks nothing. Unlike water, it is
                                // not made walkable here and the lava stays deadly.
                                elementThatWillBumpIt.MarkForDestruction(false);
                                
                                //One time cond in water override
                                PELavaTile lavaTile =
                                    (PELavaTile) elementBelow.GetElementActions();

                                // If the character is moving this turn, the lava smoke waits for
                                // that move before playing.
                                if (characterMove != null)
                                {
                                    lavaTile.AddRenderAction(
                                        PEGameElement.GetStandarddWaitForAction(characterMove));
                                }
                                lavaTile.AddRenderAction(PELavaTile.GetAnimationSmokeFire(1));
                                
                                //Gestion du cas où la box est en fait une oil barrel
                                if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                                {
                                    PEElementInfo generator =
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                                    AnimationClip anim = PEGameElement.GetAnimationClipNamed("Box_fallinwater",
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator);
                                    ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator));
                                }
                                
                                
                            }
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_BRIDGE_TILE)
							{
								// Bridge flags are checked in the order void, then water, then
								// lava. The first true flag decides what happens.
								PEBridgeTile bridgeTile = (PEBridgeTile)elementBelow.GetElementActions();
								// -------------------- Bridge gestion  ----------------------
								// soit il sont sous lava
								if (bridgeTile.underVoid)
								{
									//Changer le mouvement pour qu il se fasse vite
									Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
									finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
										, unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);
									
									((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEBoxElement.GetAnimationActionFall(startObstacleMoveDelay + 1));
									//on triche en mode rapide
									((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(
											PEDirections.Down
											+ unifyedMoveSpikeHole *
											(PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
											, startObstacleMoveDelay + 1));
									// Over void, the box falls exactly as on open void: it is
									// rendered with a partial step and a drop, and it is marked
									// for destruction.
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.MarkForDestruction(true);

                                //Gestion du cas où la box est en fait une oil barrel
                                if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                                {
                                    PEElementInfo generator =
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                                    AnimationClip anim = PEGameElement.GetAnimationClipNamed("Box_fall",
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator);
                                    ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator));
                                }
								}
								// soit sous l'eau
								else if (bridgeTile.underWater)
								{
									((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEBoxElement.GetAnimationActionInWater(startObstacleMoveDelay + 1));
									((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 2));
									// Over water, the bridge cell becomes a stepping stone, as
									// with plain water.
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.canWalkOn = true;
									elementBelow.isDeadlyToWalkOn = false;
								}
								// soit de la lave
								else if (bridgeTile.underLava)
								{
									((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEBoxElement.GetAnimationActionInWater(startObstacleMoveDelay + 1));
									((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 2));
									// Over lava, the box is consumed and the cell stays deadly, as
									// with plain lava.
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.MarkForDestruction(false);

                                //Gestion du cas où la box est en fait une oil barrel
                                if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                                {
                                    PEElementInfo generator =
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                                    AnimationClip anim = PEGameElement.GetAnimationClipNamed("Box_fallinwater",
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator);
                                    ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                        ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).boxAnimator));
                                }
								}
								// --------------------- END -------------------------
							}
                        }
                        //Si c'est un sol qui s'est ecroulé, sans elements
                        else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING && ((PEGroundBreakTile) elementBelow.GetElementActions()).IsBreaked())
                        {
                            //Changer le mouvement pour qu il se fasse vite
                            Vector3 unifyedMoveBreakingGround = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                            // Ground that has already broken acts like void: the box falls
                            // through.
                            float unifiedSpeedBreakingGround = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
                            int moveMultiplicatorBreakingGround = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
                            finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBreakingGround * moveMultiplicatorBreakingGround
                                , unifiedSpeedBreakingGround * moveMultiplicatorBreakingGround, startObstacleMoveDelay);
                            PEBoxElement box = (PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
                            box.AddRenderAction(PEBoxElement.GetAnimationActionFall(startObstacleMoveDelay+1));
                            //on triche en mode rapide
                            box.AddRenderAction(PEGameElement.GetInstantMoveAction(
                                PEDirections.Down
                                + unifyedMoveBreakingGround * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBreakingGround)
                                , startObstacleMoveDelay+1));
                            elementThatWillBumpIt.SetSimulatedFloor(0);
                            elementThatWillBumpIt.MarkForDestruction(false);

                            //Gestion du cas où la box est en fait une oil barrel
                            if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                            {
                                PEElementInfo generator =
                                    ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                                AnimationClip anim = PEGameElement.GetAnimationClipNamed("Box_fall",
                                    ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator);
                                ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                    ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).boxAnimator));
                            }
                        }
                        else if(elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING)
                        {
                            ((PEGroundBreakTile) elementBelow.GetElementActions()).SetBreaked();
                        }
                        //Si le sol est un ice ground : tres speciale car besoin d aller atteindre si possible le premier trou ou la prochaine obstacle
                        else if(elementBelow.tag == PEValuesMapping.TAG_ICE_GROUND)
                        {
                            //On va récupérer la case où on doit se stopper, l'element en dessous et savoir si on rebondi sur un mur
                            int stepsThroughIceGround = 1;
                            // stepsThroughIceGround starts at 1 and is advanced by the slide
                            // search. A null result means the slide runs off into void.
                            PEElementInfo endSlideElement = ReturnIceEndSlide(moveDirection, elementBelow, ref stepsThroughIceGround);
                            
                            //vérif si il y a un mur (besoin de faire la manip vu qu'il y a un case de plus pour prendre on compte le mur merdique)
                            if (endSlideElement != null)
                            {
								// This checks what stands on the last cell of the slide. A closed
								// door or any other static obstacle counts as a wall. An open door
								// does not.
								PEElementInfo ElementMur = GetAboveElement(endSlideElement, false);
								bool isWallHere = false;
								//2 cas comme à chaque fois à cause des stepsThroughIceGround à 1 d'avance, voir si on peut pas s'en passer,
								if (ElementMur != null && ElementMur.IsAnObstacle() && ElementMur.IsStatic())
								{
									//Dans le cas où l'element sur lequel on se termine est une porte et qu elle est ouverte plus de problème (qui n'est plus une porte de t out faiçon)
									if (ElementMur.tag == PEValuesMapping.TAG_DOOR_TILE &&
									    ((PEDoorTile)ElementMur.GetElementActions()).IsOpen())
									{
										isWallHere = false;
									}
									else
									{
										isWallHere = true;
									}
								}
								
								// If the end cell cannot be walked on or is walled, the slide
								// stops one cell short. For example, if the search returns 3 and a
								// wall stands there, steps becomes 2 and the box travels 3 cells.
								// The chain cascade is then called with steps+1 so pushing
								// continues from the cell beyond the box's stop.
								if(!endSlideElement.CanWalkOn() || isWallHere)
								{
									stepsThroughIceGround--;
								}
							}
							
                            //on lance la cascade d'abord
                            CascadeObstacleMove(elementThatWillBumpIt, moveDirection, stepsThroughIceGround+1, waitBeforMove+speedIncrease);
                            
                            //On traite la suite
                            if(endSlideElement != null)
                            {
                                //Dans le cas d'un piege on ré-arrange un deplacement et des delais adequats et on supprime la caisse a la fin, il n'y aura plus de caisse d'un point de vu scriptum
                                if (endSlideElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
                                {
                                    // The spike hole at the slide end uses the drop-only half of
                                    // the fall. The horizontal part is covered by the full ice
                                    // move set below.
                                    Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                                    int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

                                    PEBoxElement box = (PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
                                    box.AddRenderAction(PEBoxElement.GetAnimationActionDestroyHole(startObstacleMoveDelay+1));

                                    //on triche en mode rapide
                                    box.AddRenderAction(PEGameElement.GetInstantMoveAction(
                                        PEDirections.Down
                                        + unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
                                        , startObstacleMoveDelay+1));
                                    elementThatWillBumpIt.SetSimulatedFloor(0);

									
									PESpikeHoleTile groundHoleTile =
                                        (PESpikeHoleTile) endSlideElement.GetElementActions();
									// Unlike the plain spike branch, the trap animation here uses
									// fixed delay 1 and then deactivates.
									groundHoleTile.AddRenderAction(
                                        PESpikeHoleTile.GetTrapTriggerAnimation(1, true));
                                    groundHoleTile.AddRenderAction(
                                        PESpikeHoleTile.GetTrapTriggerActivation(false));
									elementThatWillBumpIt.MarkForDestruction(true);
									elementThatWillBumpIt.canWalkOn = true;
                                }
                                //Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
                                else if (endSlideElement.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||endSlideElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
                                {
									//Si la case est toujour deadly on applique la mort, sinon on ne fait rien
									if (endSlideElement.IsDeadlyToWalkOn())
									{
										((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
											.AddRenderAction(PEBoxElement.GetAnimationActionInWater(startObstacleMoveDelay+1));
										((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
											.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down,
												startObstacleMoveDelay+2));
										// Only water that is still deadly swallows the box. Water
										// already filled by an earlier box lets it rest on top.
										elementThatWillBumpIt.SetSimulatedFloor(0);
										elementThatWillBumpIt.isAnObstacle = false;
										elementThatWillBumpIt.canWalkOn = true;
										endSlideElement.isDeadlyToWalkOn = false;
									}
                                }
                                //We correct the finalmove to make it stop at the correct case
                                finalMove = PEGameElement.GetStandardMoveAction(
                                     moveDirection*(stepsThroughIceGround+1)
                                    , gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								
                                //MAJ coordonnes pour l'IA
                                elementThatWillBumpIt.SetSimulatedLoaction(NormalizeCoordinate(elementThatWillBumpIt) + moveDirection * (stepsThroughIceGround + 1));
                            }
                            else
                            {
                                // A slide into void travels the full ice steps plus a partial
                                // cell, then drops. With DIVISION 4, MULTIPLICATOR 2 and steps 3,
                                // that is 3.5 cells across before the drop.
                                Vector3 unifyedMoveIceHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                                int moveMultiplicatorIceHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

                                finalMove = PEGameElement.GetStandardMoveAction(
                                     moveDirection*stepsThroughIceGround
                                     + unifyedMoveIceHole*moveMultiplicatorIceHole
                                    , gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
                                
                                //Changer le mouvement pour qu il se fasse vite
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                                    .AddRenderAction(PEBoxElement.GetAnimationActionFall(startObstacleMoveDelay+1));
                                //on triche en mode rapide
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                                    .AddRenderAction(PEGameElement.GetInstantMoveAction(
                                        PEDirections.Down
                                        + unifyedMoveIceHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorIceHole)
                                        , startObstacleMoveDelay+1));
                                elementThatWillBumpIt.SetSimulatedFloor(0);
                                elementThatWillBumpIt.MarkForDestruction(true);
                                
                                
                                //Gestion du cas où la box est en fait une oil barrel
                                if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                                {
                                    PEElementInfo generator =
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                                    AnimationClip anim = PEGameElement.GetAnimationClipNamed("Box_fall",
                                        ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).boxAnimator);
                                    ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                        ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).boxAnimator));
                                }
                            }
                        }
                    }
                    //tombe dans le vide
                    else
                    {
                        //Changer le mouvement pour qu il se fasse vite
                        Vector3 unifyedMove = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                        float unifiedSpeed = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
                        int moveMultiplicator = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
                        finalMove = PEGameElement.GetStandardMoveAction(unifyedMove * moveMultiplicator, unifiedSpeed * moveMultiplicator
                                                                                                        , startObstacleMoveDelay);
                        
                        ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                            .AddRenderAction(PEBoxElement.GetAnimationActionFall(startObstacleMoveDelay+1));
                        //on triche en mode rapide
                        ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
                            .AddRenderAction(PEGameElement.GetInstantMoveAction(
                                PEDirections.Down + unifyedMove * (PEValuesMapping.MOVE_UNITY_DIVISION -
                                                                             moveMultiplicator)
                                , startObstacleMoveDelay+1));
                        elementThatWillBumpIt.SetSimulatedFloor(0);
                        elementThatWillBumpIt.MarkForDestruction(true);
                        
                        //Gestion du cas où la box est en fait une oil barrel
                        if (((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator() != null)
                        {
                            PEElementInfo generator =
                                ((PEBoxElement) elementThatWillBumpIt.GetElementActions()).GetAttachedGenerator();
                            AnimationClip anim = PEGameElement.GetAnimationClipNamed("Box_fall",
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).boxAnimator);
                            ((PEBoxGenerator) generator.GetElementActions()).AddRenderAction(PEGameElement.GetWaitForAnimationEnd(anim,
                                ((PEBoxElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).boxAnimator));
                        }
                    }
                    //On spawn les nouveaux elements, notamment les eventuelles caisse ou simulations train
                    SpawnElements(true);
                }
				//SI c'est une caisse en poudre on traite tous les cas possible
				else if (elementThatWillBumpIt.gameObject.tag == PEValuesMapping.TAG_POWDER_BOX)
				{
					// Same tile cases as for boxes, but without the boss-fight tile and without
					// generator handling.
					PEElementInfo elementBelow = GetBelowElement(elementThatWillBumpIt, true);
					//S il y a un element en dessous
					if (elementBelow != null)
					{
						//si c'est deadly
						if (elementBelow.IsDeadlyToWalkOn())
						{
							//Dans le cas d'un piege on ré-arrange un deplacement et des delais adequats et on supprime la caisse a la fin, il n'y aura plus de caisse d'un point de vu scriptum
							if (elementBelow.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
							{
								Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
								float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
								int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
								finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
									, unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);

								PEOilBarrelElement box = (PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
								box.AddRenderAction(PEOilBarrelElement.GetAnimationActionDestroyHole(startObstacleMoveDelay+1));

								//on triche en mode rapide
								box.AddRenderAction(PEGameElement.GetInstantMoveAction(
									PEDirections.Down
									+ unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
									, startObstacleMoveDelay+1));
								elementThatWillBumpIt.SetSimulatedFloor(0);

								PESpikeHoleTile groundHoleTile =
									(PESpikeHoleTile) elementBelow.GetElementActions();
								// The spike tile first waits for the barrel's fall move, then
								// plays its trap animations at delays 1 and 2.
								groundHoleTile.AddRenderAction(PEGameElement.GetStandarddWaitForAction(finalMove));
								groundHoleTile.AddRenderAction(
									PESpikeHoleTile.GetTrapTriggerAnimation(1, true));
								groundHoleTile.AddRenderAction(
									PESpikeHoleTile.GetTrapTriggerAnimation(2, false));
								
								elementThatWillBumpIt.MarkForDestruction(true);
								elementThatWillBumpIt.canWalkOn = true;
							}
							//Dans le cas d'eau pas mer donc ne se casse strictement pas (parce que sur les spirales mais peut servir si on passe sur un pont)
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||elementBelow.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
							{
								((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEOilBarrelElement.GetAnimationActionInWater(startObstacleMoveDelay+1));
								((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+2));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								elementThatWillBumpIt.isAnObstacle = false;
								elementThatWillBumpIt.canWalkOn = true;
								elementThatWillBumpIt.MarkForDestruction(false);
							}
							//Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_LAVA)
							{
								((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEOilBarrelElement.GetAnimationActionInWater(startObstacleMoveDelay+1));
								((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+2));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								elementThatWillBumpIt.isAnObstacle = false;
								// A barrel in lava leaves nothing walkable behind.
								elementThatWillBumpIt.canWalkOn = false;
								elementThatWillBumpIt.MarkForDestruction(false);
                                
								//One time cond in water override
								PELavaTile lavaTile =
									(PELavaTile) elementBelow.GetElementActions();

                            if (characterMove != null)
                            {
								lavaTile.AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove));
                            }
								lavaTile.AddRenderAction(PELavaTile.GetAnimationSmokeFire(1));
							}
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_BRIDGE_TILE)
							{
								PEBridgeTile bridgeTile = (PEBridgeTile)elementBelow.GetElementActions();
								// -------------------- Bridge gestion  ----------------------
								// soit il sont sous lava
								if (bridgeTile.underVoid)
								{
									//Changer le mouvement pour qu il se fasse vite
									Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
									finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
										, unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);
									
									((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEOilBarrelElement.GetAnimationActionFall(startObstacleMoveDelay + 1));
									//on triche en mode rapide
									((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(
											PEDirections.Down
											+ unifyedMoveSpikeHole *
											(PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
											, startObstacleMoveDelay + 1));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.MarkForDestruction(true);
								}
								// soit sous l'eau
								else if (bridgeTile.underWater)
								{
									((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEOilBarrelElement.GetAnimationActionInWater(startObstacleMoveDelay + 1));
									((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 1));
									// Over bridge water, the barrel sinks and snaps down at the
									// same delay as the animation. It is destroyed without leaving
									// a stepping stone.
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.canWalkOn = false;
									elementThatWillBumpIt.MarkForDestruction(false);
								}
								// soit de la lave
								else if (bridgeTile.underLava)
								{
									((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEOilBarrelElement.GetAnimationActionInWater(startObstacleMoveDelay + 1));
									((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 2));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.canWalkOn = false;
									elementThatWillBumpIt.MarkForDestruction(false);
								}
								// --------------------- END -------------------------
							}
						}
						//Si c'est un sol qui s'est ecroulé, sans elements
						else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING && ((PEGroundBreakTile) elementBelow.GetElementActions()).IsBreaked())
						{
							//Changer le mouvement pour qu il se fasse vite
							Vector3 unifyedMoveBreakingGround = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
							float unifiedSpeedBreakingGround = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
							int moveMultiplicatorBreakingGround = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
							finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBreakingGround * moveMultiplicatorBreakingGround
								, unifiedSpeedBreakingGround * moveMultiplicatorBreakingGround, startObstacleMoveDelay);
							PEOilBarrelElement box = (PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
							box.AddRenderAction(PEOilBarrelElement.GetAnimationActionFall(startObstacleMoveDelay+1));
							//on triche en mode rapide
							box.AddRenderAction(PEGameElement.GetInstantMoveAction(
								PEDirections.Down
								+ unifyedMoveBreakingGround * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBreakingGround)
								, startObstacleMoveDelay+1));
							elementThatWillBumpIt.SetSimulatedFloor(0);
							elementThatWillBumpIt.MarkForDestruction(false);
						}
						else if(elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING)
						{
							((PEGroundBreakTile) elementBelow.GetElementActions()).SetBreaked();
						}
						//Si le sol est un ice ground : tres speciale car besoin d aller atteindre si possible le premier trou ou la prochaine obstacle
						else if(elementBelow.tag == PEValuesMapping.TAG_ICE_GROUND)
						{
							//On va récupérer la case où on doit se stopper, l'element en dessous et savoir si on rebondi sur un mur
							int stepsThroughIceGround = 1;

							PEElementInfo endSlideElement = ReturnIceEndSlide(moveDirection, elementBelow, ref stepsThroughIceGround);
							
							//vérif si il y a un mur (besoin de faire la manip vu qu'il y a un case de plus pour prendre on compte le mur merdique)
							if (endSlideElement != null)
							{
								PEElementInfo ElementMur = GetAboveElement(endSlideElement, false);
								bool isWallHere = false;
								//2 cas comme à chaque fois à cause des stepsThroughIceGround à 1 d'avance, voir si on peut pas s'en passer,
								if (ElementMur != null && ElementMur.IsAnObstacle() && ElementMur.IsStatic())
								{
									//Dans le cas où l'element sur lequel on se termine est une porte et qu elle est ouverte plus de problème (qui n'est plus une porte de t out faiçon)
									if (ElementMur.tag == PEValuesMapping.TAG_DOOR_TILE &&
									    ((PEDoorTile)ElementMur.GetElementActions()).IsOpen())
									{
										isWallHere = false;
									}
									else
									{
										isWallHere = true;
									}
								}
								
								if(!endSlideElement.CanWalkOn() || isWallHere)
								{
									stepsThroughIceGround--;
								}
							}
							
							//on lance la cascade d'abord
							CascadeObstacleMove(elementThatWillBumpIt, moveDirection, stepsThroughIceGround+1, waitBeforMove+speedIncrease);
							
							//On traite la suite
							if(endSlideElement != null)
							{
								//Dans le cas d'un piege on ré-arrange un deplacement et des delais adequats et on supprime la caisse a la fin, il n'y aura plus de caisse d'un point de vu scriptum
								if (endSlideElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
								{
									Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

									PEOilBarrelElement box = (PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
									box.AddRenderAction(PEOilBarrelElement.GetAnimationActionDestroyHole(startObstacleMoveDelay+1));

									//on triche en mode rapide
									box.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
										, startObstacleMoveDelay+1));
									elementThatWillBumpIt.SetSimulatedFloor(0);

									PESpikeHoleTile groundHoleTile =
										(PESpikeHoleTile) endSlideElement.GetElementActions();
									groundHoleTile.AddRenderAction(
										PESpikeHoleTile.GetTrapTriggerAnimation(1, true));
									groundHoleTile.AddRenderAction(
										PESpikeHoleTile.GetTrapTriggerActivation(false));
									elementThatWillBumpIt.MarkForDestruction(true);
									elementThatWillBumpIt.canWalkOn = true;
								}
								//Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
								else if (endSlideElement.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||endSlideElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
								{
									//Si la case est toujour deadly on applique la mort, sinon on ne fait rien
									if (endSlideElement.IsDeadlyToWalkOn())
									{
										((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
											.AddRenderAction(PEOilBarrelElement.GetAnimationActionInWater(startObstacleMoveDelay+1));
										((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
											.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+2));
										elementThatWillBumpIt.SetSimulatedFloor(0);
										elementThatWillBumpIt.isAnObstacle = false;
										elementThatWillBumpIt.canWalkOn = true;
										endSlideElement.isDeadlyToWalkOn = false;
										elementThatWillBumpIt.MarkForDestruction(false);
									}
								}
								//We correct the finalmove to make it stop at the correct case
								finalMove = PEGameElement.GetStandardMoveAction(
									moveDirection*(stepsThroughIceGround+1)
									, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								
								//MAJ coordonnes pour l'IA
								elementThatWillBumpIt.SetSimulatedLoaction(NormalizeCoordinate(elementThatWillBumpIt) + moveDirection * (stepsThroughIceGround + 1));
							}
							else
							{
								//On triche un peu pour cacher le déplacement de 1 unitf dans le vide
								Vector3 unifyedMoveIceHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
								int moveMultiplicatorIceHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

								finalMove = PEGameElement.GetStandardMoveAction(
									moveDirection*stepsThroughIceGround
									+ unifyedMoveIceHole*moveMultiplicatorIceHole
									, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								
								//Changer le mouvement pour qu il se fasse vite
								((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEOilBarrelElement.GetAnimationActionFall(startObstacleMoveDelay+1));
								//on triche en mode rapide
								((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveIceHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorIceHole)
										, startObstacleMoveDelay+1));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								elementThatWillBumpIt.MarkForDestruction(true);
							}
						}
					}
					//tombe dans le vide
					else
					{
						//Changer le mouvement pour qu il se fasse vite
						Vector3 unifyedMove = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
						float unifiedSpeed = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
						int moveMultiplicator = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
						finalMove = PEGameElement.GetStandardMoveAction(unifyedMove * moveMultiplicator, unifiedSpeed * moveMultiplicator
							, startObstacleMoveDelay);
						
						((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
							.AddRenderAction(PEOilBarrelElement.GetAnimationActionFall(startObstacleMoveDelay+1));
						//on triche en mode rapide
						((PEOilBarrelElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
							.AddRenderAction(PEGameElement.GetInstantMoveAction(
								PEDirections.Down + unifyedMove * (PEValuesMapping.MOVE_UNITY_DIVISION -
								                                   moveMultiplicator)
								, startObstacleMoveDelay+1));
						elementThatWillBumpIt.SetSimulatedFloor(0);
						elementThatWillBumpIt.MarkForDestruction(true);
					}
				}
				//SI c'est une caisse en fire curcuit on traite tous les cas possible
				else if (elementThatWillBumpIt.gameObject.tag == PEValuesMapping.TAG_POWDER_CIRC_MOVABLE)
				{
					PEElementInfo elementBelow = GetBelowElement(elementThatWillBumpIt, true);
					//S il y a un element en dessous
					if (elementBelow != null)
					{
						//si c'est deadly
						if (elementBelow.IsDeadlyToWalkOn())
						{
							//Dans le cas d'un piege on ré-arrange un deplacement et des delais adequats et on supprime la caisse a la fin, il n'y aura plus de caisse d'un point de vu scriptum
							if (elementBelow.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
							{
								Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
								float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
								int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
								finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
									, unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);

								// A circuit block that falls into a spike hole is not destroyed.
								// It fills the hole: walkable, not an obstacle, and the hole stops
								// being deadly.
								PEFireCircuitGroundTile circuitGroundTile = (PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
								circuitGroundTile.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFallHole(startObstacleMoveDelay+1));

								//on triche en mode rapide
								circuitGroundTile.AddRenderAction(PEGameElement.GetInstantMoveAction(
									PEDirections.Down
									+ unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
									, startObstacleMoveDelay+1));

								elementThatWillBumpIt.canWalkOn = true;
								elementThatWillBumpIt.isAnObstacle = false;
								elementThatWillBumpIt.SetSimulatedFloor(0);
								elementBelow.isDeadlyToWalkOn = false;
							}
							//Dans le cas d'eau pas mer donc ne se casse strictement pas (parce que sur les spirales mais peut servir si on passe sur un pont)
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||elementBelow.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
							{
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionInWater(startObstacleMoveDelay+1));
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+1));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								elementThatWillBumpIt.isAnObstacle = false;
								elementThatWillBumpIt.canWalkOn = false;
								// A circuit block in water is destroyed and leaves no stepping
								// stone. The water stays deadly.
								elementThatWillBumpIt.MarkForDestruction(true);
							}
							//Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_LAVA)
							{
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionInWater(startObstacleMoveDelay + 1));
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 2));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								elementThatWillBumpIt.isAnObstacle = false;
								elementThatWillBumpIt.canWalkOn = false;
								elementThatWillBumpIt.MarkForDestruction(true);
                                
								//One time cond in water override
								PELavaTile lavaTile =
									(PELavaTile) elementBelow.GetElementActions();

                            if (characterMove != null)
                            {
								lavaTile.AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove));
                            }
								lavaTile.AddRenderAction(PELavaTile.GetAnimationSmokeFire(1));
							}
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_BRIDGE_TILE)
							{
								PEBridgeTile bridgeTile = (PEBridgeTile)elementBelow.GetElementActions();
								// -------------------- Bridge gestion  ----------------------
								// soit il sont sous lava
								if (bridgeTile.underVoid)
								{
									//Changer le mouvement pour qu il se fasse vite
									Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
									finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
										, unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);
									
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFall(startObstacleMoveDelay + 1));
									//on triche en mode rapide
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(
											PEDirections.Down
											+ unifyedMoveSpikeHole *
											(PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
											, startObstacleMoveDelay + 1));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEFireCircuitGroundTile.GetRemoveCircuitAnimation(startObstacleMoveDelay + 3));
									elementThatWillBumpIt.MarkForDestruction(true);
								}
								// soit sous l'eau
								else if (bridgeTile.underWater)
								{
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionInWater(startObstacleMoveDelay + 1));
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 1));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.canWalkOn = false;
									elementThatWillBumpIt.MarkForDestruction(true);
								}
								// soit de la lave
								else if (bridgeTile.underLava)
								{
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionInWater(startObstacleMoveDelay + 1));
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay + 2));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.canWalkOn = false;
									elementThatWillBumpIt.MarkForDestruction(true);
								}
								// --------------------- END -------------------------
							}
						}
						//Si c'est un sol qui s'est ecroulé, sans elements
						else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING && ((PEGroundBreakTile) elementBelow.GetElementActions()).IsBreaked())
						{
							//Changer le mouvement pour qu il se fasse vite
							Vector3 unifyedMoveBreakingGround = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
							float unifiedSpeedBreakingGround = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
							int moveMultiplicatorBreakingGround = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
							finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBreakingGround * moveMultiplicatorBreakingGround
								, unifiedSpeedBreakingGround * moveMultiplicatorBreakingGround, startObstacleMoveDelay);
							PEFireCircuitGroundTile box = (PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions();
							box.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFall(startObstacleMoveDelay+1));
							//on triche en mode rapide
							box.AddRenderAction(PEGameElement.GetInstantMoveAction(
								PEDirections.Down
								+ unifyedMoveBreakingGround * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBreakingGround)
								, startObstacleMoveDelay+1));
							elementThatWillBumpIt.SetSimulatedFloor(0);
							elementThatWillBumpIt.MarkForDestruction(false);
						}
						else if(elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING)
						{
							((PEGroundBreakTile) elementBelow.GetElementActions()).SetBreaked();
						}
						//Si le sol est un ice ground : tres speciale car besoin d aller atteindre si possible le premier trou ou la prochaine obstacle
						else if(elementBelow.tag == PEValuesMapping.TAG_ICE_GROUND)
						{
							//On va récupérer la case où on doit se stopper, l'element en dessous et savoir si on rebondi sur un mur
							int stepsThroughIceGround = 1;

							PEElementInfo endSlideElement = ReturnIceEndSlide(moveDirection, elementBelow, ref stepsThroughIceGround);
							
							//vérif si il y a un mur (besoin de faire la manip vu qu'il y a un case de plus pour prendre on compte le mur merdique)
							if (endSlideElement != null)
							{
								PEElementInfo ElementMur = GetAboveElement(endSlideElement, false);
								bool isWallHere = false;
								//2 cas comme à chaque fois à cause des stepsThroughIceGround à 1 d'avance, voir si on peut pas s'en passer,
								if (ElementMur != null && ElementMur.IsAnObstacle() && ElementMur.IsStatic())
								{
									//Dans le cas où l'element sur lequel on se termine est une porte et qu elle est ouverte plus de problème (qui n'est plus une porte de t out faiçon)
									if (ElementMur.tag == PEValuesMapping.TAG_DOOR_TILE &&
									    ((PEDoorTile)ElementMur.GetElementActions()).IsOpen())
									{
										isWallHere = false;
									}
									else
									{
										isWallHere = true;
									}
								}
								
								if(!endSlideElement.CanWalkOn() || isWallHere)
								{
									stepsThroughIceGround--;
								}
							}
							
							//on lance la cascade d'abord
							CascadeObstacleMove(elementThatWillBumpIt, moveDirection, stepsThroughIceGround+1, waitBeforMove+speedIncrease);
							
							//On traite la suite
							if(endSlideElement != null)
							{
								//Dans le cas d'un piege on ré-arrange un deplacement et des delais adequats et on supprime la caisse a la fin, il n'y aura plus de caisse d'un point de vu scriptum
								if (endSlideElement.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
								{
									Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFallHole(startObstacleMoveDelay+1));
									((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
										.AddRenderAction(PEGameElement.GetInstantMoveAction(
											PEDirections.Down
											+ unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
											, startObstacleMoveDelay+1));

									elementThatWillBumpIt.canWalkOn = true;
									elementThatWillBumpIt.isAnObstacle = false;
									elementThatWillBumpIt.SetSimulatedFloor(0);
									endSlideElement.isDeadlyToWalkOn = false;
								}
								//Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
								else if (endSlideElement.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||endSlideElement.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
								{
									//Si la case est toujour deadly on applique la mort, sinon on ne fait rien
									if (endSlideElement.IsDeadlyToWalkOn())
									{
										((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
											.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionInWater(startObstacleMoveDelay+1));
										((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
											.AddRenderAction(PEGameElement.GetInstantMoveAction(PEDirections.Down, startObstacleMoveDelay+1));
										elementThatWillBumpIt.SetSimulatedFloor(0);
										elementThatWillBumpIt.isAnObstacle = false;
										elementThatWillBumpIt.canWalkOn = true;
										elementThatWillBumpIt.MarkForDestruction(true);
									}
								}
								//We correct the finalmove to make it stop at the correct case
								finalMove = PEGameElement.GetStandardMoveAction(
									moveDirection*(stepsThroughIceGround+1)
									, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								
								//MAJ coordonnes pour l'IA
								elementThatWillBumpIt.SetSimulatedLoaction(NormalizeCoordinate(elementThatWillBumpIt) + moveDirection * (stepsThroughIceGround + 1));
							}
							else
							{
								//On triche un peu pour cacher le déplacement de 1 unitf dans le vide
								Vector3 unifyedMoveIceHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
								int moveMultiplicatorIceHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

								finalMove = PEGameElement.GetStandardMoveAction(
									moveDirection*stepsThroughIceGround
									+ unifyedMoveIceHole*moveMultiplicatorIceHole
									, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								
								//Changer le mouvement pour qu il se fasse vite
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFall(startObstacleMoveDelay+1));
								//on triche en mode rapide
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveIceHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorIceHole)
										, startObstacleMoveDelay+1));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEFireCircuitGroundTile.GetRemoveCircuitAnimation(startObstacleMoveDelay + 2));
								elementThatWillBumpIt.MarkForDestruction(true);
							}
						}
					}
					//tombe dans le vide
					else
					{
						//Changer le mouvement pour qu il se fasse vite
						Vector3 unifyedMove = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
						float unifiedSpeed = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
						int moveMultiplicator = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
						finalMove = PEGameElement.GetStandardMoveAction(unifyedMove * moveMultiplicator, unifiedSpeed * moveMultiplicator
							, startObstacleMoveDelay);
						
						((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
							.AddRenderAction(PEFireCircuitGroundTile.GetAnimationActionFall(startObstacleMoveDelay+1));
						//on triche en mode rapide
						((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
							.AddRenderAction(PEGameElement.GetInstantMoveAction(
								PEDirections.Down + unifyedMove * (PEValuesMapping.MOVE_UNITY_DIVISION -
								                                   moveMultiplicator)
								, startObstacleMoveDelay+1));
						elementThatWillBumpIt.SetSimulatedFloor(0);
						((PEFireCircuitGroundTile) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
							.AddRenderAction(PEFireCircuitGroundTile.GetRemoveCircuitAnimation(startObstacleMoveDelay + 2));
						elementThatWillBumpIt.MarkForDestruction(true);
					}
				}
                else if (elementThatWillBumpIt.gameObject.tag == PEValuesMapping.TAG_CORPS)
                {
                    // A pushed corpse uses kill animations in place of box animations. Whether it
                    // is removed from the line depends on its artefact.
                    PEElementInfo elementBelow = GetBelowElement(elementThatWillBumpIt, true);
                    //S il y a un element en dessous on prend le temps de bien verifier les valeurs Deadly, canWalkOn et isObstacle de tout le monde
                    if (elementBelow != null)
                    {
                        if (elementBelow.IsDeadlyToWalkOn())
                        {
                            
                            
							//Dans le cas d'un piege avec de la lave dessous c'est la meme chose que les spike holes pour ce qui est de l'animation et du mouvement
							//mais dans le cas où tu as le pouvoir stone tu remarque que la tuile s'est activé
                            if (elementBelow.gameObject.tag == PEValuesMapping.TAG_SPIKE_HOLE_TILE)
                            {
                                Vector3 unifyedMoveSpikeHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                                float unifiedSpeedSpikeHole = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
                                int moveMultiplicatorSpikeHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
                                finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveSpikeHole * moveMultiplicatorSpikeHole
                                    , unifiedSpeedSpikeHole * moveMultiplicatorSpikeHole, startObstacleMoveDelay);

                                PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
                                corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillTrapHole(startObstacleMoveDelay+1));
                                // The activation action is queued with no delay argument, right
                                // after the kill animation.
                                corps.AddRenderAction(PEMainCharacter.GetActivationActionKillTrapHole());
                                //on triche en mode rapide
                                corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
                                    PEDirections.Down
                                    + unifyedMoveSpikeHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorSpikeHole)
                                    , startObstacleMoveDelay+1));
                                elementThatWillBumpIt.SetSimulatedFloor(0);

                                PESpikeHoleTile groundHoleTile =
                                    (PESpikeHoleTile) elementBelow.GetElementActions();
                                groundHoleTile.AddRenderAction(
                                    PESpikeHoleTile.GetTrapTriggerAnimation(startObstacleMoveDelay+1, true));
                                groundHoleTile.AddRenderAction(
                                    PESpikeHoleTile.GetTrapTriggerActivation(false));
                                
                                //Gestion du pouvoir stone
                                if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
                                {
                                }
                                else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
                                {
                                    // With the stone artefact, the corpse is removed at once and
                                    // the trap re-triggers and re-arms at delays 4 and 5. With no
                                    // artefact, the trap stays filled.
                                    RemoveCorpsFromLine(elementThatWillBumpIt, true);
                                    
                                    groundHoleTile.AddRenderAction(
                                        PESpikeHoleTile.GetTrapTriggerAnimation(startObstacleMoveDelay+2, false));
                                    groundHoleTile.AddRenderAction(
                                        PESpikeHoleTile.GetTrapTriggerActivation(true, startObstacleMoveDelay+3));
                                }
                            }
							//Dans le cas d'eau pas mer donc ne se casse strictement pas (parce que sur les spirales mais peut servir si on passe sur un pont)
							//on note l'animation de noyade
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_STILL_WATER_TILE||elementBelow.gameObject.tag == PEValuesMapping.TAG_RIVER_TILE)
                            {
                                //Changer le mouvement pour qu il se fasse vite
                                Vector3 unifyedMoveStillWater = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                                float unifiedSpeedStillWater = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
                                int moveMultiplicatorStillWater = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
                                finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveStillWater * moveMultiplicatorStillWater
                                    , unifiedSpeedStillWater * moveMultiplicatorStillWater, startObstacleMoveDelay);

                                PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
                                corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(startObstacleMoveDelay+1));
                                corps.AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
                                //on triche en mode rapide
                                corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
                                    PEDirections.Down
                                    + unifyedMoveStillWater * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorStillWater)
                                    , startObstacleMoveDelay+1));
                                elementThatWillBumpIt.SetSimulatedFloor(0);
								
								if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
								{
									// Without an artefact, the drowned corpse is removed after all
									// branches run. With stone, it stays in the line on top of the
									// water.
									rememberIfWillDestroyLine = true;
								} 
								else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
								{
									//tu sait marcher sur l'eau
									elementBelow.isDeadlyToWalkOn = false;
								}
							}
							//Dans le cas d'eau ou original ou lave, la caisse fait une animation pour tomber puis s'efface, rien derriere pour le moment on verra si on veux qu'elle disparrasse
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_LAVA)
							{
								//Changer le mouvement pour qu il se fasse vite
								Vector3 unifyedMoveStillWater = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
								float unifiedSpeedStillWater = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
								int moveMultiplicatorStillWater = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
								finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveStillWater * moveMultiplicatorStillWater
									, unifiedSpeedStillWater * moveMultiplicatorStillWater, startObstacleMoveDelay);

								PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
								corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(startObstacleMoveDelay+1));
								corps.AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
								//on triche en mode rapide
								corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
									PEDirections.Down
									+ unifyedMoveStillWater * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorStillWater)
									, startObstacleMoveDelay+1));
								elementThatWillBumpIt.SetSimulatedFloor(0);
								
								if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
								{
									rememberIfWillDestroyLine = true;
								} 
								else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
								{
									//tu sait marcher sur la lave
									elementBelow.isDeadlyToWalkOn = false;
								}
								
								//One time cond in water override
								PELavaTile lavaTile =
									(PELavaTile) elementBelow.GetElementActions();

                            if (characterMove != null)
                            {
								lavaTile.AddRenderAction(PEGameElement.GetStandarddWaitForAction(characterMove));
                            }
								lavaTile.AddRenderAction(PELavaTile.GetAnimationSmokeFire(1));
							}
							//voir dans le bridge si on passe dessous ou dessus si on passe dessous on fait voler l'element en bas
							else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_BRIDGE_TILE)
							{
								PEBridgeTile bridgeTile = (PEBridgeTile)elementBelow.GetElementActions();
								// -------------------- Bridge gestion  ----------------------
								// soit il sont sous lava
								if (bridgeTile.underVoid)
								{
									//Changer le mouvement pour qu il se fasse vite
									Vector3 unifyedMoveBridgeVoid = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									float unifiedSpeedStillBridgeVoid = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorBridgeVoid = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
									finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBridgeVoid * moveMultiplicatorBridgeVoid
										, unifiedSpeedStillBridgeVoid * moveMultiplicatorBridgeVoid, startObstacleMoveDelay);

									PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
									corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillFall(startObstacleMoveDelay+1));
									corps.AddRenderAction(PEMainCharacter.GetActivationActionKillFall());
									//on triche en mode rapide
									corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveBridgeVoid * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBridgeVoid)
										, startObstacleMoveDelay+1));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									
									if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
									{
										// A fall into void removes the corpse whatever its
										// artefact.
										rememberIfWillDestroyLine = true;
									} 
									else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
									{
										rememberIfWillDestroyLine = true;
									}
								}
								// soit sous l'eau
								else if (bridgeTile.underWater)
								{
									//Changer le mouvement pour qu il se fasse vite
									Vector3 unifyedMoveBridgeWater = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									float unifiedSpeedStillBridgeWater = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorBridgeWater = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
									finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBridgeWater * moveMultiplicatorBridgeWater
										, unifiedSpeedStillBridgeWater * moveMultiplicatorBridgeWater, startObstacleMoveDelay);

									PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
									corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(startObstacleMoveDelay+1));
									corps.AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
									//on triche en mode rapide
									corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveBridgeWater * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBridgeWater)
										, startObstacleMoveDelay+1));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									
									if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
									{
										rememberIfWillDestroyLine = true;
									} 
									else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
									{
										//tu sait marcher sur l'eau
										elementBelow.isDeadlyToWalkOn = false;
									}
								}
								// soit de la lave
								else if (bridgeTile.underLava)
								{
									//Changer le mouvement pour qu il se fasse vite
									Vector3 unifyedMoveBridgeLava = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
									float unifiedSpeedStillBridgeLava = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
									int moveMultiplicatorBridgeLava = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
									finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBridgeLava * moveMultiplicatorBridgeLava
										, unifiedSpeedStillBridgeLava * moveMultiplicatorBridgeLava, startObstacleMoveDelay);

									PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
									corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillDrowning(startObstacleMoveDelay+1));
									corps.AddRenderAction(PEMainCharacter.GetActivationActionKillStillWater());
									//on triche en mode rapide
									corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveBridgeLava * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBridgeLava)
										, startObstacleMoveDelay+1));
									elementThatWillBumpIt.SetSimulatedFloor(0);
									
									if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
									{
										rememberIfWillDestroyLine = true;
									} 
									else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
									{
										//tu sait marcher sur la lave
										elementBelow.isDeadlyToWalkOn = false;
									}
								}
								// --------------------- END -------------------------
							}
                        }
						//Si c'est un sol qui s'est ecroulé, sans elements
                        else if (elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING && ((PEGroundBreakTile) elementBelow.GetElementActions()).IsBreaked())
												{
													//Changer le mouvement pour qu il se fasse vite
													Vector3 unifyedMoveBreakingGround = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
													float unifiedSpeedBreakingGround = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
													int moveMultiplicatorBreakingGround = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
													finalMove = PEGameElement.GetStandardMoveAction(unifyedMoveBreakingGround * moveMultiplicatorBreakingGround
														, unifiedSpeedBreakingGround * moveMultiplicatorBreakingGround, startObstacleMoveDelay);

													PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
													corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillFall(startObstacleMoveDelay+1));
													corps.AddRenderAction(PEMainCharacter.GetActivationActionKillFall());
													//on triche en mode rapide
													corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
														PEDirections.Down
														+ unifyedMoveBreakingGround * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorBreakingGround)
														, startObstacleMoveDelay+1));
													elementThatWillBumpIt.SetSimulatedFloor(0);
													
								
													if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
													{
														rememberIfWillDestroyLine = true;
													} 
													else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
													{
														rememberIfWillDestroyLine = true;
													}
												}
                        else if(elementBelow.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING)
                        {
                            ((PEGroundBreakTile) elementBelow.GetElementActions()).SetBreaked();
                        }
                        //Si le sol est un ice ground : tres speciale car besoin d aller atteindre si possible le premier trou ou la prochaine obstacle
                        else if(elementBelow.tag == PEValuesMapping.TAG_ICE_GROUND)
                        {
                            //On va récupérer la case où on doit se stopper, l'element en dessous et savoir si on rebondi sur un mur
                            int stepsThroughIceGround = 1;

                            PEElementInfo endSlideElement = ReturnIceEndSlide(moveDirection, elementBelow, ref stepsThroughIceGround);
                            
                            
                            //vérif si il y a un mur (besoin de faire la manip vu qu'il y a un case de plus pour prendre on compte le mur merdique)
							if (endSlideElement != null)
							{
								PEElementInfo ElementMur = GetAboveElement(endSlideElement, false);
								bool isWallHere = false;
								//2 cas comme à chaque fois à cause des stepsThroughIceGround à 1 d'avance, voir si on peut pas s'en passer,
								if (ElementMur != null && ElementMur.IsAnObstacle() && ElementMur.IsStatic())
								{
									//Dans le cas où l'element sur lequel on se termine est une porte et qu elle est ouverte plus de problème (qui n'est plus une porte de t out faiçon)
									if (ElementMur.tag == PEValuesMapping.TAG_DOOR_TILE &&
									    ((PEDoorTile)ElementMur.GetElementActions()).IsOpen())
									{
										isWallHere = false;
									}
									else
									{
										isWallHere = true;
									}
								}
								
								if(!endSlideElement.CanWalkOn() || isWallHere)
								{
									stepsThroughIceGround--;
								}
							}
							
							//We correct the finalmove to make it stop at the correct case
							if(endSlideElement != null)
							{
								finalMove = PEGameElement.GetStandardMoveAction(
									moveDirection*(stepsThroughIceGround+1)
									, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								// The corpse only pushes the chain further when its slide ends on
								// a cell. A slide into void does not cascade.
								CascadeObstacleMove(elementThatWillBumpIt, moveDirection, stepsThroughIceGround+1, waitBeforMove+speedIncrease);
								//MAJ coordonnes pour l'IA
								elementThatWillBumpIt.SetSimulatedLoaction(NormalizeCoordinate(elementThatWillBumpIt) + moveDirection * (stepsThroughIceGround + 1));
							}
							else
							{
								//On triche un peu pour cacher le déplacement de 1 unitf dans le vide
								Vector3 unifyedMoveIceHole = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
								int moveMultiplicatorIceHole = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;

								finalMove = PEGameElement.GetStandardMoveAction(
									moveDirection*stepsThroughIceGround
									+ unifyedMoveIceHole*moveMultiplicatorIceHole
									, gameController.GetUnifiedSpeed(), startObstacleMoveDelay);
								
								//Changer le mouvement pour qu il se fasse vite
								((PEMainCharacter) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEMainCharacter.GetAnimationActionKillFall(startObstacleMoveDelay+1));
								((PEMainCharacter) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEMainCharacter.GetActivationActionKillFall());
								//on triche en mode rapide
								((PEMainCharacter) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions())
									.AddRenderAction(PEGameElement.GetInstantMoveAction(
										PEDirections.Down
										+ unifyedMoveIceHole * (PEValuesMapping.MOVE_UNITY_DIVISION - moveMultiplicatorIceHole)
										, startObstacleMoveDelay+1));
								// The corpse falls off the ice into void, but it is not removed
								// from the line here.
								elementThatWillBumpIt.SetSimulatedFloor(0);
							}
							
                        }
                    }
                    //tombe dans le vide
                    else
                    {
                        //Changer le mouvement pour qu il se fasse vite
                        Vector3 unifyedMove = moveDirection / PEValuesMapping.MOVE_UNITY_DIVISION;
                        float unifiedSpeed = gameController.GetUnifiedSpeed() / PEValuesMapping.MOVE_UNITY_DIVISION;
                        int moveMultiplicator = PEValuesMapping.MOVE_UNITY_MULTIPLICATOR;
                        // The corpse falls into void with the same partial-step and drop split
                        // used for boxes.
                        finalMove = PEGameElement.GetStandardMoveAction(unifyedMove * moveMultiplicator, unifiedSpeed * moveMultiplicator
                                                                                                        , startObstacleMoveDelay);
                        
                        PEMainCharacter corps = (PEMainCharacter) elementThatWillBumpIt.GetElementActions();
                        corps.AddRenderAction(PEMainCharacter.GetAnimationActionKillFall(startObstacleMoveDelay+1));
                        corps.AddRenderAction(PEMainCharacter.GetActivationActionKillFall());
                        //on triche en mode rapide
                        corps.AddRenderAction(PEGameElement.GetInstantMoveAction(
                            PEDirections.Down + unifyedMove * (PEValuesMapping.MOVE_UNITY_DIVISION -
                                                                         moveMultiplicator)
                            , startObstacleMoveDelay+1));
                        elementThatWillBumpIt.SetSimulatedFloor(0);
						
						  //Gestion du pouvoir stone
						if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_NONE)
						{
							rememberIfWillDestroyLine = true;  
						}
						else if (((PEMainCharacter) elementThatWillBumpIt.GetElementActions()).GetCurrentArefact() == PEValuesMapping.ARTEFACT_STONE)
						{
							rememberIfWillDestroyLine = true;
						}
                    }
                }
					
				//On supprime le corps et les actions predefinit au prealable
				if (rememberIfWillDestroyLine)
				{
					// Removal happens after every branch has queued its animations, so those
					// animations are already attached to the corpse.
					RemoveCorpsFromLine(elementThatWillBumpIt, true);
				}
                //Si le personnage est en mouvement, l'obstacle attend le debut de sa marche
				if (characterMove != null && characterWalkStart != null)
				{
					((PEGameElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
						PEGameElement.GetStandarddWaitForAction(characterWalkStart));
					((PEGameElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(
						PEGameElement.GetTimeWaitAction(waitBeforMove, 1));
				}

                //L'element execute son deplacement final apres ses actions precedentes
                ((PEGameElement) elementThatWillBumpIt.GetComponent<PEElementInfo>().GetElementActions()).AddRenderAction(finalMove);
            }
        }
    }
}
