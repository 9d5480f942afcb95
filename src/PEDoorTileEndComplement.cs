/*
 * A door that starts closed as an obstacle when boss fight mode is on and the linked secret
 * level's state is not 2; its empty Awake replaces the base start-up closing.
 */
using UnityEngine;


public class PEDoorTileEndComplement : PEDoorTile
{

    public int linkedToSecretLevel;

    public void Awake()
    {
        
    }

    public override void Initialize()
    {

        if (PEGameController.GetInstance().IsBossFightModeOn() && PEGameController.GetInstance().GetSecretLevelState(linkedToSecretLevel)!=2) {
            gameObject.GetComponent<Animator>().SetTrigger("close");
            gameObject.GetComponent<PEElementInfo>().isAnObstacle = true;
            // As the base CloseNow, this also clears open.
            open = false;
        }

    }

}
