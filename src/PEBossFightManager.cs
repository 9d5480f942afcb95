using System.Collections.Generic;
using UnityEngine;

/*
 * Lives on the BossFightManager object of the boss scene, and being there turns the boss-fight mode
 * on (and off when the scene is left). The PERandomKillTile tiles register here; on every turn the
 * tiles of the current platform count the turn, some random tiles are warned, and the pattern tiles
 * are warned wave by wave (their pattern position is their wave).
 * */
public class PEBossFightManager : MonoBehaviour {

	// Turns from a tile's first warning to its kill
	public int turnsBeforeKill = 2;
	// Random tiles warned on a turn, every randomKillFrequency turns
	public int randomKillsPerTurn = 1;
	public int randomKillFrequency = 1;
	// Tint of the pattern tiles (white keeps their own colours)
	public Color patternColor = Color.white;

	private List<PERandomKillTile> randomKills = new List<PERandomKillTile> ();
	private Dictionary<PERandomKillTile, int> patternKills = new Dictionary<PERandomKillTile, int> ();
	private Dictionary<PERandomKillTile, int> patternKills2 = new Dictionary<PERandomKillTile, int> ();
	// Pattern 2 tiles warned since their mushrooms were last removed
	private List<PERandomKillTile> mushrooms = new List<PERandomKillTile> ();

	private int patternWave = 0;
	private int pattern2Wave = 0;

	private PEGameController gameController;

	private void Awake () {
		// notify the game controller, before the level controller looks for this manager
		gameController = PEGameController.GetInstance ();
		gameController.SetBossFightModeOn ();
	}

	// Leaving the boss scene (back to the menu or to an ending) ends the mode
	private void OnDestroy () {
		if (gameController != null) {
			gameController.SetBossFightModeOff ();
		}
	}

	public void RegisterAsRandomKill (GameObject tile) {
		randomKills.Add (tile.GetComponent<PERandomKillTile> ());
	}

	public void RegisterAsPatternKill (GameObject tile, int position) {
		patternKills [tile.GetComponent<PERandomKillTile> ()] = position;
	}

	public void RegisterAsPatternKill2 (GameObject tile, int position) {
		patternKills2 [tile.GetComponent<PERandomKillTile> ()] = position;
	}

	// Called by the level controller at the start of each turn
	public void CalculateNotification (int resolvCount) {
		string platform = CurrentPlatform ();
		List<PERandomKillTile> randoms = OnPlatform (randomKills, platform);
		List<PERandomKillTile> pattern = OnPlatform (patternKills.Keys, platform);
		List<PERandomKillTile> pattern2 = OnPlatform (patternKills2.Keys, platform);

		// Tiles warned on earlier turns move on to their second warning or their kill
		foreach (PERandomKillTile tile in randoms) {
			tile.NotifyCalculate ();
		}
		foreach (PERandomKillTile tile in pattern) {
			tile.NotifyCalculate ();
		}
		foreach (PERandomKillTile tile in pattern2) {
			tile.NotifyCalculate ();
		}

		if (resolvCount % randomKillFrequency == 0) {
			List<PERandomKillTile> idle = randoms.FindAll (IsIdle);
			for (int i = 0; i < randomKillsPerTurn && idle.Count > 0; i++) {
				PERandomKillTile chosen = idle [Random.Range (0, idle.Count)];
				idle.Remove (chosen);
				chosen.TelegraphAndWait (turnsBeforeKill);
			}
		}

		patternWave = WarnWave (pattern, patternKills, patternWave, false);
		pattern2Wave = WarnWave (pattern2, patternKills2, pattern2Wave, true);
	}

	// The next platform starts its patterns from the first wave
	public void ChangePlatformNotification (int platformNumber) {
		ResetWaves ();
	}

	// The platform is reloaded: its tiles go and the reloaded ones register again
	public void ResetPlatformNotification () {
		string platform = CurrentPlatform ();
		randomKills.RemoveAll (t => t == null || t.gameObject.scene.name == platform);
		Forget (patternKills, platform);
		Forget (patternKills2, platform);
		ResetWaves ();
	}

	// The character died: the patterns start again and the mushrooms go
	public void ResetPatterns () {
		patternWave = 0;
		pattern2Wave = 0;
		RemoveMushrooms ();
	}

	private void ResetWaves () {
		patternWave = 0;
		pattern2Wave = 0;
		mushrooms.Clear ();
	}

	// Warns the idle tiles of this wave and returns the next wave. Pattern 1 starts again after its
	// last wave; the mushrooms of pattern 2 stay until the character dies.
	private int WarnWave (List<PERandomKillTile> tiles, Dictionary<PERandomKillTile, int> positions, int wave, bool isPattern2) {
		if (tiles.Count == 0) {
			return wave;
		}
		int lastWave = 0;
		foreach (PERandomKillTile tile in tiles) {
			lastWave = Mathf.Max (lastWave, positions [tile]);
		}
		if (wave > lastWave) {
			if (isPattern2) {
				return wave;
			}
			wave = 0;
		}
		foreach (PERandomKillTile tile in tiles) {
			if (positions [tile] == wave && IsIdle (tile)) {
				if (isPattern2) {
					tile.TelegraphAndWait (turnsBeforeKill);
					mushrooms.Add (tile);
				} else {
					tile.TelegraphAndWait (turnsBeforeKill, patternColor);
				}
			}
		}
		return wave + 1;
	}

	// A tile still counting down or deadly this turn is not warned again
	private static bool IsIdle (PERandomKillTile tile) {
		return !tile.IsWaiting () && !tile.IsDeadlyThisTurn ();
	}

	// Mushrooms still to grow (their tile is waiting) stay for the next removal
	private void RemoveMushrooms () {
		foreach (PERandomKillTile tile in mushrooms.FindAll (t => t != null && !t.IsWaiting ())) {
			tile.Pattern2RemoveMush ();
			mushrooms.Remove (tile);
		}
		mushrooms.RemoveAll (t => t == null);
	}

	private string CurrentPlatform () {
		return PEGameController.GetInstance ().GetCurrentLevelController ().GetCurrentPlatformScene ().name;
	}

	// Tiles of the platform being played (earlier platforms stay loaded in a boss fight)
	private List<PERandomKillTile> OnPlatform (IEnumerable<PERandomKillTile> tiles, string platform) {
		List<PERandomKillTile> found = new List<PERandomKillTile> ();
		foreach (PERandomKillTile tile in tiles) {
			if (tile != null && tile.gameObject.scene.name == platform) {
				found.Add (tile);
			}
		}
		return found;
	}

	private void Forget (Dictionary<PERandomKillTile, int> tiles, string platform) {
		foreach (PERandomKillTile tile in new List<PERandomKillTile> (tiles.Keys)) {
			if (tile == null || tile.gameObject.scene.name == platform) {
				tiles.Remove (tile);
			}
		}
	}
}
