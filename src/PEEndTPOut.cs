using UnityEngine;

public class PEEndTPOut : MonoBehaviour
{
	private PEGameController gameController;

	// Use this for initialization
	void Start ()
	{
		// Initiate game controller component
		gameController = PEGameController.GetInstance ();
	}

	// Called by state machine after a set time
	public void EndTPOutNotification ()
	{
		// gameController is set in Start, so this must not be called before this object has
		// started.
		gameController.CallTransitionToMenu ();	
	}

}
