using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;

/// <summary>
/// Platforms from small text layouts.
///
/// A layout file (layouts/SCENE.txt, e.g. chapter_1.txt, chapter_secrets.txt,
/// chapter_finalBossFight.txt, chapter_startChoices.txt) holds the platforms of one level scene,
/// in order, separated by lines "---". '#' starts a comment. A platform is a grid, then optional
/// setting lines.
///
/// Grid: one line per row, one whitespace-separated token per cell. x is the column (from 0 at
/// the left), z the row (from 0 at the top): Nord is the next column (x + 1), Sud the previous
/// one, West the next row down (z + 1), Est the row above. A token is a stack of letters from the
/// bottom: letter i sits on floor i (y = i * 0.8). '.' is an empty cell, or an empty floor inside
/// a stack ("G.B": a box on floor 2). Floor tiles go on floor 0, and what stands on them (blocks,
/// doors, boxes, traps, artefacts) on floor 1: the character walks on floor 1, above its start.
///
///   G ground            W wall              B box               O oil barrel
///   M movable circuit   C fixed circuit     F wood wall         I ice
///   H spike hole        Q still water       R river             L lava
///   J bridge            P pressure plate    D door              S start
///   E end               K checkpoint        T teleporter        A arrow trap
///   a arrow trace       b boulder launcher  X breaking ground   V poison
///   v final poison      s stone artefact    f fire artefact     p puppet artefact
///   r bad root          g box generator     i secret in         o secret out
///   z secret wall       n enemy plant       k boss random-kill ground (boss layouts only)
///
/// Settings, one a line; a cell is "x,z" and names the tile of the needed kind in that stack;
/// DIR is nord, est, sud or west (or n, e, s, w):
///   link X,Z -> X,Z ...        pressure plate at the first cell; doors and bridges it toggles
///   closed X,Z ...             these doors or bridges start closed
///   bridge X,Z void|water|lava what lies under the bridge (void by default)
///   tele X,Z X,Z               two teleporters that lead to each other
///   flow DIR | flow X,Z DIR    river flow, for every river or for one river tile
///   arrow X,Z DIR [EVERY]      arrow trap shooting DIR every EVERY turns (1); arrow traces are
///                              laid from it along DIR over empty cells, boxes, barrels, movable
///                              circuits, doors and bad roots (an arrow kills a root), up to the
///                              first other tile or the grid's edge
///   boulder X,Z est|sud [EVERY [CELLS]]  boulder launcher direction, turns between boulders
///                              (1), cells a boulder rolls per turn (1)
///   secret X,Z N               secret in: leads to secret level N (platform N of the secrets)
///   back X,Z CHAPTER PLATFORM  secret out: back to chapter index CHAPTER (0 is chapter_1),
///                              platform PLATFORM
///   secretwall X,Z N [X,Z]     secret wall of secret level N: hidden once that secret is open,
///                              else the door at the second cell is closed
///   pattern X,Z POS [2]        boss random-kill ground that is part of a pattern (pattern 2)
///   enddoor X,Z N              boss door that stays shut until secret level N is open
///   afloat X,Z                 the box standing on this river or still water floats in it
///                              (floor 0), as a box pushed in does
/// </summary>
public static class Layout
{
	static readonly string[] keywords = { "link", "closed", "bridge", "tele", "flow", "arrow", "boulder", "secret", "back", "secretwall", "pattern", "enddoor", "afloat" };

	/// <summary>Letters an arrow line passes over (besides empty floors).</summary>
	const string ARROW_PASSES = "BOMDar";

	/// <summary>
	/// Splits a layout file into its platforms' texts, in order (lines "---" separate them); each
	/// is checked, so a wrong layout fails here with its platform and line.
	/// </summary>
	public static List<string> ParseFile (string text)
	{
		List<string> platforms = new List<string> ();
		List<string> current = new List<string> ();
		foreach (string line in (text + "\n---").Replace ("\r", "").Split ('\n')) {
			if (line.Trim () != "---") {
				current.Add (line);
				continue;
			}
			string platform = string.Join ("\n", current);
			current.Clear ();
			if (Lines (platform).Count == 0) continue;
			try {
				Apply (platform, null);
			} catch (ArgumentException e) {
				throw new ArgumentException ("Layout platform " + platforms.Count + ": " + e.Message);
			}
			platforms.Add (platform);
		}
		return platforms;
	}

	/// <summary>Creates every tile of one platform in the scene being built.</summary>
	public static void Build (string platformText)
	{
		Apply (platformText, new Dictionary<(int, int, int), GameObject> ());
	}

	/// <summary>Registers the prefabs that Resources.Load asks for.</summary>
	public static void RegisterPrefabs ()
	{
		PlayerLoop.RegisterPrefab (PEValuesMapping.RES_PLAYABLE_CHARACTER, Tiles.Character);
		PlayerLoop.RegisterPrefab (PEValuesMapping.RES_BOULDER, Tiles.Boulder);
		PlayerLoop.RegisterPrefab (PEValuesMapping.RES_WOOD_BOX, Tiles.GeneratedBox);
		PlayerLoop.RegisterPrefab ("levelButtonParticles", Tiles.LevelButtonParticles);
	}

	/// <summary>The meaningful lines, split in words.</summary>
	static List<string[]> Lines (string text)
	{
		List<string[]> lines = new List<string[]> ();
		foreach (string raw in text.Split ('\n')) {
			int comment = raw.IndexOf ('#');
			string[] words = (comment < 0 ? raw : raw.Substring (0, comment)).Split (new [] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0) lines.Add (words);
		}
		return lines;
	}

	/// <summary>
	/// Reads a platform and, when tiles is given, creates it. With tiles null it only checks the
	/// text (ArgumentException on the first fault).
	/// </summary>
	static void Apply (string text, Dictionary<(int, int, int), GameObject> tiles)
	{
		List<string[]> grid = new List<string[]> ();
		List<string[]> settings = new List<string[]> ();
		foreach (string[] words in Lines (text)) {
			if (keywords.Contains (words [0])) settings.Add (words);
			else if (settings.Count > 0) throw new ArgumentException ("grid row after the settings: " + string.Join (" ", words));
			else grid.Add (words);
		}
		if (grid.Count == 0) throw new ArgumentException ("no grid");

		for (int z = 0; z < grid.Count; z++) {
			for (int x = 0; x < grid [z].Length; x++) {
				string stack = grid [z] [x];
				if (stack == ".") continue;
				for (int floor = 0; floor < stack.Length; floor++) {
					char kind = stack [floor];
					if (kind == '.') continue;
					if (Tiles.KINDS.IndexOf (kind) < 0) throw new ArgumentException ("unknown tile letter '" + kind + "' at " + x + "," + z);
					if (tiles != null) tiles [(x, floor, z)] = Tiles.Create (kind, x, floor, z);
				}
			}
		}

		string defaultFlow = null;
		HashSet<(int, int, int)> traces = new HashSet<(int, int, int)> ();
		foreach (string[] words in settings) {
			try {
				defaultFlow = Setting (words, grid, tiles, traces) ?? defaultFlow;
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				throw new ArgumentException ("'" + string.Join (" ", words) + "': " + e.Message);
			}
		}
		if (tiles == null) return;

		PEBadRootManager roots = null;
		foreach (KeyValuePair<(int x, int floor, int z), GameObject> tile in tiles) {
			PERiverTile river = tile.Value.GetComponent<PERiverTile> ();
			if (river != null && river.GetFlowDirection () == PEDirections.None && defaultFlow != null) SetFlow (river, defaultFlow);

			PEFireCircuitGroundTile circuit = tile.Value.GetComponent<PEFireCircuitGroundTile> ();
			if (circuit != null && tile.Value.tag == PEValuesMapping.TAG_CIRCUIT_GROUND) {
				circuit.connectNord = IsCircuit (grid, tile.Key.x + 1, tile.Key.floor, tile.Key.z);
				circuit.connectSud = IsCircuit (grid, tile.Key.x - 1, tile.Key.floor, tile.Key.z);
				circuit.connectWest = IsCircuit (grid, tile.Key.x, tile.Key.floor, tile.Key.z + 1);
				circuit.connectEst = IsCircuit (grid, tile.Key.x, tile.Key.floor, tile.Key.z - 1);
			}

			PEBadRoot root = tile.Value.GetComponent<PEBadRoot> ();
			if (root != null) {
				if (roots == null) roots = Scenery ().AddComponent<PEBadRootManager> ();
				root.rootsManager = roots;
			}
		}
	}

	/// <summary>Applies one setting line (only checks it when tiles is null); returns a platform-wide flow.</summary>
	static string Setting (string[] words, List<string[]> grid, Dictionary<(int, int, int), GameObject> tiles, HashSet<(int, int, int)> traces)
	{
		switch (words [0]) {
		case "link": {
			GameObject plate = Tile (grid, tiles, words [1], "P");
			List<GameObject> linked = new List<GameObject> ();
			foreach (string cell in words.Skip (2).Where (w => w != "->")) linked.Add (Tile (grid, tiles, cell, "DJ"));
			if (linked.Count == 0) throw new ArgumentException ("no door or bridge");
			if (tiles != null) Tiles.Link (plate, linked);
			return null;
		}
		case "closed":
			if (words.Length < 2) throw new ArgumentException ("no cell");
			foreach (string cell in words.Skip (1)) {
				GameObject closed = Tile (grid, tiles, cell, "DJ");
				if (tiles != null) Tiles.SetClosed (closed);
			}
			return null;
		case "bridge": {
			GameObject bridge = Tile (grid, tiles, words [1], "J");
			if (!new [] { "void", "water", "lava" }.Contains (words [2])) throw new ArgumentException ("void, water or lava expected");
			if (tiles != null) Tiles.SetBridgeUnder (bridge, words [2]);
			return null;
		}
		case "tele": {
			GameObject a = Tile (grid, tiles, words [1], "T"), b = Tile (grid, tiles, words [2], "T");
			if (tiles != null) {
				a.GetComponent<PETeleporterTile> ().linkedTeleporter = b.GetComponent<PEElementInfo> ();
				b.GetComponent<PETeleporterTile> ().linkedTeleporter = a.GetComponent<PEElementInfo> ();
			}
			return null;
		}
		case "flow":
			if (words.Length == 2) {
				Direction (words [1]);
				return words [1];
			}
			GameObject river = Tile (grid, tiles, words [1], "R");
			Direction (words [2]);
			if (tiles != null) SetFlow (river.GetComponent<PERiverTile> (), words [2]);
			return null;
		case "arrow": {
			GameObject trap = Tile (grid, tiles, words [1], "A");
			Vector3 direction = Direction (words [2]);
			int every = words.Length > 3 ? Number (words [3]) : 1;
			if (tiles != null) Tiles.SetArrowTrap (trap, direction, every);
			(int x, int floor, int z) at = Locate (grid, words [1], "A");
			for (int x = at.x + (int)direction.x, z = at.z + (int)direction.z; z >= 0 && z < grid.Count && x >= 0 && x < grid [z].Length; x += (int)direction.x, z += (int)direction.z) {
				char here = Letter (grid, x, at.floor, z);
				if (here != '.' && ARROW_PASSES.IndexOf (here) < 0) break;
				if (here != 'a' && traces.Add ((x, at.floor, z)) && tiles != null) Tiles.ArrowTrace (x, at.floor, z);
			}
			return null;
		}
		case "boulder": {
			GameObject launcher = Tile (grid, tiles, words [1], "b");
			if (words [2] != "est" && words [2] != "e" && words [2] != "sud" && words [2] != "s") throw new ArgumentException ("est or sud expected");
			int every = words.Length > 3 ? Number (words [3]) : 1;
			int cells = words.Length > 4 ? Number (words [4]) : 1;
			if (tiles != null) {
				PELaunchBolderTile tile = launcher.GetComponent<PELaunchBolderTile> ();
				tile.hole.flipX = words [2].StartsWith ("e");
				tile.frequency = every;
				tile.bolderDistanceMultiplicator = cells;
			}
			return null;
		}
		case "secret": {
			GameObject way = Tile (grid, tiles, words [1], "i");
			int number = Number (words [2]);
			if (tiles != null) way.GetComponent<PEGoToSecretPointTile> ().secretLevelNumber = number;
			return null;
		}
		case "back": {
			GameObject way = Tile (grid, tiles, words [1], "o");
			int chapter = Number (words [2]), platform = Number (words [3]);
			if (tiles != null) {
				way.GetComponent<PEComeBackFromSecretPointTile> ().comeBackChapterNumber = chapter;
				way.GetComponent<PEComeBackFromSecretPointTile> ().comeBackPlatformNumber = platform;
			}
			return null;
		}
		case "secretwall": {
			GameObject wall = Tile (grid, tiles, words [1], "z");
			int number = Number (words [2]);
			GameObject door = words.Length > 3 ? Tile (grid, tiles, words [3], "D") : null;
			if (tiles != null) {
				PESecretWallTile secret = wall.GetComponentInChildren<PESecretWallTile> ();
				secret.secretLevelNumber = number;
				secret.linkedDoor = door;
			}
			return null;
		}
		case "pattern": {
			GameObject ground = Tile (grid, tiles, words [1], "k");
			int position = Number (words [2]);
			if (words.Length > 3 && words [3] != "2") throw new ArgumentException ("pattern 2 or nothing expected");
			if (tiles != null) {
				PERandomKillTile tile = ground.GetComponent<PERandomKillTile> ();
				tile.isPartOfAPattern = true;
				tile.isPattern2 = words.Length > 3;
				tile.patternPosition = position;
			}
			return null;
		}
		case "afloat": {
			(int x, int floor, int z) water = Locate (grid, words [1], "RQ");
			if (Letter (grid, water.x, water.floor + 1, water.z) != 'B') throw new ArgumentException ("no box right on the water at " + words [1]);
			if (tiles != null) Tiles.Afloat (tiles [(water.x, water.floor + 1, water.z)], tiles [water]);
			return null;
		}
		case "enddoor": {
			GameObject door = Tile (grid, tiles, words [1], "D");
			int number = Number (words [2]);
			if (tiles != null) Tiles.EndDoor (door, number);
			return null;
		}
		}
		return null;
	}

	static int Number (string word)
	{
		return int.Parse (word, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	static Vector3 Direction (string word)
	{
		switch (word.ToLowerInvariant ()) {
		case "nord": case "n": return PEDirections.Nord;
		case "est": case "e": return PEDirections.Est;
		case "sud": case "s": return PEDirections.Sud;
		case "west": case "w": return PEDirections.West;
		default: throw new ArgumentException ("direction nord, est, sud or west expected");
		}
	}

	static void SetFlow (PERiverTile river, string direction)
	{
		Vector3 flow = Direction (direction);
		river.goNord = flow == PEDirections.Nord;
		river.goEst = flow == PEDirections.Est;
		river.goSud = flow == PEDirections.Sud;
		river.goWest = flow == PEDirections.West;
	}

	/// <summary>The letter on that floor of that cell ('.' for none or outside the grid).</summary>
	static char Letter (List<string[]> grid, int x, int floor, int z)
	{
		if (z < 0 || z >= grid.Count || x < 0 || x >= grid [z].Length || floor < 0) return '.';
		string stack = grid [z] [x];
		return floor < stack.Length ? stack [floor] : '.';
	}

	static bool IsCircuit (List<string[]> grid, int x, int floor, int z)
	{
		char letter = Letter (grid, x, floor, z);
		return letter == 'C' || letter == 'M';
	}

	/// <summary>The cell "x,z" and the lowest floor of its stack holding one of the letters.</summary>
	static (int x, int floor, int z) Locate (List<string[]> grid, string cell, string letters)
	{
		string[] parts = cell.Split (',');
		if (parts.Length != 2) throw new ArgumentException ("cell x,z expected, not " + cell);
		int x = Number (parts [0]), z = Number (parts [1]);
		string stack = z >= 0 && z < grid.Count && x >= 0 && x < grid [z].Length ? grid [z] [x] : "";
		int floor = stack.IndexOfAny (letters.ToCharArray ());
		if (floor < 0) throw new ArgumentException ("no " + string.Join (" or ", letters.ToCharArray ()) + " at " + cell);
		return (x, floor, z);
	}

	/// <summary>The tile that Locate names (null when only checking).</summary>
	static GameObject Tile (List<string[]> grid, Dictionary<(int, int, int), GameObject> tiles, string cell, string letters)
	{
		(int x, int floor, int z) at = Locate (grid, cell, letters);
		return tiles == null ? null : tiles [at];
	}

	/// <summary>
	/// A root object (cosmetic, out of the map) made for a platform with bad roots, to hold its
	/// PEBadRootManager.
	/// </summary>
	static GameObject Scenery ()
	{
		GameObject go = new GameObject ("Scenery");
		go.AddComponent<IsoTransform> ();
		go.AddComponent<PEElementInfo> ().cosmeticOnly = true;
		return go;
	}
}
