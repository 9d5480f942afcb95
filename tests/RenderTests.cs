/*
 * Render tests for chapter 1's first platform. Each test queues render actions, or sends input, on
 * the hero or the first tagged box. It then advances the player loop by set amounts of time and
 * checks action state, grid cells and logged errors. Every test that plays the scene ends by
 * asserting that no errors were logged, except the timeout test, which expects one.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under every turn: the render rounds of the elements, the render actions' parameters
/// and the input gate. Elements are those of chapter 1's first platform.
/// </summary>
public class RenderTests : GameTest
{
	PEMainCharacter Hero { get { return Character.GetComponent<PEMainCharacter> (); } }

	/// <summary>
	/// Takes the first object tagged as a box tile, so it assumes the scene has at least one.
	/// </summary>
	PEBoxElement Box { get { return Tagged (PEValuesMapping.TAG_BOX_TILE) [0].GetComponent<PEBoxElement> (); } }

	[Fact]
	public void RoundsRunOrderByOrderAndWaitForAnotherElementsAction ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		// Box rounds: the wait fills round 0 for 1 second, and the 0.3-second move runs in round
		// 1, finishing near 1.3 seconds.
		PERenderAction boxWait = PEGameElement.GetTimeWaitAction (1f, 0);
		PERenderAction boxMove = PEGameElement.GetStandardMoveAction (PEDirections.West, 0.3f, 1);
		Box.AddRenderAction (boxWait);
		Box.AddRenderAction (boxMove);
		// The hero's round 0 lasts until the box's move finishes, so the hero's own move can only
		// start after about 1.3 seconds.
		PERenderAction heroWait = PEGameElement.GetStandarddWaitForAction (boxMove, 0);
		Hero.AddRenderAction (heroWait);
		Hero.AddRenderAction (PEGameElement.GetStandardMoveAction (PEDirections.Nord, 1f, 1));
		Box.Render ();
		Hero.Render ();

		// At 0.9 seconds the box is still waiting, so it holds its start cell and the hero is
		// still blocked.
		PlayerLoop.Run (0.9f);
		Assert.False (boxWait.IsDone ());
		Assert.Equal (new Vector2 (2, 1), CellOf (Box.gameObject));
		Assert.False (heroWait.IsDone ());
		// At 1.6 seconds the box has finished moving. The hero's wait has ended but its 1-second
		// move is still running, so its cell has not changed yet.
		PlayerLoop.Run (0.7f);
		Assert.True (boxMove.IsDone ());
		Assert.Equal (new Vector2 (2, 2), CellOf (Box.gameObject));
		Assert.True (Box.IsRenderDone ());
		Assert.True (heroWait.IsDone ());
		Assert.Equal (new Vector2 (0, 0), CellOf (Character));
		// At 2.6 seconds the hero's move, which started near 1.3 seconds, has ended one cell Nord.
		PlayerLoop.Run (1f);
		Assert.True (Hero.IsRenderDone ());
		Assert.Equal (new Vector2 (1, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void AWaitOnAnAnimationEndLastsUntilTheClipNotifiesIt ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		Animator animator = Hero.characterAnimator;
		AnimationClip arrival = PEGameElement.GetAnimationClipNamed ("PlayableCharacter_arrival", animator);
		Hero.AddRenderAction (PEGameElement.GetTimeWaitAction (0.5f, 0));
		Hero.AddRenderAction (PEMainCharacter.GetAnimationActionArrival (1));
		PERenderAction waitEnd = PEGameElement.GetWaitForAnimationEnd (arrival, animator, 1);
		Hero.AddRenderAction (waitEnd);
		Hero.Render ();

		// At 0.6 seconds the clip's name is already in the notification list, yet the wait is
		// still open; it only closes by 1.1 seconds.
		PlayerLoop.Run (0.6f);
		Assert.False (waitEnd.IsDone ());
		Assert.Contains (arrival.name, PEGameElement.animationEndNotification);
		PlayerLoop.Run (0.5f);
		Assert.True (waitEnd.IsDone ());
		Assert.True (Hero.IsRenderDone ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void ARoundStuckForTenSecondsIsForcedDoneAndLogged ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		PERenderAction neverRun = PEGameElement.GetTimeWaitAction (1f, 0);
		// Waits on an action that was never queued on any element, so only the timeout can end
		// this round.
		PERenderAction stuck = PEGameElement.GetStandarddWaitForAction (neverRun, 0);
		Hero.AddRenderAction (stuck);
		Hero.Render ();
		// Between 9.5 and 10.5 seconds the round is forced done and a timeout error is logged.
		PlayerLoop.Run (9.5f);
		Assert.False (stuck.IsDone ());
		Assert.Empty (Errors ());
		PlayerLoop.Run (1f);
		Assert.True (stuck.IsDone ());
		Assert.True (Hero.IsRenderDone ());
		Assert.Contains (Errors (), e => e.Contains ("Render Slice TIMEOUT"));
	}

	[Fact]
	public void ActionParametersReadBackWhatTheFactoriesWrite ()
	{
		string[] move = PEGameElement.GetStandardMoveAction (PEDirections.Down + PEDirections.Est, 0.3f, 2).GetActionParameters ();
		Assert.Equal (PEDirections.Down + PEDirections.Est, PERenderAction.GetVectorFromString (PERenderAction.GetParameterValue ("moveVector", move)));
		Assert.Equal (0.3f, float.Parse (PERenderAction.GetParameterValue ("duration", move)));
		// Nord divided by 10 and multiplied by 6 reads back as the vector (0.6, 0, 0).
		string[] shaved = PEGameElement.GetShaveddMoveAction (PEDirections.Nord, PEDirections.Nord / 10f * 6, 0.3f, 0).GetActionParameters ();
		Assert.Equal (new Vector3 (0.6f, 0, 0), PERenderAction.GetVectorFromString (PERenderAction.GetParameterValue ("moveShaveDistance", shaved)));
		Assert.Equal (0.4f, float.Parse (PERenderAction.GetParameterValue ("waitTime", PEGameElement.GetTimeWaitAction (0.4f, 6).GetActionParameters ())));
		// A key missing from the parameters gives null.
		Assert.Null (PERenderAction.GetParameterValue ("waitTime", move));
	}

	[Fact]
	public void MovesAreTakenOnlyWhileInputIsActiveAndNoCinematicRuns ()
	{
		Game.SetUseQuadGUI (true);
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		Game.SetCinematicModeOn ();
		Do ("click Nord");
		Do ("swipe nord");
		Assert.Equal (new Vector2 (0, 0), CellOf (Character));
		Game.SetCinematicModeOff ();
		Game.SetPlayerMoveInputActive (false);
		Do ("click Nord");
		Do ("swipe nord");
		Assert.Equal (new Vector2 (0, 0), CellOf (Character));
		// The blocked inputs moved nothing, and the resolve count is still 1.
		Assert.Equal (1, Level.GetResolveCount ());
		Game.SetPlayerMoveInputActive (true);
		Do ("click Nord");
		Assert.Equal (new Vector2 (1, 0), CellOf (Character));
		Do ("swipe nord");
		Assert.Equal (new Vector2 (2, 0), CellOf (Character));
		// Touch input goes with the in-game GUI and comes back with it.
		Level.GetInGameGUIController ().SetGuiInGame (false);
		Level.GetInGameGUIController ().SetGuiInGame (true);
		Do ("swipe sud");
		Assert.Equal (new Vector2 (1, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void AMoveStartedWhileAnotherRunsEndsTheFirst ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		PERenderAction first = PEGameElement.GetStandardMoveAction (PEDirections.West, 0.3f, 0);
		Box.AddRenderAction (first);
		Box.AddRenderAction (PEGameElement.GetStandardMoveAction (PEDirections.Nord, 0.3f, 0));
		Box.Render ();
		// Both moves are in round 0. After 0.5 seconds the first is done and the box sits at
		// (3,1).
		PlayerLoop.Run (0.5f);
		Assert.True (first.IsDone ());
		Assert.True (Box.IsRenderDone ());
		Assert.Equal (new Vector2 (3, 1), CellOf (Box.gameObject));
		Assert.Empty (Errors ());
	}
}
