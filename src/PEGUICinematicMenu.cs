/*
 * Loads the scene named after the game controller's current chapter, asynchronously, when
 * LoadNextSceen is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PEGUICinematicMenu : MonoBehaviour, IPEGUIMenuController
{
    public void LoadNextSceen()
    {
        SceneManager.LoadSceneAsync(PEGameController.GetInstance().GetCurrentChapterName());
    }
}
