using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each test starts from a fresh world built the example's way (its scenes and layouts), with the
/// save file in a folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly Host host;
	protected readonly string dataFolder;

	protected GameTest () : this (null) { }

	/// <summary>Layouts replacing a level's platforms (key: level scene name).</summary>
	protected GameTest (Dictionary<string, string> layouts)
	{
		dataFolder = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dataFolder);
		Application.persistentDataPath = dataFolder;
		PEGameElement.ResetWaitingRoom ();
		PEGameElement.ResetAnimationNotifications ();
		host = new Host (layouts);
	}

	public void Dispose ()
	{
		PlayerLoop.Reset ();
		Directory.Delete (dataFolder, true);
	}

	protected static PEGameController Game { get { return PEGameController.GetInstance (); } }

	protected static PELevelController Level { get { return Game.GetCurrentLevelController (); } }

	protected static GameObject Character { get { return Level.GetCharacter (); } }

	/// <summary>Opens a platform of a level as the start menu does, and waits until it is playable.</summary>
	protected void Play (string levelScene, int chapterNumber = 0, int platform = 0)
	{
		Game.SetCurrentChapterNumber (chapterNumber);
		Game.SetCurrentChapterName (levelScene);
		Game.SetCurrentPlatform (platform);
		host.Start (levelScene, 4f);
	}

	/// <summary>Opens a platform of chapter 1 built from this layout (example/Layout.cs), in place of chapter 1's.</summary>
	protected void PlayLayout (string layout, int platform = 0)
	{
		global::Scenes.RegisterAll (new Dictionary<string, string> { { PEValuesMapping.SCENENAME_CHAPTER_1, layout } });
		Play (PEValuesMapping.SCENENAME_CHAPTER_1, 0, platform);
	}

	/// <summary>Runs a typed command as the example does; returns what it printed.</summary>
	protected List<string> Do (string command) { return host.Execute (command); }

	protected static string[] Scenes ()
	{
		return Enumerable.Range (0, SceneManager.sceneCount).Select (i => SceneManager.GetSceneAt (i).name).ToArray ();
	}

	/// <summary>The cell (x, z) of an object's iso position.</summary>
	protected static Vector2 CellOf (GameObject go)
	{
		Vector3 p = go.GetComponent<IsoTransform> ().Position;
		return new Vector2 ((float)Math.Round (p.x), (float)Math.Round (p.z));
	}

	/// <summary>Elements of the current platform with this tag.</summary>
	protected static List<GameObject> Tagged (string tag)
	{
		return Level.GetCurrentPlatformScene ().GetRootGameObjects ().Where (g => g.tag == tag).ToList ();
	}

	/// <summary>Errors and exceptions logged so far.</summary>
	protected List<string> Errors ()
	{
		return host.Log.Where (l => l.StartsWith ("Error") || l.StartsWith ("Exception")).ToList ();
	}
}
