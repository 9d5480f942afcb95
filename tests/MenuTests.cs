/*
 * Drives the menu scenes from the splash through typed clicks, swipes, slider sets and waits, and
 * reads back what they show. That covers the loaded scene names, the vertical offset of Screens
 * that picks the visible start-menu screen, button states, audio mixer values and the current
 * music clip. Progress that the menus depend on is set on the controller before the host starts,
 * because the start menu reads it when it opens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>The splash, the control choice, the start menu, the credits and the music of each scene.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// The start menu is always loaded as this pair of scenes, in this order.
	/// </summary>
	static readonly string[] startMenu = { PEValuesMapping.SCENENAME_START, PEValuesMapping.SCENENAME_STARTCONTENT };

	/// <summary>Starts from the splash as a player who has seen the main menu before.</summary>
	void OpenStartMenu ()
	{
		Game.SetMainMenuSeen (true);
		host.Start ();
	}

	/// <summary>
	/// GameObject.Find only returns active objects and accepts slash-separated paths, so each
	/// lookup also requires the target to be shown.
	/// </summary>
	static T Shown<T> (string path) where T : Component { return GameObject.Find (path).GetComponent<T> (); }

	/// <summary>
	/// Screens are 1080 apart: 0 is the main menu, 1080 times n is chapter n's screen, and -1080 is
	/// the settings screen.
	/// </summary>
	static float ScreensY () { return GameObject.Find ("Screens").transform.localPosition.y; }

	static float Mixer (string parameter)
	{
		float value;
		// GetFloat returns false for a parameter the mixer does not expose, so that case fails
		// here instead of yielding 0.
		Assert.True (Object.FindObjectOfType<PEGUIStartMenuV2> ().masterMixer.GetFloat (parameter, out value));
		return value;
	}

	static string Music () { return PEMusicManager.GetInstance ().MusicAudioSource.clip.name; }

	[Fact]
	public void SplashLeadsToTheStartMenuOnceTheMainMenuWasSeen ()
	{
		OpenStartMenu ();
		Assert.Equal (startMenu, Scenes ());
		Assert.False (Game.IsStartChoiceModeOn ());
		// The main menu is the first screen shown.
		Assert.Equal (0, ScreensY ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void ControlChoiceTeachesSwipeThenQuadAndSavesTheChosenControl ()
	{
		host.Start ();
		Assert.True (GameObject.Find ("SwipeGUI") != null && GameObject.Find ("QuadGUI") == null);
		// Three nords cross the first choice platform, and wait 2 lets the move to the next one
		// finish, which swaps in the quad GUI.
		for (int i = 0; i < 3; i++) Do ("swipe nord");
		Do ("wait 2");
		Assert.True (GameObject.Find ("QuadGUI") != null && GameObject.Find ("SwipeGUI") == null);
		for (int i = 0; i < 3; i++) Do ("click Nord");
		Do ("wait 2");
		// After the quad platform, platform 2 holds the choice, and no control GUI is left there.
		Assert.Equal (PEValuesMapping.SCENENAME_CHOICE + "_platform2", Level.GetCurrentPlatformScene ().name);
		Assert.Null (GameObject.Find ("QuadGUI"));
		Do ("click SwipeChoice");
		Assert.Equal (startMenu, Scenes ());
		Assert.False (Game.GetUseQuadGUI ());
		Assert.False (Game.IsStartChoiceModeOn ());
		Assert.True (Game.IsMainMenuSeen ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void StartMenuScreensAndButtonsFollowTheProgress ()
	{
		// With chapter 2 discovered and platform 1 its most advanced, chapter 1 is open through
		// Level3 and chapter 2 up to Level2. The secret state set for chapter 2 opens its
		// LevelBonus1, while chapter 1's bonus stays shut.
		Game.SetDiscoveredChapter (2);
		Game.SetMostAdvancedPlatform (1);
		Game.SetChapterSecretState (2, 1, 1);
		OpenStartMenu ();
		Assert.True (Shown<Button> ("LevelsChapter1/Level3").interactable);
		Assert.True (Shown<Button> ("LevelsChapter2/Level2").interactable);
		Assert.False (Shown<Button> ("LevelsChapter2/Level3").interactable);
		Assert.False (Shown<Button> ("LevelsChapter1/LevelBonus0").interactable);
		Assert.True (Shown<Button> ("LevelsChapter2/LevelBonus1").interactable);
		Assert.True (Shown<Button> ("Chapitre1Menu/ForeGround/ButtonDown").interactable);
		// Going down from chapter 2 stays shut because only two chapters are discovered.
		Assert.False (Shown<Button> ("Chapitre2Menu/ForeGround/ButtonDown").interactable);
		Assert.False (Shown<Button> ("BossButton").interactable);

		// Each arrow moves Screens by one 1080 step.
		Do ("click MainMenu/ForeGround/ButtonDown");
		Assert.Equal (1080, ScreensY ());
		Do ("click Chapitre1Menu/ForeGround/ButtonDown");
		Assert.Equal (2160, ScreensY ());
		Do ("click Chapitre2Menu/ForeGround/ButtonUp");
		Assert.Equal (1080, ScreensY ());
		Do ("click Chapitre1Menu/ForeGround/ButtonDown");
		Do ("click LevelsChapter2/Level2");
		Assert.Equal (PEValuesMapping.SCENENAME_CHAPTER_2, Scenes () [0]);
		// Chapter numbers count from 0, and Level2 maps to platform 1.
		Assert.Equal (1, Game.GetCurrentChapterNumber ());
		Assert.Equal (PEValuesMapping.SCENENAME_CHAPTER_2 + "_platform1", Level.GetCurrentPlatformScene ().name);
		Assert.Empty (Errors ());
	}

	[Fact]
	public void SettingsScreenSetsVolumesAndControlModeAndOpensThePremiumLinkAndExits ()
	{
		Game.SetUseQuadGUI (true);
		OpenStartMenu ();
		// The saved quad choice shows as the rectangles toggle being on.
		Assert.True (Shown<Toggle> ("ToggleRectangles").isOn);
		Do ("click MainMenu/ForeGround/ButtonUp");
		Assert.Equal (-1080, ScreensY ());

		Do ("set " + PEValuesMapping.SLIDER_MUSIC + " -12");
		Assert.Equal (-12, Mixer (PEValuesMapping.AUDIOMIXER_PARAMETER_MVOLUME));
		// -12 reaches both the mixer and the saved level unchanged.
		Assert.Equal (-12, Game.GetCurrentMusicLvl ());
		Do ("set " + PEValuesMapping.SLIDER_MUSIC + " -40");
		// -40 on the slider reaches the mixer as -80.
		Assert.Equal (-80, Mixer (PEValuesMapping.AUDIOMIXER_PARAMETER_MVOLUME));
		Do ("set " + PEValuesMapping.SLIDER_SFX + " -6");
		Assert.Equal (-6, Mixer (PEValuesMapping.AUDIOMIXER_PARAMETER_SFXVOLUME));
		Assert.Equal (-6, Game.GetCurrentSFXLvl ());

		Do ("click ToggleSwipe");
		Assert.False (Game.GetUseQuadGUI ());
		// Do returns the printed lines, and an opened URL shows up among them with the [OpenURL]
		// prefix.
		Assert.Contains ("[OpenURL] www.studio.example", Do ("click Premium"));
		Assert.Contains ("[Quit]", Do ("click Exit"));
		Assert.Empty (Errors ());
	}

	[Fact]
	public void BossButtonOpensTheBossFightOnceTheBossIsAccessible ()
	{
		Game.SetBossAccessible (true);
		OpenStartMenu ();
		Assert.True (Shown<Image> ("BossButton/BossIcon").enabled);
		// Opening the menu with the boss accessible marks the button animation as seen.
		Assert.True (Game.IsBossButtonAnimationSeen ());
		Do ("click BossButton");
		Assert.Equal (PEValuesMapping.SCENENAME_BOSS, Scenes () [0]);
		Assert.True (Game.IsBossFightModeOn ());
		// The boss fight runs as chapter number 4.
		Assert.Equal (4, Game.GetCurrentChapterNumber ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void CreditsOpenTheirFourLinksAndGoBackToTheStartMenu ()
	{
		OpenStartMenu ();
		Do ("click Credits");
		Assert.Equal (new [] { PEValuesMapping.SCENENAME_CREDIT }, Scenes ());
		// The buttons are clicked in this order, and only the [OpenURL] lines are kept, so any
		// other output of the clicks is ignored.
		string[] links = new [] { "Internet", "Instagram", "Facebook", "Twitter" }.SelectMany (b => Do ("click " + b)).Where (l => l.StartsWith ("[OpenURL] ")).ToArray ();
		Assert.Equal (new [] { "[OpenURL] http://www.studio.example/", "[OpenURL] https://www.instagram.com/examplestudio/",
			"[OpenURL] https://www.facebook.com/examplestudio/", "[OpenURL] https://twitter.com/ExampleStudio" }, links);
		Do ("click Back");
		Assert.Equal (startMenu, Scenes ());
		Assert.Empty (Errors ());
	}

	[Fact]
	public void EachSceneHasItsMusic ()
	{
		// This secret state makes chapter 1's LevelBonus0 clickable.
		Game.SetChapterSecretState (1, 0, 1);
		OpenStartMenu ();
		Assert.Equal ("music_start_menu", Music ());
		Do ("click MainMenu/ForeGround/ButtonDown");
		Do ("click LevelsChapter1/LevelBonus0");
		Assert.Equal (PEValuesMapping.SCENENAME_SECRET, Scenes () [0]);
		Assert.Equal ("music_secret", Music ());
		// The secret scene sets an ambient clip besides its music.
		Assert.Equal ("ambient_1", PEMusicManager.GetInstance ().AmbientAudioSource.clip.name);
		// MenuButton brings the start-menu music back.
		Do ("click MenuButton");
		Assert.Equal ("music_start_menu", Music ());
		Do ("click LevelsChapter1/Level1");
		Assert.Equal ("music_chapter_1", Music ());
		Assert.True (PEMusicManager.GetInstance ().MusicAudioSource.isPlaying);
		Assert.Empty (Errors ());
	}
}
