/*
 * Controls a level's in-game GUI: fading, reset, returning to the menu, the choice between the
 * quad and swipe panels, and passing swipe gestures on to the arrow display. Awake caches the
 * current level controller and the fading screen, which later methods use without null checks.
 * BackToMenu sets the start menu as the next scene and fades in, and LoadNextSceen loads whichever
 * scene was last set. isQuad stays false until SetQuadGUIOption runs, so SetGuiInGame acts on the
 * swipe panel by default.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PEGUIIngameController : MonoBehaviour, IPEGUIMenuController
{
    private PELevelController lvlController;

    private GameObject fadingScreen;

    private string nextSceneToLoad;

    private bool isQuad;

    public GameObject premiumAdBanner;
    private GameObject nomScene;

    // Jeu quad
    public GameObject quadGUI;

    //Jeu à la swipe
    public GameObject swipeGUI;
    private PEGUIArrowSwipeManager arrowSwipeManager;
    private GameObject leanTouch;

    /// <summary>
    /// BackToMenu sets this once and nothing here clears it, so later back requests in the same
    /// scene are ignored.
    /// </summary>
    private bool levelTransition;

    // Use this for initialization
    private void Awake()
    {
        this.lvlController = PEGameController.GetInstance().GetCurrentLevelController();
        this.fadingScreen = GameObject.Find(PEValuesMapping.FADING_SCEEN);
    }

    public void SetNomPlatform(string nom)
    {
        if (this.nomScene != null)
        {
            Text nomScene = this.nomScene.GetComponent<Text>();
            if (nomScene != null)
            {
                nomScene.text = nom;
            }
        }
    }

    public void ShowPremiumAdBanner()
    {
        this.premiumAdBanner.SetActive(true);
    }


    public void FadeOut()
    {
        this.fadingScreen.GetComponent<PEFadingScreenGUI>().FadOut();
    }

    public void FadeIn()
    {
        this.fadingScreen.GetComponent<PEFadingScreenGUI>().FadIn();
    }

    public void SetGuiInGame(bool inGame)
    {
        if (this.isQuad)
        {
            this.quadGUI.SetActive(inGame);
        }
        else
        {
            this.swipeGUI.SetActive(inGame);
            // The lookup runs after the panel's state changes. GetComponentInChildren skips
            // inactive objects, so hiding the panel can leave this null and make CallSwipeArrow do
            // nothing.
            this.arrowSwipeManager = this.GetComponentInChildren<PEGUIArrowSwipeManager>();
        }

        // Touch input is disabled with the in-game GUI. The object is kept once found, since
        // GameObject.Find cannot see it again while it is inactive.
        if (this.leanTouch == null)
        {
            this.leanTouch = GameObject.Find("LeanTouch");
        }
        if (this.leanTouch != null)
        {
            this.leanTouch.SetActive(inGame);
        }
    }

    public void ResetClicked()
    {
        // A reset is skipped when the game controller has no current level or the level controller
        // cached in Awake is waiting for a render; otherwise the platform resets and the screen
        // flashes white.
        if (PEGameController.GetInstance().GetCurrentLevelController() != null && !this.lvlController.IsWaitingForRender())
        {
            this.lvlController.ResetCurrentPlatform();
            this.fadingScreen.GetComponent<PEFadingScreenGUI>().WhiteScreen();
        }
    }

    public void BackToMenu()
    {
        if (this.levelTransition)
        {
            return;
        }
        PEGameController.GetInstance().SetReturnFromLevel(true);
        nextSceneToLoad = PEValuesMapping.SCENENAME_START;

        PEGameController.GetInstance().SetSecretModeOff();
        PEGameController.GetInstance().SetBossFightModeOff();

        this.levelTransition = true;

        // Joins chapter and platform scene names with a hyphen, e.g. chapter "Chapter1" and
        // platform "P3" give "Chapter1-P3".
        string levelName = PEGameController.GetInstance().GetCurrentChapterName() + "-" + PEGameController.GetInstance().GetCurrentLevelController().GetCurrentPlatformScene().name;
        AnalyticsEvent.LevelQuit(levelName);
        this.FadeIn();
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

    public void SetNextSceneToLoad(string nextSceneToLoad)
    {
        this.nextSceneToLoad = nextSceneToLoad;
    }

    /// <summary>
    /// Makes quad mode stick: later SetGuiInGame calls toggle quadGUI instead of swipeGUI.
    /// </summary>
    public void SetQuadGUIOption()
    {
        quadGUI.SetActive(true);
        this.swipeGUI.SetActive(false);
        this.isQuad = true;
    }

    public void CallSwipeArrow(LeanFinger finger)
    {
        if (this.arrowSwipeManager != null)
        {
            this.arrowSwipeManager.LaunchArrow(finger);
        }
    }
}
