using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lean.Touch;
using UnityEngine;

/// <summary>
/// The game's hub, one for the whole run (it survives scene loads). It holds the progress and the
/// settings, saved under PEValuesMapping's SAVE_* keys in a key=value text file of the persistent
/// data folder each time one changes and read back when the controller is created; the play modes;
/// the tuning values; and it turns the player's input (quad buttons, swipes) into moves.
/// </summary>
public class PEGameController : MonoBehaviour {

	public enum BuildType { Premium, Lite, Free, Event }

	private static PEGameController instance;

	public BuildType buildType = BuildType.Premium;
	// On a Lite build, reaching this platform number sends the player to the premium ad scene.
	public int playablePlatformsOnLite = 2;
	public PEAdsManager adsManager = new PEAdsManager ();

	// Registered by the scenes
	private PELevelController currentLevelController;
	private PEGUIStartMenuLoader menuLoader;

	// Progress (saved). Chapter numbers are 0-based, the discovered count is 1-based.
	private int currentChapterNumber = 0;
	private string currentChapterName = PEValuesMapping.SCENENAME_CHAPTER_1;
	private int currentPlatform = 0;
	private int mostAdvancedPlatform = 0;
	private int discoveredChapter = 1;
	private int finishedChapter = 0;
	private bool firstChapterDiscovered = false;
	private bool mainMenuSeen = false;
	private bool bossAccessible = false;
	private bool bossLevelFinished = false;
	private bool bossBeaten = false;
	private bool bossButtonAnimationSeen = false;
	// State of each secret by (1-based chapter, secret number): 1 found, 2 open.
	private Dictionary<(int chapter, int secret), int> secretStates = new Dictionary<(int chapter, int secret), int> ();

	// Settings (saved): mixer levels in dB and the control mode.
	private float musicLvl = 0f;
	private float sfxLvl = 0f;
	private bool useQuadGUI = false;

	// Runtime only
	private bool endOfChapter = false;
	private bool returnFromLevel = false;
	private bool secretMode = false;
	private int secretPlatformNumber = 0;
	private bool bossFightMode = false;
	private bool startChoiceMode = false;
	private bool startChoiceLastPlatform = false;
	private bool cinematicMode = false;
	private bool playerMoveInputActive = false;
	private float lastInputTime = 0f;

	// Tuning: one cell on x and z, one floor on y.
	private static readonly Vector3 snapDistances = new Vector3 (1f, 0.8f, 1f);
	private const float unifiedSpeed = 0.3f;
	private const int corpsPerPlatform = 3;

	/// <summary>
	/// The controller, created with its saved data on first call.
	/// </summary>
	public static PEGameController GetInstance ()
	{
		if (instance == null) {
			new GameObject ("GameController").AddComponent<PEGameController> ().Register ();
		}
		return instance;
	}

	private void Awake ()
	{
		Register ();
	}

	// The first controller is kept and loads the save; any other one is destroyed.
	private void Register ()
	{
		if (instance == this) {
			return;
		}
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
		Load ();
	}

	private void OnDestroy ()
	{
		if (instance == this) {
			instance = null;
		}
	}

	private void OnEnable ()
	{
		LeanTouch.OnFingerSwipe += OnFingerSwipe;
	}

	private void OnDisable ()
	{
		LeanTouch.OnFingerSwipe -= OnFingerSwipe;
	}

	#region Scenes

	public void SetCurrentLevelController (PELevelController levelController)
	{
		currentLevelController = levelController;
	}

	public PELevelController GetCurrentLevelController ()
	{
		return currentLevelController;
	}

	public void SetMenuLoader (PEGUIStartMenuLoader loader)
	{
		menuLoader = loader;
	}

	public PEGUIStartMenuLoader GetMenuLoader ()
	{
		return menuLoader;
	}

	// Called at the end of a teleport out: leaves the level for the start menu through the fade.
	public void CallTransitionToMenu ()
	{
		currentLevelController.GetInGameGUIController ().BackToMenu ();
	}

	// Called by the level controller while it resets its platform: the idle time starts again.
	public void PlatformReset ()
	{
		ResetTimeAfterLastInput ();
	}

	#endregion

	#region Progress

	public int GetCurrentChapterNumber ()
	{
		return currentChapterNumber;
	}

	public void SetCurrentChapterNumber (int chapterNumber)
	{
		currentChapterNumber = chapterNumber;
		Save ();
	}

	public string GetCurrentChapterName ()
	{
		return currentChapterName;
	}

	public void SetCurrentChapterName (string chapterName)
	{
		currentChapterName = chapterName;
		Save ();
	}

	public int GetCurrentPlatform ()
	{
		return currentPlatform;
	}

	public void SetCurrentPlatform (int platform)
	{
		currentPlatform = platform;
		Save ();
	}

	public int GetMostAdvancedPlatform ()
	{
		return mostAdvancedPlatform;
	}

	public void SetMostAdvancedPlatform (int platform)
	{
		mostAdvancedPlatform = platform;
		Save ();
	}

	// Raises the most advanced platform when the given one is further, on the latest chapter only.
	public void CheckMostAdvancedPlatform (int platform)
	{
		if (currentChapterNumber == discoveredChapter - 1 && platform > mostAdvancedPlatform) {
			SetMostAdvancedPlatform (platform);
		}
	}

	public int GetCurrentDiscoveresdChapter ()
	{
		return discoveredChapter;
	}

	public void SetDiscoveredChapter (int chapter)
	{
		discoveredChapter = chapter;
		Save ();
	}

	public int GetCurrentFinishedChapter ()
	{
		return finishedChapter;
	}

	// A finished chapter (1-based) opens its secret, secret level chapter - 1 (saved with it).
	public void SetFinishedChapter (int chapter)
	{
		finishedChapter = chapter;
		SetChapterSecretState (chapter, chapter - 1, 2);
	}

	public bool IsFirstChapterDiscovered ()
	{
		return firstChapterDiscovered;
	}

	public void SetFirstChapterDiscovered (bool discovered)
	{
		firstChapterDiscovered = discovered;
		Save ();
	}

	public bool IsMainMenuSeen ()
	{
		return mainMenuSeen;
	}

	public void SetMainMenuSeen (bool seen)
	{
		mainMenuSeen = seen;
		Save ();
	}

	// Read once: the start menu shows the end of a chapter a single time.
	public bool IsEndOfChapter ()
	{
		bool wasEnd = endOfChapter;
		endOfChapter = false;
		return wasEnd;
	}

	public void SetEndOfChapter (bool end)
	{
		endOfChapter = end;
	}

	public bool IsReturnFromLevel ()
	{
		return returnFromLevel;
	}

	public void SetReturnFromLevel (bool fromLevel)
	{
		returnFromLevel = fromLevel;
	}

	public bool IsBossAccessible ()
	{
		return bossAccessible;
	}

	public void SetBossAccessible (bool accessible)
	{
		bossAccessible = accessible;
		Save ();
	}

	public bool IsBossLevelFinished ()
	{
		return bossLevelFinished;
	}

	public void SetBossLevelFinished (bool finished)
	{
		bossLevelFinished = finished;
		Save ();
	}

	public void SetBossBeaten (bool beaten)
	{
		bossBeaten = beaten;
		Save ();
	}

	public bool IsBossButtonAnimationSeen ()
	{
		return bossButtonAnimationSeen;
	}

	public void SetBossButtonAnimationSeen (bool seen)
	{
		bossButtonAnimationSeen = seen;
		Save ();
	}

	#endregion

	#region Secrets

	// chapter is 1-based; 0 when the secret was never reached.
	public int GetSecretState (int chapter, int secret)
	{
		int state;
		return secretStates.TryGetValue ((chapter, secret), out state) ? state : 0;
	}

	// A state is never lowered: taking an open secret's way (1) leaves it open (2).
	public void SetChapterSecretState (int chapter, int secret, int state)
	{
		secretStates [(chapter, secret)] = Mathf.Max (state, GetSecretState (chapter, secret));
		Save ();
	}

	// Secret numbers are unique over the chapters: the highest state a chapter holds for it.
	public int GetSecretLevelState (int secret)
	{
		int state = 0;
		foreach (KeyValuePair<(int chapter, int secret), int> entry in secretStates) {
			if (entry.Key.secret == secret && entry.Value > state) {
				state = entry.Value;
			}
		}
		return state;
	}

	// True when the chapter (1-based) has secrets and every one of them was found.
	public bool IsSecretsForChapterCompleted (int chapter)
	{
		bool any = false;
		foreach (KeyValuePair<(int chapter, int secret), int> entry in secretStates) {
			if (entry.Key.chapter == chapter) {
				if (entry.Value < 1) {
					return false;
				}
				any = true;
			}
		}
		return any;
	}

	#endregion

	#region Modes

	public bool IsSecretModeOn ()
	{
		return secretMode;
	}

	public void SetSecretModeOn (int platformNumber)
	{
		secretMode = true;
		secretPlatformNumber = platformNumber;
	}

	public void SetSecretModeOff ()
	{
		secretMode = false;
	}

	public int GetSecretPlatformNumber ()
	{
		return secretPlatformNumber;
	}

	public bool IsBossFightModeOn ()
	{
		return bossFightMode;
	}

	public void SetBossFightModeOn ()
	{
		bossFightMode = true;
	}

	public void SetBossFightModeOff ()
	{
		bossFightMode = false;
	}

	public bool IsStartChoiceModeOn ()
	{
		return startChoiceMode;
	}

	public void SetStartChoiceModeOn ()
	{
		startChoiceMode = true;
	}

	public void SetStartChoiceModeOff ()
	{
		startChoiceMode = false;
		startChoiceLastPlatform = false;
	}

	public bool IsStartChoiceLastPlatform ()
	{
		return startChoiceLastPlatform;
	}

	public void SetStartChoiceLastPlatform (bool last)
	{
		startChoiceLastPlatform = last;
	}

	public bool IsCinematicModeOn ()
	{
		return cinematicMode;
	}

	public void SetCinematicModeOn ()
	{
		cinematicMode = true;
	}

	public void SetCinematicModeOff ()
	{
		cinematicMode = false;
	}

	public BuildType GetBuildType ()
	{
		return buildType;
	}

	public void TryAnAd (bool fromNoNetworkScene)
	{
		adsManager.TryAnAd (fromNoNetworkScene);
	}

	#endregion

	#region Settings

	public float GetCurrentMusicLvl ()
	{
		return musicLvl;
	}

	public void SetCurrentMusicLvl (float lvl)
	{
		musicLvl = lvl;
		Save ();
	}

	public float GetCurrentSFXLvl ()
	{
		return sfxLvl;
	}

	public void SetCurrentSFXLvl (float lvl)
	{
		sfxLvl = lvl;
		Save ();
	}

	public bool GetUseQuadGUI ()
	{
		return useQuadGUI;
	}

	public void SetUseQuadGUI (bool use)
	{
		useQuadGUI = use;
		Save ();
	}

	#endregion

	#region Tuning

	public Vector3 GetSnapDistances ()
	{
		return snapDistances;
	}

	// Duration of one move, in seconds.
	public float GetUnifiedSpeed ()
	{
		return unifiedSpeed;
	}

	// Corpses kept on a platform; the oldest goes when one more dies.
	public int GetCorpsPerPlatform ()
	{
		return corpsPerPlatform;
	}

	#endregion

	#region Input

	public void SetPlayerMoveInputActive (bool active)
	{
		playerMoveInputActive = active;
	}

	public void ResetTimeAfterLastInput ()
	{
		lastInputTime = Time.time;
	}

	// A quad button: moves the character when input is accepted.
	public void QuadTriggerCalculate (Vector3 direction)
	{
		if (!IsMoveInputAccepted ()) {
			return;
		}
		ResetTimeAfterLastInput ();
		currentLevelController.Calculate (direction);
	}

	// The swipe's screen quadrant is the direction: up-right Nord, down-right Est, down-left Sud,
	// up-left West (a zero delta counts as negative, as the swipe arrow does).
	private void OnFingerSwipe (LeanFinger finger)
	{
		if (!IsMoveInputAccepted ()) {
			return;
		}
		Vector2 delta = finger.SwipeScreenDelta;
		Vector3 direction;
		if (delta.x > 0) {
			direction = delta.y > 0 ? PEDirections.Nord : PEDirections.Est;
		} else {
			direction = delta.y > 0 ? PEDirections.West : PEDirections.Sud;
		}
		currentLevelController.GetInGameGUIController ().CallSwipeArrow (finger);
		ResetTimeAfterLastInput ();
		currentLevelController.Calculate (direction);
	}

	private bool IsMoveInputAccepted ()
	{
		return playerMoveInputActive && !cinematicMode && currentLevelController != null;
	}

	#endregion

	#region Save

	private static string GetSavePath ()
	{
		return Path.Combine (Application.persistentDataPath, PEValuesMapping.SAVE_FILE_NAME);
	}

	private void Save ()
	{
		List<string> secrets = new List<string> ();
		foreach (KeyValuePair<(int chapter, int secret), int> entry in secretStates) {
			secrets.Add (entry.Key.chapter + ":" + entry.Key.secret + ":" + entry.Value);
		}
		string[] lines = {
			PEValuesMapping.SAVE_CURRENT_CHAPTER_NUMBER + "=" + currentChapterNumber,
			PEValuesMapping.SAVE_CURRENT_CHAPTER_NAME + "=" + currentChapterName,
			PEValuesMapping.SAVE_CURRENT_PLATFORM + "=" + currentPlatform,
			PEValuesMapping.SAVE_MOST_ADVANCE_PLATFORM + "=" + mostAdvancedPlatform,
			PEValuesMapping.SAVE_CURRENT_DISCOVERED_CHAPTER + "=" + discoveredChapter,
			PEValuesMapping.SAVE_FINISHED_CHAPTER + "=" + finishedChapter,
			PEValuesMapping.SAVE_FIRST_CHAPTER_DISCOVERED + "=" + firstChapterDiscovered,
			PEValuesMapping.SAVE_MAIN_MENU_SEEN + "=" + mainMenuSeen,
			PEValuesMapping.SAVE_BOSS_ACCESSIBLE + "=" + bossAccessible,
			PEValuesMapping.SAVE_BOSS_FINISHED + "=" + bossLevelFinished,
			PEValuesMapping.SAVE_BOSS_BEATEN + "=" + bossBeaten,
			PEValuesMapping.SAVE_BOSS_BUTTON_ANIMATION_SEEN + "=" + bossButtonAnimationSeen,
			PEValuesMapping.SAVE_CHAPTER_SECRETS + "=" + string.Join (",", secrets),
			PEValuesMapping.SAVE_MUSIC_LEVEL + "=" + musicLvl.ToString (CultureInfo.InvariantCulture),
			PEValuesMapping.SAVE_SFX_LEVEL + "=" + sfxLvl.ToString (CultureInfo.InvariantCulture),
			PEValuesMapping.SAVE_USE_QUAD + "=" + useQuadGUI
		};
		string path = GetSavePath ();
		string folder = Path.GetDirectoryName (path);
		if (!string.IsNullOrEmpty (folder)) {
			Directory.CreateDirectory (folder);
		}
		File.WriteAllLines (path, lines);
	}

	// Keys missing from the file keep their defaults.
	private void Load ()
	{
		string path = GetSavePath ();
		if (!File.Exists (path)) {
			return;
		}
		Dictionary<string, string> values = new Dictionary<string, string> ();
		foreach (string line in File.ReadAllLines (path)) {
			int cut = line.IndexOf ('=');
			if (cut > 0) {
				values [line.Substring (0, cut)] = line.Substring (cut + 1);
			}
		}
		currentChapterNumber = ReadInt (values, PEValuesMapping.SAVE_CURRENT_CHAPTER_NUMBER, currentChapterNumber);
		if (values.ContainsKey (PEValuesMapping.SAVE_CURRENT_CHAPTER_NAME)) {
			currentChapterName = values [PEValuesMapping.SAVE_CURRENT_CHAPTER_NAME];
		}
		currentPlatform = ReadInt (values, PEValuesMapping.SAVE_CURRENT_PLATFORM, currentPlatform);
		mostAdvancedPlatform = ReadInt (values, PEValuesMapping.SAVE_MOST_ADVANCE_PLATFORM, mostAdvancedPlatform);
		discoveredChapter = ReadInt (values, PEValuesMapping.SAVE_CURRENT_DISCOVERED_CHAPTER, discoveredChapter);
		finishedChapter = ReadInt (values, PEValuesMapping.SAVE_FINISHED_CHAPTER, finishedChapter);
		firstChapterDiscovered = ReadBool (values, PEValuesMapping.SAVE_FIRST_CHAPTER_DISCOVERED, firstChapterDiscovered);
		mainMenuSeen = ReadBool (values, PEValuesMapping.SAVE_MAIN_MENU_SEEN, mainMenuSeen);
		bossAccessible = ReadBool (values, PEValuesMapping.SAVE_BOSS_ACCESSIBLE, bossAccessible);
		bossLevelFinished = ReadBool (values, PEValuesMapping.SAVE_BOSS_FINISHED, bossLevelFinished);
		bossBeaten = ReadBool (values, PEValuesMapping.SAVE_BOSS_BEATEN, bossBeaten);
		bossButtonAnimationSeen = ReadBool (values, PEValuesMapping.SAVE_BOSS_BUTTON_ANIMATION_SEEN, bossButtonAnimationSeen);
		musicLvl = ReadFloat (values, PEValuesMapping.SAVE_MUSIC_LEVEL, musicLvl);
		sfxLvl = ReadFloat (values, PEValuesMapping.SAVE_SFX_LEVEL, sfxLvl);
		useQuadGUI = ReadBool (values, PEValuesMapping.SAVE_USE_QUAD, useQuadGUI);

		string secrets;
		if (values.TryGetValue (PEValuesMapping.SAVE_CHAPTER_SECRETS, out secrets)) {
			foreach (string entry in secrets.Split (new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
				string[] parts = entry.Split (':');
				int chapter, secret, state;
				if (parts.Length == 3 && int.TryParse (parts [0], out chapter) && int.TryParse (parts [1], out secret) && int.TryParse (parts [2], out state)) {
					secretStates [(chapter, secret)] = state;
				}
			}
		}
	}

	private static int ReadInt (Dictionary<string, string> values, string key, int fallback)
	{
		string text;
		int value;
		return values.TryGetValue (key, out text) && int.TryParse (text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}

	private static float ReadFloat (Dictionary<string, string> values, string key, float fallback)
	{
		string text;
		float value;
		return values.TryGetValue (key, out text) && float.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}

	private static bool ReadBool (Dictionary<string, string> values, string key, bool fallback)
	{
		string text;
		bool value;
		return values.TryGetValue (key, out text) && bool.TryParse (text, out value) ? value : fallback;
	}

	#endregion
}
