using UnityEngine;
using Lean.Touch;

public class PEGUIArrowSwipeManager : MonoBehaviour
{
	public Camera cam;
	public GameObject arrow;

	// The screen resolution is an important issue when using touch.
	//
	// The reference screen ratio for now is a 1080p Galaxy S6 (1920x1080 + Navigation bar of 72 pixels in height) 
	// https://www.quora.com/What-is-the-screen-resolution-of-the-new-Galaxy-S6-in-pixels
	//
	// When touch is detected at point A(x, y),
	// the position of the point will be given in regards of the effective screen ratio
	//
	// => we need to obtain the real position of the finger on the reference screen
	// => we need to convert (x;y) points in older reference frame (1920x1080 + 72px) to an eqUivalent point in the actual resolution.
	//
	// This calculation is done math wise but the result is given as a ratio convmcient to be multiplied with either x or y.
	// ratX = refWith(1920) / res_w ;
	// ratY = refHeight(1080) / res_h

	private float resRatio = 1f;

	private void Start ()
	{
		// Only the width ratio is worked out and used for both axes; e.g. width 1280 gives 1.5, so
		// (100,200) becomes (150,300).
		resRatio = PEValuesMapping.REFERENCE_RESOLUTION_WIDTH / (float)Screen.width;
	}

	// This code is executed when a finger is lifted on the view that contains this class
	// It calculates the orientation bettween the area of the view (edges and quadrants)
	// describe in a ratio with de reference resolution 1920x1080
	public void LaunchArrow (LeanFinger finger)
	{
		// Get the start wich is the finger touch wich activates LaenFinger
		Vector2 start = new Vector2 (finger.StartScreenPosition.x * resRatio, finger.StartScreenPosition.y * resRatio);

		// The current dragging is bases on the delta amount times a personnal threshold.
		float threshold = LeanTouch.Instance.TapThreshold;
		// Get the distance of dragging movement
		Vector2 delta = finger.GetSnapshotScreenDelta (threshold);

		// prepare arrow rotation values
		int zRotation = 0;
		// A delta of exactly zero counts as negative, so a tap with no drag still flips both axes.
		int yRotation = 0;

		// if x is negative, inverse the arrow on x
		if (delta.x <= 0)
			zRotation = 180;

		// same but for y in case of negative 
		if (delta.y <= 0)
			yRotation = 180;

		// Apply transformation and conserve base arrow orientation (parrallele with x axis).
		Quaternion newRotation = Quaternion.Euler (yRotation, zRotation, 0.0f);

		GameObject tmpArrow = Object.Instantiate (arrow, start, newRotation);
		// With worldPositionStays false, the scaled start is used as a local position under this
		// object, not as a world position.
		tmpArrow.transform.SetParent (this.transform, false);
	}
}
