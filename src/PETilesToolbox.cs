using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Core;

public class PETilesToolbox
{
	// Tool class : allows the translation of a game object. Positioning needs to be handled within the game object.
	// Return true if the translation is complete
	public static bool MoveTo(GameObject isoObject, Vector3 directionVector, float duration, float startTime, Vector3 startPos, Vector3 shaveDistance){

		// Check status for each axis
		bool xComplete = false;
		bool yComplete = false;
		bool zComplete = false;

		// Get the transform
		IsoTransform tr = isoObject.GetComponent<IsoTransform> ();

		// Get the smooth pourcentage of the movement
		float perc = (Time.time - startTime) / duration;

		// Movement on x axis
		if (directionVector.x != 0 && !xComplete) {

			// Calculate the new position
			float newX = Mathf.SmoothStep (0f, directionVector.x, perc);

			// For the last movement, we check that the movement is not already done in the calling direction.
			if (Mathf.Abs (newX) < Mathf.Abs (directionVector.x - shaveDistance.x)) {
				
				// Translate the object (the pile order depends on the position)
				// The desired magnitude is relative to the starting point (magnitude - current Time).
				tr.Translate (new Vector3 (newX - (tr.Position.x - startPos.x), 0, 0));

			} else {

				// Movement is complete
				xComplete = true;

			}
		} else {
			// An axis with no movement counts as done at once.
			xComplete = true;
		}

		// Movement on y axis
		if (directionVector.y != 0 && !yComplete) {

			// Calculate the new position
			float newY = Mathf.SmoothStep (0f, directionVector.y, perc);

			// For the last movement, we check that the movement is not already done in the calling direction.
			if (Mathf.Abs (newY) < Mathf.Abs (directionVector.y - shaveDistance.y)) {

				// Translate the object (the pile order depends on the position)
				// The desired magnitude is relative to the starting point (magnitude - current Time).
				tr.Translate (new Vector3 (0, newY - (tr.Position.y - startPos.y), 0));


			} else {

				// Movement is complete
				yComplete = true;

			}
		} else {
			yComplete = true;
		}

		// Movement on z axis
		if (directionVector.z != 0 && !zComplete) {

			// Calculate the new position
			float newZ = Mathf.SmoothStep (0f, directionVector.z, perc);

			// For the last movement, we check that the movement is not already done in the calling direction.
			if (Mathf.Abs (newZ) < Mathf.Abs (directionVector.z - shaveDistance.z)) {

				// Translate the object (the pile order depends on the position)
				// The desired magnitude is relative to the starting point (magnitude - current Time).
				tr.Translate (new Vector3 (0, 0, newZ - (tr.Position.z - startPos.z)));

			} else {

				// Movement is complete
				zComplete = true;

			}
		} else {
			zComplete = true;
		}

		// Finalize the operation
		if (xComplete && yComplete && zComplete) {
			// Reset to exact final location
			Vector3 endLocation = startPos + (directionVector - shaveDistance);
			tr.Position = endLocation;
		}

		// Check the complition of the translation
		return xComplete && yComplete && zComplete;
	}
}
