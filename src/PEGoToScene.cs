/*
 * Passes a request for the good ending to the current level controller.
 */
using UnityEngine;

public class PEGoToScene : MonoBehaviour {

	public void GoToGoodEnd(){
		PEGameController.GetInstance ().GetCurrentLevelController ().GoToGoodEnd();
	}
}
