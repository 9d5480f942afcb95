/*
 * Checks that a first launch lands in the control-choice scene with its first two platforms
 * loaded, choice mode on, and nothing logged as an error.
 */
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
}
