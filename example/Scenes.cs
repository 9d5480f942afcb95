/*
 * Registers with PlayerLoop a builder for every scene the game loads by name, so loading a scene
 * runs a method here that creates its objects, components and button wiring. RegisterAll must run
 * first: it registers the menu scenes and, for each level scene, reads a layout (an override or
 * the file in LayoutFolder), cuts it into platforms, and registers one scene per platform plus the
 * level scene that lists them. The platform counts it records are read later by StartMenuContent
 * to make one level button per platform. Every builder shares the small helpers below, and each
 * cinematic is split into a controller scene and a "_content" scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Lean.Touch;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes of the game as the host names them: each holds just the objects, components, field
/// values, tags, clips and button wiring that its scripts look up. Platforms come from layouts.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The splash scene's name: registered below, and the scene the host's Start loads by default.
	/// </summary>
	public const string SPLASH = "Splash";

	/// <summary>
	/// Order matters: StartMenuContent maps chapter number N to chapterScenes [N - 1] to find how
	/// many level buttons that chapter gets.
	/// </summary>
	static readonly string[] chapterScenes = {
		PEValuesMapping.SCENENAME_CHAPTER_1, PEValuesMapping.SCENENAME_CHAPTER_2, PEValuesMapping.SCENENAME_CHAPTER_3,
		PEValuesMapping.SCENENAME_CHAPTER_4, PEValuesMapping.SCENENAME_CHAPTER_5
	};

	/// <summary>
	/// Each of these gets two scenes: the cinematic itself and its "_content" scene.
	/// </summary>
	static readonly string[] cinematicScenes = {
		PEValuesMapping.SCENENAME_CINEMATIC_1, PEValuesMapping.SCENENAME_PREENDCINEMATIC,
		PEValuesMapping.SCENENAME_CINEMATIC_END1, PEValuesMapping.SCENENAME_CINEMATIC_END2
	};

	/// <summary>How many platforms each level scene has, from its layout.</summary>
	static readonly Dictionary<string, int> platformCounts = new Dictionary<string, int> ();

	/// <summary>The layout folder shipped beside the program.</summary>
	public static string LayoutFolder = Path.Combine (AppContext.BaseDirectory, "layouts");

	/// <summary>
	/// A new world: every scene registered, chapters from the default layouts unless a layout file
	/// replaces one (key: level scene name, value: layout text).
	/// </summary>
	public static void RegisterAll (Dictionary<string, string> layoutOverrides = null)
	{
		// Reset comes before any registration, so everything registered below belongs to the new
		// world; the prefabs come next, before any scene can ask Resources.Load for them.
		PlayerLoop.Reset ();
		Layout.RegisterPrefabs ();
		PlayerLoop.RegisterScene (SPLASH, Splash);
		PlayerLoop.RegisterScene (PEValuesMapping.SCENENAME_START, StartMenu);
		PlayerLoop.RegisterScene (PEValuesMapping.SCENENAME_STARTCONTENT, StartMenuContent);
		PlayerLoop.RegisterScene (PEValuesMapping.SCENENAME_CREDIT, Credits);
		PlayerLoop.RegisterScene (PEValuesMapping.SCENENAME_ADMOB_NO_NETWORK, NoNetwork);
		PlayerLoop.RegisterScene (PEValuesMapping.SCENENAME_ADMOB_PREMIUM_AD, PremiumAd);
		// The five chapters plus the secret, boss and start choice scenes, eight level scenes in
		// all, each built from a layout.
		foreach (string name in chapterScenes.Concat (new [] { PEValuesMapping.SCENENAME_SECRET, PEValuesMapping.SCENENAME_BOSS, PEValuesMapping.SCENENAME_CHOICE })) {
			string text;
			// An override wins for its scene name; with no override and no file, File.ReadAllText
			// throws and RegisterAll stops there.
			if (layoutOverrides == null || !layoutOverrides.TryGetValue (name, out text))
				text = File.ReadAllText (Path.Combine (LayoutFolder, name + ".txt"));
			// ParseFile checks every platform and throws an ArgumentException naming the platform,
			// and it drops empty ones, so the count is that of the non-empty platforms.
			List<string> platforms = Layout.ParseFile (text);
			// Kept for StartMenuContent, which makes one level button per platform.
			platformCounts [name] = platforms.Count;
			List<string> platformScenes = new List<string> ();
			for (int i = 0; i < platforms.Count; i++) {
				string platformText = platforms [i];
				// A level named N with three platforms gives the scenes N_platform0, N_platform1
				// and N_platform2, in layout order.
				string platformScene = name + "_platform" + i;
				platformScenes.Add (platformScene);
				// platformText is copied inside the loop because a lambda capturing the for
				// variable i would see its final value; each builder must keep its own platform.
				PlayerLoop.RegisterScene (platformScene, () => Layout.Build (platformText));
			}
			string levelName = name;
			// Level gets the platform scene names in order, so platform i of the layout is entry i
			// of the level data.
			PlayerLoop.RegisterScene (name, () => Level (levelName, platformScenes));
		}
		foreach (string name in cinematicScenes) {
			string cinematic = name;
			PlayerLoop.RegisterScene (cinematic, () => CinematicLevel (cinematic));
			// The "_content" suffix has to match the cinematicName that CinematicLevel gives its
			// controller.
			PlayerLoop.RegisterScene (cinematic + "_content", () => CinematicContent (cinematic));
		}
	}

	// ---------------------------------------------------------------- building blocks

	public static GameObject Make (string name, GameObject parent = null, bool active = true)
	{
		// SetParent with worldPositionStays false keeps the new object's local values under its
		// parent.
		GameObject go = new GameObject (name);
		if (parent != null) go.transform.SetParent (parent.transform, false);
		// Inactive objects are created active and then switched off; their owners keep them as
		// fields.
		if (!active) go.SetActive (false);
		return go;
	}

	/// <summary>An animator whose clips (0.5 s) play on the given triggers.</summary>
	public static Animator Animated (GameObject go, params string[] triggers)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController (go.name);
		// Each trigger gets its own 0.5 s clip, named after the object and the trigger, e.g.
		// "Nord_toogled".
		foreach (string trigger in triggers) controller.Bind (trigger, new AnimationClip (go.name + "_" + trigger, 0.5f));
		Animator animator = go.AddComponent<Animator> ();
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	/// <summary>A clip that sends one animation event (a method called by animation) at its end.</summary>
	public static AnimationClip EventClip (string name, float length, string functionName)
	{
		// The event time equals the clip length, so the method is called only when the clip has
		// played through.
		return new AnimationClip (name, length, new AnimationEvent { functionName = functionName, time = length });
	}

	/// <summary>
	/// The host's click command finds these objects by name and calls onClick, so the name given
	/// here is what a command must type; the "Label" child carries the image.
	/// </summary>
	public static Button Button (string name, GameObject parent, Action onClick)
	{
		Button button = Make (name, parent).AddComponent<Button> ();
		Make (name + "Label", button.gameObject).AddComponent<Image> ();
		button.onClick.AddListener (() => onClick ());
		return button;
	}

	static PEElementAudio Sound (string name, GameObject parent)
	{
		GameObject go = Make (name, parent);
		// The AudioSource and its 1 s clip are added before the PEElementAudio component that the
		// caller gets back.
		go.AddComponent<AudioSource> ().clip = new AudioClip (name, 1f);
		return go.AddComponent<PEElementAudio> ();
	}

	/// <summary>The black fading screen, whose menu loads the next scene once it is opaque.</summary>
	static PEFadingScreenGUI FadingScreen (GameObject menu)
	{
		// The fading screen is a root object with a fixed name; menu ties it to the object whose
		// scene change it waits on.
		GameObject go = Make (PEValuesMapping.FADING_SCEEN);
		go.AddComponent<Image> ().color = Color.black;
		PEFadingScreenGUI fading = go.AddComponent<PEFadingScreenGUI> ();
		fading.duration = 0.5f;
		fading.menu = menu;
		return fading;
	}

	/// <summary>The touch effect played on every button and toggle of the loaded scenes.</summary>
	static void ButtonEffects (GameObject parent)
	{
		// The effect itself is a template kept inactive beside the manager.
		PEGUIButtonEffectManager effects = Make ("ButtonEffects", parent).AddComponent<PEGUIButtonEffectManager> ();
		effects.effect = Make ("ButtonEffect", parent, false);
		effects.duration = 0.5f;
	}

	static AudioClip[] Tracks (string name)
	{
		// Each music list holds one 120 s clip named after it.
		return new [] { new AudioClip (name, 120f) };
	}

	/// <summary>The music manager: a persistent singleton that every scene holds (duplicates go).</summary>
	static void Music ()
	{
		// Intro menu music lasts 10 s and every ambient clip 60 s; the volume of these sources is
		// what the host's state report reads.
		GameObject go = Make ("MusicManager");
		PEMusicManager music = go.AddComponent<PEMusicManager> ();
		music.MusicAudioSource = Make ("Music", go).AddComponent<AudioSource> ();
		music.AmbientAudioSource = Make ("Ambient", go).AddComponent<AudioSource> ();
		music.introMenuAudioSource = Make ("IntroMenu", go).AddComponent<AudioSource> ();
		music.transitionTime = 0.2f;
		music.musicIntroMenu = new AudioClip ("music_intro_menu", 10f);
		music.musicsStartMenu = Tracks ("music_start_menu");
		music.musicsChapter1 = Tracks ("music_chapter_1");
		music.musicsChapter2 = Tracks ("music_chapter_2");
		music.musicsChapter3 = Tracks ("music_chapter_3");
		music.musicsChapter4 = Tracks ("music_chapter_4");
		music.musicsChapter5 = Tracks ("music_chapter_5");
		music.musicsBoss = Tracks ("music_boss");
		music.musicsChapterSecret = Tracks ("music_secret");
		music.musicEnd2 = Tracks ("music_end");
		music.musicAmbient1 = new AudioClip ("ambient_1", 60f);
		music.musicAmbient2 = new AudioClip ("ambient_2", 60f);
		music.musicAmbient3 = new AudioClip ("ambient_3", 60f);
		music.musicAmbient4 = new AudioClip ("ambient_4", 60f);
		music.musicAmbient5 = new AudioClip ("ambient_5", 60f);
		music.musicAmbientBoss = new AudioClip ("ambient_boss", 60f);
		music.musicAmbiantEnd01 = new AudioClip ("ambient_end", 60f);
	}

	// ---------------------------------------------------------------- splash and menus

	/// <summary>The first scene: the splash animation ends by calling EndSplashAnimationEvent.</summary>
	static void Splash ()
	{
		// Every scene builder makes the music manager first, so each scene has one whatever scene
		// comes first.
		Music ();
		GameObject go = Make ("SplashScreen");
		PEGUISplashFading splashFading = go.AddComponent<PEGUISplashFading> ();
		splashFading.fadingScreen = FadingScreen (go);
		go.AddComponent<PESplashScreenController> ().fadingScreen = splashFading;
		RuntimeAnimatorController controller = new RuntimeAnimatorController ("splash");
		// The splash clip is 1.5 s long and calls EndSplashAnimationEvent at 1.5 s, well inside
		// the 4 s that the host's Start runs by default.
		controller.defaultClip = EventClip ("splash", 1.5f, "EndSplashAnimationEvent");
		go.AddComponent<Animator> ().runtimeAnimatorController = controller;
	}

	static void StartMenu ()
	{
		Music ();
		GameObject loader = Make ("StartMenuLoader");
		loader.AddComponent<PEGUIStartMenuLoader> ();
		// The loader's fading screen, pointing back at the loader.
		FadingScreen (loader);
	}

	/// <summary>
	/// The start menu's screens: settings, main and one per chapter, stacked vertically; level
	/// buttons per chapter (LevelsChapterN/LevelK, LevelBonus(N-1)), volumes, control mode, boss,
	/// credits, premium link and exit.
	/// </summary>
	static void StartMenuContent ()
	{
		GameObject root = Make ("GUI_StartMenuContent");
		PEGUIStartMenuV2 menu = root.AddComponent<PEGUIStartMenuV2> ();
		// Zero transition and wait times, so changing screens needs no extra frames.
		menu.transitionScreenSecond = 0;
		menu.waitTimeForMove = 0;
		menu.masterMixer = new AudioMixer ();

		GameObject audioFx = Make ("AudioFX", root);
		// The inter-screen sound and the two teleport sounds, under one audio supervisor.
		foreach (string sound in new [] { PEValuesMapping.INTERSCREEN_AUDIO, "TPIn", "TPOut" }) Sound (sound, audioFx);
		audioFx.AddComponent<PESupervisorAudio> ();
		menu.sampleSFX = Sound ("SampleSFX", root);
		ButtonEffects (root);

		GameObject screens = Make ("Screens", root);
		screens.AddComponent<RectTransform> ();
		menu.screens = screens;

		GameObject settings = Make ("SettingsMenu", screens);
		GameObject settingsFore = Make ("ForeGround", settings);
		Animated (settingsFore, "InitOn", "ArrivesUp", "ArrivesDown", "MoveUp", "MoveDown");
		Button ("ButtonDown", settingsFore, menu.PrepareNextScreen);
		// The slider's name is a constant, so the host's set command must use that name; setting
		// its value fires onValueChanged, which calls VolumeMusicChanged.
		Slider music = Make (PEValuesMapping.SLIDER_MUSIC, settings).AddComponent<Slider> ();
		// Both volume sliders run from -40 to 0 and start at 0, the values the state report prints
		// in dB.
		music.minValue = -40;
		music.maxValue = 0;
		music.value = 0;
		music.onValueChanged.AddListener (menu.VolumeMusicChanged);
		Slider sfx = Make (PEValuesMapping.SLIDER_SFX, settings).AddComponent<Slider> ();
		sfx.minValue = -40;
		sfx.maxValue = 0;
		sfx.value = 0;
		sfx.onValueChanged.AddListener (menu.VolumeFXChanged);
		Toggle quad = Make ("ToggleRectangles", settings).AddComponent<Toggle> ();
		// A toggle acts only when switched on; switching the other toggle on is how the control
		// mode changes.
		quad.onValueChanged.AddListener (on => { if (on) menu.SetUseQuadGUI (true); });
		Toggle swipe = Make ("ToggleSwipe", settings).AddComponent<Toggle> ();
		swipe.onValueChanged.AddListener (on => { if (on) menu.SetUseQuadGUI (false); });
		Button ("Credits", settings, menu.LoadCredit);
		Button ("Premium", settings, menu.GoToPremium);
		Button ("Exit", settings, menu.Exit);

		GameObject main = Make ("MainMenu", screens);
		GameObject mainFore = Make ("ForeGround", main);
		Animated (mainFore, "InitOn", "ArrivesUp", "ArrivesDown", "MoveUp", "MoveDown");
		mainFore.AddComponent<PEGUIMenuForeGroundManager> ();
		Animated (Make ("menu_plant_main", mainFore), "Grow", "In");
		Button ("ButtonUp", mainFore, menu.PreparePreviousScreen);
		Button ("ButtonDown", mainFore, menu.PrepareNextScreen);
		GameObject boss = Make ("BossButton", mainFore);
		boss.AddComponent<Image> ();
		// The boss icon starts hidden.
		Make ("BossIcon", boss).AddComponent<Image> ().enabled = false;
		Button bossButton = boss.AddComponent<Button> ();
		// The boss button starts not interactable, so clicking it reports that it is not clickable
		// until the menu enables it.
		bossButton.interactable = false;
		bossButton.onClick.AddListener (menu.LoadBoss);
		Animated (boss, PEValuesMapping.ANIMATOR_PROP_BOSSMENU);
		menu.bossButon = boss;

		// chapterScenes [chapter - 1] below needs MAX_CHAPTER to be at most the five chapter
		// scenes.
		for (int chapter = 1; chapter <= PEValuesMapping.MAX_CHAPTER; chapter++) {
			GameObject screen = Make ("Chapitre" + chapter + "Menu", screens);
			GameObject fore = Make ("ForeGround", screen);
			Animated (fore, "InitOn", "ArrivesUp", "ArrivesDown", "MoveUp", "MoveDown");
			fore.AddComponent<PEGUIMenuForeGroundManager> ();
			Animated (Make ("menu_plant_" + chapter, fore), "Grow", "In");
			// The heroine's object: the menu looks it up by its component's name without "PEGUI".
			GameObject heroine = Make (typeof (PEGUIPersephone).Name.Substring (5), fore);
			RuntimeAnimatorController controller = new RuntimeAnimatorController ("heroine");
			controller.Bind ("InMenu", new AnimationClip ("heroine_in", 0.5f));
			// Leaving the heroine's menu calls EndAnimationOut at the end of a 0.5 s clip.
			controller.Bind ("OutMenu", EventClip ("heroine_out", 0.5f, "EndAnimationOut"));
			heroine.AddComponent<Animator> ().runtimeAnimatorController = controller;
			heroine.AddComponent<PEGUIPersephone> ();
			Animated (Make ("AuraStele", fore), "InMenu", "OutMenu");
			Animated (Make ("Anm_stele", fore), "InMenu", "OutMenu");
			Button ("ButtonUp", fore, menu.PreparePreviousScreen);
			Button ("ButtonDown", fore, menu.PrepareNextScreen);
			// The first cinematic replays from chapter 1's screen (leaving a screen plays its chapter's animations out).
			if (chapter == 1) Button ("Cinematic", fore, () => menu.LoadCinematic (1));
			GameObject levels = Make ("LevelsChapter" + chapter, screen);
			Animated (Make ("LvlPillar", levels), "InitOn", "FirstArrival", "ArrivesUp", "ArrivesDown", "MoveUp", "MoveDown");
			// A chapter with four platforms gets Level1 to Level4, calling LoadLevel (1) to
			// LoadLevel (4); the numbers start at 1.
			for (int level = 1; level <= platformCounts [chapterScenes [chapter - 1]]; level++) {
				// The loop variable is copied so each button's lambda keeps its own level number.
				int index = level;
				Button ("Level" + level, levels, () => menu.LoadLevel (index));
			}
			// The bonus button is named after its secret level: the manager reads its last digit.
			int secret = chapter - 1;
			// Chapter 1 gets LevelBonus0, which calls LoadSecret (0).
			Button ("LevelBonus" + secret, levels, () => menu.LoadSecret (secret));
			// The manager is added once all level buttons exist under its object.
			levels.AddComponent<PEGUIMenuLevelButtonManager> ();
		}
	}

	static void Credits ()
	{
		Music ();
		GameObject go = Make ("CreditMenu");
		PEGUICreditMenuController credits = go.AddComponent<PEGUICreditMenuController> ();
		FadingScreen (go);
		// Each credits button is wired straight to the controller's handler.
		Button ("Back", go, credits.Back);
		Button ("Internet", go, credits.BtInternetClicked);
		Button ("Instagram", go, credits.BtInstagramClicked);
		Button ("Facebook", go, credits.BtFacebookClicked);
		Button ("Twitter", go, credits.BtTwitterClicked);
	}

	static void NoNetwork ()
	{
		Music ();
		GameObject go = Make ("NoNetworkMenu");
		// The controller is added to the menu object itself, and its retry handler is the button's
		// action.
		Button ("Retry", go, go.AddComponent<PEGUINoNetworkController> ().RetryClicked);
	}

	static void PremiumAd ()
	{
		Music ();
		GameObject go = Make ("PremiumAdMenu");
		// The rating component sits on the menu object and handles the only button.
		Button ("Rate", go, go.AddComponent<PEGUIRattingButton> ().ClickRatingButton);
	}

	// ---------------------------------------------------------------- levels

	/// <summary>
	/// A level scene: cameras, the level controller with its level data, the in-game GUI (quad
	/// buttons, swipe arrow, reset, menu), touch input, the fading screen and the background; the
	/// boss fight, start choice and secret scenes add their managers before the controller wakes.
	/// </summary>
	static void Level (string name, List<string> platformScenes)
	{
		Music ();
		// These managers are made before LevelController, so they already exist when the
		// controller wakes.
		if (name == PEValuesMapping.SCENENAME_BOSS) {
			GameObject bossManager = Make (PEValuesMapping.BOSS_FIGHT_MANAGER);
			bossManager.AddComponent<PEBossFightManager> ();
			Sound (PEValuesMapping.GO_AUDIO, bossManager);
		}
		PESceneChoiceManager choice = null;
		if (name == PEValuesMapping.SCENENAME_CHOICE)
			choice = Make (PEValuesMapping.START_CHOICE_MANAGER).AddComponent<PESceneChoiceManager> ();
		if (name == PEValuesMapping.SCENENAME_SECRET) {
			GameObject background = Make (PEValuesMapping.GO_BG_SECRET_MANAGER);
			background.AddComponent<SpriteRenderer> ();
			PESecretBackgroundManager secrets = background.AddComponent<PESecretBackgroundManager> ();
			// One background sprite per chapter, named secret_background_1 up to MAX_CHAPTER.
			secrets.backgroundChapter = Enumerable.Range (1, PEValuesMapping.MAX_CHAPTER).Select (i => new Sprite ("secret_background_" + i)).ToArray ();
		}

		// The controller wakes before the GUI, which takes the current level controller in Awake.
		GameObject controller = Make ("LevelController");
		PELevelData data = controller.AddComponent<PELevelData> ();
		// The platform list and the three lists below stay parallel: three platforms give three
		// offsets of 0, three zero camera offsets and three camera sizes of 5.
		data.platformList.AddRange (platformScenes);
		foreach (string platform in platformScenes) {
			data.offsets.Add (0);
			data.cameraOffsets.Add (Vector3.zero);
			data.cameraSizes.Add (5f);
		}
		controller.AddComponent<IsoSorting> ();
		// The chapter of the rivers sorts its boxes with the river strategy.
		if (name == PEValuesMapping.SCENENAME_CHAPTER_3) controller.AddComponent<PESortingStrategyRiver> ();
		else controller.AddComponent<PESortingStrategy> ();
		// The controller is added after its data and sorting components are on the object.
		PELevelController level = controller.AddComponent<PELevelController> ();
		level.levelData = data;

		GameObject cameras = Make (PEValuesMapping.CAMERAS);
		cameras.AddComponent<IsoTransform> ();
		GameObject camera = Make ("MainCamera", cameras);
		// The "MainCamera" tag lets Camera.main find this camera.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera> ();

		GameObject gui = Make ("GUI");
		PEGUIIngameController ingame = gui.AddComponent<PEGUIIngameController> ();
		// Both control GUIs start inactive; the in-game controller holds them as quadGUI and
		// swipeGUI.
		GameObject quadGui = Make ("QuadGUI", gui, false);
		PEGUIQuadController quad = quadGui.AddComponent<PEGUIQuadController> ();
		// Each corner is a button that calls the quad controller and has its own "toogled"
		// animation, kept in the fields as they are named.
		quad.cornetNordAnimator = Animated (Button ("Nord", quadGui, quad.ToogleNord).gameObject, "toogled");
		quad.cornetEstAnimator = Animated (Button ("Est", quadGui, quad.ToogleEst).gameObject, "toogled");
		quad.cornetSudAnimator = Animated (Button ("Sud", quadGui, quad.ToogleSud).gameObject, "toogled");
		quad.corneWestdAnimator = Animated (Button ("West", quadGui, quad.ToogleWest).gameObject, "toogled");
		ingame.quadGUI = quadGui;
		GameObject swipeGui = Make ("SwipeGUI", gui, false);
		PEGUIArrowSwipeManager arrows = Make ("SwipeArrows", swipeGui).AddComponent<PEGUIArrowSwipeManager> ();
		arrows.arrow = Make ("SwipeArrow", gui, false);
		// The swipe arrow template lies under the GUI, not under the arrows manager, and carries a
		// PESelfDestroy.
		arrows.arrow.AddComponent<PESelfDestroy> ();
		ingame.swipeGUI = swipeGui;
		ingame.premiumAdBanner = Make ("PremiumAdBanner", gui, false);
		Button ("ResetButton", gui, ingame.ResetClicked);
		Button ("MenuButton", gui, ingame.BackToMenu);
		ButtonEffects (gui);
		PEPlayerVisualHelp help = gui.AddComponent<PEPlayerVisualHelp> ();
		help.swipeGesture = Make ("SwipeGesture", gui);
		help.quadGesture = Make ("QuadGesture", gui);
		PEFingerFeedbackGUI feedback = gui.AddComponent<PEFingerFeedbackGUI> ();
		feedback.spawn = Make ("TapFeedback", gui, false);
		feedback.spawn.AddComponent<PESelfDestroy> ();
		level.guiIngame = gui;
		Make ("LeanTouch").AddComponent<LeanTouch> ();
		// The level's fading screen hangs on the GUI; it is kept so the choice manager can use it.
		PEFadingScreenGUI fading = FadingScreen (gui);
		level.background = Make ("Background");

		// The choice manager is wired last because it needs the swipe and quad GUIs and the fading
		// screen made above.
		if (choice != null) {
			choice.GUI_swipe = swipeGui;
			choice.GUI_Quad = quadGui;
			choice.GUI_Choice = Make ("GUI_Choice", gui, false);
			Button ("QuadChoice", choice.GUI_Choice, choice.QuadSelected);
			Button ("SwipeChoice", choice.GUI_Choice, choice.SwipeSelected);
			choice.blackFadingScreen = fading.gameObject;
			choice.GUI_menu = gui;
		}
	}

	/// <summary>A cinematic scene: its controller loads the cinematic content scene additively.</summary>
	static void CinematicLevel (string name)
	{
		Music ();
		GameObject go = Make ("CinematicController");
		// The controller loads this "_content" scene, registered for every cinematic in
		// RegisterAll.
		go.AddComponent<PELevelControllerCinematic> ().cinematicName = name + "_content";
		GameObject menu = Make ("CinematicMenu");
		menu.AddComponent<PEGUICinematicMenu> ();
		FadingScreen (menu);
	}

	/// <summary>The cinematic itself: one clip whose end notifies the director.</summary>
	static void CinematicContent (string name)
	{
		PECinematicScript director = Make (PEValuesMapping.CINEMATIC_DIRECTOR).AddComponent<PECinematicScript> ();
		// The first cinematic leads into chapter 1 (the menu loaded it as the current chapter); the
		// good end's pre-end cinematic into end cinematic 2; both end cinematics to the start menu.
		if (name == PEValuesMapping.SCENENAME_CINEMATIC_1) director.nextChapterName = PEValuesMapping.SCENENAME_CHAPTER_1;
		if (name == PEValuesMapping.SCENENAME_PREENDCINEMATIC) director.nextChapterName = PEValuesMapping.SCENENAME_CINEMATIC_END2;
		if (name == PEValuesMapping.SCENENAME_CINEMATIC_END1 || name == PEValuesMapping.SCENENAME_CINEMATIC_END2) director.nextChapterName = PEValuesMapping.SCENENAME_START;
		// The wall opening sound is one clip, shared by the audio manager and played through the
		// actor's event.
		GameObject audio = Make ("CinematicAudio");
		audio.AddComponent<PEAudioManager> ().cinematicWallOpen = Sound ("CinematicWallOpen", audio);
		GameObject actor = Make ("CinematicActor");
		actor.AddComponent<PECinematicEndNotifier> ();
		actor.AddComponent<PECinematicWallSoundHandel> ();
		RuntimeAnimatorController controller = new RuntimeAnimatorController (name);
		// Each cinematic lasts 3 s: an event at 1 s plays the wall sound and the one at 3 s calls
		// NotifyEndCinematic, after which the director goes on to nextChapterName.
		controller.defaultClip = EventClip (name, 3f, "NotifyEndCinematic");
		controller.defaultClip.AddEvent (new AnimationEvent { functionName = "PlayACinematicWallOpen", time = 1f });
		actor.AddComponent<Animator> ().runtimeAnimatorController = controller;
	}
}
