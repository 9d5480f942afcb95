/*
 * Plays the level mechanics from small text layouts. Each test builds chapter 1 from a layout
 * through PlayLayout and drives it with the same typed swipe, click and wait commands the example
 * accepts. It then inspects the current platform's root objects by tag, iso cell and floor.
 * LevelTest holds the lookups the tests share; they all read the live game through GameTest's
 * Level and Character properties, so they only make sense once a platform has been loaded. Every
 * test ends by checking that no error or exception was logged.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
using Xunit;

/// <summary>What the level tests look at: cells, floors and the elements of the current platform.</summary>
public abstract class LevelTest : GameTest
{
	/// <summary>
	/// Integer cells to compare with CellOf, which rounds iso x and z. In a layout, each text row
	/// is one z (the first row is z 0) and each column is one x; the assertions show that nord
	/// raises x, sud lowers it, west raises z and est lowers it.
	/// </summary>
	protected static Vector2 Cell (int x, int z) { return new Vector2 (x, z); }

	/// <summary>
	/// The push and fall tests expect elements standing on the play level at floor 1, and an
	/// element that sank into a cell at floor 0.
	/// </summary>
	protected static int FloorOf (GameObject go) { return go.GetComponent<PEElementInfo> ().Floor; }

	/// <summary>Destroyed, or out of the game until the next cleanup destroys it.</summary>
	protected static bool Gone (GameObject go) { return go == null || go.tag == PEValuesMapping.TAG_OUT_OF_GAME; }

	/// <summary>
	/// Single throws unless exactly one element of the current platform has the tag, so every use
	/// also checks that the layout produced exactly one.
	/// </summary>
	protected static GameObject One (string tag) { return Tagged (tag).Single (); }

	protected static List<GameObject> Corpses () { return Tagged (PEValuesMapping.TAG_CORPS); }

	/// <summary>
	/// Reads the level's possible-move table for the current turn, keyed by a PEDirections vector.
	/// </summary>
	protected static bool CanGo (Vector3 direction) { return Level.GetCurrentPossibleMove () [direction]; }

	/// <summary>
	/// The tests compare this with the ARTEFACT_* constants, where ARTEFACT_NONE means no form.
	/// </summary>
	protected static string Form () { return Character.GetComponent<PEMainCharacter> ().GetCurrentArefact (); }

	protected void Swipes (params string[] directions)
	{
		// Each direction is sent as its own command, so the moves resolve one after another in the
		// given order.
		foreach (string direction in directions) Do ("swipe " + direction);
	}
}

/// <summary>The level mechanics, one mechanic a test, played from small layouts as the example plays them.</summary>
public class LevelTests : LevelTest
{
	[Fact]
	public void LoadingAChapterOpensItsPlatformAndTheNextPlacesCharacterAndCameraAndTakesInput ()
	{
		// Opens platform 1 of a three-platform layout, not platform 0.
		PlayLayout ("S G E\n---\nS G G\n---\nS G E", 1);
		string chapter = PEValuesMapping.SCENENAME_CHAPTER_1;
		// Only the opened platform and the next one are expected to be loaded alongside the
		// chapter scene.
		Assert.Equal (new [] { chapter, chapter + "_platform1", chapter + "_platform2" }, Scenes ());
		Assert.Equal (chapter + "_platform1", Level.GetCurrentPlatformScene ().name);
		// Platform 1 lies 4 floors (of 0.8) below platform 0; the character stands one floor above its start.
		Assert.Equal (new Vector3 (0, -2.4f, 0), Character.GetComponent<IsoTransform> ().Position);
		// The camera stands at the platform's own height, 0.8 below the character.
		Assert.Equal (new Vector3 (0, -3.2f, 0), GameObject.Find (PEValuesMapping.CAMERAS).GetComponent<IsoTransform> ().Position);
		Assert.Equal (5f, Camera.main.orthographicSize);
		// Input is accepted right after loading; the move goes from (0,0) to (1,0).
		Do ("swipe nord");
		Assert.Equal (Cell (1, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	/// <summary>
	/// Runs once with the quad buttons and once with swipes.
	/// </summary>
	[Theory, InlineData (true), InlineData (false)]
	public void TheChosenControlMovesTheCharacterAndAMoveIntoAWallIsRefused (bool quad)
	{
		Game.SetUseQuadGUI (quad);
		PlayLayout ("S G GW\nG G G");
		// Only the GUI of the chosen control may exist.
		Assert.Equal (quad, GameObject.Find ("QuadGUI") != null);
		Assert.Equal (!quad, GameObject.Find ("SwipeGUI") != null);
		// Swipe commands take lower-case directions, while quad clicks target the buttons named
		// Nord and West.
		string nord = quad ? "click Nord" : "swipe nord", west = quad ? "click West" : "swipe west";
		Do (nord);
		Assert.Equal (Cell (1, 0), CellOf (Character));
		// The cell (2,0) ahead is blocked, so nord is marked impossible.
		Assert.False (CanGo (PEDirections.Nord));
		Do (nord);
		Assert.Equal (Cell (1, 0), CellOf (Character));
		// Two nords were given and only one moved the character, yet the count is expected to be
		// 2, so a refused move still counts as a resolve.
		Assert.Equal (2, Level.GetResolveCount ());
		Do (west);
		Do (nord);
		// West raises z from 0 to 1, then nord raises x from 1 to 2.
		Assert.Equal (Cell (2, 1), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void PushingMovesAWholeLineOfBoxBarrelAndMovableCircuit ()
	{
		PlayLayout ("S GB GO GM G");
		GameObject box = One (PEValuesMapping.TAG_BOX_TILE), barrel = One (PEValuesMapping.TAG_POWDER_BOX), circuit = One (PEValuesMapping.TAG_POWDER_CIRC_MOVABLE);
		Do ("swipe nord");
		// A single nord pushes all three elements one cell each, from x 1..3 to x 2..4, and the
		// character follows into (1,0).
		Assert.Equal (new [] { Cell (1, 0), Cell (2, 0), Cell (3, 0), Cell (4, 0) }, new [] { Character, box, barrel, circuit }.Select (CellOf));
		Assert.True (new [] { box, barrel, circuit }.All (go => FloorOf (go) == 1));
		Assert.Empty (Errors ());
	}

	/// <summary>Pushed over a hole, water, lava or void, an element falls in; only some stay (on floor 0) and can be walked over.</summary>
	[Theory]
	[InlineData ("B", "Q", true)]
	[InlineData ("B", "L", false)]
	[InlineData ("O", "H", false)]
	[InlineData ("O", "Q", false)]
	[InlineData ("M", "H", true)]
	[InlineData ("M", ".", false)]
	public void APushedElementFallsIntoAHoleWaterLavaOrVoid (string element, string under, bool stays)
	{
		PlayLayout ("S G" + element + " " + under + " G");
		// Found by cell and floor rather than by tag, because the tag differs from case to case.
		GameObject pushed = Level.GetCurrentPlatformScene ().GetRootGameObjects ().Single (go => CellOf (go).Equals (Cell (1, 0)) && FloorOf (go) == 1);
		// The first nord pushes the element onto (2,0); the second tries to move the character
		// after it.
		Swipes ("nord", "nord");
		Assert.Equal (stays, !Gone (pushed));
		// Where the element does not stay, only its disappearance is checked and the character's
		// cell is left unchecked.
		if (stays) {
			Assert.Equal (Cell (2, 0), CellOf (pushed));
			Assert.Equal (0, FloorOf (pushed));
			// The element that stays fills the cell at floor 0, so the character walks onto (2,0)
			// without dying.
			Assert.Equal (Cell (2, 0), CellOf (Character));
			Assert.Empty (Corpses ());
		}
		Assert.Empty (Errors ());
	}

	[Fact]
	public void TheCharacterSlidesOverIceToTheFirstGround ()
	{
		PlayLayout ("S G I I G G");
		Swipes ("nord", "nord");
		// The second swipe carries the character across both cells at x 2 and 3 and stops it at
		// (4,0).
		Assert.Equal (Cell (4, 0), CellOf (Character));
		// Two swipes are expected to give three resolves.
		Assert.Equal (3, Level.GetResolveCount ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void ABoxOnAPressurePlateOpensItsDoorAndBridge ()
	{
		// The link line names the cell (2,1) and, after the arrow, the cells (3,0) and (4,1); the
		// closed line makes both of those start shut.
		PlayLayout ("S   G   G   J   G\nG   GB  P   G   GD\nlink 2,1 -> 3,0 4,1\nclosed 3,0 4,1");
		PEDoorTile door = One (PEValuesMapping.TAG_DOOR_TILE).GetComponent<PEDoorTile> ();
		PEBridgeTile bridge = One (PEValuesMapping.TAG_BRIDGE_TILE).GetComponent<PEBridgeTile> ();
		Assert.False (door.IsOpen () || bridge.IsOpen ());
		// West goes to (0,1), and nord then pushes the box from (1,1) onto the linked cell (2,1).
		Swipes ("west", "nord");
		Assert.True (door.IsOpen () && bridge.IsOpen ());
		// The character, left at (1,1) by the push, goes est to (1,0), nord three times to (4,0)
		// and west to (4,1), so reaching that cell proves it can pass both opened elements.
		Swipes ("est", "nord", "nord", "nord", "west");
		Assert.Equal (Cell (4, 1), CellOf (Character));
		Assert.Empty (Corpses ());
		Assert.Empty (Errors ());
	}

	/// <summary>The character dies on each deadly tile and comes back at the checkpoint it passed; a corpse stays on spikes and poison only, coloured as the newest.</summary>
	[Theory]
	[InlineData ("H", 0, 1)]
	[InlineData ("Q", -1, 1)]
	[InlineData ("R", -1, 1)]
	[InlineData ("L", -1, 1)]
	[InlineData ("V", 1, 1)]
	[InlineData (".", -1, 2)]
	public void DeadlyGroundKillsAndTheCharacterRespawnsAtTheCheckpoint (string ground, int corpseFloor, int tries)
	{
		// The first nord reaches (1,0), where the character is expected to reappear after the
		// death on (2,0).
		PlayLayout ("S K " + ground + " G");
		GameObject first = Character;
		Do ("swipe nord");
		// tries is 2 only for the void case, whose first step into nothing wobbles before the
		// second one falls.
		for (int i = 0; i < tries; i++) Do ("swipe nord");
		// After a death Character is a new object, and the old one either became the corpse or is
		// gone.
		Assert.NotEqual (first, Character);
		Assert.Equal (Cell (1, 0), CellOf (Character));
		// A negative corpseFloor marks the cases where no corpse may remain.
		Assert.Equal (corpseFloor < 0 ? 0 : 1, Corpses ().Count);
		if (corpseFloor >= 0) {
			GameObject corpse = Corpses () [0];
			Assert.Same (first, corpse);
			Assert.Equal (Cell (2, 0), CellOf (corpse));
			Assert.Equal (corpseFloor, FloorOf (corpse));
			// Compares the material's _Color with the firstCorpsColor field read from the same
			// PEMainCharacter.
			Assert.Equal (corpse.GetComponent<PEMainCharacter> ().firstCorpsColor, corpse.GetComponent<SpriteRenderer> ().material.GetColor ("_Color"));
		}
		Assert.Empty (Errors ());
	}

	[Fact]
	public void AnArrowTrapKillsInItsLineAndABoulderKillsABadRoot ()
	{
		PlayLayout ("GA  Ga  Ga  G\nS   G   G   G\n.   .   Gr  .\n.   .   G   .\n.   .   Gb  .\narrow 0,0 nord\nboulder 2,4 est 2");
		// The root is fetched before any move because, once killed, it may no longer be found by
		// its tag.
		GameObject first = Character, root = One (PEValuesMapping.TAG_BAD_ROOT);
		// The character starts at (0,1); this single step to (1,1) is all it takes for the root to
		// be removed.
		Do ("swipe nord");
		Assert.True (Gone (root));
		// Est steps into row 0, the arrow's line. The old character stays there as the only corpse
		// at (1,0), and a new one appears back at the start (0,1).
		Do ("swipe est");
		Assert.Equal (Cell (0, 1), CellOf (Character));
		Assert.Same (first, Corpses ().Single ());
		Assert.Equal (Cell (1, 0), CellOf (first));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void FireFromABurningCharacterRunsAlongTheCircuitAndBurnsBoxBarrelAndWoodWall ()
	{
		PlayLayout (".   Gf  C   GA\nS   G   C   CB  CF\n.   .   CO  .   .\narrow 3,0 sud");
		// Collected before any move, because once burned these elements may be destroyed or
		// retagged and could then no longer be found by tag.
		GameObject[] burnable = { One (PEValuesMapping.TAG_BOX_TILE), One (PEValuesMapping.TAG_POWDER_BOX), One (PEValuesMapping.TAG_WOOD_GROUND_WALL) };
		List<GameObject> circuits = Tagged (PEValuesMapping.TAG_CIRCUIT_GROUND);
		// The test expects fire form after the character passes next to the fire artefact on these
		// two steps.
		Swipes ("nord", "nord");
		Assert.Equal (PEValuesMapping.ARTEFACT_FIRE, Form ());
		Do ("swipe est");
		// Everything collected above must be gone and every circuit ground burned, with no corpse
		// left, so the burning character itself survives.
		Assert.True (burnable.All (Gone));
		Assert.True (circuits.All (c => c.GetComponent<PEFireCircuitGroundTile> ().IsBurned ()));
		Assert.Empty (Corpses ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void ArtefactsChangeTheCharactersFormAndAPuppetCorpseCopiesTheNextMoves ()
	{
		PlayLayout (".   Gs  Gf  Gp  .\nS   G   G   G   G\n.   .   .   V   G");
		// ToArray runs the lambda right here, one swipe per index in order, so the forms array
		// holds the form after each step.
		string[] forms = Enumerable.Range (0, 3).Select (i => { Do ("swipe nord"); return Form (); }).ToArray ();
		Assert.Equal (new [] { PEValuesMapping.ARTEFACT_STONE, PEValuesMapping.ARTEFACT_FIRE, PEValuesMapping.ARTEFACT_PUPPET }, forms);
		// In puppet form the west swipe leaves the only corpse, and the character loses its form.
		Do ("swipe west");
		GameObject puppet = Corpses ().Single ();
		Assert.Equal (PEValuesMapping.ARTEFACT_NONE, Form ());
		// After one more nord the puppet is expected at (4,2) and the character in stone form
		// again.
		Do ("swipe nord");
		Assert.Equal (Cell (4, 2), CellOf (puppet));
		Assert.Equal (PEValuesMapping.ARTEFACT_STONE, Form ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void ATeleporterTakesTheCharacterToItsTwinBothWays ()
	{
		// The tele line pairs the cells (2,0) and (4,0).
		PlayLayout ("S G T . T G\ntele 2,0 4,0");
		// The second nord lands on (2,0) and the character leaves at (4,0).
		Swipes ("nord", "nord");
		Assert.Equal (Cell (4, 0), CellOf (Character));
		// Nord goes to (5,0) and sud comes back onto (4,0), which sends the character to (2,0).
		Swipes ("nord", "sud");
		Assert.Equal (Cell (2, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void BreakingGroundBreaksOnceLeftAndAStepIntoNothingWobblesBeforeTheFall ()
	{
		PlayLayout ("S G X G\n. . G .");
		GameObject first = Character;
		// The path runs nord to (1,0), nord onto (2,0) and west to (2,1); the cell at (2,0) breaks
		// only once the character has left it.
		Swipes ("nord", "nord", "west");
		Assert.True (One (PEValuesMapping.TAG_GROUND_BREAKING).GetComponent<PEGroundBreakTile> ().IsBreaked ());
		// The first est toward the broken (2,0) leaves the character at (2,1), and that swipe is
		// still the fourth resolve.
		Do ("swipe est");
		Assert.Equal (Cell (2, 1), CellOf (Character));
		Assert.Equal (4, Level.GetResolveCount ());
		// The second est is the fall: the old character is gone without a corpse, and a new one
		// starts at (0,0).
		Do ("swipe est");
		Assert.True (Gone (first));
		Assert.Equal (Cell (0, 0), CellOf (Character));
		Assert.Empty (Corpses ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void ARiverCarriesAGeneratedBoxOffAndTheGeneratorGivesANewOne ()
	{
		PlayLayout ("S  G  g  R  R\nflow nord");
		// Fetched before the pushes because it is checked by reference once it has left the game.
		GameObject box = One (PEValuesMapping.TAG_BOX_TILE);
		// The second nord pushes the box from (2,0) into (3,0), where it sinks to floor 0.
		Swipes ("nord", "nord");
		Assert.Equal (Cell (3, 0), CellOf (box));
		Assert.Equal (0, FloorOf (box));
		// Each sud moves the character away, yet the box still advances one cell per turn, from
		// (3,0) to (4,0) and then out of the game.
		Do ("swipe sud");
		Assert.Equal (Cell (4, 0), CellOf (box));
		Do ("swipe sud");
		Assert.True (Gone (box));
		// The generator's new box appears at (2,0) on floor 1.
		GameObject next = One (PEValuesMapping.TAG_BOX_TILE);
		Assert.Equal (Cell (2, 0), CellOf (next));
		Assert.Equal (1, FloorOf (next));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void TheEndTileLeadsToTheNextPlatformAndResetRestoresIt ()
	{
		string chapter = PEValuesMapping.SCENENAME_CHAPTER_1;
		PlayLayout ("S G E\n---\nS GB G G\n---\nS G E");
		Level.GetComponent<PELevelData> ().cameraSizes [1] = 1.1f;  // 5 + (1.1 - 5) is not 1.1 in floats
		// Two nords reach the end cell (2,0) of platform 0, and wait 3 lets the move to platform 1
		// finish.
		Swipes ("nord", "nord");
		Do ("wait 3");
		// The camera size now comes from cameraSizes[1], set before the move.
		Assert.Equal (1.1f, Camera.main.orthographicSize, 5);
		// Platform 0 is unloaded, leaving the chapter scene, the platform now played and the next
		// one.
		Assert.Equal (new [] { chapter, chapter + "_platform1", chapter + "_platform2" }, Scenes ());
		Assert.Equal (chapter + "_platform1", Level.GetCurrentPlatformScene ().name);
		Assert.Equal (1, Game.GetCurrentPlatform ());
		Assert.Equal (Cell (0, 0), CellOf (Character));
		Do ("swipe nord");
		// Nord pushes the box from (1,0) to (2,0).
		Assert.Equal (Cell (2, 0), CellOf (One (PEValuesMapping.TAG_BOX_TILE)));
		// Reset restores the character and the box on platform 1 to their start cells, not to
		// platform 0.
		Do ("click ResetButton");
		Assert.Equal (Cell (0, 0), CellOf (Character));
		Assert.Equal (Cell (1, 0), CellOf (One (PEValuesMapping.TAG_BOX_TILE)));
		// Moves are taken again after the reset.
		Do ("swipe nord");
		Assert.Equal (Cell (1, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}
}
