using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level data of a chapter scene, set in the inspector (one entry per platform in each list).
/// </summary>
public class PELevelData : MonoBehaviour, IPELevelData {

	public List<string> platformList = new List<string> ();
	public List<int> offsets = new List<int> ();
	public List<Vector3> cameraOffsets = new List<Vector3> ();
	public List<float> cameraSizes = new List<float> ();

	public List<string> GetPlatformList ()
	{
		return platformList;
	}

	public List<int> GetOffsets ()
	{
		return offsets;
	}

	// The control mode is the player's saved choice, not a property of the level.
	public bool GetQuadGuiOption ()
	{
		return PEGameController.GetInstance ().GetUseQuadGUI ();
	}

	public List<Vector3> GetCameraOffsets ()
	{
		return cameraOffsets;
	}

	public List<float> GetCameraSize ()
	{
		return cameraSizes;
	}
}
