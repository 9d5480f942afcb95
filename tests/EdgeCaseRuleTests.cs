using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level rules in corner cases, one rule each. Each level scene holds the layout of one case; a
/// test that must see a turn's queued actions calls Level.Calculate itself and looks before the
/// frames run them.
/// </summary>
public class EdgeCaseRuleTests : GameTest
{
	static readonly Dictionary<string, string> layouts = new Dictionary<string, string> {
		// A box floating on a river that flows Nord, water downstream.
		{ PEValuesMapping.SCENENAME_CHAPTER_1, @"
S   G   G
RB  R   R
flow nord
afloat 0,1
" },
		// Boulders roll Sud along the middle row, every 2 turns; the stone artefact is above it.
		{ PEValuesMapping.SCENENAME_CHAPTER_2, @"
.   .   Gs  .   .
.   G   G   G   Gb
.   G   S   G   .
boulder 4,1 sud 2
" },
		// A movable circuit pushed onto the ice slides into the spike hole.
		{ PEValuesMapping.SCENENAME_CHAPTER_3, @"
S   GM  I   I   H   G
" },
		// The puppet artefact, poison, and two linked teleporters: a puppet corpse that died on
		// the poison walks onto the far one on the turn the hero walks onto the near one.
		{ PEValuesMapping.SCENENAME_CHAPTER_4, @"
.   Gp  .   .
S   G   T   .
.   V   G   T
tele 2,1 3,2
" },
		// The box pushed onto the plate closes the bridge (walkable and deadly); the ice ends on it.
		{ PEValuesMapping.SCENENAME_CHAPTER_5, @"
S   GB  P
G   I   J   G
link 2,0 -> 2,1
" },
		// The puppet artefact, poison, and a pattern ground that is deadly on the third turn.
		{ PEValuesMapping.SCENENAME_BOSS, @"
.   Gp  .   .
S   G   G   G
.   V   k   G
pattern 2,2 0
" },
	};

	public EdgeCaseRuleTests () : base (layouts) { }

	static bool QueuedFall (GameObject character)
	{
		return character.GetComponent<PEMainCharacter> ().GetCurrentActions ().Any (a => a.GetActionParameters () != null && a.GetActionParameters ().Contains ("killId=fall"));
	}

	// The box's wait for the hero's walk start is skipped while there is none yet.
	[Fact]
	public void ARiverBoxFlowsOnTheLevelsFirstTurn ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		GameObject box = Tagged (PEValuesMapping.TAG_BOX_TILE).Single ();
		Do ("swipe nord");
		Assert.Empty (Errors ());
		Assert.Equal (new Vector2 (1, 1), CellOf (box));
	}

	[Fact]
	public void ABoulderPushingAStoneCorpseOffTheEdgeDropsTheCorpseNotTheHero ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_2, 1);
		Do ("swipe est");   // stone form beside the artefact; the boulder kills the hero one cell Sud
		GameObject corpse = Tagged (PEValuesMapping.TAG_CORPS).Single ();
		Assert.Equal (PEValuesMapping.ARTEFACT_STONE, corpse.GetComponent<PEMainCharacter> ().GetCurrentArefact ());
		Do ("swipe sud");
		Do ("swipe nord");  // the next boulder is beside the corpse, at the grid's edge
		Level.Calculate (PEDirections.Sud);
		Assert.True (QueuedFall (corpse));
		Assert.False (QueuedFall (Character));
		Do ("wait 2");
		Assert.Empty (Tagged (PEValuesMapping.TAG_CORPS));
		Assert.Equal (PEValuesMapping.TAG_CHARACTER, Character.tag);
	}

	[Fact]
	public void AMovableCircuitSlidingIntoASpikeHoleMakesTheHoleSafe ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_3, 2);
		Do ("swipe nord");
		Assert.False (Tagged (PEValuesMapping.TAG_SPIKE_HOLE_TILE).Single ().GetComponent<PEElementInfo> ().isDeadlyToWalkOn);
		Do ("swipe nord");  // the hero slides onto the filled hole and lives
		Assert.Equal (new Vector2 (4, 0), CellOf (Character));
		Assert.Empty (Tagged (PEValuesMapping.TAG_CORPS));
	}

	[Fact]
	public void APuppetCorpseReachingTheFarTeleporterKeepsEachActionOnce ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_4, 3);
		Do ("swipe nord");  // puppet form
		Do ("swipe west");  // dies on the poison
		Do ("swipe nord");
		GameObject puppet = Tagged (PEValuesMapping.TAG_CORPS).Single ();
		Level.Calculate (PEDirections.Nord);
		List<PERenderAction> actions = puppet.GetComponent<PEMainCharacter> ().GetCurrentActions ();
		Assert.Equal (actions.Count, actions.Distinct ().Count ());
		Do ("wait 2");
		Assert.Empty (Tagged (PEValuesMapping.TAG_CORPS));
		Assert.Equal (new Vector2 (3, 2), CellOf (Character));
	}

	// Only the hero's own death kills the hero. (The spike-hole lookup beside it differs only for a
	// fire corpse, and only puppet corpses walk.)
	[Fact]
	public void APuppetCorpseOnADeadlyBossGroundDoesNotKillTheHero ()
	{
		Play (PEValuesMapping.SCENENAME_BOSS, 4);
		Do ("swipe nord");
		Do ("swipe west");
		Do ("swipe nord");  // the puppet walks onto the ground on its deadly turn
		Assert.True (Tagged (PEValuesMapping.TAG_BF_RANDOM_KILL).Single ().GetComponent<PERandomKillTile> ().IsDeadlyThisTurn ());
		Assert.Empty (Tagged (PEValuesMapping.TAG_CORPS));
		Assert.Equal (PEValuesMapping.TAG_CHARACTER, Character.tag);
		Assert.Equal (new Vector2 (1, 1), CellOf (Character));
	}

	[Fact]
	public void SlidingOnIceOntoAClosedBridgeOverVoidQueuesOneMove ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_5, 4);
		Do ("swipe nord");
		Do ("swipe sud");
		Do ("swipe west");
		GameObject hero = Character;
		Level.Calculate (PEDirections.Nord);
		Assert.Single (hero.GetComponent<PEMainCharacter> ().GetCurrentActions (), a => a.GetActionId ().StartsWith ("moveStandard-"));
		Assert.True (QueuedFall (hero));
	}
}
