using System;
using System.Collections.Generic;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;

/// <summary>
/// The tile catalog: one letter per tile kind of the game (see Layout.cs for the table). Each tile
/// is a root object of its platform scene holding what the scripts look up: its tag, an
/// IsoTransform at (x, floor * 0.8, z), a PEElementInfo, its PEGameElement with the inspector
/// fields filled, the animators (clips bound to the triggers the script sets) and the children the
/// script finds by name. Also the prefabs that Resources.Load asks for.
/// </summary>
public static class Tiles
{
	/// <summary>Length of every clip; NotifyEnd events are added at length - 0.3.</summary>
	public const float CLIP_LENGTH = 0.4f;

	/// <summary>Height of one floor (PEGameController.GetSnapDistances ().y).</summary>
	public const float FLOOR_HEIGHT = 0.8f;

	/// <summary>The tile letters, in the order of the table in Layout.cs.</summary>
	public const string KINDS = "GWBOMCFIHQRLJPDSEKTAabXVvsfprgiozkn";

	public static GameObject Create (char kind, int x, int floor, int z)
	{
		switch (kind) {
		case 'G': return Plain<PEGroundTile> ("Ground", PEValuesMapping.TAG_GROUND_TILE, x, floor, z, false);
		case 'W': return Plain<PEWallTile> ("Wall", PEValuesMapping.TAG_GROUND_TILE, x, floor, z, false);
		case 'B': return Box (x, floor, z);
		case 'O': return Barrel (x, floor, z);
		case 'M': return Circuit (true, x, floor, z);
		case 'C': return Circuit (false, x, floor, z);
		case 'F': return WoodWall (x, floor, z);
		case 'I': return Plain<PEIceTile> ("Ice", PEValuesMapping.TAG_ICE_GROUND, x, floor, z, false);
		case 'H': return SpikeHole (x, floor, z);
		case 'Q': return Plain<PEStillWaterTile> ("Water", PEValuesMapping.TAG_STILL_WATER_TILE, x, floor, z, true);
		case 'R': return Plain<PERiverTile> ("River", PEValuesMapping.TAG_RIVER_TILE, x, floor, z, true);
		case 'L': return Lava (x, floor, z);
		case 'J': return Bridge (x, floor, z);
		case 'P': return PressurePlate (x, floor, z);
		case 'D': return Door (x, floor, z);
		case 'S': return RespawnPoint ("Start", PEValuesMapping.TAG_START_TILE, x, floor, z);
		case 'E': return EndPoint (x, floor, z);
		case 'K': return RespawnPoint ("Checkpoint", PEValuesMapping.TAG_CHECKPOINT_TILE, x, floor, z);
		case 'T': return Teleporter (x, floor, z);
		case 'A': return ArrowTrap (x, floor, z);
		case 'a': return ArrowTrace (x, floor, z);
		case 'b': return BoulderLauncher (x, floor, z);
		case 'X': return BreakingGround (x, floor, z);
		case 's': return Artefact ("StoneArtefact", PEValuesMapping.TAG_ARTEFACT_STONE, x, floor, z);
		case 'f': return Artefact ("FireArtefact", PEValuesMapping.TAG_ARTEFACT_FIRE, x, floor, z);
		case 'p': return Artefact ("PuppetArtefact", PEValuesMapping.TAG_ARTEFACT_PUPPET, x, floor, z);
		case 'V': return Plain<PEGroundTile> ("Poison", PEValuesMapping.TAG_POISON, x, floor, z, true);
		case 'v': return FinalPoison (x, floor, z);
		case 'r': return BadRoot (x, floor, z);
		case 'g': return Plain<PEBoxGenerator> ("BoxGenerator", PEValuesMapping.TAG_BOX_GENERATOR, x, floor, z, false);
		case 'i': return SecretIn (x, floor, z);
		case 'o': return SecretOut (x, floor, z);
		case 'z': return SecretWall (x, floor, z);
		case 'n': return EnemyPlant (x, floor, z);
		case 'k': return RandomKill (x, floor, z);
		default: throw new ArgumentException ("Unknown tile letter '" + kind + "'");
		}
	}

	// ---------------------------------------------------------------- building blocks

	public static GameObject Child (GameObject parent, string name)
	{
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent.transform, false);
		return go;
	}

	static GameObject Pictured (GameObject go, string sprite)
	{
		go.AddComponent<SpriteRenderer> ().sprite = new Sprite (sprite);
		return go;
	}

	/// <summary>
	/// An animator whose clips play on the given triggers. A binding is "trigger" (clip named after
	/// the object and trigger) or "trigger:clip" when a script looks the clip up by name.
	/// </summary>
	public static Animator Animate (GameObject go, params string[] bindings)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController (go.name);
		foreach (string binding in bindings) {
			string[] parts = binding.Split (':');
			string clip = parts.Length > 1 ? parts [1] : go.name + "_" + parts [0];
			controller.Bind (parts [0], new AnimationClip (clip, CLIP_LENGTH));
		}
		Animator animator = go.AddComponent<Animator> ();
		animator.runtimeAnimatorController = controller;
		return animator;
	}

	/// <summary>A sound: an AudioSource with a short clip and the PEElementAudio that plays it.</summary>
	public static PEElementAudio Sound (GameObject go, string clip)
	{
		AudioSource source = go.AddComponent<AudioSource> ();
		source.clip = new AudioClip (clip, 0.5f);
		source.playOnAwake = false;
		return go.AddComponent<PEElementAudio> ();
	}

	/// <summary>A child holding a PESupervisorAudio and one sound child per name (the key it plays by).</summary>
	static PESupervisorAudio Supervisor (GameObject parent, string name, params string[] sounds)
	{
		GameObject go = Child (parent, name);
		foreach (string sound in sounds) Sound (Child (go, sound), sound);
		return go.AddComponent<PESupervisorAudio> ();
	}

	/// <summary>The "Element_Flams" child that fire scripts find by name: flame animator and sound.</summary>
	static Animator Flames (GameObject parent)
	{
		GameObject go = Pictured (Child (parent, "Element_Flams"), "flames");
		Sound (go, "Flames");
		return Animate (go, "startFlames", "endFlames");
	}

	/// <summary>The root of a tile: tag, sprite and IsoTransform at its cell; no element yet.</summary>
	static GameObject Root (string name, string tag, int x, int floor, int z)
	{
		GameObject go = new GameObject (name);
		go.tag = tag;
		Pictured (go, name);
		go.AddComponent<IsoTransform> ().Position = new Vector3 (x, floor * FLOOR_HEIGHT, z);
		return go;
	}

	/// <summary>The element and its info: what the level controller reads of a tile.</summary>
	static T Element<T> (GameObject go, int floor, bool canWalkOn, bool isAnObstacle, bool isStatic, bool isDeadlyToWalkOn = false) where T : PEGameElement
	{
		PEElementInfo info = go.AddComponent<PEElementInfo> ();
		info.floor = floor;
		info.canWalkOn = canWalkOn;
		info.isAnObstacle = isAnObstacle;
		info.isStatic = isStatic;
		info.isDeadlyToWalkOn = isDeadlyToWalkOn;
		T element = go.AddComponent<T> ();
		info.elementScript = element;
		return element;
	}

	/// <summary>A floor tile: walkable, static, blocking its own floor; deadly ones kill who steps on.</summary>
	static GameObject Plain<T> (string name, string tag, int x, int floor, int z, bool deadly) where T : PEGameElement
	{
		GameObject go = Root (name, tag, x, floor, z);
		Element<T> (go, floor, true, true, true, deadly);
		return go;
	}

	/// <summary>A block that stands on a floor tile and stops whoever walks into it.</summary>
	static T Block<T> (GameObject go, int floor) where T : PEGameElement
	{
		return Element<T> (go, floor, true, true, true);
	}

	// ---------------------------------------------------------------- pushable elements

	/// <summary>Damage pieces, impact animator (with its audio proxy), flames and push sounds.</summary>
	static void Breakable (GameObject go)
	{
		GameObject impact = Child (go, "impact");
		Animate (impact, "impact");
		PESupervisorAudio audio = Supervisor (go, "Audio", PEValuesMapping.PUSHWOOD_AUDIO, "BoxImpact");
		impact.AddComponent<PEElementAudioProxy> ().supervisorAudio = audio;
		for (int i = 1; i <= 3; i++) Pictured (Child (go, "BoxBreak_" + i), "box_break_" + i);
		Flames (go);
	}

	public static GameObject Box (int x, int floor, int z)
	{
		GameObject go = Root ("Box", PEValuesMapping.TAG_BOX_TILE, x, floor, z);
		Animator animator = Animate (go, "break:boxBreaks", "fallSpike:boxFallSpike", "inWater:Box_fallinwater", "fall:Box_fall", "burn:box_burn");
		Breakable (go);
		Element<PEBoxElement> (go, floor, false, true, false).boxAnimator = animator;
		return go;
	}

	/// <summary>A box floating in the water below it (floor 0), as a box pushed in: walkable, no obstacle, the water harmless there.</summary>
	public static void Afloat (GameObject box, GameObject water)
	{
		PEElementInfo info = box.GetComponent<PEElementInfo> ();
		info.floor = water.GetComponent<PEElementInfo> ().floor;
		box.GetComponent<IsoTransform> ().Position = water.GetComponent<IsoTransform> ().Position;
		info.isAnObstacle = false;
		info.canWalkOn = true;
		water.GetComponent<PEElementInfo> ().isDeadlyToWalkOn = false;
	}

	static GameObject Barrel (int x, int floor, int z)
	{
		GameObject go = Root ("Barrel", PEValuesMapping.TAG_POWDER_BOX, x, floor, z);
		Animator animator = Animate (go, "break", "fallSpike", "inWater", "fall", "burn");
		Breakable (go);
		PEOilBarrelElement barrel = Element<PEOilBarrelElement> (go, floor, false, true, false);
		barrel.barrelAnimator = animator;
		barrel.powderStack = Pictured (Child (go, "PowderStack"), "powder_stack");
		return go;
	}

	/// <summary>
	/// Oil powder: fixed on the ground (walkable) or movable (pushed like a box, connected all
	/// round). Layout connects a fixed one to its circuit neighbours.
	/// </summary>
	static GameObject Circuit (bool movable, int x, int floor, int z)
	{
		GameObject go = Root (movable ? "MovableCircuit" : "Circuit", movable ? PEValuesMapping.TAG_POWDER_CIRC_MOVABLE : PEValuesMapping.TAG_CIRCUIT_GROUND, x, floor, z);
		Animator animator = Animate (go, "inWater", "fall", "fallSpike");
		GameObject circuit = Pictured (Child (go, "Circuit"), "oil_circuit");
		Flames (go);
		PEFireCircuitGroundTile tile;
		if (movable) {
			Sound (go, "PushPowder");
			tile = Element<PEFireCircuitGroundTile> (go, floor, false, true, false);
			tile.connectNord = tile.connectEst = tile.connectSud = tile.connectWest = true;
		} else {
			tile = Element<PEFireCircuitGroundTile> (go, floor, true, true, true);
		}
		tile.circuit = circuit;
		tile.blockAnimator = animator;
		return go;
	}

	// ---------------------------------------------------------------- blocks

	static GameObject WoodWall (int x, int floor, int z)
	{
		GameObject go = Root ("WoodWall", PEValuesMapping.TAG_WOOD_GROUND_WALL, x, floor, z);
		Animator animator = Animate (go, "burn");
		Flames (go);
		Block<PEWoodGroundWallTile> (go, floor).mainAnimator = animator;
		return go;
	}

	static GameObject Door (int x, int floor, int z)
	{
		GameObject go = Root ("Door", PEValuesMapping.TAG_DOOR_TILE, x, floor, z);
		Animate (go, "open", "close");
		Element<PEDoorTile> (go, floor, true, false, true);
		return go;
	}

	/// <summary>
	/// The door of a boss platform that stays shut until the given secret level is open
	/// (PEDoorTileEndComplement); it replaces the door of the same cell.
	/// </summary>
	public static GameObject EndDoor (GameObject door, int secretLevel)
	{
		PEElementInfo info = door.GetComponent<PEElementInfo> ();
		UnityEngine.Object.DestroyImmediate (door.GetComponent<PEDoorTile> ());
		PEDoorTileEndComplement end = door.AddComponent<PEDoorTileEndComplement> ();
		end.linkedToSecretLevel = secretLevel;
		info.elementScript = end;
		return door;
	}

	static GameObject ArrowTrap (int x, int floor, int z)
	{
		GameObject go = Root ("ArrowTrap", PEValuesMapping.TAG_LAUNCH_ARROW, x, floor, z);
		Animate (go, "fire");
		Sound (go, "ArrowShot");
		Block<PEArrowTrapTile> (go, floor);
		return go;
	}

	/// <summary>An arrow trap's direction and frequency (it shoots on turns that are multiples of it).</summary>
	public static void SetArrowTrap (GameObject trap, Vector3 direction, int frequency)
	{
		PEArrowTrapTile tile = trap.GetComponent<PEArrowTrapTile> ();
		tile.fireDirection = direction;
		tile.frequency = frequency;
	}

	/// <summary>The path of the arrows: in the map, but neither walkable nor an obstacle.</summary>
	public static GameObject ArrowTrace (int x, int floor, int z)
	{
		GameObject go = Root ("ArrowTrace", PEValuesMapping.TAG_FX_ARROW, x, floor, z);
		Animate (go, "shot");
		Element<PEArrowTrace> (go, floor, false, false, true);
		return go;
	}

	/// <summary>Launches boulders Sud, or Est when its hole sprite is flipped (see Layout "boulder").</summary>
	static GameObject BoulderLauncher (int x, int floor, int z)
	{
		GameObject go = Root ("BoulderLauncher", PEValuesMapping.TAG_LAUNCH_BOLDER, x, floor, z);
		PELaunchBolderTile launcher = Block<PELaunchBolderTile> (go, floor);
		launcher.hole = Pictured (Child (go, "Hole"), "boulder_hole").GetComponent<SpriteRenderer> ();
		launcher.attachedSmoke = Pictured (Child (go, "Smoke"), "boulder_smoke");
		Animate (launcher.attachedSmoke, "fire");
		return go;
	}

	static GameObject Artefact (string name, string tag, int x, int floor, int z)
	{
		GameObject go = Root (name, tag, x, floor, z);
		Animate (go, "activate", "deactivate");
		Block<PEArtefactTile> (go, floor);
		go.GetComponent<PEElementInfo> ().proximityActivation = true;
		return go;
	}

	/// <summary>
	/// A root; Layout gives it the PEBadRootManager of its platform. Its death clip calls
	/// LaunchHitEvents (an animation event), so the living roots play "hit".
	/// </summary>
	static GameObject BadRoot (int x, int floor, int z)
	{
		GameObject go = Root ("BadRoot", PEValuesMapping.TAG_BAD_ROOT, x, floor, z);
		Animator animator = Animate (go, "die", PEValuesMapping.ANIMATOR_PROP_HIT);
		AnimationClip die = PEGameElement.GetAnimationClipNamed (go.name + "_die", animator);
		die.AddEvent (new AnimationEvent { functionName = "LaunchHitEvents", time = CLIP_LENGTH / 2 });
		Animate (Child (go, "impact"), "impact");
		Flames (go);
		Block<PEBadRoot> (go, floor).rootAnimator = animator;
		return go;
	}

	static GameObject EnemyPlant (int x, int floor, int z)
	{
		GameObject go = Root ("EnemyPlant", PEValuesMapping.TAG_ENEMY_PLANT, x, floor, z);
		Animate (go, "kickNord", "kickEst", "kickSud", "kickWest");
		PEEnnemyDeadlyPlantTile plant = Block<PEEnnemyDeadlyPlantTile> (go, floor);
		plant.attachedKickNord = Kick (go, "KickNord");
		plant.attachedKickEst = Kick (go, "KickEst");
		plant.attachedKickSud = Kick (go, "KickSud");
		plant.attachedKickWest = Kick (go, "KickWest");
		return go;
	}

	static GameObject Kick (GameObject plant, string name)
	{
		GameObject go = Pictured (Child (plant, name), "plant_kick");
		Animate (go, "kick");
		return go;
	}

	/// <summary>
	/// A wall hiding a secret passage; only a picture (cosmetic, out of the map). Its child
	/// "SecretZone" (PESecretWallTile) hides the wall once the secret is open, else closes the
	/// linked door (Layout "secretwall").
	/// </summary>
	static GameObject SecretWall (int x, int floor, int z)
	{
		GameObject go = Root ("SecretWall", "Untagged", x, floor, z);
		Element<PEWallTile> (go, floor, true, true, true).GetComponent<PEElementInfo> ().cosmeticOnly = true;
		Child (go, "SecretZone").AddComponent<PESecretWallTile> ().tileToDeactivate = go;
		return go;
	}

	// ---------------------------------------------------------------- floor tiles

	static GameObject SpikeHole (int x, int floor, int z)
	{
		GameObject go = Root ("SpikeHole", PEValuesMapping.TAG_SPIKE_HOLE_TILE, x, floor, z);
		Animate (go, "enable", "disable");
		Element<PESpikeHoleTile> (go, floor, true, true, true, true);
		return go;
	}

	/// <summary>Lava, with the smoke and fire element it sets off when something sinks in.</summary>
	static GameObject Lava (int x, int floor, int z)
	{
		GameObject go = Root ("Lava", PEValuesMapping.TAG_LAVA, x, floor, z);
		PELavaTile lava = Element<PELavaTile> (go, floor, true, true, true, true);
		lava.smokeAdnFireTile = SmokeAndFire (go, floor);
		return go;
	}

	static PEElementInfo SmokeAndFire (GameObject parent, int floor)
	{
		GameObject go = Child (parent, "SmokeAndFire");
		PEElementInfo info = go.AddComponent<PEElementInfo> ();
		info.floor = floor;
		info.cosmeticOnly = true;
		PEFireSmokeLavaTile smoke = go.AddComponent<PEFireSmokeLavaTile> ();
		info.elementScript = smoke;
		smoke.smokeAnimator = Animate (Pictured (Child (go, "Smoke"), "lava_smoke"), "smoke");
		smoke.fireAnimator = Animate (Pictured (Child (go, "Fire"), "lava_fire"), "startFlames", "endFlames");
		return info;
	}

	/// <summary>An open bridge over void; Layout may close it or put water or lava under it.</summary>
	static GameObject Bridge (int x, int floor, int z)
	{
		GameObject go = Root ("Bridge", PEValuesMapping.TAG_BRIDGE_TILE, x, floor, z);
		Animator animator = Animate (go, "open", "close");
		Element<PEBridgeTile> (go, floor, true, true, true).bridgeElement = animator;
		return go;
	}

	/// <summary>What lies under a bridge: "void", "water" or "lava" (lava also gets the PELavaTile child that the controller looks up).</summary>
	public static void SetBridgeUnder (GameObject bridge, string under)
	{
		PEBridgeTile tile = bridge.GetComponent<PEBridgeTile> ();
		tile.underVoid = under == "void";
		tile.underWater = under == "water";
		tile.underLava = under == "lava";
		if (tile.underLava && bridge.GetComponentInChildren<PELavaTile> () == null)
			Child (bridge, "Lava").AddComponent<PELavaTile> ().smokeAdnFireTile = SmokeAndFire (bridge, bridge.GetComponent<PEElementInfo> ().floor);
	}

	/// <summary>A door or bridge that starts closed.</summary>
	public static void SetClosed (GameObject go)
	{
		PEDoorTile door = go.GetComponent<PEDoorTile> ();
		if (door != null) door.open = false;
		PEBridgeTile bridge = go.GetComponent<PEBridgeTile> ();
		if (bridge != null) {
			bridge.open = false;
			go.GetComponent<PEElementInfo> ().isDeadlyToWalkOn = true;
		}
	}

	/// <summary>
	/// The boss's final poison: crossed in fire form, it sets the flames "Element_Flam_end2" that
	/// the controller finds by name; their clip ends calling GoToGoodEnd (PEGoToScene), to the
	/// pre-end cinematic.
	/// </summary>
	static GameObject FinalPoison (int x, int floor, int z)
	{
		GameObject go = Plain<PEGroundTile> ("FinalPoison", PEValuesMapping.TAG_POISON_FINAL, x, floor, z, true);
		GameObject flames = Pictured (Child (go, "Element_Flam_end2"), "flames_end");
		AnimationClip clip = new AnimationClip ("Element_Flam_end2_startFlames", CLIP_LENGTH, new AnimationEvent { functionName = "GoToGoodEnd", time = CLIP_LENGTH });
		RuntimeAnimatorController controller = new RuntimeAnimatorController (flames.name).Bind ("startFlames", clip);
		flames.AddComponent<Animator> ().runtimeAnimatorController = controller;
		flames.AddComponent<PEGoToScene> ();
		return go;
	}

	static GameObject PressurePlate (int x, int floor, int z)
	{
		GameObject go = Root ("PressurePlate", PEValuesMapping.TAG_ACTIVATOR_TILE, x, floor, z);
		Animate (go, "walkIn", "walkOut");
		Element<PEActivatorTile> (go, floor, true, true, true);
		return go;
	}

	/// <summary>The doors and bridges that a pressure plate toggles.</summary>
	public static void Link (GameObject plate, List<GameObject> linked)
	{
		plate.GetComponent<PEActivatorTile> ().linkedGameObjects.AddRange (linked);
	}

	/// <summary>Start or checkpoint: the cave ("StartPoint") and its upper element.</summary>
	static GameObject RespawnPoint (string name, string tag, int x, int floor, int z)
	{
		GameObject go = Root (name, tag, x, floor, z);
		Animate (Pictured (Child (go, "StartPoint"), "start_point"), "enable", "disable");
		Animator upper = Animate (Pictured (Child (go, "Upper"), "start_upper"), "enable", "disable");
		Element<PERespawnPointTile> (go, floor, true, true, true).upperElement = upper;
		return go;
	}

	static GameObject EndPoint (int x, int floor, int z)
	{
		GameObject go = Root ("End", PEValuesMapping.TAG_END_TILE, x, floor, z);
		Animate (go, "enable");
		Animator upper = Animate (Pictured (Child (go, "Upper"), "end_upper"), "enable");
		Element<PEEndPointTile> (go, floor, true, true, true).upperElement = upper;
		return go;
	}

	static GameObject Teleporter (int x, int floor, int z)
	{
		GameObject go = Root ("Teleporter", PEValuesMapping.TAG_TELEPORTER, x, floor, z);
		Animate (go, "activate");
		Animator hole = Animate (Pictured (Child (go, "Hole"), "teleporter_hole"), "activate");
		Element<PETeleporterTile> (go, floor, true, true, true).teleporterHole = hole;
		return go;
	}

	static GameObject BreakingGround (int x, int floor, int z)
	{
		GameObject go = Root ("BreakingGround", PEValuesMapping.TAG_GROUND_BREAKING, x, floor, z);
		Animate (go, "break");
		Animator smoke = Animate (Pictured (Child (go, "Smoke"), "break_smoke"), "smoke");
		Element<PEGroundBreakTile> (go, floor, true, true, true).smoke = smoke;
		return go;
	}

	/// <summary>The way into a secret level (Layout "secret" gives its number).</summary>
	static GameObject SecretIn (int x, int floor, int z)
	{
		GameObject go = Root ("SecretIn", PEValuesMapping.TAG_GO_SECRET, x, floor, z);
		Animate (Pictured (Child (go, "Portal"), "secret_portal"), "enable");
		Element<PEGoToSecretPointTile> (go, floor, true, true, true).FXEffect = true;
		return go;
	}

	/// <summary>The way back from a secret level (Layout "back" gives chapter and platform).</summary>
	static GameObject SecretOut (int x, int floor, int z)
	{
		GameObject go = Root ("SecretOut", PEValuesMapping.TAG_BACK_SECRET, x, floor, z);
		Animate (Pictured (Child (go, "Portal"), "secret_portal"), "enable");
		Element<PEComeBackFromSecretPointTile> (go, floor, true, true, true);
		return go;
	}

	/// <summary>
	/// A boss-fight ground that telegraphs then kills (spike FX; maze FX for a pattern, mushroom FX
	/// for pattern 2). It registers with the scene's BossFightManager when it wakes, so it belongs
	/// in boss layouts only.
	/// </summary>
	static GameObject RandomKill (int x, int floor, int z)
	{
		GameObject go = Root ("RandomKill", PEValuesMapping.TAG_BF_RANDOM_KILL, x, floor, z);
		PERandomKillTile tile = Element<PERandomKillTile> (go, floor, true, true, true);
		tile.FX_spike_Element = Animate (Pictured (Child (go, "FX_spike"), "fx_spike"), "telegraph", "telegraph2", "kill", "remove");
		tile.FX_mushrom_Element = Animate (Pictured (Child (go, "FX_mushrom"), "fx_mushroom"), "telegraph", "telegraph2", "kill", "remove");
		tile.FX_maze_Element = Animate (Pictured (Child (go, "FX_maze"), "fx_maze"), "telegraph", "telegraph2", "kill", "remove");
		return go;
	}

	// ---------------------------------------------------------------- prefabs

	/// <summary>
	/// The playable character: body sprite first, character animator with every trigger the
	/// scripts set, impact and flame animators, the two audio supervisors and the artefact bursts.
	/// Spawned one floor above its respawn point, so its floor is 1 (respawn points on floor 0).
	/// </summary>
	public static GameObject Character ()
	{
		GameObject go = Root ("PlayableCharacter", PEValuesMapping.TAG_CHARACTER, 0, 1, 0);
		go.name = "PlayableCharacter";
		Animator animator = Animate (go, "idleBack", "idleFace", "walk", "stopWalk", "slide", "unbalanced", "arrival", "departure",
			"vanishing", "arrowDeath", "waterDeath", "spikeDeath", "fallDeath", "burn", "stoneArtefact", "fireArtefact",
			"puppetArtefact", "hug", "plantTaken");
		PEMainCharacter character = Element<PEMainCharacter> (go, 1, false, true, false);
		character.characterAnimator = animator;
		character.impactAnimator = Animate (Pictured (Child (go, "impact"), "character_impact"), "impact");
		character.flameAnimator = Flames (go);
		character.impactSupervisorAudio = Supervisor (go, "ImpactAudio", PEValuesMapping.PC_AUDIO_IMPACT_FLESH, PEValuesMapping.PC_AUDIO_IMPACT_STONE);
		character.characterSupervisorAudio = Supervisor (go, "CharacterAudio", PEValuesMapping.ARROW_FLESH_AUDIO, PEValuesMapping.BOLDER_FLESH_AUDIO,
			PEValuesMapping.PUSHCORPSE_AUDIO, PEValuesMapping.PUSHSTONE_AUDIO);
		character.tShirtBurst = Child (go, "TShirtBurst").AddComponent<ParticleSystem> ();
		character.stoneBurst = Child (go, "StoneBurst").AddComponent<ParticleSystem> ();
		character.firetBurst = Child (go, "FireBurst").AddComponent<ParticleSystem> ();
		character.puppetBurst = Child (go, "PuppetBurst").AddComponent<ParticleSystem> ();
		character.aliveColor = Color.white;
		character.firstCorpsColor = new Color (0.8f, 0.8f, 0.8f, 1f);
		character.secondCorpsColor = new Color (0.6f, 0.6f, 0.6f, 1f);
		character.thirdCorpsColor = new Color (0.4f, 0.4f, 0.4f, 1f);
		character.colorChangeDuration = 0.5f;
		return go;
	}

	/// <summary>A boulder: on floor 1 like its launcher, moved and destroyed by the controller.</summary>
	public static GameObject Boulder ()
	{
		GameObject go = Root ("Boulder", PEValuesMapping.TAG_BOLDER_ENEMIES, 0, 1, 0);
		go.name = "Boulder";
		Animate (go, "destroy");
		Sound (go, "BoulderRoll");
		Element<PEBoulderElement> (go, 1, false, false, false);
		return go;
	}

	/// <summary>The box of a box generator: spawned one floor up, so on floor 1.</summary>
	public static GameObject GeneratedBox ()
	{
		GameObject go = Box (0, 1, 0);
		go.name = "GeneratedWoodBox";
		return go;
	}

	public static GameObject LevelButtonParticles ()
	{
		GameObject go = new GameObject ("levelButtonParticles");
		go.AddComponent<ParticleSystem> ();
		return go;
	}
}
