using UnityEngine;

/*
* This element can spawn game objects on request.
* */
public class PESpawnerTile : PEGameElement
{
	// Spawn child instances to this tile's parent
	private GameObject model;

	// Spawn frequency
	private int everyResolve = 1;

	// The main direction the spawned box should be pushed at.
	private Vector3 spawnDirection;

	// This is not rendered
	public override void RunAction (PERenderAction action)
	{
		// No action required
	}

	public override void Initialize ()
	{
		// No action required
	}

	/// <summary>
	/// Seting main functions on a spawner : defines the prefab to spawn
	/// </summary>
	/// <param name="spanRessourceName">Spawn ressource name.</param>
	public void SetSpawn (string spanRessourceName)
	{
		// <!> Resources only
		model = (GameObject)Resources.Load (spanRessourceName);
	}

	/// <summary>
	/// Defines a value to make the element a listener. Default : every resolve
	/// </summary>
	/// <param name="resolves">Resolves.</param>
	public void SetSpawningFrequency (int resolves)
	{
		// Nothing here checks the value; zero or a negative number is stored as it is.
		everyResolve = resolves;
	}

	/// <summary>
	/// Sets the spawn direction.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void SetSpawnDirection (Vector3 direction)
	{
		spawnDirection = direction;
	}

	// Getter and setter
	public GameObject GetSpawnInstance ()
	{
		// Returns an instance of the spawn directive
		return Object.Instantiate (model);
	}

	public int GetSpawnFrequency ()
	{
		return everyResolve;
	}

	public Vector3 GetSpawnDirection ()
	{
		return spawnDirection;
	}


}
