using UnityEngine;

public class PEPlayerVisualHelp : MonoBehaviour
{
	public GameObject swipeGesture;
	public GameObject quadGesture;

	// Element visible on the map that the player needs.
	private bool helpNoMoreNedded= false;
	
	// To flag their appartion at the very beginning only.
	private bool shown = false;


	private void Awake ()
	{
		// Both gestures are required; Awake throws instead of letting a later SetActive call fail
		// on a missing reference.
		if (swipeGesture == null || quadGesture == null)
			throw new PEException ("Visual help elements are not set !");

		// Hide all the helps
		swipeGesture.SetActive (false);
		quadGesture.SetActive (false);

		// Restarting the idle timer here means any input-delay measure begins when this help
		// object wakes, not when the scene started.
		PEGameController.GetInstance ().ResetTimeAfterLastInput ();
	}

	// Gets ON/OFF swipe gesture if activeGesture
	public void ShowSwipeGesture (bool show)
	{
		swipeGesture.SetActive (show);
	}

	// Gets ON/OFF quad gesture if activeGesture
	public void ShowQuadGesture (bool show)
	{
		quadGesture.SetActive (show);
	}

	public void HideAll(){
		ShowSwipeGesture (false);
		ShowQuadGesture (false);
	}

	public void FixedUpdate ()
	{
		// Do not show if help has been shown
		if (!helpNoMoreNedded && !shown) {
			// Player would need helping
			if (PEGameController.GetInstance ().GetUseQuadGUI ()) {
				ShowQuadGesture (true);
			} else {
				ShowSwipeGesture (true);
			}
			shown = true;
		}	

	}


}
