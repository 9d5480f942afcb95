/*
 * Switches the game to cinematic mode, loads the cinematic scene named by cinematicName additively
 * on top of the loaded scenes, and fades the fading screen out once loading completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.UltimateIsometricToolkit.Scripts.Utils;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Assets.UltimateIsometricToolkit.Scripts.Models;

public class PELevelControllerCinematic : MonoBehaviour
{
	#region ATTRIBUTES

	private PEGameController gameController;
	private PEFadingScreenGUI fadingScreen;

	// Variables pour les changements de scene
	public string cinematicName;    // Nom de la scene à charger

	#endregion

	#region METHODS

	private void Start()
	{
		gameController = PEGameController.GetInstance ();
		gameController.SetCinematicModeOn ();

		// Needs an object with the FADING_SCEEN name that carries PEFadingScreenGUI, or this line
		// throws.
		fadingScreen = GameObject.Find(PEValuesMapping.FADING_SCEEN).GetComponent<PEFadingScreenGUI> ();

		AsyncOperation op = SceneManager.LoadSceneAsync (cinematicName, LoadSceneMode.Additive);
		op.completed += EndLoading;
	}

	public void EndLoading(AsyncOperation op)
	{
		op.completed -= EndLoading;
		fadingScreen.FadOut ();
	}
	#endregion
}
