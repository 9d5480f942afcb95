/*
 * Finds the GUI_StartMenuContent object and starts its screen move; the call throws if that object
 * is absent.
 */
using UnityEngine;

public class PEGUIPersephone : MonoBehaviour
{

    public void EndAnimationOut()
    {
        GameObject.Find("GUI_StartMenuContent").GetComponent<PEGUIStartMenuV2>().LaunchScreenMove();
    }
}
