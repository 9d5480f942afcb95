using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part: loads the first scene, runs frames and turns typed commands into the player's
/// input; after each command it reports what changed.
/// </summary>
public class Host
{
	/// <summary>Seconds of frames run after each input, so that its consequences are seen.</summary>
	public float settleSeconds = 2f;
	readonly List<string> log = new List<string> ();
	static Application.LogCallback current;
	static readonly Dictionary<GameObject, string> keys = new Dictionary<GameObject, string> ();
	Dictionary<string, string> shown = new Dictionary<string, string> ();

	public Host (Dictionary<string, string> layoutOverrides = null)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.RegisterAll (layoutOverrides);
		Application.logMessageReceived -= current;
		current = (text, stack, type) => log.Add (type == LogType.Log ? text : type + ": " + text);
		Application.logMessageReceived += current;
	}

	/// <summary>Every log line so far (errors, warnings, what the stand-ins recorded).</summary>
	public List<string> Log { get { return log; } }

	/// <summary>Loads a scene as Unity loads the first one, and runs frames.</summary>
	public void Start (string scene = Scenes.SPLASH, float seconds = 4f)
	{
		SceneManager.LoadScene (scene);
		PlayerLoop.Run (seconds);
	}

	/// <summary>Runs one typed command; returns what it printed.</summary>
	public List<string> Execute (string line)
	{
		List<string> output = new List<string> ();
		string[] words = line.Trim ().Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int logStart = log.Count;
		if (words.Length == 0 || words [0].StartsWith ("#")) return output;
		bool showAll = false;
		switch (words [0]) {
		case "swipe":
			Vector2 delta;
			if (words.Length != 2 || !Swipes.TryGetValue (words [1].ToLowerInvariant (), out delta)) {
				output.Add ("usage: swipe nord|est|sud|west");
				return output;
			}
			Vector2 start = new Vector2 (Screen.width / 2f, Screen.height / 2f);
			LeanTouch.Feed (start, start + delta);
			PlayerLoop.Run (settleSeconds);
			break;
		case "tap":
			LeanTouch.Feed (new Vector2 (Screen.width / 2f, Screen.height / 2f), new Vector2 (Screen.width / 2f, Screen.height / 2f));
			PlayerLoop.Run (settleSeconds);
			break;
		case "click":
			if (words.Length != 2 || !Click (words [1], output)) return output;
			PlayerLoop.Run (settleSeconds);
			break;
		case "set":
			if (words.Length != 3 || !Set (words [1], words [2], output)) return output;
			PlayerLoop.Run (settleSeconds);
			break;
		case "wait":
			float seconds;
			if (words.Length != 2 || !float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
				output.Add ("usage: wait SECONDS");
				return output;
			}
			PlayerLoop.Run (seconds);
			break;
		case "state":
			showAll = true;
			break;
		default:
			output.Add ("unknown command: " + words [0] + " (swipe, tap, click, set, wait, state, quit)");
			return output;
		}
		output.AddRange (log.Skip (logStart).Where (l => !l.StartsWith ("Log: ")));
		output.AddRange (Report (showAll));
		return output;
	}

	public static readonly Dictionary<string, Vector2> Swipes = new Dictionary<string, Vector2> {
		{ "nord", new Vector2 (200, 120) }, { "est", new Vector2 (200, -120) },
		{ "sud", new Vector2 (-200, -120) }, { "west", new Vector2 (-200, 120) }
	};

	/// <summary>Clicks an active button (or flips a toggle) by object name or path.</summary>
	bool Click (string name, List<string> output)
	{
		GameObject go = GameObject.Find (name);
		Button button = go != null ? go.GetComponent<Button> () : null;
		Toggle toggle = go != null ? go.GetComponent<Toggle> () : null;
		if (button != null && button.enabled && button.interactable) {
			button.onClick.Invoke ();
			return true;
		}
		if (toggle != null && toggle.interactable) {
			toggle.isOn = !toggle.isOn;
			return true;
		}
		output.Add (go == null ? "nothing named " + name + " is shown" : name + " is not clickable now");
		return false;
	}

	/// <summary>Sets a slider's value or a toggle (on/off) by object name.</summary>
	bool Set (string name, string value, List<string> output)
	{
		GameObject go = GameObject.Find (name);
		float number;
		if (go != null && go.GetComponent<Slider> () != null && float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
			go.GetComponent<Slider> ().value = number;
			return true;
		}
		if (go != null && go.GetComponent<Toggle> () != null && (value == "on" || value == "off")) {
			go.GetComponent<Toggle> ().isOn = value == "on";
			return true;
		}
		output.Add (go == null ? "nothing named " + name + " is shown" : "cannot set " + name + " to " + value);
		return false;
	}

	/// <summary>The state as lines keyed by what they describe.</summary>
	public static Dictionary<string, string> State ()
	{
		Dictionary<string, string> state = new Dictionary<string, string> ();
		List<string> scenes = new List<string> ();
		for (int i = 0; i < SceneManager.sceneCount; i++) scenes.Add (SceneManager.GetSceneAt (i).name);
		state ["scenes"] = "scenes: " + string.Join (", ", scenes);
		PEGameController game = PEGameController.GetInstance ();
		state ["chapter"] = "chapter: " + (game.GetCurrentChapterNumber () + 1) + " (" + game.GetCurrentChapterName () + "), platform " + game.GetCurrentPlatform ()
			+ ", discovered " + game.GetCurrentDiscoveresdChapter () + ", most advanced platform " + game.GetMostAdvancedPlatform ();
		state ["settings"] = "settings: music " + game.GetCurrentMusicLvl () + " dB, sound effects " + game.GetCurrentSFXLvl () + " dB, " + (game.GetUseQuadGUI () ? "quad buttons" : "swipes");
		PEMusicManager music = PEMusicManager.GetInstance ();
		if (music != null && music.MusicAudioSource != null)
			state ["music"] = "music: " + (music.MusicAudioSource.isPlaying ? music.MusicAudioSource.clip.name : "none");
		PELevelController level = game.GetCurrentLevelController ();
		if (level == null) return state;
		state ["turns"] = "turns resolved: " + level.GetResolveCount ();
		GameObject character = level.GetCharacter ();
		if (character != null) state ["character"] = "character: " + Cell (character);
		Scene platform = level.GetCurrentPlatformScene ();
		int corpses = 0, index = 0;
		foreach (GameObject go in platform.GetRootGameObjects ()) {
			index++;
			if (go.GetComponent<PEElementInfo> () == null || go == character) continue;
			if (go.tag == PEValuesMapping.TAG_CORPS) corpses++;
			// An element keeps the key of its first place in its scene, so a reloaded platform's
			// unchanged elements match their former selves and a destroyed one moves no other.
			string key;
			if (!keys.TryGetValue (go, out key)) {
				key = "element " + platform.name + " " + index;
				while (keys.Any (k => k.Value == key && k.Key != null && k.Key.scene == platform)) key += "'";
				keys [go] = key;
			}
			state [key] = "  " + go.name + ": " + go.tag + " " + Cell (go);
		}
		state ["deaths"] = "corpses on the platform: " + corpses;
		return state;
	}

	/// <summary>A cell and floor, from the iso position and the element's floor.</summary>
	public static string Cell (GameObject go)
	{
		Vector3 p = go.GetComponent<IsoTransform> ().Position;
		return "cell (" + Math.Round (p.x, 2) + ", " + Math.Round (p.z, 2) + ") floor " + go.GetComponent<PEElementInfo> ().Floor
			+ (go.activeInHierarchy ? "" : " (hidden)");
	}

	/// <summary>What changed since the last report (everything when all is asked).</summary>
	List<string> Report (bool all)
	{
		Dictionary<string, string> now = State ();
		List<string> lines = new List<string> ();
		foreach (KeyValuePair<string, string> entry in now) {
			string before;
			if (all || !shown.TryGetValue (entry.Key, out before) || before != entry.Value) lines.Add (entry.Value);
		}
		foreach (string gone in shown.Keys.Where (k => k.StartsWith ("element ") && !now.ContainsKey (k))) lines.Add ("  gone: " + shown [gone].Trim ());
		shown = now;
		return lines;
	}
}
