/*
* This file contains the value mapping of the Persephone Project.
*
* */
using Assets.UltimateIsometricToolkit.Scripts.Core;

/// <summary>
/// Every member is a public static field that is neither const nor readonly, so an assignment
/// anywhere changes the value for each later reader; strings used as Unity tags or scene names are
/// matched exactly and case-sensitively against names defined in the project.
/// </summary>
public class PEValuesMapping
{
	// Filename for json save file
	public static string SAVE_FILE_NAME = "PersephoneSave.es3";

	// ********************	
	// * SOCIAL NETWORKS  *
	// ********************
	public static string PREMIUM_ANDROIDE = "persephoneandroid";
	/// <summary>
	/// Each group pairs an ANDROIDE and an IOS value, and the lite, free and event pairs only
	/// append a suffix to the first two strings.
	/// </summary>
	public static string PREMIUM_IOS = "persephoneios";

	public static string LITE_ANDROIDE = "persephoneandroidlite";
	public static string LITE_IOS = "persephoneioslite";

	public static string FREE_ANDROIDE = "persephoneandroidfree";
	public static string FREE_IOS = "persephoneiosfree";

	public static string EVENT_ANDROIDE = "persephoneandroidevent";
	public static string EVENT_IOS = "persephoneiosevent";

	// ********************	
	// * MAPPING TAGS     *
	// ********************
	public static string TAG_SPIKE_HOLE_TILE = "trap_hole";
	public static string TAG_STILL_WATER_TILE = "water";
	public static string TAG_RIVER_TILE = "river";

	public static string TAG_BOLDER_ENEMIES = "bolder";
	
	public static string TAG_START_TILE = "start";
	public static string TAG_END_TILE = "end";
	public static string TAG_CHECKPOINT_TILE = "checkPoint";

	/// <summary>
	/// PESortingStrategyRiver compares an object's tag with this value; a match whose PEBoxElement
	/// reports IsInRiver keeps its shown x and y but takes z from the simulated location.
	/// </summary>
	public static string TAG_BOX_TILE = "box";

	public static string TAG_CHARACTER = "character";

	public static string TAG_LAUNCH_BOLDER = "trap_bolder"; // spawner
	public static string TAG_LAUNCH_ARROW = "trap_arrow"; // spawner

	public static string TAG_ACTIVATOR_TILE = "activator";

	public static string TAG_DOOR_TILE = "door";
	public static string TAG_BRIDGE_TILE = "bridge";
	public static string TAG_GROUND_TILE = "ground";
	public static string TAG_CORPS = "corps";
	public static string TAG_GROUND_BREAKING = "ground_breaking";

	public static string TAG_ARTEFACT_STONE = "artefact_stone";
	public static string TAG_ARTEFACT_FIRE = "artefact_fire";
	public static string TAG_ARTEFACT_PUPPET = "artefact_puppet";

	public static string TAG_ENEMY_PLANT = "enemy_plant";

	public static string TAG_ICE_GROUND = "ice";

	public static string TAG_BOX_GENERATOR = "box_generator";

	public static string TAG_CIRCUIT_GROUND = "oil_ground";
	public static string TAG_WOOD_GROUND_WALL = "wood_wall_ground";
	public static string TAG_POWDER_BOX = "oil_barrel";
	public static string TAG_POWDER_CIRC_MOVABLE = "oil_movable";

	public static string TAG_OUT_OF_GAME = "nonExistent";

	public static string TAG_LAVA = "lava";

	public static string TAG_TELEPORTER = "teleporter";

	public static string TAG_POISON = "poison";
	public static string TAG_POISON_FINAL = "poison_final";

	public static string TAG_GO_SECRET = "goSecret";
	public static string TAG_BACK_SECRET = "backSecret";

	public static string TAG_BAD_ROOT = "badRoot";

	public static string TAG_FX_ARROW = "FX_Arrow";
	/// <summary>
	/// Tags match only as whole strings, so an object tagged "FX_Arrow" does not compare equal to
	/// TAG_FX; code checking for both must test each.
	/// </summary>
	public static string TAG_FX = "FX";

	public static string TAG_BF_RANDOM_KILL = "BF_RandomKillGround";

	public static string TAG_GRIFFE = "Griffe";

	// ********************
	// * MAPPING LAYERS   * 
	// ********************
	public static string LAYER_CURRENT = "Current";
	public static string LAYER_DEFAULT = "Default";
	public static string LAYER_NEXT = "Next";
	public static string LAYER_UNDER = "Under";

	// ************************
	// * MAPPING RESOURCES    * 
	// ************************
	public static string RES_PLAYABLE_CHARACTER = "PlayableCharacter";
	public static string RES_HADES = "Hades";
	/// <summary>
	/// A name passed to PESpawnerTile.SetSpawn goes to Resources.Load, so it must be a path under a
	/// Resources folder without extension; a wrong name leaves the model null and GetSpawnInstance
	/// then fails in Instantiate.
	/// </summary>
	public static string RES_BOULDER = "Boulder";
	public static string RES_WOOD_BOX = "GeneratedWoodBox";

	// ********************
	// * MAPPING ANIMATOR *
	// ********************

	public static string PARAMETER_BOOLEAN_ID = "booleanId";
	public static string PARAMETER_BOOLEAN_VALUE = "booleanValue";
	/// <summary>
	/// A name used as a key with PERenderAction.GetParameterValue must not contain '=', since any
	/// entry that splits into more than two parts is skipped.
	/// </summary>
	public static string PARAMETER_TRIGGER = "trigger";
	public static string PARAMETER_TRUE = "True";
	public static string PARAMETER_AUDIOIMPACTINDEX = "audioImpactTypeIndex";

	// *************************
	// * MAPPING SCENES NAMES  * 
	// *************************
	public static string SCENENAME_CHAPTER_1 = "chapter_1";
	/// <summary>
	/// Scene names like these must also be in the build's scene list for Unity to load a scene by
	/// that name.
	/// </summary>
	public static string SCENENAME_CHAPTER_2 = "chapter_2";
	public static string SCENENAME_CHAPTER_3 = "chapter_3";
	public static string SCENENAME_CHAPTER_4 = "chapter_4";
	public static string SCENENAME_CHAPTER_5 = "chapter_5";
	public static string SCENENAME_CHAPTER_6 = "chapter_6";
	public static string SCENENAME_CHAPTER_7 = "chapter_7";
	public static string SCENENAME_CHAPTER_8 = "chapter_8";
	public static string SCENENAME_CHAPTER_9 = "chapter_9";
	public static string SCENENAME_CHAPTER_10 = "chapter_10";

	public static string SCENENAME_CINEMATIC_1 = "first_cinematic_chapter";
	public static string SCENENAME_CINEMATIC_END1 = "End_cinematic01_chapter";
	public static string SCENENAME_CINEMATIC_END2= "End_cinematic02_chapter";
	public static string SCENENAME_PREENDCINEMATIC = "PreEnd_Cinematic_chapter";

	public static string SCENENAME_CHAPTER_1_EVENT = "chapter_1_EVENT";
	public static string SCENENAME_CHAPTER_2_EVENT = "chapter_2_EVENT";
	public static string SCENENAME_CHAPTER_3_EVENT = "chapter_3_EVENT";

	public static string SCENENAME_CREDIT = "CreditScreen";
	/// <summary>
	/// Both PESceneChoiceManager selections set this as the next scene before fading in, and
	/// PESplashScreenController fades to it once the main menu has been seen.
	/// </summary>
	public static string SCENENAME_START = "StartMenu";
	public static string SCENENAME_STARTCONTENT = "StartMenuContent";
	public static string SCENENAME_SECRET = "chapter_secrets";
	public static string SCENENAME_BOSS = "chapter_finalBossFight";
	/// <summary>
	/// PESplashScreenController fades here while the main menu is not yet seen, and
	/// PESceneChoiceManager passes the same name to PlayMusicFor in Awake.
	/// </summary>
	public static string SCENENAME_CHOICE = "chapter_startChoices";
	public static string SCENENAME_ADMOB_NO_NETWORK = "NoNetwork";
	public static string SCENENAME_ADMOB_PREMIUM_AD = "PremiumAdPersephone";

	// ****************
	// * MAPPING AUDIO*
	// ****************
	// Name of bg music triggered with main menu
	public static string AUDIO_INTRO_MENU = "audio_intro_menu";
	
	// Name fo the mixer values
	public static string AUDIOMIXER_PARAMETER_MVOLUME = "musicVolume";
	/// <summary>
	/// Used as AudioMixer parameter names, these must match exposed parameters exactly;
	/// AudioMixer.SetFloat returns false rather than throwing on a mismatch.
	/// </summary>
	public static string AUDIOMIXER_PARAMETER_SFXVOLUME = "sFXVolume";

	// list of sounds
	public static string AUDIO_BADROOT_DEATH = "BadRootDeath";
	/// <summary>
	/// A sound played through PESupervisorAudio.PlayClip must equal the child game object's name,
	/// because the lookup there throws for an unknown key.
	/// </summary>
	public static string AUDIO_SECRET_FINISHED = "SecretFinished";

	// ****************
	// * Layout Model *  
	// ****************
	public static float REFERENCE_RESOLUTION_WIDTH = 1920.0f;
	/// <summary>
	/// PEGUIArrowSwipeManager reads only the width: on a 1280-pixel-wide screen resRatio is 1920 /
	/// 1280 = 1.5, and that one ratio scales both x and y of the touch start, so the height does
	/// not enter it.
	/// </summary>
	public static float REFERENCE_RESOLUTION_HEIGHT = 1080.0f;

	// Max number of chapters :
	public static int MAX_CHAPTER = 5;

	// A move that ends in a fall is cut in MOVE_UNITY_DIVISION parts, MOVE_UNITY_MULTIPLICATOR of them animated
	public static int MOVE_UNITY_DIVISION = 4;
	/// <summary>
	/// With 4 and 2, a falling move is cut into quarters and two of them, half the distance, are
	/// animated.
	/// </summary>
	public static int MOVE_UNITY_MULTIPLICATOR = 2;

	// Render orders (the character walks at order 1)
	public static int PC_MOVE_ANIMATION_RENDER_ORDER = 0;
	/// <summary>
	/// A PERenderAction built without an order argument gets 0, the same value as
	/// PC_MOVE_ANIMATION_RENDER_ORDER and CIRC_START_FIRE_ORDER.
	/// </summary>
	public static int ATTACH_CHARACTER_IMPACT_RENDER_ORDER = 3;
	public static int PC_DAMAGE_ANIMATION_RENDER_ORDER = 4;
	/// <summary>
	/// The CIRC orders run 0 to 3 in the order declared here, so inserting a step means renumbering
	/// the values, not moving the fields.
	/// </summary>
	public static int CIRC_START_FIRE_ORDER = 0;
	public static int CIRC_END_FIRE_ORDER = 1;
	public static int CIRC_PROCESSING_ORDER = 2;
	public static int CIRC_STOP_ORDER = 3;

	// ********************
	// * OTHERS MAPPING   *
	// ********************
	public static string REFERENCE_CINEMATICS = "cinematicMod";
	public static string CAMERAS = "Cameras";
	public static string FADING_SCEEN = "blackFadingScreen";
	public static string ARROW_FLESH_AUDIO = "ArrowFlesh";
	public static string BOLDER_FLESH_AUDIO = "BolderFlesh";

	public static string PC_AUDIO_IMPACT_FLESH = "AudioImpactFlesh";
	public static string PC_AUDIO_IMPACT_STONE = "AudioImpactStone";

	public static string CINEMATIC_DIRECTOR = "CinematicDirector";

	public static string INTERSCREEN_AUDIO = "InterScreen";

	public static string PUSHCORPSE_AUDIO = "PushCorpse";
	public static string PUSHSTONE_AUDIO = "PushStone";
	public static string PUSHWOOD_AUDIO = "PushWood";


	public static string SLIDER_MUSIC = "MusicVolumeSlider";
	public static string SLIDER_SFX = "FXVolumeSlider";

	// Gameobjects names
	public static string GO_BG_SECRET_MANAGER = "SecretBackgroundManager";

	// Boss
	public static string BOSS_AUDIO_MANAGER = "BossFightManager/Audio";
	/// <summary>
	/// BOSS_AUDIO_MANAGER is BOSS_FIGHT_MANAGER followed by "/Audio", the path form Find uses for a
	/// child, so renaming that parent needs both strings changed.
	/// </summary>
	public static string BOSS_FIGHT_MANAGER = "BossFightManager";

	// Chapter start choice
	public static string START_CHOICE_MANAGER = "StartChoiceManager";

	// Secret levels
	public static string GO_AUDIO = "Audio";

	// Eyes
	public static string ANIMATOR_BOSS_EYE1 = "boss_eye01";
	public static string ANIMATOR_BOSS_EYE1B = "boss_eye01B";
	public static string ANIMATOR_BOSS_EYE2 = "boss_eye02";
	public static string ANIMATOR_BOSS_EYE3 = "boss_eye03";
	public static string ANIMATOR_BOSS_TENTACLE1 = "Boss_tentacle1";
	public static string ANIMATOR_BOSS_TENTACLE2 = "Boss_tentacle2";

	// Artefacts
	public static string ANIMATOR_STONE_ARTEFACT_FACE = "stonePowerInFace";
	public static string ANIMATOR_STONE_ARTEFACT_BACK = "stonePowerInBack";

	// Animations
	public static string ANIMATOR_PROP_HIT = "hit";
	public static string ANIMATOR_PROP_DEPARTURE = "departure";
	/// <summary>
	/// Animator parameter names are case-sensitive, so "End" here and "end", the value of
	/// TAG_END_TILE, are different names.
	/// </summary>
	public static string ANIMATOR_PROP_BOSSMENU = "boss";
	public static string ANIMATOR_PROP_END = "End";



	// Artefacts
	public static string ARTEFACT_NONE = "anone";
	public static string ARTEFACT_STONE = "astone";
	/// <summary>
	/// These differ from the TAG_ARTEFACT_ strings, for example "astone" against "artefact_stone",
	/// so an object's tag cannot be compared directly with an artefact value.
	/// </summary>
	public static string ARTEFACT_FIRE = "afire";
	public static string ARTEFACT_PUPPET = "apuppet";

	// **********************
	// * SAVE MAPPING	    *
	// **********************
	public static string SAVE_USE_QUAD = "useQuadGui";
	/// <summary>
	/// Save keys must stay unique and unchanged, since a renamed key no longer finds the value
	/// already stored under the old name in an existing save file.
	/// </summary>
	public static string SAVE_CURRENT_CHAPTER_NUMBER = "currentChapterNumber";
	public static string SAVE_CURRENT_CHAPTER_NAME = "currentChapterName";
	public static string SAVE_CURRENT_DISCOVERED_CHAPTER = "discoveredChapter";
	public static string SAVE_CURRENT_PLATFORM = "currentPlatform";
	public static string SAVE_FINISHED_CHAPTER = "finishedChapter";
	/// <summary>
	/// Kept apart from SAVE_CURRENT_PLATFORM, so the furthest platform reached and the current one
	/// are stored under separate keys.
	/// </summary>
	public static string SAVE_MOST_ADVANCE_PLATFORM = "mostAdvancedPlatform";
	public static string SAVE_MUSIC_LEVEL = "musicLvl";
	public static string SAVE_SFX_LEVEL = "sfxLvl";
	public static string SAVE_FIRST_CHAPTER_DISCOVERED = "firstChapterDiscovered";
	public static string SAVE_MAIN_MENU_SEEN = "mainMenuSeen";
	public static string SAVE_CHAPTER_SECRETS = "chapterSecrets";
	public static string SAVE_FIRST_CINEMATIC_SEEN = "firstCinematicSeen";
	public static string SAVE_BOSS_ACCESSIBLE = "bossAccessible";
	public static string SAVE_BOSS_BUTTON_ANIMATION_SEEN = "bossButtonAnimationSeen";
	public static string SAVE_BOSS_BEATEN = "bossBeaten";
	public static string SAVE_BOSS_FINISHED = "bossFinished";

}
