using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the level controller reads about a chapter: one entry per platform in each list.
/// </summary>
public interface IPELevelData {

	// Scene names of the platforms, in playing order.
	List<string> GetPlatformList ();

	// Position offset of each platform.
	List<int> GetOffsets ();

	// True when the four direction buttons are used instead of swipes.
	bool GetQuadGuiOption ();

	// Camera offset from its original position, for each platform.
	List<Vector3> GetCameraOffsets ();

	// Camera size for each platform.
	List<float> GetCameraSize ();
}
