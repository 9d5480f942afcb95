using UnityEngine;
using UnityEngine.SceneManagement;

public class PEGUISplashFading : MonoBehaviour, IPEGUIMenuController
{
    //variables
    public PEFadingScreenGUI fadingScreen;
    /// <summary>
    /// Starts as an empty string, not null, so LoadNextSceen before CallFadeIn passes the null
    /// check with an empty name.
    /// </summary>
    private string nextSceneToLoad = string.Empty;

    //methodes publiques
    public void Start()
    {
        // Fades out at start to reveal the splash.
        this.CallFadeOut();
    }

    /// <summary>
    /// Lance le fading de sortie
    /// </summary>
    public void CallFadeOut()
    {
        this.fadingScreen.FadOut();
    }

    /// <summary>
    /// Lance le fading d'entrée
    /// </summary>
    /// <param name="nextSceneToLoad">La scène à charger après le fading d'entrée</param>
    public void CallFadeIn(string nextSceneToLoad)
    {
        // The scene is stored before fading in so LoadNextSceen, called after the fade, has its
        // target.
        this.nextSceneToLoad = nextSceneToLoad;
        this.fadingScreen.FadIn();
    }

    /// <summary>
    /// Chargement de la scène
    /// </summary>
    public void LoadNextSceen()
    {
        if (nextSceneToLoad != null)
        {
            SceneManager.LoadSceneAsync(this.nextSceneToLoad);
        }
    }
}
