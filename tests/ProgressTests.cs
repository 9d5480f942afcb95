/*
 * Plays the game across scenes and across restarts in one data folder. It covers finishing
 * platforms and chapters, the save file written there and read back, cinematics, the Lite and Free
 * build paths, secret levels and both boss endings. Routes through the real chapter and boss
 * scenes are fixed swipe sequences that depend on those scenes' layouts. A restart builds a new
 * Host after resetting the player loop, so earlier progress can only come back from the save file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Progress through the chapters, the save file, cinematics, builds, secrets and the boss.</summary>
public class ProgressTests : GameTest
{
	static readonly string[] startMenu = { PEValuesMapping.SCENENAME_START, PEValuesMapping.SCENENAME_STARTCONTENT };

	/// <summary>Chapter 1's first platform: push the box out of the narrow way to the end.</summary>
	void FinishChapter1Platform0 ()
	{
		// The fixed route ends on the end cell; wait 3 lets the move to platform 1 finish, after
		// which platform 1 counts as the most advanced.
		foreach (string move in new [] { "nord", "nord", "west", "west", "nord" }) Do ("swipe " + move);
		Do ("wait 3");
	}

	/// <summary>The boss fight's first platform, crossed with the boss's random strikes the same each run.</summary>
	void CrossBossPlatform0 ()
	{
		Game.SetBossAccessible (true);
		Play (PEValuesMapping.SCENENAME_BOSS, 4, 0);
		// Seeded after Play and before the moves, so the strikes met on the route stay the same
		// from run to run.
		Random.InitState (1);
		foreach (string move in new [] { "nord", "nord", "nord", "nord" }) Do ("swipe " + move);
		Do ("wait 2");
		// Fails at once if the route no longer reaches platform 1.
		Assert.Equal (PEValuesMapping.SCENENAME_BOSS + "_platform1", Level.GetCurrentPlatformScene ().name);
	}

	/// <summary>The save file read back by a new run of the game in the same data folder.</summary>
	Host Restart ()
	{
		// The data path is set again after the reset so that the new run reads the same save file;
		// callers read the restored values through Game.
		PlayerLoop.Reset ();
		Application.persistentDataPath = dataFolder;
		return new Host ();
	}

	[Fact]
	public void ProgressAndVolumeSurviveARestart ()
	{
		Game.SetMainMenuSeen (true);
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		FinishChapter1Platform0 ();
		Do ("click MenuButton");
		// The volume is changed from the start menu after leaving the level, and the second run
		// must find both it and the platform progress.
		Do ("set " + PEValuesMapping.SLIDER_MUSIC + " -12");

		Host second = Restart ();
		// The saved main-menu flag sends the new run from the splash straight to the start menu.
		second.Start ();
		Assert.Equal (startMenu, Scenes ());
		Assert.Equal (1, Game.GetMostAdvancedPlatform ());
		Assert.Equal (-12, GameObject.Find (PEValuesMapping.SLIDER_MUSIC).GetComponent<Slider> ().value);
		Assert.True (GameObject.Find ("LevelsChapter1/Level2").GetComponent<Button> ().interactable);
		// A most advanced platform of 1 opens Level2 but not Level3.
		Assert.False (GameObject.Find ("LevelsChapter1/Level3").GetComponent<Button> ().interactable);
		// Reads the second host's log, since Errors reads the first one.
		Assert.DoesNotContain (second.Log, l => l.StartsWith ("Error") || l.StartsWith ("Exception"));
	}

	[Fact]
	public void SaveFileIsReadBackWholeAndKeepsDefaultsForWhatItLacks ()
	{
		Game.SetCurrentChapterNumber (2);
		Game.SetCurrentChapterName (PEValuesMapping.SCENENAME_CHAPTER_3);
		Game.SetDiscoveredChapter (3);
		Game.SetBossAccessible (true);
		Game.SetChapterSecretState (2, 1, 1);
		Game.SetChapterSecretState (3, 2, 2);
		Game.SetCurrentSFXLvl (-7.5f);
		Game.SetUseQuadGUI (true);
		Restart ();
		Assert.Equal (2, Game.GetCurrentChapterNumber ());
		Assert.Equal (PEValuesMapping.SCENENAME_CHAPTER_3, Game.GetCurrentChapterName ());
		Assert.Equal (3, Game.GetCurrentDiscoveresdChapter ());
		Assert.True (Game.IsBossAccessible ());
		Assert.Equal (1, Game.GetSecretState (2, 1));
		// The secret-level state is checked only after this wait, unlike the secret state read
		// right after the restart.
		Do ("wait 2");
		Assert.Equal (2, Game.GetSecretLevelState (2));
		Assert.Equal (-7.5f, Game.GetCurrentSFXLvl ());
		Assert.True (Game.GetUseQuadGUI ());

		string save = Path.Combine (dataFolder, PEValuesMapping.SAVE_FILE_NAME);
		// The whole save is replaced by two key=value lines, one of which has a value that is not
		// a number.
		File.WriteAllLines (save, new [] { PEValuesMapping.SAVE_MOST_ADVANCE_PLATFORM + "=2", PEValuesMapping.SAVE_MUSIC_LEVEL + "=loud" });
		Restart ();
		// The readable key is taken, the unreadable music level falls back to 0, and keys missing
		// from the file keep their defaults rather than the values set earlier.
		Assert.Equal (2, Game.GetMostAdvancedPlatform ());
		Assert.Equal (0, Game.GetCurrentMusicLvl ());
		Assert.Equal (1, Game.GetCurrentDiscoveresdChapter ());
		Assert.Equal (PEValuesMapping.SCENENAME_CHAPTER_1, Game.GetCurrentChapterName ());
	}

	[Fact]
	public void CinematicFromTheStartMenuPlaysThenLoadsTheFirstChapter ()
	{
		Game.SetMainMenuSeen (true);
		host.Start ();
		Do ("click MainMenu/ForeGround/ButtonDown");
		Do ("click Cinematic");
		// The cinematic is loaded with its content scene.
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_CINEMATIC_1, PEValuesMapping.SCENENAME_CINEMATIC_1 + "_content" }, Scenes ());
		Assert.True (Game.IsCinematicModeOn ());
		Do ("wait 3");
		// wait 3 ends the cinematic on chapter 1, with the character at its start cell.
		Assert.Equal (PEValuesMapping.SCENENAME_CHAPTER_1, Scenes () [0]);
		Assert.False (Game.IsCinematicModeOn ());
		Assert.Equal (new Vector2 (0, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void LiteBuildSendsToThePremiumAdAfterItsLastPlayablePlatform ()
	{
		Game.buildType = PEGameController.BuildType.Lite;
		Game.playablePlatformsOnLite = 1;
		Play (PEValuesMapping.SCENENAME_CHAPTER_1);
		FinishChapter1Platform0 ();
		// With one playable platform, finishing platform 0 opens only the premium ad scene instead
		// of platform 1.
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_ADMOB_PREMIUM_AD }, Scenes ());
		Assert.Contains (Do ("click Rate"), line => line.StartsWith ("[OpenURL] market://details?id="));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void FreeBuildWithoutAnAdWaitsOnNoNetworkUntilARetryFindsOne ()
	{
		Game.buildType = PEGameController.BuildType.Free;
		Play (PEValuesMapping.SCENENAME_CHAPTER_2);
		// Without a ready ad, opening chapter 2 leads to the no-network scene, and a retry with
		// nothing ready stays there.
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_ADMOB_NO_NETWORK }, Scenes ());
		Do ("click Retry");
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_ADMOB_NO_NETWORK }, Scenes ());
		Advertisement.MakeReady ();
		// Once an ad is ready, the retry shows it and then loads chapter 2; the ad is no longer
		// ready afterward.
		Do ("click Retry");
		Do ("wait 2");
		Assert.Equal (PEValuesMapping.SCENENAME_CHAPTER_2, Scenes () [0]);
		Assert.Contains ("[Ad] shown", host.Log);
		Assert.False (Advertisement.IsReady ());
		Assert.Empty (Errors ());
	}

	// Without BackToMenu's fade in, the start menu never loads.
	[Fact]
	public void MenuButtonLeavesTheLevelForItsChapterScreen ()
	{
		Game.SetDiscoveredChapter (3);
		Play (PEValuesMapping.SCENENAME_CHAPTER_3, 2, 1);
		// The quit event names the chapter and the platform scene being left.
		Assert.Contains ("[Analytics] level_quit chapter_3-chapter_3_platform1", Do ("click MenuButton"));
		Assert.Equal (startMenu, Scenes ());
		// The menu opens on chapter 3's screen and keeps platform 1 as current, and the
		// return-from-level flag is cleared by then.
		Assert.Equal (3 * 1080, GameObject.Find ("Screens").transform.localPosition.y);
		Assert.False (Game.IsReturnFromLevel ());
		Assert.Equal (1, Game.GetCurrentPlatform ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void FinishingTheLastPlatformOfAChapterDiscoversTheNext ()
	{
		// Starts on chapter 1's platform 2, the platform whose finish leads back to the menu.
		Play (PEValuesMapping.SCENENAME_CHAPTER_1, 0, 2);
		// The spike hole kills once; the corpse fills it and the way to the end is open.
		foreach (string move in new [] { "nord", "nord", "nord", "nord", "nord", "nord" }) Do ("swipe " + move);
		Assert.Equal (startMenu, Scenes ());
		// Chapter 2 becomes the discovered and current one (number 1) at platform 0, and the menu
		// shows its screen with only Level1 open.
		Assert.Equal (2, Game.GetCurrentDiscoveresdChapter ());
		Assert.Equal (1, Game.GetCurrentFinishedChapter ());
		Assert.Equal (1, Game.GetCurrentChapterNumber ());
		Assert.Equal (0, Game.GetCurrentPlatform ());
		Assert.Equal (2 * 1080, GameObject.Find ("Screens").transform.localPosition.y);
		Assert.True (GameObject.Find ("LevelsChapter2/Level1").GetComponent<Button> ().interactable);
		Assert.False (GameObject.Find ("LevelsChapter2/Level2").GetComponent<Button> ().interactable);
		Assert.Empty (Errors ());
	}

	[Fact]
	public void SecretWayLeadsToItsSecretLevelWhoseOutLeadsBack ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_2, 1, 2);
		foreach (string move in new [] { "nord", "nord", "nord", "west" }) Do ("swipe " + move);
		// The final west leads into the secret scene's platform 1, and entering it sets secret
		// state (2,1) to 1.
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_SECRET, PEValuesMapping.SCENENAME_SECRET + "_platform1" }, Scenes ());
		Assert.True (Game.IsSecretModeOn ());
		Assert.Equal (1, Game.GetSecretState (2, 1));
		Do ("wait 2");
		// Secret level 1: the box sunk in the water is the way to the out.
		foreach (string move in new [] { "nord", "nord", "nord" }) Do ("swipe " + move);
		// Leaving the secret returns to chapter 2's platform 2, from its start cell.
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_CHAPTER_2, PEValuesMapping.SCENENAME_CHAPTER_2 + "_platform2" }, Scenes ());
		Assert.False (Game.IsSecretModeOn ());
		Assert.Equal (new Vector2 (0, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void FinishingAChapterOpensItsSecretWallForGood ()
	{
		Play (PEValuesMapping.SCENENAME_CHAPTER_1, 0, 2);
		Do ("swipe nord");
		Do ("swipe west"); // the secret zone's door is shut
		// The west from (1,0) is refused, so the character stays put.
		Assert.Equal (new Vector2 (1, 0), CellOf (Character));
		foreach (string move in new [] { "nord", "nord", "nord", "nord", "nord" }) Do ("swipe " + move);
		Assert.Equal (startMenu, Scenes ());

		Play (PEValuesMapping.SCENENAME_CHAPTER_1, 0, 2);
		// On the replay the wall is inactive, so the same west leads on.
		Assert.False (Level.GetCurrentPlatformScene ().GetRootGameObjects ().Single (g => g.name == "SecretWall").activeSelf);
		foreach (string move in new [] { "nord", "west", "west", "nord" }) Do ("swipe " + move);
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_SECRET, PEValuesMapping.SCENENAME_SECRET + "_platform0" }, Scenes ());
		// This time the route enters secret platform 0, and the state for (1,0) becomes 2.
		Assert.Equal (2, Game.GetSecretState (1, 0));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void BossFightIsWonByCrossingTheFinalPoisonInFireFormForTheGoodEnd ()
	{
		CrossBossPlatform0 ();
		Assert.True (Game.IsBossFightModeOn ());
		// Next to the fire artefact the character takes its form; the final poison kills any other.
		foreach (string move in new [] { "nord", "nord", "nord" }) Do ("swipe " + move);
		Do ("wait 2");
		// The good end: the pre-end cinematic, end cinematic 2, then the start menu.
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_PREENDCINEMATIC, PEValuesMapping.SCENENAME_PREENDCINEMATIC + "_content" }, Scenes ());
		Do ("wait 4");
		Assert.Equal (PEValuesMapping.SCENENAME_CINEMATIC_END2, Scenes () [0]);
		Do ("wait 4");
		Assert.Equal (startMenu, Scenes ());
		Assert.True (Game.IsBossLevelFinished ());
		// The save file on disk holds the beaten flag, not only the controller.
		Assert.Contains (PEValuesMapping.SAVE_BOSS_BEATEN + "=True", File.ReadAllLines (Path.Combine (dataFolder, PEValuesMapping.SAVE_FILE_NAME)));
		Assert.False (Game.IsBossFightModeOn ());
		// A normal level afterward still takes moves as usual.
		Do ("click MainMenu/ForeGround/ButtonDown");
		Do ("click LevelsChapter1/Level1");
		Do ("swipe nord");
		Assert.Equal (new Vector2 (1, 0), CellOf (Character));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void BossEndDoorOnceItsSecretIsOpenLeadsThroughEndCinematic1ToTheStartMenu ()
	{
		// Secret state 2 for chapter 1, the value left by the secret-wall route, is what this test
		// sets before reaching the end door.
		Game.SetChapterSecretState (1, 0, 2);
		CrossBossPlatform0 ();
		foreach (string move in new [] { "nord", "west", "nord", "nord", "nord" }) Do ("swipe " + move);
		// The route ends in end cinematic 1, which a 4-second wait leads back to the start menu.
		Assert.Equal (PEValuesMapping.SCENENAME_CINEMATIC_END1, Scenes () [0]);
		Do ("wait 4");
		Assert.Equal (startMenu, Scenes ());
		Assert.True (Game.IsBossLevelFinished ());
		Assert.Empty (Errors ());
	}
}
