/*
 * Runs one level made of a chain of platform scenes that are loaded additively next to the level
 * scene. Awake checks the inspector references, picks the starting platform from the game
 * controller's mode, places the cameras and starts loading that platform. Calculate queues render
 * actions and calls Render, each element reports back through NotifyRenderComplete, and Update
 * then cleans the map and recomputes the allowed moves. NextPlatform records progress, preloads a
 * later platform and sets changePlatform, after which Update moves the cameras, fades, and swaps
 * layers, character and elements. ResetCurrentPlatform replays a platform through an unload and
 * reload callback chain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine.Analytics;

public partial class PELevelController : MonoBehaviour
{
    private PEGameController gameController;

    /// <summary>
    /// Scene names of the level's platforms in play order; currentPlatform, initLoading and
    /// newPlatformIndex index into it, and the same index picks the camera offset.
    /// </summary>
    private string[] platformList;

    /// <summary>
    /// Index of the platform being played; Update increments it only once the transition has
    /// finished, so during a transition it still points at the platform being left.
    /// </summary>
    private int currentPlatform;

    /// <summary>
    /// Index of the platform scene that Awake loads first.
    /// </summary>
    private int initLoading;

    private AsyncOperation loadinOp;

    /// <summary>
    /// Pending load of a platform ahead of the current one, started by NextPlatform; Update polls
    /// it each frame and, once it is done, clears it and inGameDynamicSceneLoaded.
    /// </summary>
    private AsyncOperation inGameLoadinOp;

    private string inGameDynamicSceneLoaded;

    private int newPlatformIndex;

    /// <summary>
    /// Set by NextPlatform and cleared by Update once the camera move and the fade both report
    /// completion.
    /// </summary>
    private bool changePlatform = false;


    /// <summary>
    /// Elements of the current platform that take part in rendering; its count is the number of
    /// NotifyRenderComplete calls needed before a render counts as finished.
    /// </summary>
    private List<PEElementInfo> currentPlatformMap;

    /// <summary>
    /// Renders completed on this platform, excluding unbalanced attempts; NextPlatform and
    /// ResetCurrentPlatform set it back to zero.
    /// </summary>
    private int resolvCount;

    private PEGUIIngameController gui;

    private GameObject currentPlayableCharacter;

    /// <summary>
    /// Whether the character may move in each direction, recomputed by CalculatePossiblePlayerMove;
    /// Calculate ignores any direction mapped to false.
    /// </summary>
    private Dictionary<Vector3, bool> possibleMove;

    /// <summary>
    /// True from Render until Update sees allRenderDone; while it is set, Calculate ignores move
    /// requests.
    /// </summary>
    private bool waitingForRender = false;

    /// <summary>
    /// Marks a render that only played the unbalanced animation, so Update leaves it out of
    /// resolvCount.
    /// </summary>
    private bool wasAUnbalencedRender = false;

    private int totalCompleteRender = 0;

    private bool allRenderDone = false;

    /// <summary>
    /// Corpses kept on the current platform; NextPlatform destroys each of them before the
    /// transition, and both NextPlatform and ResetCurrentPlatform empty the list.
    /// </summary>
    private List<PEElementInfo> corpsLine;

    private List<PEElementInfo> respawnPoints;

    private bool respawnNeeded = false;

    private bool camerasMoveFirstPass = true;

    private GameObject cameras;

    private float camerasMoveStartTime;

    private float camerasStartSize;

    private Vector3 camerasStartPosition = new Vector3();

    private List<Vector3> camerasOffsets;

    private List<float> camerasSizes;

    private Vector3 camerasOriginalPosition;

    private SpriteRenderer[] spRends;

    private int[] platformPositionOffsets;

    private List<PEElementInfo> corpsToBeRemovedFromLine;

    private PERenderAction characterMove = null;

    private PERenderAction characterWalkStart = null;

    private int characterStartWalkOrder = 1;

    private int characterMoveOrder = 1;

    private int characterStopWalkOrder = 2;

    private bool mustReturnOnIdle = false;

    public Component levelData = null;

    public GameObject guiIngame;

    public GameObject background;

    private float fadeStartTime;

    private bool fadeStartImeSet = false;

    /// <summary>
    /// Vertical camera shift per platform, in tiles, multiplied by the snap distance's y and by the
    /// platform index. Example: with -4 tiles and a snap y of 0.5, platform 3 is shifted by -4 ×
    /// 0.5 × 3 = -6 on y.
    /// </summary>
    public float yOffsetTiles = -4;


    /// <summary>
    /// How far ahead NextPlatform preloads: with 2, leaving platform 3 starts loading platform 5.
    /// Secret mode forces it to 1.
    /// </summary>
    public int maxPlatformAtOnce = 2;

    /// <summary>
    /// Colour that SetLayerRecursively gives to sprites on any layer other than the current one.
    /// </summary>
    public Color underTint = Color.blue;

    private bool quadGUIOption = false;


    /// <summary>
    /// When true, Awake skips the offset-based camera placement and enables the cameras' Animator,
    /// and Update fires its "next" trigger after each platform change.
    /// </summary>
    public bool thirdPartyCameraMove = false;
    private Animator cameraThirdPartyAnimator = null;

    private PEBossFightManager bossFightManager;

    private PESceneChoiceManager startChoiceManager;

    // ON AWAKE !
    void Awake()
    {
        gameController = PEGameController.GetInstance();
        gameController.SetPlayerMoveInputActive(false);
        gameController.SetCinematicModeOff();

        // Each required reference is checked up front, so a misconfigured scene fails here with a
        // PEException rather than later with a null dereference.
        if (levelData == null)
        {
            throw new PEException("LevelData cannot be null on the Level Controller");
        }
        if (!(levelData is IPELevelData))
        {
            throw new PEException("LevelData is not an interface of ILevelData");
        }
        if (guiIngame == null)
        {
            throw new PEException("GUI in game cannot be null on the Level Controller");
        }
        if (background == null)
        {
            throw new PEException("Background cannot be null on the Level Controller");
        }
        cameras = GameObject.Find(PEValuesMapping.CAMERAS);

        if (cameras == null)
        {
            throw new PEException("Cameras game object not found !");
        }
        gui = guiIngame.GetComponent<PEGUIIngameController>();
        if (gui == null)
        {
            throw new PEException("Cannot find the PEGUIIngameController on the Current GUI");
        }




        this.corpsToBeRemovedFromLine = new List<PEElementInfo>();

        this.possibleMove = new Dictionary<Vector3, bool>();
        // All four walking directions start blocked, while None is mapped to true, so
        // Calculate(PEDirections.None) always passes the possible-move check.
        this.possibleMove.Add(PEDirections.Nord, false);
        this.possibleMove.Add(PEDirections.Est, false);
        this.possibleMove.Add(PEDirections.Sud, false);
        this.possibleMove.Add(PEDirections.West, false);
        this.possibleMove.Add(PEDirections.None, true);

        this.corpsLine = new List<PEElementInfo>();
        this.respawnPoints = new List<PEElementInfo>();
        gameController.SetCurrentLevelController(this);

        this.currentPlatformMap = new List<PEElementInfo>();

        this.platformList = ((IPELevelData)levelData).GetPlatformList().ToArray();
        this.platformPositionOffsets = ((IPELevelData)levelData).GetOffsets().ToArray();

        this.quadGUIOption = ((IPELevelData)levelData).GetQuadGuiOption();


        // The mode decides the starting platform. Secret mode uses the stored secret platform and
        // plays one platform at a time. Boss fight and start choice always start at platform 0 and
        // store that. The normal mode resumes at the controller's current platform.
        if (gameController.IsSecretModeOn())
        {

            this.initLoading = gameController.GetSecretPlatformNumber();

            this.currentPlatform = gameController.GetSecretPlatformNumber();
            this.maxPlatformAtOnce = 1;
            this.guiIngame.GetComponent<PEGUIIngameController>().SetGuiInGame(true);
        }
        else if (gameController.IsBossFightModeOn() || gameController.IsStartChoiceModeOn())
        {

            this.initLoading = 0;

            this.currentPlatform = 0;
            gameController.SetCurrentPlatform(0);
            this.guiIngame.GetComponent<PEGUIIngameController>().SetGuiInGame(true);
        }
        else
        {
            this.initLoading = gameController.GetCurrentPlatform();
            this.currentPlatform = gameController.GetCurrentPlatform();
            this.guiIngame.GetComponent<PEGUIIngameController>().SetGuiInGame(true);
        }

        // Boss fight and start choice scenes must contain their manager object; later calls into
        // these managers have no null check.
        if (gameController.IsBossFightModeOn())
        {
            GameObject bossFightManagerGo = GameObject.Find(PEValuesMapping.BOSS_FIGHT_MANAGER);
            if (bossFightManagerGo != null)
            {
                this.bossFightManager = bossFightManagerGo.GetComponent<PEBossFightManager>();
            }
            else
            {
                throw new PEException("Cannot find the Boss fight manager on the boss fight scene");
            }
        }
        if (gameController.IsStartChoiceModeOn())
        {
            GameObject startChoiceManagerGo = GameObject.Find(PEValuesMapping.START_CHOICE_MANAGER);
            if (startChoiceManagerGo != null)
            {
                this.startChoiceManager = startChoiceManagerGo.GetComponent<PESceneChoiceManager>();
            }
            else
            {
                throw new PEException("Cannot find the Start Choice manager on the Start choice scene");
            }
        }
        if (quadGUIOption)
        {
            gui.SetQuadGUIOption();
        }
        if (!thirdPartyCameraMove)
        {
            this.camerasOffsets = ((IPELevelData)levelData).GetCameraOffsets();
            this.camerasSizes = ((IPELevelData)levelData).GetCameraSize();
            // The unshifted camera position is kept before the platform offset and the
            // per-platform y shift are added to it.
            this.camerasOriginalPosition = cameras.GetComponent<IsoTransform>().Position;


            float yOffset = yOffsetTiles * gameController.GetSnapDistances().y;

            cameras.GetComponent<IsoTransform>().Position = cameras.GetComponent<IsoTransform>().Position + this.camerasOffsets[this.currentPlatform] + new Vector3(0, yOffset * this.currentPlatform, 0);
        }
        if (thirdPartyCameraMove)
        {
            cameraThirdPartyAnimator = cameras.GetComponent<Animator>();
            if (cameraThirdPartyAnimator != null)
            {
                cameraThirdPartyAnimator.enabled = true;
            }
        }

        // The platform scene is added beside the level scene rather than replacing it, and Init
        // runs once loading completes.
        this.loadinOp = SceneManager.LoadSceneAsync(platformList[this.initLoading], LoadSceneMode.Additive);
        this.loadinOp.completed += new System.Action<AsyncOperation>(this.Init);


        this.CamerasMove(this.currentPlatform, true);
    }

    void Update()
    {
        if (this.changePlatform)
        {
            // The fade start time is captured on the first frame of a transition and cleared at
            // its end, so the fade is measured from the first Update after NextPlatform.
            if (!this.fadeStartImeSet)
            {
                fadeStartTime = Time.time;
                this.fadeStartImeSet = true;
            }
            float timeForFading = 1f;
            if (gameController.IsStartChoiceModeOn())
            {
                timeForFading = 0.1f;
            }
            // Since == binds tighter than &, this is CamerasMove(...) & (FadePlatform(...) == 0),
            // and the single & does not short-circuit, so both calls run every frame. The swap
            // below runs only once the camera move returns true and the fade returns 0.
            if (this.CamerasMove(this.currentPlatform + 1, false) & this.FadePlatform(platformList[this.currentPlatform], true, fadeStartTime, timeForFading) == 0)
            {
                // Old platform state is dropped before the next platform is set up. The layer
                // swaps make the next platform current, push the old one to the default layer and,
                // when it exists, mark the one after as next. Example: leaving platform 1 of 5
                // puts 2 on current, 1 on default and 3 on next.
                this.currentPlatformMap.Clear();

                this.respawnPoints.Clear();

                this.totalCompleteRender = 0;
                this.ActivateSceneParticules(platformList[this.currentPlatform + 1]);

                this.SetElementsSceneForLayer(platformList[this.currentPlatform + 1], PEValuesMapping.LAYER_CURRENT, false, this.currentPlatform + 1);

                this.SetElementsSceneForLayer(platformList[this.currentPlatform], PEValuesMapping.LAYER_DEFAULT, false, this.currentPlatform);

                if (platformList.Length > this.currentPlatform + 2)
                {
                    this.SetElementsSceneForLayer(platformList[this.currentPlatform + 2], PEValuesMapping.LAYER_NEXT, false, this.currentPlatform + 2);
                }


                this.changePlatform = false;

                this.fadeStartImeSet = false;

                // The old character is destroyed and a new one is spawned only after
                // currentPlatform is incremented, so spawning, rendering and move checks all use
                // the new platform.
                Destroy(currentPlayableCharacter);
                this.currentPlatform++;

                //  Restore tile which were activate in the PreviousPlatform
                this.CheckStartActivatedTiles();

                this.SpawnACharacter(true);
                this.SpawnElements(true);
                this.Render();

                this.CalculatePossiblePlayerMove();

                if (gameController.GetBuildType() == PEGameController.BuildType.Free
                    && !gameController.IsStartChoiceModeOn() && !gameController.IsBossFightModeOn())
                {
                    gameController.TryAnAd(false);
                }
                if (thirdPartyCameraMove && cameraThirdPartyAnimator != null)
                {
                    cameraThirdPartyAnimator.SetTrigger("next");
                }


                // In boss fight mode the previous platform scene stays loaded.
                if (!gameController.IsBossFightModeOn())
                {
                    SceneManager.UnloadSceneAsync(platformList[this.currentPlatform - 1]);
                }

                // Analytics event names join the chapter name and the platform scene name with a
                // dash.
                string eventName = gameController.GetCurrentChapterName() + "-" + platformList[this.currentPlatform];
                AnalyticsEvent.LevelStart(eventName);
            }
        }

        // The preloaded scene is put under the current one and its particles are stopped;
        // ActivateSceneParticules turns them back on when that platform becomes current.
        if (inGameLoadinOp != null && inGameLoadinOp.isDone)
        {
            this.SetElementsSceneForLayer(inGameDynamicSceneLoaded, PEValuesMapping.LAYER_UNDER, true, newPlatformIndex);
            this.KillSceneParticules(platformList[newPlatformIndex]);
            inGameLoadinOp = null;
            inGameDynamicSceneLoaded = null;
        }


        // A finished render is consumed once. The map is cleaned, moves are recomputed unless a
        // platform change is pending, and the flags are reset for the next Calculate.
        if (waitingForRender && allRenderDone)
        {
            this.CleanCurrentMap();

            if (!changePlatform)
            {
                this.CalculatePossiblePlayerMove();


                if (!this.wasAUnbalencedRender)
                {
                    resolvCount++;
                }

            }

            this.waitingForRender = false;

            this.allRenderDone = false;
            this.wasAUnbalencedRender = false;
            this.totalCompleteRender = 0;

        }
    }

    /// <summary>
    /// Example: with 12 elements in currentPlatformMap, the 12th call sets allRenderDone; with an
    /// empty map the first call already does, since 1 &gt;= 0.
    /// </summary>
    public void NotifyRenderComplete()
    {
        totalCompleteRender++;
        if (totalCompleteRender >= currentPlatformMap.Count)
        {
            this.allRenderDone = true;
        }
    }


    public void CalculatePossiblePlayerMove()
    {
        // Relies on currentPlayableCharacter carrying a PEElementInfo; the None entry of
        // possibleMove is never changed here.
        PEElementInfo characterInfo = this.GetCharacter().GetComponent<PEElementInfo>();

        this.possibleMove[PEDirections.Nord] = this.CanMove(characterInfo, PEDirections.Nord, false);
        this.possibleMove[PEDirections.Est] = this.CanMove(characterInfo, PEDirections.Est, false);
        this.possibleMove[PEDirections.Sud] = this.CanMove(characterInfo, PEDirections.Sud, false);
        this.possibleMove[PEDirections.West] = this.CanMove(characterInfo, PEDirections.West, false);
    }

    public Dictionary<Vector3, bool> GetCurrentPossibleMove()
    {
        return this.possibleMove;
    }

    public bool IsWaitingForRender()
    {
        return this.waitingForRender;
    }

    public void AddRespawnPoint(PEElementInfo respawnPoint)
    {
        this.respawnPoints.Add(respawnPoint);
    }

    public void PushUpDown(PEElementInfo elementToPush, Vector3 direction, float speed)
    {
        // Only Up and Down do anything, and static elements are ignored. The simulated floor,
        // current move and simulated location are set before a standard move render action with
        // the given speed is queued at order 0.
        if (direction == PEDirections.Up && !elementToPush.IsStatic())
        {
            elementToPush.SetSimulatedFloor(elementToPush.Floor + 1);
            elementToPush.SetCurrentMove(PEDirections.Up);
            elementToPush.SetSimulatedLoaction(this.NormalizeCoordinate(elementToPush, false) + PEDirections.Up);

            ((PEGameElement)elementToPush.GetElementActions()).AddRenderAction(PEGameElement.GetStandardMoveAction(PEDirections.Up, speed, 0));

            elementToPush.SetSimulatedFloor(elementToPush.Floor + 1);
        }
        if (direction == PEDirections.Down && !elementToPush.IsStatic())
        {
            elementToPush.SetSimulatedFloor(elementToPush.Floor - 1);
            elementToPush.SetCurrentMove(PEDirections.Down);
            elementToPush.SetSimulatedLoaction(this.NormalizeCoordinate(elementToPush, false) + PEDirections.Down);
            ((PEGameElement)elementToPush.GetElementActions()).AddRenderAction(PEGameElement.GetStandardMoveAction(PEDirections.Down, speed, 0));

            elementToPush.SetSimulatedFloor(elementToPush.Floor - 1);
        }
    }

    public GameObject GetCharacter()
    {
        return this.currentPlayableCharacter;
    }

    public void ResetCurrentPlatform()
    {
        // Reset runs in three steps. This method tears down state and starts unloading the
        // platform scene, ResetSceneUnloaded reloads it, and ResetSceneReloaded rebuilds the
        // character and elements and turns input back on.
        gameController.SetPlayerMoveInputActive(false);
        gameController.PlatformReset();
        PEGameElement.ResetWaitingRoom();
        this.resolvCount = 0;
        this.currentPlayableCharacter.GetComponent<PEMainCharacter>().ResetAll();
        PEGameElement.ResetWaitingRoom();
        PEGameElement.ResetAnimationNotifications();
        Destroy(currentPlayableCharacter);
        this.waitingForRender = false;
        this.allRenderDone = false;
        this.totalCompleteRender = 0;

        AsyncOperation unloading = SceneManager.UnloadSceneAsync(platformList[currentPlatform]);
        unloading.completed += new System.Action<AsyncOperation>(this.ResetSceneUnloaded);

        // These lists are cleared right after the unload is requested, before its completion
        // callback runs.
        this.currentPlatformMap.Clear();

        this.respawnPoints.Clear();

        this.corpsLine.Clear();

        if (gameController.IsBossFightModeOn())
        {
            this.bossFightManager.ResetPlatformNotification();
        }

        if (gameController.IsSecretModeOn())
        {
            GameObject.Find(PEValuesMapping.GO_BG_SECRET_MANAGER).GetComponent<PESecretBackgroundManager>().Reset();
        }

        string eventName = gameController.GetCurrentChapterName() + "-" + platformList[currentPlatform];
        AnalyticsEvent.LevelFail(eventName);
    }

    public void ResetSceneUnloaded(AsyncOperation op)
    {
        // Reloads the scene at currentPlatform, so that index must stay unchanged between the
        // unload and this callback.
        AsyncOperation loading = SceneManager.LoadSceneAsync(platformList[currentPlatform], LoadSceneMode.Additive);
        loading.completed += new System.Action<AsyncOperation>(this.ResetSceneReloaded);
    }

    public void ResetSceneReloaded(AsyncOperation op)
    {

        this.SetElementsSceneForLayer(platformList[currentPlatform], PEValuesMapping.LAYER_CURRENT, true, currentPlatform);

        // The reloaded scene must contain a start tile; otherwise the reset fails with a
        // PEException.
        List<PEElementInfo> startPoint = GetElementInfoForTag(PEValuesMapping.TAG_START_TILE);

        if (startPoint.Count == 0)
        {
            throw new PEException("Cannot find StartPoint Tile");
        }
        //  Restore tile which were activate in the PreviousPlatform
        this.CheckStartActivatedTiles();

        this.SpawnACharacter(true);
        this.SpawnElements(true);
        this.Render();


        this.CalculatePossiblePlayerMove();

        gameController.SetPlayerMoveInputActive(true);
        gui.FadeOut();

        string eventName = gameController.GetCurrentChapterName() + "-" + platformList[currentPlatform];
        AnalyticsEvent.LevelStart(eventName);
    }

    public void NextPlatform()
    {
        this.CleanCurrentMap();

        this.resolvCount = 0;

        // The last platform of the chapter ends the chapter instead of starting a transition.
        if (this.currentPlatform + 1 == platformList.Length)
        {

            if (gameController.GetCurrentChapterNumber() + 1 != PEValuesMapping.MAX_CHAPTER)
            {
                // Discovered and finished counts advance only when the chapter just completed is
                // the newest discovered one, so replaying an older chapter leaves them unchanged;
                // either way play continues at platform 0 of the next chapter.
                if (gameController.GetCurrentChapterNumber() == gameController.GetCurrentDiscoveresdChapter() - 1)
                {
                    gameController.SetDiscoveredChapter(gameController.GetCurrentDiscoveresdChapter() + 1);
                    gameController.SetFinishedChapter(gameController.GetCurrentFinishedChapter() + 1);
                    gameController.SetMostAdvancedPlatform(0);
                }
                gameController.SetCurrentChapterNumber(gameController.GetCurrentChapterNumber() + 1);
                gameController.SetCurrentPlatform(0);
            }
            else
            {
                // In the final chapter, the first completion only unlocks the boss. Completing the
                // boss scene itself marks it finished and leads to the end cinematic instead of
                // the start scene.
                if (!gameController.IsBossAccessible())
                {
                    gameController.SetBossAccessible(true);
                }
                else if (gameController.GetCurrentChapterName().Equals(PEValuesMapping.SCENENAME_BOSS))
                {
                    gameController.SetBossLevelFinished(true);

                    string eventNamee = gameController.GetCurrentChapterName() + "-" + platformList[currentPlatform];
                    AnalyticsEvent.LevelComplete(eventNamee);

                    gui.SetNextSceneToLoad(PEValuesMapping.SCENENAME_CINEMATIC_END1);
                    gameController.SetCurrentPlatform(10);
                    gameController.SetBossBeaten(false);
                    gui.FadeIn();
                    return;
                }
            }

            string eventName = gameController.GetCurrentChapterName() + "-" + platformList[currentPlatform];
            AnalyticsEvent.LevelComplete(eventName);

            gameController.SetEndOfChapter(true);
            gui.SetNextSceneToLoad(PEValuesMapping.SCENENAME_START);
            gui.FadeIn();
            return;
        }
        else if (gameController.GetBuildType() == PEGameController.BuildType.Lite && (this.currentPlatform + 1 >= gameController.playablePlatformsOnLite))
        {

            // In the Lite build, reaching playablePlatformsOnLite loads the premium ad scene
            // instead of moving on.
            UnityEngine.SceneManagement.SceneManager.LoadScene(PEValuesMapping.SCENENAME_ADMOB_PREMIUM_AD);
            return;
        }


        foreach (PEElementInfo actor in this.corpsLine)
        {
            this.DestroyCorps(actor, true);
        }

        this.corpsLine.Clear();

        // Saved progress moves only in the normal mode; boss fight and start choice report the
        // change to their managers instead.
        if (!gameController.IsSecretModeOn() && !gameController.IsBossFightModeOn() && !gameController.IsStartChoiceModeOn())
        {
            gameController.SetCurrentPlatform(this.currentPlatform + 1);
            gameController.CheckMostAdvancedPlatform(this.currentPlatform + 1);
        }

        if (gameController.IsBossFightModeOn())
        {
            this.bossFightManager.ChangePlatformNotification(currentPlatform + 1);
        }
        if (gameController.IsStartChoiceModeOn())
        {
            this.startChoiceManager.ChangePlatformNotification(currentPlatform + 1);

        }

        this.newPlatformIndex = this.currentPlatform + this.maxPlatformAtOnce;

        // Near the end of platformList no preload starts, because the index would fall outside the
        // list.
        if (this.newPlatformIndex < this.platformList.Length)
        {
            inGameLoadinOp = SceneManager.LoadSceneAsync(platformList[newPlatformIndex], LoadSceneMode.Additive);
            inGameDynamicSceneLoaded = platformList[newPlatformIndex];
        }

        // Particles and every Animator in the platform being left are stopped before the camera
        // move and fade begin.
        this.KillSceneParticules(this.platformList[this.currentPlatform]);

        GameObject[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            if (go.scene.name == platformList[this.currentPlatform])
            {
                this.DisableAnimatorRecursively(go);
            }
        }

        // From here on, Update drives the transition, and the render count starts again from zero.
        this.changePlatform = true;
        this.totalCompleteRender = 0;

        string eventNamee1 = gameController.GetCurrentChapterName() + "-" + platformList[currentPlatform];
        AnalyticsEvent.LevelComplete(eventNamee1);

    }
    public void GoToSecretPlatform()
    {
        gui.SetNextSceneToLoad(PEValuesMapping.SCENENAME_SECRET);
        gui.FadeIn();
    }
    public void BackFomSecretPlatform()
    {
        gui.SetNextSceneToLoad(gameController.GetCurrentChapterName());
        gui.FadeIn();
    }

    public int GetResolveCount()
    {
        return this.resolvCount;
    }

    public UnityEngine.SceneManagement.Scene GetCurrentPlatformScene()
    {
        return SceneManager.GetSceneByName(platformList[this.currentPlatform]);
    }
    public PEGUIIngameController GetInGameGUIController()
    {
        return this.gui;
    }

    public void Calculate(Vector3 characterMoveDirection)
    {
        // A move request is dropped while a render is pending or when its direction is blocked.
        if (!this.waitingForRender && this.possibleMove[characterMoveDirection])
        {
            bool unbalenceNeeded = this.PreCheckForUnblancedMove(characterMoveDirection);

            if (!unbalenceNeeded)
            {
                if (gameController.IsBossFightModeOn())
                {
                    this.bossFightManager.CalculateNotification(resolvCount);
                }
                // Elements spawn first, and SpawnElements' result tells CalculateMoves whether a
                // respawn is involved.
                bool needRespawn = SpawnElements(false);
                CalculateMoves(characterMoveDirection, needRespawn);

                if (respawnNeeded)
                {
                    SpawnACharacter(false);
                }


            }
            else
            {
                // For an unbalanced move, the character only turns, plays its unbalanced animation
                // and waits 0.7 seconds; no element moves, and the flag keeps this render out of
                // resolvCount.
                PEMainCharacter actions = (PEMainCharacter)currentPlayableCharacter.GetComponent<PEElementInfo>().GetElementActions();

                actions.SetFirstTry(characterMoveDirection);

                actions.AddRenderAction(
                    PEMainCharacter.GetSetCharacterDirection(characterMoveDirection, 0));
                actions.AddRenderAction(PEMainCharacter.GetAnimationActionUnbalanced(0));
                actions.AddRenderAction(PEGameElement.GetTimeWaitAction(0.7f, 0));
                this.wasAUnbalencedRender = true;
            }
            // Both branches end in a render, so waitingForRender blocks further input until every
            // element has reported back.
            this.Render();
        }
    }

    public void Render()
    {
        // The flag is set before any element renders, so a completion reported during the loop
        // still belongs to this render.
        this.waitingForRender = true;

        foreach (PEElementInfo currentObjInfo in this.currentPlatformMap)
        {
            ((PEGameElement)currentObjInfo.GetElementActions()).Render();

        }
    }



    /// <summary>
    /// Non-static elements standing on an activator tile trigger it and mark it occupied, and those
    /// standing on breaking ground leave it broken, so the platform starts in the state its layout
    /// implies.
    /// </summary>
    private void CheckStartActivatedTiles()
    {

        List<PEElementInfo> infos = this.GetElementInfoIsStatic(false);

        foreach (PEElementInfo info in infos)
        {
            PEElementInfo belowElement = this.GetBelowElement(info, false);

            if (belowElement != null)
            {
                if (belowElement.gameObject.tag == PEValuesMapping.TAG_ACTIVATOR_TILE)
                {
                    this.TriggerActivator(belowElement, true);
                    ((PEActivatorTile)belowElement.GetElementActions()).SetSomthingInIt(true);
                }

                if (belowElement.gameObject.tag == PEValuesMapping.TAG_GROUND_BREAKING)
                {

                    ((PEGroundBreakTile)belowElement.GetElementActions()).SetBreaked();

                }
            }
        }
    }


    /// <summary>
    /// Only the current layer shows sprites in white with animators running. Every other layer gets
    /// underTint and stopped animators, except door-end complements in boss fight mode, which keep
    /// animating. Children are handled by recursion.
    /// </summary>
    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;
        Animator anim = obj.GetComponent<Animator>();
        if (LayerMask.LayerToName(newLayer) == PEValuesMapping.LAYER_CURRENT)
        {
            if (obj.GetComponent<SpriteRenderer>() != null)
            {
                obj.GetComponent<SpriteRenderer>().color = Color.white;
            }
            if (anim != null)
            {
                anim.enabled = true;
            }

        }
        else
        {

            if (anim != null)
            {
                if (gameController.IsBossFightModeOn()
                    && anim.gameObject.GetComponent<PEDoorTileEndComplement>() != null
                    )
                {

                    anim.enabled = true;
                }
                else
                {
                    anim.enabled = false;
                }
            }
            if (obj.GetComponent<SpriteRenderer>() != null)
            {
                obj.GetComponent<SpriteRenderer>().color = underTint;
            }
        }


        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    private void KillSceneParticules(string sceneName)
    {
        // FindObjectsOfType returns only active objects, so particle systems that are already
        // deactivated are skipped.
        GameObject[] allObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            if (go.scene.name == sceneName)
            {
                ParticleSystem part = go.GetComponent<ParticleSystem>();
                if (part != null)
                {
                    part.Stop();
                    part.gameObject.SetActive(false);
                }
            }
        }
    }
    private void ActivateSceneParticules(string sceneName)
    {
        // Resources.FindObjectsOfTypeAll also returns inactive objects, which lets this find the
        // particle systems that KillSceneParticules deactivated; the scene name filter limits it
        // to the named scene.
        GameObject[] allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
        foreach (GameObject go in allObjects)
        {
            if (go.scene.name == sceneName)
            {
                ParticleSystem part = go.GetComponent<ParticleSystem>();
                if (part != null)
                {
                    part.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// CascadeArrowLine and ShowArrowLineAndContinue call each other, walking cell by cell along
    /// the direction; the result is true only when the line is stopped by the character.
    /// </summary>
    private bool CascadeArrowLine(PEElementInfo info, Vector3 direction)
    {

        List<PEElementInfo> infos = this.GetInfosForCoordinate(info.GetComponent<IsoTransform>().Position, true);

        foreach (PEElementInfo currentInfo in infos)
        {

            // Arrow effects and non-obstacles never stop the line. For any other obstacle,
            // ArrowProcessObstacle decides, and a false result ends the walk.
            if (currentInfo != null && currentInfo.tag != PEValuesMapping.TAG_FX_ARROW
                 && currentInfo.IsAnObstacle())
            {
                bool breakCurrentLine = this.ArrowProcessObstacle(currentInfo);
                if (!breakCurrentLine)
                {
                    if (currentInfo.tag == PEValuesMapping.TAG_CHARACTER)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        return this.ShowArrowLineAndContinue(info, direction);
    }

    public PERenderAction GetCharacterMove()
    {
        return this.characterMove;
    }

    private bool ShowArrowLineAndContinue(PEElementInfo info, Vector3 direction)
    {
        // On an arrow effect cell, the line animation at order 1 waits for the character's move at
        // order 0 when there is one, and that wait is added only once per cell.
        if (info.tag == PEValuesMapping.TAG_FX_ARROW)
        {
            if (this.characterMove != null && !((PEArrowTrace)info.GetElementActions()).IsAWaitingActionExistForOrder(0))
            {
                ((PEArrowTrace)info.GetElementActions()).AddRenderAction(PEGameElement.GetStandarddWaitForAction(this.characterMove, 0));
            }
            ((PEArrowTrace)info.GetElementActions()).AddRenderAction(PEArrowTrace.GetArrowLinesAnimation(direction, 1));
        }

        // The walk ends when the next cell yields no element or holds a corpse.
        PEElementInfo nextInfo = this.GetInfoForCoordinate(this.NormalizeCoordinate(info, false) + direction, false, PEValuesMapping.TAG_FX_ARROW, true);

        // Corps already dead not sending aRROW LINE
        if (nextInfo != null && nextInfo.gameObject.tag != PEValuesMapping.TAG_CORPS)
        {
            return this.CascadeArrowLine(nextInfo, direction);
        }
        return false;
    }
}
