/*
 * Drives the credits screen. Start fades the screen out on entry. Back records the start menu as
 * the next scene and fades back in, and LoadNextSceen then loads that scene. The other methods
 * open the studio's web and social pages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PEGUICreditMenuController : MonoBehaviour, IPEGUIMenuController
{
    //variables
    private string nextSceneToLoad;
    /// <summary>
    /// Found by name in Start, so Back and Start both need that object to exist in the scene.
    /// </summary>
    private GameObject fadingScreen;

    //methodes publiques
    public void Start()
    {
        this.fadingScreen = GameObject.Find(PEValuesMapping.FADING_SCEEN);
        this.fadingScreen.GetComponent<PEFadingScreenGUI>().FadOut();
    }

    public void Back()
    {
        this.nextSceneToLoad = PEValuesMapping.SCENENAME_START;
        this.fadingScreen.GetComponent<PEFadingScreenGUI>().FadIn();
    }

    public void LoadNextSceen()
    {
        // The field starts null, so nothing loads until Back has set a scene name.
        if (nextSceneToLoad != null)
        {
            SceneManager.LoadScene(this.nextSceneToLoad);
        }
    }

    public void BtInternetClicked()
    {
        Application.OpenURL("http://www.studio.example/");
    }
   
    public void BtInstagramClicked()
    {
        Application.OpenURL("https://www.instagram.com/examplestudio/");
    }

    public void BtFacebookClicked()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    public void BtTwitterClicked()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }
}
