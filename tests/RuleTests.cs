using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the level mechanics rest on, each over the cases that tell them apart.</summary>
public class RuleTests : LevelTest
{
	/// <summary>What lies Nord of the start decides whether Nord is offered and whether a swipe moves.</summary>
	[Theory]
	[InlineData ("GW", false)]
	[InlineData ("Gs", false)]
	[InlineData ("GD\nclosed 1,0", false)]
	[InlineData ("GD", true)]
	[InlineData ("GB GB G", true)]
	[InlineData ("GB GW", false)]
	[InlineData ("GB GA", false)]
	[InlineData ("GB GD\nclosed 2,0", false)]
	[InlineData ("GB .", true)]
	[InlineData (".", true)]
	public void AMoveIsOfferedUnlessAStaticObstacleEndsTheLineAhead (string ahead, bool possible)
	{
		PlayLayout ("S " + ahead);
		Assert.Equal (possible, CanGo (PEDirections.Nord));
		Assert.True (CanGo (PEDirections.Est) && CanGo (PEDirections.Sud) && CanGo (PEDirections.West));
		Do ("swipe nord");
		Assert.Equal (possible && ahead != ".", CellOf (Character).Equals (Cell (1, 0)));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void TheCorpseLineKeepsTheNewestThreeColouredByAgeAndTheOldestLeavesItsHole ()
	{
		PlayLayout ("S H H H H G");
		GameObject firstCorpse = null;
		for (int hole = 1; hole <= 4; hole++) {
			Swipes (Enumerable.Repeat ("nord", hole).ToArray ());
			if (hole == 1) firstCorpse = Corpses ().Single ();
		}
		Assert.True (Gone (firstCorpse));
		GameObject[] corpses = Corpses ().OrderBy (c => CellOf (c).x).ToArray ();
		Assert.Equal (new [] { Cell (2, 0), Cell (3, 0), Cell (4, 0) }, corpses.Select (CellOf));
		PEMainCharacter looks = corpses [0].GetComponent<PEMainCharacter> ();
		Assert.Equal (new [] { looks.thirdCorpsColor, looks.secondCorpsColor, looks.firstCorpsColor },
			corpses.Select (c => c.GetComponent<SpriteRenderer> ().material.GetColor ("_Color")));
		// The freed hole kills again, and that death pushes the corpse of hole 2 out of the line.
		Do ("swipe nord");
		Assert.Equal (Cell (0, 0), CellOf (Character));
		Assert.Equal (new [] { Cell (1, 0), Cell (3, 0), Cell (4, 0) }, Corpses ().Select (CellOf).OrderBy (c => c.x));
		Assert.Empty (Errors ());
	}

	/// <summary>
	/// A slide stops on the ice before a wall, on the first ground (pushing what stands there if it
	/// can) and kills in a hole, water or void; only the hole keeps the corpse.
	/// </summary>
	[Theory]
	[InlineData ("GW", 3, false, false)]
	[InlineData ("GB G", 4, false, false)]
	[InlineData ("GB GW", 3, false, false)]
	[InlineData ("H", 4, true, true)]
	[InlineData ("Q", 4, true, false)]
	[InlineData (".", 4, true, false)]
	public void AnIceSlideEndsAtAWallGroundHoleWaterOrVoid (string end, int stop, bool dies, bool corpse)
	{
		PlayLayout ("S G I I " + end);
		GameObject first = Character, box = Tagged (PEValuesMapping.TAG_BOX_TILE).SingleOrDefault ();
		Swipes ("nord", "nord");
		Assert.Equal (dies, first != Character);
		Assert.Equal (dies ? Cell (0, 0) : Cell (stop, 0), CellOf (Character));
		Assert.Equal (corpse, Corpses ().Count == 1);
		if (corpse) Assert.Equal (Cell (stop, 0), CellOf (first));
		if (box != null) Assert.Equal (Cell (stop + 1, 0), CellOf (box));
		Assert.Empty (Errors ());
	}

	/// <summary>A slide that ends in an open doorway stops in it; the wall behind refuses the next move.</summary>
	[Fact]
	public void AnIceSlideIntoAnOpenDoorwayStopsThere ()
	{
		PlayLayout ("S I I GD GW");
		Do ("swipe nord");
		Assert.Equal (Cell (3, 0), CellOf (Character));
		Do ("swipe nord");
		Assert.Equal (Cell (3, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	/// <summary>
	/// The artefact taken decides what is left of a death in a spike hole or in water: a stone body
	/// floats (a way over the water) but leaves the hole, a puppet body stays in the hole, a fire
	/// body burns away.
	/// </summary>
	[Theory]
	[InlineData ("s", "H", false)]
	[InlineData ("s", "Q", true)]
	[InlineData ("f", "H", false)]
	[InlineData ("f", "Q", false)]
	[InlineData ("p", "H", true)]
	[InlineData ("p", "Q", false)]
	public void WhatADeathInAHoleOrWaterLeavesDependsOnTheArtefact (string artefact, string ground, bool leavesAWay)
	{
		PlayLayout (".  G" + artefact + "  .  .\nS  G   " + ground + "  G");
		GameObject first = Character;
		Swipes ("nord", "nord");
		Assert.NotEqual (first, Character);
		Assert.Equal (leavesAWay, !Gone (first));
		Assert.Equal (leavesAWay ? 1 : 0, Corpses ().Count);
		Swipes ("nord", "nord", "nord");
		Assert.Equal (leavesAWay, CellOf (Character).Equals (Cell (3, 1)));
		Assert.Empty (Errors ());
	}

	/// <summary>A stone corpse pushed into water or lava makes that tile safe: the next hero walks over it.</summary>
	[Theory, InlineData ("Q"), InlineData ("L")]
	public void AStoneCorpsePushedIntoWaterOrLavaIsAWayOver (string ground)
	{
		// The arrow shoots every 4 turns: it kills the stone hero on turn 4, not the next one pushing on turn 6.
		PlayLayout (".  Gs  .   .  .\nS  G   G   " + ground + "  G\n.  G   GA  .  .\narrow 2,2 est 4");
		GameObject first = Character;
		Swipes ("nord", "west", "est", "nord");
		Assert.NotEqual (first, Character);
		Swipes ("nord", "nord", "nord", "nord");
		Assert.Equal (Cell (3, 1), CellOf (first));
		Assert.Equal (Cell (4, 1), CellOf (Character));
		Assert.Empty (Errors ());
	}

	/// <summary>A plate closes its open bridge or door while pressed, dropping or breaking the box on it, and opens it again once left.</summary>
	[Theory, InlineData ("J"), InlineData ("GD")]
	public void APressedPlateClosesItsBridgeOrDoorOnABoxAndReleasedOpensIt (string tile)
	{
		PlayLayout ("S   G   G   P\n.   .   GB  .\n.   .   " + tile + "  .\nlink 3,0 -> 2,2");
		GameObject box = One (PEValuesMapping.TAG_BOX_TILE), linked = Tagged (PEValuesMapping.TAG_DOOR_TILE).Concat (Tagged (PEValuesMapping.TAG_BRIDGE_TILE)).Single ();
		System.Func<bool> open = () => tile == "J" ? linked.GetComponent<PEBridgeTile> ().IsOpen () : linked.GetComponent<PEDoorTile> ().IsOpen ();
		Swipes ("nord", "nord", "west", "est");
		Assert.Equal (Cell (2, 2), CellOf (box));
		Do ("swipe nord");
		Assert.False (open ());
		Assert.True (Gone (box));
		Do ("swipe sud");
		Assert.True (open ());
		Swipes ("west", "west");
		Assert.Equal (Cell (2, 2), CellOf (Character));
		Assert.Empty (Errors ());
	}

	/// <summary>A boulder that appears on another breaks with it, and the launchers after it in the map still launch.</summary>
	[Fact]
	public void ABoulderSpawnedOnAnotherBreaksBothAndTheNextLauncherStillLaunches ()
	{
		PlayLayout ("S G G G Gb\nG G G G Gb\nboulder 4,0 sud 1 0\nboulder 4,1 sud 1");
		Do ("swipe nord");
		Assert.Equal (new [] { Cell (2, 1), Cell (3, 0) }, Tagged (PEValuesMapping.TAG_BOLDER_ENEMIES).Select (CellOf).OrderBy (c => c.x));
		Do ("swipe sud");
		Assert.Equal (new [] { Cell (1, 1), Cell (2, 1) }, Tagged (PEValuesMapping.TAG_BOLDER_ENEMIES).Select (CellOf).OrderBy (c => c.x));
		Assert.Empty (Errors ());
	}
}
