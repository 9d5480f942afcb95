using UnityEngine;
using UnityEngine.SceneManagement;

public class PESplashScreenController : MonoBehaviour
{
	public PEGUISplashFading fadingScreen;

	private void Awake(){
		if (fadingScreen == null)
			throw new System.Exception ("Error during initialisation of SplashScreenController : missing fading screen attribution.");		
	}

	// Called by animation
	public void EndSplashAnimationEvent(){
		// A player who has seen the main menu goes straight to the start menu; otherwise the
		// control choice scene comes first.
		if (PEGameController.GetInstance ().IsMainMenuSeen()) {
			fadingScreen.CallFadeIn (PEValuesMapping.SCENENAME_START);

		} else {
			// First time the game is lauchn, display the choice menu
			fadingScreen.CallFadeIn(PEValuesMapping.SCENENAME_CHOICE);
		}
	}
}
