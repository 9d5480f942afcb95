using System.Collections.Generic;
using Xunit;

public class FlowTests : GameTest
{
	[Fact]
	public void FirstLaunchGoesFromSplashToControlChoice ()
	{
		host.Start ();
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_CHOICE, PEValuesMapping.SCENENAME_CHOICE + "_platform0", PEValuesMapping.SCENENAME_CHOICE + "_platform1" }, Scenes ());
		Assert.True (Game.IsStartChoiceModeOn ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void MovingOnAChapterPlatformTakesTheCharacterOneCellAndCountsTheTurn ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		Assert.Equal (new UnityEngine.Vector2 (0, 0), CellOf (Character));
		Do ("swipe nord");
		Assert.Equal (new UnityEngine.Vector2 (1, 0), CellOf (Character));
		Assert.Equal (2, Level.GetResolveCount ());
		Assert.Empty (Errors ());
	}
}
