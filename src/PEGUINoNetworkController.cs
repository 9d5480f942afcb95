/*
 * Lets a retry button ask the game controller's ads manager to try loading an ad again.
 */
using UnityEngine;


public class PEGUINoNetworkController : MonoBehaviour
{
    public void RetryClicked()
    {
        PEGameController.GetInstance().adsManager.RetryAnAdLoading();
    }
}
