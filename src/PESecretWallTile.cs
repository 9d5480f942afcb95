using UnityEngine;

public class PESecretWallTile : MonoBehaviour
{

	// the secretNumber need to be defined for all tiles beloning to the secret zone
	public int secretLevelNumber;

	// In case the zone is secret : destroyed the visibility of the secret zone when the secret is accessible.
	public GameObject tileToDeactivate;

	// In case the zone is secret : closes the door when the wall openner activator fires the call
	public GameObject linkedDoor;

	// On activation, the tile evaluate if the secret is accessible. If yes called by his parent, otherwise deactivate himself
	// The parent can now position the character on the first secret puzzle square.
	private void Start ()
	{
		// Try to find in file the info about the accessibility of this level
		// The wall can only get true if chapter has been finished or player has the artefact
		PEGameController gc = PEGameController.GetInstance ();
		// Only state 2 opens the wall; any other value hides the tile and closes the linked door.
		int secretLevelInformation = gc.GetSecretLevelState (this.secretLevelNumber);

		// If exist in file : the tile is destroyed
		if (secretLevelInformation == 2) {

			// Wall is destroyed
			tileToDeactivate.SetActive (false);

		} else {

			// If a door is linked, we close it now.
			if (this.linkedDoor != null) {
				// The linked door must carry a PEDoorTile component, or this call throws.
				this.linkedDoor.GetComponent<PEDoorTile> ().CloseNow ();
			}

			// the parent is not informed of the activef of the secret zone tile, the scene is not correctly loaded and tiles are not counted.
			this.gameObject.SetActive (false);
		}
	}
}
