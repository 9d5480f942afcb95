using UnityEngine;
using UnityEngine.SceneManagement;

public class PEGUIStartMenuLoader : MonoBehaviour, IPEGUIMenuController
{
    //variables
    private PEGameController GC;
    private PEFadingScreenGUI fadingScreen;
    /// <summary>
    /// Empty, not null: a load triggered before CallFadeIn passes the null check with an empty
    /// name.
    /// </summary>
    private string nextSceneToLoad = string.Empty;

    //methodes privées

    #region interface
    private void Start()
    {
        this.GC = PEGameController.GetInstance();
        // Registers with the game controller so other code can drive fades through this loader.
        this.GC.SetMenuLoader(this);
        this.fadingScreen = GameObject.Find(PEValuesMapping.FADING_SCEEN).GetComponent<PEFadingScreenGUI>();
        // Start content is added on top of this scene rather than replacing it.
        SceneManager.LoadSceneAsync(PEValuesMapping.SCENENAME_STARTCONTENT, LoadSceneMode.Additive);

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
    #endregion

}
