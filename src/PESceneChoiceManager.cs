using UnityEngine;

/*
 * This class is used to display the choice between gui type possible on the first scene.
 * 
 * */
public class PESceneChoiceManager : MonoBehaviour {


	public GameObject GUI_swipe;
	public GameObject GUI_Quad;
	public GameObject GUI_Choice;
	public GameObject blackFadingScreen;
	public GameObject GUI_menu;

	private void Awake(){
		// notify the game controller
		PEGameController.GetInstance ().SetStartChoiceModeOn();

		// activate swipe GUI by default
		this.GUI_swipe.SetActive (true);
		// Swipe is the default until a platform notification or a button says otherwise, so the
		// stored preference is overwritten on every load of this scene.
		PEGameController.GetInstance ().SetUseQuadGUI(false);
		this.GUI_Quad.SetActive (false);

		// Play music
		PEMusicManager.GetInstance().PlayMusicFor(PEValuesMapping.SCENENAME_CHOICE);
	}

	// Called by last title that a change might come at platform 2.
	public void ChangePlatformNotification (int platformNumber)
	{
		// Platform 1 hands over from swipe to the pad and platform 2 shows the choice buttons;
		// every other number is ignored.
		switch (platformNumber) {
		case 1:
			// disable swipe GUI
			this.GUI_swipe.SetActive (false);

			// enable quad GUI
			PEGameController.GetInstance ().SetUseQuadGUI(true);
			this.GUI_Quad.SetActive (true);

			break;

		case 2:	
			// disable quad GUI
			this.GUI_Quad.SetActive (false);

			// enable the choice buttons
			this.GUI_Choice.SetActive (true);

			// Next time platform changes we load chapter1
			PEGameController.GetInstance ().SetStartChoiceLastPlatform(true);	
			break;

		default:
			break;
		}
	}

	public void QuadSelected ()
	{
		// use the quad GUI
		PEGameController.GetInstance ().SetUseQuadGUI (true);

		// start the game
		PEGameController.GetInstance().SetStartChoiceModeOff();

		// remove the scnene from the fading queue and add the new scene (wait for finger detection)
		GUI_menu.GetComponent<PEGUIIngameController> ().SetNextSceneToLoad (PEValuesMapping.SCENENAME_START);
		blackFadingScreen.GetComponent<PEFadingScreenGUI> ().FadIn ();
	}

	public void SwipeSelected ()
	{
		// use the swipe GUI
		PEGameController.GetInstance ().SetUseQuadGUI(false);

		// start the game
		PEGameController.GetInstance().SetStartChoiceModeOff();

		// remove the scnene from the fading queue and add the new scene (wait for finger detection)
		GUI_menu.GetComponent<PEGUIIngameController> ().SetNextSceneToLoad (PEValuesMapping.SCENENAME_START);
		blackFadingScreen.GetComponent<PEFadingScreenGUI> ().FadIn ();
	}
}
