/*
 * Opens the app's store page through the market: URL scheme when the rating button is clicked.
 */
using UnityEngine;


public class PEGUIRattingButton : MonoBehaviour
{

    public void ClickRatingButton()
    {
        Application.OpenURL("market://details?id=com.example.persephone.premium");
    }
}
