/*
 * Runs the start menu: a vertical stack of screens (settings, main, five chapters) that the player
 * slides between, plus volume settings and level loading. Start restores saved audio levels,
 * gathers animators and foreground managers from the screen hierarchy by path, configures level
 * and boss buttons from saved progress, and picks the first screen by whether the player returns
 * from a level, ended a chapter or sees the menu for the first time. Button handlers only arm a
 * move. Update then runs it, after a delay on main and settings or once LaunchScreenMove is called
 * on chapter screens, easing the container over transitionScreenSecond before updating
 * currentScreen and currentChapterNumber. Level loads hand the chosen chapter and platform to the
 * game controller, then fade to the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class PEGUIStartMenuV2 : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of one screen slide; Update divides elapsed time by it to get a 0 to 1
    /// progress value.
    /// </summary>
    public double transitionScreenSecond;
    /// <summary>
    /// Distance one slide moves the screens container: added when going to the next screen,
    /// subtracted when going to the previous one.
    /// </summary>
    public float verticalHeightRef = 1080;
    public GameObject screens;
    public AudioMixer masterMixer;
    public bool bypassSaveGame;

    /// <summary>
    /// Delay in seconds between a next or previous press on main or settings and the start of the
    /// slide.
    /// </summary>
    public double waitTimeForMove;

    public GameObject bossButon;
    public PEElementAudio sampleSFX;

    private bool movingVerticallyUp;
    private bool movingVerticallyDown;
    /// <summary>
    /// Start of the running slide, read from DateTime.Now, so slide timing ignores Time.timeScale.
    /// </summary>
    private DateTime moveTimeStamp;
    /// <summary>
    /// Container y when a slide starts; MoveVerticalCoordinate offsets from it, so each slide is
    /// relative to where the last one ended. It is still zero when Start places a chapter screen,
    /// so chapter n lands at y = n × verticalHeightRef.
    /// </summary>
    private float screenRefVerticalPosition;

    private ScreensName currentScreen;
    /// <summary>
    /// Direction chosen by the last chapter-screen button; LaunchScreenMove reads it to pick next
    /// or previous.
    /// </summary>
    private bool prepareDownMove;
    /// <summary>
    /// 1-based chapter of the shown chapter screen, 0 on main; per-chapter lists are read at this
    /// value minus one, so it must be 1 to 5 whenever AnimationsIn or AnimationsOut runs.
    /// </summary>
    private int currentChapterNumber;
    private PESupervisorAudio audioSupervisor;

    public string linkAndroidDefault = "www.studio.example";
    public string linkiOSDefault = "www.studio.example";
    /// <summary>
    /// Filled from the two default links in Start.
    /// </summary>
    public string premiumAdLinkAndroid { private set; get; }
    public string premiumAdLinkIOS { private set; get; }

    /// <summary>
    /// Set once a level load starts so LaunchScreenMove stops sliding screens.
    /// </summary>
    private bool enteringLevel;
    /// <summary>
    /// These flags arm a delayed slide from main or settings; Update starts it once waitTimeForMove
    /// has passed since waitForMoveTimeStamp.
    /// </summary>
    private bool waitForDownMove;
    private bool waitForUpMove;
    private DateTime waitForMoveTimeStamp;
    /// <summary>
    /// Set by every navigation and loading handler to reject further presses; cleared only when a
    /// slide finishes in Update.
    /// </summary>
    private bool ignoreButton;

    /// <summary>
    /// True while the next VolumeFXChanged call should skip playing the sample sound.
    /// </summary>
    private bool avoidSFXPlay;
    

    private PEGUIStartMenuLoader menuLoader;
    private PEGameController gameController;

    /// <summary>
    /// One entry per chapter, added in chapter order, so chapter n sits at index n - 1.
    /// </summary>
    private List<Animator> listAnimatorsPersephone = new List<Animator>();
    private List<Animator> listAnimatorsAuraStele = new List<Animator>();
    private List<Animator> listAnimatorsAnimStele = new List<Animator>();
    /// <summary>
    /// Order follows ScreensName: settings, main, then chapters 1 to 5, so (int)currentScreen
    /// indexes it directly.
    /// </summary>
    private List<Animator> listAnimatorForeground = new List<Animator>();
    private List<Animator> listAnimatorPillar = new List<Animator>();
    /// <summary>
    /// Main at index 0, then chapters 1 to 5, so a 1-based chapter number indexes it directly.
    /// </summary>
    private List<PEGUIMenuForeGroundManager> listForeGroundManager = new List<PEGUIMenuForeGroundManager>();

    /// <summary>
    /// Must agree with the chapter entries of ScreensName and the ChapitreNMenu children looked up
    /// in Start.
    /// </summary>
    private int numberOfChapter = 5;

    /// <summary>
    /// Declaration order matters: values index listAnimatorForeground, and neighbouring screens are
    /// the value plus or minus one.
    /// </summary>
    private enum ScreensName
    {
        settings, main, chapter1, chapter2, chapter3, chapter4, chapter5
    }

    private void Start()
    {
        premiumAdLinkAndroid = linkAndroidDefault;
        premiumAdLinkIOS = linkiOSDefault;

        // The controller must be fetched first; the menu loader and every saved value below come
        // from it.
        gameController = PEGameController.GetInstance();
        menuLoader = gameController.GetMenuLoader();
        currentScreen = ScreensName.main;
        audioSupervisor = GameObject.Find("AudioFX").GetComponent<PESupervisorAudio>();


        //Volumes Init

        float lvl = gameController.GetCurrentMusicLvl();
        // The saved music level is pushed into its slider.
        Slider slider = GameObject.Find(PEValuesMapping.SLIDER_MUSIC).GetComponent<Slider>();
        slider.value = lvl;

        lvl = gameController.GetCurrentSFXLvl();
        slider = GameObject.Find(PEValuesMapping.SLIDER_SFX).GetComponent<Slider>();

        // When the saved level is not the slider maximum, the assignment below can raise the
        // slider's change callback; the flag stops VolumeFXChanged from playing the sample sound
        // for that one call.
        if(lvl != slider.maxValue)
            avoidSFXPlay = true;

        slider.value = lvl;

        // Settings is added before main so indexes line up with ScreensName.
        listAnimatorForeground.Add(screens.transform.Find("SettingsMenu/ForeGround").GetComponent<Animator>());

        listAnimatorForeground.Add(screens.transform.Find("MainMenu/ForeGround").GetComponent<Animator>());
        listForeGroundManager.Add(screens.transform.Find("MainMenu/ForeGround").GetComponent<PEGUIMenuForeGroundManager>());

        // Children are found by name, e.g. chapter 2 reads "Chapitre2Menu/ForeGround/Persephone"
        // and "Chapitre2Menu/LevelsChapter2/LvlPillar"; a missing child returns null and the
        // chained call throws.
        for (int chapterNumber = 1; chapterNumber <= numberOfChapter; chapterNumber++)
        {
            Transform tr = screens.transform.Find("Chapitre" + chapterNumber + "Menu");

            listAnimatorsPersephone.Add(tr.Find("ForeGround/Persephone").GetComponent<Animator>());
            listAnimatorsAuraStele.Add(tr.Find("ForeGround/AuraStele").GetComponent<Animator>());
            listAnimatorsAnimStele.Add(tr.Find("ForeGround/Anm_stele").GetComponent<Animator>());

            listAnimatorForeground.Add(tr.Find("ForeGround").GetComponent<Animator>());
            listAnimatorPillar.Add(tr.Find("LevelsChapter" + chapterNumber + "/LvlPillar").GetComponent<Animator>());

            listForeGroundManager.Add(tr.Find("ForeGround").GetComponent<PEGUIMenuForeGroundManager>());
        }

        // With bypass every chapter is marked discovered and button setup from save data is
        // skipped.
        if (bypassSaveGame)
        {
            gameController.SetDiscoveredChapter(PEValuesMapping.MAX_CHAPTER);
        }
        else
        {
            // Each level button group is set from the discovered chapter count and the furthest
            // platform reached.
            foreach (PEGUIMenuLevelButtonManager buttonManager in GetComponentsInChildren<PEGUIMenuLevelButtonManager>())
            {
                buttonManager.ConfigureButtons(gameController.GetCurrentDiscoveresdChapter(), gameController.GetMostAdvancedPlatform());
            }

            foreach (PEGUIMenuForeGroundManager foreGroundManager in GetComponentsInChildren<PEGUIMenuForeGroundManager>())
            {
                // The main menu foreground is skipped; only chapter foregrounds get chapter-based
                // configuration.
                if(foreGroundManager.transform.parent.gameObject.name.Equals("MainMenu"))
                    continue;

                foreGroundManager.ConfigureButtons(gameController.GetCurrentDiscoveresdChapter());
            }

            //Boss button states
            if (bossButon != null && gameController.IsBossAccessible())
            {
                bossButon.GetComponent<Button>().enabled = true;
                bossButon.GetComponent<Button>().interactable = true;

                Image[] images = bossButon.GetComponentsInChildren<Image>();

                // GetComponentsInChildren lists the button's own Image first when it has one, so
                // starting at 1 leaves that image as it is and enables the rest.
                for (int i = 1; i < images.Length; i++)
                {
                    images[i].enabled = true;
                }

                if (!gameController.IsBossLevelFinished())
                {
                    // Particles are added only while the boss level is unfinished; passing false
                    // keeps the prefab's local layout under the button.
                    GameObject ps = (GameObject)Instantiate(Resources.Load("levelButtonParticles"));
                    ps.transform.SetParent(bossButon.transform, false);

                    // The arrival animation plays once; the seen flag is stored right after
                    // triggering it.
                    if (!gameController.IsBossButtonAnimationSeen())
                    {
                        bossButon.GetComponent<Animator>().SetTrigger(PEValuesMapping.ANIMATOR_PROP_BOSSMENU);
                        gameController.SetBossButtonAnimationSeen(true);
                    }
                }
            }
        }

        

        // The stored chapter number is 0-based (ConfigureAndLoadLevel stores 0 to 4), so +1
        // converts it to the 1-based numbering the screens use.
        if (gameController.IsEndOfChapter())
        {
            // The chapter counts as newly reached when its number equals the discovered count and
            // no platform in it is recorded yet, or when save data is bypassed. It then gets the
            // first-arrival pillar and its own plant growth, and LaunchPlantInAnimation skips it.
            // Example: stored 1, discovered 2, platform 0 opens chapter 2 as new.
            if((bypassSaveGame || ((gameController.GetCurrentChapterNumber() + 1 == gameController.GetCurrentDiscoveresdChapter()) && gameController.GetMostAdvancedPlatform() == 0)))
            {
                PositionAndConfigureScreens(gameController.GetCurrentChapterNumber()+1, true);

                listForeGroundManager[gameController.GetCurrentChapterNumber() + 1].LaunchPlantsGrowthAnimation();
                LaunchPlantInAnimation(1, gameController.GetCurrentChapterNumber() + 1);
            }
            else
            {
                // Known chapter: the pillar starts in place instead of playing its first arrival.
                PositionAndConfigureScreens(gameController.GetCurrentChapterNumber()+1, true, true);
                LaunchPlantInAnimation();
            }
        }
        else if (gameController.IsReturnFromLevel())
        {
            // Returning from a level reopens that level's chapter screen directly, with no slide.
            PositionAndConfigureScreens(gameController.GetCurrentChapterNumber()+1);

            LaunchPlantInAnimation();
            // Cleared so the next menu load is not treated as a return.
            gameController.SetReturnFromLevel(false);
        }
        else if (!gameController.IsMainMenuSeen())
        {
            // First visit: the main foreground starts in place, its plants grow once and the seen
            // flag is stored.
            listAnimatorForeground[1].SetTrigger("InitOn");

            listForeGroundManager[0].LaunchPlantsGrowthAnimation();
            PEGameController.GetInstance().SetMainMenuSeen(true);

            if (bypassSaveGame)
            {
                // With bypass, chapter 1 is left out of the plant animation (start index 2).
                LaunchPlantInAnimation(2);
            }
        }
        else
        {
            listAnimatorForeground[1].SetTrigger("InitOn");

            LaunchPlantInAnimation();
        }

        // The main foreground's plants follow chapter 1's secrets.
        if(!gameController.IsSecretsForChapterCompleted(1))
            listForeGroundManager[0].LaunchPlantsInAnimation();

        // Runs last, after the starting screen is placed.
        InitializeMenuAndFade();
    }

    void Update()
    {
        // A running slide takes priority over a pending delayed move.
        if (movingVerticallyUp || movingVerticallyDown)
        {
            RectTransform rectTransform = screens.GetComponent<RectTransform>();

            TimeSpan elapsed = DateTime.Now - moveTimeStamp;

            // Once the duration is reached, the container snaps to the exact full offset so no
            // partial step is left, then screen state updates and buttons work again.
            if (elapsed.TotalSeconds >= transitionScreenSecond)
            {
                if (movingVerticallyDown)
                {
                    MoveVerticalCoordinate(rectTransform, verticalHeightRef);
                    movingVerticallyDown = false;

                    ChangeCurrentScreenAndLaunchAnimations(true);
                }
                else
                {
                    MoveVerticalCoordinate(rectTransform, -verticalHeightRef);
                    movingVerticallyUp = false;

                    ChangeCurrentScreenAndLaunchAnimations(false);
                }
                ignoreButton = false;
            }
            else
            {
                // Progress t, from 0 at the start of the slide toward 1.
                float animValue = (float)elapsed.TotalSeconds / (float)transitionScreenSecond;

                // Smootherstep 6t^5 - 15t^4 + 10t^3 starts and ends with zero speed; t = 0.5 gives
                // 0.125 × (0.5 × (3 - 15) + 10) = 0.5, half the height.
                float blend = (animValue * animValue * animValue * (animValue * (6f * animValue - 15f) + 10f));

                float blenderHeight = blend * verticalHeightRef;

                // Next adds the eased offset and previous subtracts it, matching the final snap
                // above.
                if (movingVerticallyDown)
                {
                    MoveVerticalCoordinate(rectTransform, blenderHeight);
                }
                else
                {
                    MoveVerticalCoordinate(rectTransform, -blenderHeight);
                }
            }
        }
        else if (waitForDownMove || waitForUpMove)
        {
            // Delay over: trigger the animations for both screens, then start the slide.
            if (waitForMoveTimeStamp.AddSeconds(waitTimeForMove) < DateTime.Now)
            {              
                if (waitForDownMove)
                {
                    // The first time chapter 1 is opened from main, its pillar plays
                    // "FirstArrival" and its plants grow; the stored flag stops this repeating.
                    if (currentScreen == ScreensName.main)
                    {
                        if (PEGameController.GetInstance().IsFirstChapterDiscovered())
                        {
                            listAnimatorForeground[(int)currentScreen + 1].SetTrigger("ArrivesUp");
                            listAnimatorPillar[0].SetTrigger("ArrivesUp");
                        }
                        else
                        {
                            listAnimatorForeground[(int)currentScreen + 1].SetTrigger("ArrivesUp");
                            listAnimatorPillar[0].SetTrigger("FirstArrival");

                            screens.transform.Find("Chapitre1Menu/ForeGround").GetComponent<PEGUIMenuForeGroundManager>().LaunchPlantsGrowthAnimation();

                            PEGameController.GetInstance().SetFirstChapterDiscovered(true);
                        }

                        // The outgoing screen leaves while the incoming one arrives, then the
                        // slide begins.
                        listAnimatorForeground[(int)currentScreen].SetTrigger("MoveDown");
                        NextScreen();
                    }
                    else if (currentScreen == ScreensName.settings)
                    {
                        // From settings the next screen is main, which has no pillar to animate.
                        listAnimatorForeground[(int)currentScreen + 1].SetTrigger("ArrivesUp");

                        listAnimatorForeground[(int)currentScreen].SetTrigger("MoveDown");
                        NextScreen();
                    }
                    waitForDownMove = false;
                }
                else
                {
                    // Up moves are only armed from main, so this always leads to settings.
                    listAnimatorForeground[(int)currentScreen].SetTrigger("MoveUp");
                    listAnimatorForeground[(int)currentScreen - 1].SetTrigger("ArrivesDown");
                    PreviousScreen();
                    waitForUpMove = false;
                }
                // The transition sound plays for both directions.
                audioSupervisor.PlayClip(PEValuesMapping.INTERSCREEN_AUDIO);
            }
        }
    }

    /// <summary>
    /// Records the start point and time; Update moves the container and finishes the transition.
    /// </summary>
    public void NextScreen()
    {
        screenRefVerticalPosition = screens.GetComponent<RectTransform>().localPosition.y;
        movingVerticallyDown = true;
        moveTimeStamp = DateTime.Now;
    }

    public void PreviousScreen()
    {
        screenRefVerticalPosition = screens.GetComponent<RectTransform>().localPosition.y;
        movingVerticallyUp = true;
        moveTimeStamp = DateTime.Now;
    }

    /// <summary>
    /// Main and settings wait waitTimeForMove before sliding. Chapter screens play their out
    /// animations and pillar exit now, and the slide starts only when LaunchScreenMove is called.
    /// Either way further presses are ignored until the slide ends.
    /// </summary>
    public void PrepareNextScreen()
    {
        if (ignoreButton)
            return;

        if (currentScreen == ScreensName.main || currentScreen == ScreensName.settings)
        {
            waitForMoveTimeStamp = DateTime.Now;
            waitForDownMove = true;
        }
        else
        {
            prepareDownMove = true;
            AnimationsOut();
            // The current chapter's pillar, at index chapter number minus one.
            listAnimatorPillar[currentChapterNumber - 1].SetTrigger("MoveDown");
        }
        ignoreButton = true;
    }

    /// <summary>
    /// Mirrors PrepareNextScreen; on main the pending up move leads to settings.
    /// </summary>
    public void PreparePreviousScreen()
    {
        if (ignoreButton)
            return;

        if (currentScreen == ScreensName.main)
        {
            waitForMoveTimeStamp = DateTime.Now;
            waitForUpMove = true;
        }
        else
        {
            // False makes LaunchScreenMove slide up.
            prepareDownMove = false;
            AnimationsOut();
            listAnimatorPillar[currentChapterNumber - 1].SetTrigger("MoveUp");
        }
        ignoreButton = true;
    }

    /// <summary>
    /// Starts the slide armed by a chapter screen's Prepare call, with prepareDownMove setting the
    /// direction.
    /// </summary>
    public void LaunchScreenMove()
    {
        if (enteringLevel)
            return;

        audioSupervisor.PlayClip(PEValuesMapping.INTERSCREEN_AUDIO);

        if (prepareDownMove)
        {
            listAnimatorForeground[(int)currentScreen + 1].SetTrigger("ArrivesUp");
            // Index currentChapterNumber is the next chapter's pillar; e.g. from chapter 2, index
            // 2 is chapter 3's pillar.
            listAnimatorPillar[(currentChapterNumber + 1) - 1].SetTrigger("ArrivesUp");

            listAnimatorForeground[(int)currentScreen].SetTrigger("MoveDown");

            NextScreen();
        }
        else
        {
            // True on every chapter screen except chapter 1, whose previous screen is main and has
            // no pillar. E.g. from chapter 3, index 1 is chapter 2's pillar.
            if (((int)currentScreen - 1 != (int)ScreensName.chapter1 - 1))
                listAnimatorPillar[(currentChapterNumber - 1) - 1].SetTrigger("ArrivesDown");
            listAnimatorForeground[(int)currentScreen - 1].SetTrigger("ArrivesDown");

            listAnimatorForeground[(int)currentScreen].SetTrigger("MoveUp");

            PreviousScreen();
        }
    }

    /// <summary>
    /// Music slider handler: the value is used directly as the mixer parameter, except the slider
    /// minimum, which maps to -80, the mixer's silent floor. The level is then saved.
    /// </summary>
    public void VolumeMusicChanged(float newValue)
    {

        Slider rootSlider = GameObject.Find(PEValuesMapping.SLIDER_MUSIC).GetComponent<Slider>();

        if (rootSlider.minValue == newValue)
        {
            masterMixer.SetFloat(PEValuesMapping.AUDIOMIXER_PARAMETER_MVOLUME, -80);
        }
        else
        {
            masterMixer.SetFloat(PEValuesMapping.AUDIOMIXER_PARAMETER_MVOLUME, newValue);
        }

        PEGameController.GetInstance().SetCurrentMusicLvl(newValue);
    }

    /// <summary>
    /// Same for effects, and plays the sample clip so the player hears the new level, unless the
    /// flag set in Start asks to skip this one call.
    /// </summary>
    public void VolumeFXChanged(float newValue)
    {

        Slider rootSlider = GameObject.Find(PEValuesMapping.SLIDER_SFX).GetComponent<Slider>();

        if (rootSlider.minValue == newValue)
        {
            masterMixer.SetFloat(PEValuesMapping.AUDIOMIXER_PARAMETER_SFXVOLUME, -80);
            // Reaching the minimum also clears a pending skip.
            avoidSFXPlay = false;
        }
        else
        {
            masterMixer.SetFloat(PEValuesMapping.AUDIOMIXER_PARAMETER_SFXVOLUME, newValue);

            if (avoidSFXPlay)
            {
                avoidSFXPlay = false;
            }
            else
            {
                // The sample is stopped before replaying so each change restarts it.
                sampleSFX.StopAudio();
                sampleSFX.PlayClip();
            }
        }

        PEGameController.GetInstance().SetCurrentSFXLvl(newValue);
    }

    public void SetUseQuadGUI(bool use)
    {
        PEGameController.GetInstance().SetUseQuadGUI(use);
    }

    public void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Only id 1 maps to a scene, but every id sets ignoreButton.
    /// </summary>
    public void LoadCinematic(int id)
    {
        if (ignoreButton)
            return;

        if (id == 1)
        {
            ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_CINEMATIC_1, 0, 0);
        }

        ignoreButton = true;
    }

    public void LoadLevel(int index)
    {
        if (ignoreButton)
            return;

        // Buttons pass 1-based level numbers; the stored platform is 0-based.
        index--;

        // The chapter is passed 0-based, e.g. the chapter3 screen passes 2.
        switch (currentScreen)
        {
            case ScreensName.chapter1:
                ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_CHAPTER_1, 1-1, index);
                break;
            case ScreensName.chapter2:
                ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_CHAPTER_2, 2-1, index);
                break;
            case ScreensName.chapter3:
                ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_CHAPTER_3, 3-1, index);
                break;
            case ScreensName.chapter4:
                ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_CHAPTER_4, 4-1, index);
                break;
            case ScreensName.chapter5:
                ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_CHAPTER_5, 5-1, index);
                break;
        }

        ignoreButton = true;
    }

    public void LoadSecret(int index)
    {
        if (ignoreButton)
            return;

        // -1 tells ConfigureAndLoadLevel to use secret mode; index selects the secret.
        ConfigureAndLoadLevel(PEValuesMapping.SCENENAME_SECRET, -1, index);
        ignoreButton = true;
    }

    public void LoadCredit()
    {
        if (ignoreButton)
            return;

        menuLoader.CallFadeIn(PEValuesMapping.SCENENAME_CREDIT);

        ignoreButton = true;
    }

    public void LoadBoss()
    {
        if (ignoreButton)
            return;

        // 4 is the 0-based number of the fifth chapter, as ConfigureAndLoadLevel stores it.
        gameController.SetCurrentChapterNumber(4);
        menuLoader.CallFadeIn(PEValuesMapping.SCENENAME_BOSS);

        ignoreButton = true;
    }

    public void GoToPremium()
    {
        // Unity RemoteSettings value under this key, or linkAndroidDefault when none is set.
        string url = RemoteSettings.GetString("premiumAdLinkAndroid", linkAndroidDefault);
        Application.OpenURL(url);
    }

    /// <summary>
    /// Only y changes, offset from screenRefVerticalPosition rather than from the current y.
    /// </summary>
    private void MoveVerticalCoordinate(RectTransform rectTransform, float verticalCoordinate)
    {
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, screenRefVerticalPosition + verticalCoordinate, rectTransform.localPosition.z);
    }

    /// <summary>
    /// Called when a slide ends; moves currentScreen one step in the given direction and keeps
    /// currentChapterNumber in step (0 on main, unchanged on settings). Chapter screens then get
    /// their in animations.
    /// </summary>
    private void ChangeCurrentScreenAndLaunchAnimations(bool next)
    {
        switch (currentScreen)
        {
            case ScreensName.settings:
                currentScreen = ScreensName.main;
                break;
            case ScreensName.main:
                if (next)
                {
                    currentScreen = ScreensName.chapter1;
                    currentChapterNumber = 1;
                }
                else
                {
                    currentScreen = ScreensName.settings;
                }
                break;
            case ScreensName.chapter1:
                if (next)
                {
                    currentScreen = ScreensName.chapter2;
                    currentChapterNumber = 2;
                }
                else
                {
                    currentScreen = ScreensName.main;
                    currentChapterNumber = 0;
                }
                break;
            case ScreensName.chapter2:
                if (next)
                {
                    currentScreen = ScreensName.chapter3;
                    currentChapterNumber = 3;
                }
                else
                {
                    currentScreen = ScreensName.chapter1;
                    currentChapterNumber = 1;
                }
                break;
            case ScreensName.chapter3:
                if (next)
                {
                    currentScreen = ScreensName.chapter4;
                    currentChapterNumber = 4;
                }
                else
                {
                    currentScreen = ScreensName.chapter2;
                    currentChapterNumber = 2;
                }
                break;
            case ScreensName.chapter4:
                if (next)
                {
                    currentScreen = ScreensName.chapter5;
                    currentChapterNumber = 5;
                }
                else
                {
                    currentScreen = ScreensName.chapter3;
                    currentChapterNumber = 3;
                }
                break;
            // The last screen can only go back.
            case ScreensName.chapter5:
                currentScreen = ScreensName.chapter4;
                currentChapterNumber = 4;
                break;
            default:
                break;
        }

        // Main and settings have no chapter animators.
        if(currentChapterNumber != 0)
            AnimationsIn();
    }

    /// <summary>
    /// chapterNumber -1 means a secret: levelNumber then picks the secret and, for 0 to 4, is also
    /// stored as the current chapter number. levelNumber is saved as the current platform in both
    /// cases, enteringLevel blocks screen moves, and the scene fades in by name.
    /// </summary>
    private void ConfigureAndLoadLevel(string chapterName, int chapterNumber, int levelNumber)
    {
        if (chapterNumber != -1)
        {
            gameController.SetCurrentChapterNumber(chapterNumber);
            gameController.SetCurrentChapterName(chapterName);
        }
        else
        {
            gameController.SetSecretModeOn(levelNumber);

            switch(levelNumber)
            {
                case 0:
                    gameController.SetCurrentChapterNumber(0);
                    break;
                case 1:
                    gameController.SetCurrentChapterNumber(1);
                    break;
                case 2:
                    gameController.SetCurrentChapterNumber(2);
                    break;
                case 3:
                    gameController.SetCurrentChapterNumber(3);
                    break;
                case 4:
                    gameController.SetCurrentChapterNumber(4);
                    break;
            }
        }

        gameController.SetCurrentPlatform(levelNumber);
        enteringLevel = true;

        // Uses currentChapterNumber, so it expects a chapter screen to be shown.
        AnimationsOut();

        menuLoader.CallFadeIn(chapterName);
    }

    /// <summary>
    /// Puts the container straight on a chapter screen without a slide, as Start does.
    /// chapterNumber runs 1 to 5; e.g. 3 sets y to 3 × verticalHeightRef and shows chapter3.
    /// </summary>
    private void PositionAndConfigureScreens(int chapterNumber, bool endOfChapter = false, bool knownChapter = false)
    {
        RectTransform rectTransform = screens.GetComponent<RectTransform>();

        float verticalCoordinate = verticalHeightRef * (float)chapterNumber;

        switch (chapterNumber)
        {
            case 1:
                currentScreen = ScreensName.chapter1;
                break;
            case 2:
                currentScreen = ScreensName.chapter2;
                break;
            case 3:
                currentScreen = ScreensName.chapter3;
                break;
            case 4:
                currentScreen = ScreensName.chapter4;
                break;
            case 5:
                currentScreen = ScreensName.chapter5;
                break;
        }

        currentChapterNumber = chapterNumber;
        
        AnimationsIn();

        // endOfChapter makes the foreground play its arrival; knownChapter picks the pillar
        // trigger.
        if (endOfChapter)
        {
            listAnimatorForeground[(int)currentScreen].SetTrigger("ArrivesUp");

            if(knownChapter)
                listAnimatorPillar[currentChapterNumber - 1].SetTrigger("InitOn");
            else
                listAnimatorPillar[currentChapterNumber - 1].SetTrigger("FirstArrival");
        }
        else
        {
            listAnimatorForeground[(int)currentScreen].SetTrigger("InitOn");
            listAnimatorPillar[currentChapterNumber - 1].SetTrigger("InitOn");
        }
       
        // screenRefVerticalPosition still holds its initial value when Start calls this.
        MoveVerticalCoordinate(rectTransform, verticalCoordinate);
    }

    /// <summary>
    /// Reads index currentChapterNumber - 1, so it is valid only for chapters 1 to 5.
    /// </summary>
    private void AnimationsIn()
    {
        listAnimatorsAnimStele[currentChapterNumber - 1].SetTrigger("InMenu");
        listAnimatorsAuraStele[currentChapterNumber - 1].SetTrigger("InMenu");
        listAnimatorsPersephone[currentChapterNumber - 1].SetTrigger("InMenu");

        audioSupervisor.PlayClip("TPIn");
    }

    private void AnimationsOut()
    {
        listAnimatorsAnimStele[currentChapterNumber - 1].SetTrigger("OutMenu");
        listAnimatorsAuraStele[currentChapterNumber - 1].SetTrigger("OutMenu");
        listAnimatorsPersephone[currentChapterNumber - 1].SetTrigger("OutMenu");

        audioSupervisor.PlayClip("TPOut");
    }

    /// <summary>
    /// Plays plants-in animations on chapter foregrounds from startingChapter upward, skipping
    /// exception and any chapter whose secrets are completed. Indexes are 1-based chapter numbers
    /// because index 0 is main; e.g. (1, 3) covers chapters 1, 2, 4 and 5.
    /// </summary>
    private void LaunchPlantInAnimation(int startingChapter = 1, int exception = -1)
    {
        for(int i = startingChapter; i < listForeGroundManager.Count; i++)
        {
            if(i == exception)
                continue;
            if(!PEGameController.GetInstance().IsSecretsForChapterCompleted(i))
                listForeGroundManager[i].LaunchPlantsInAnimation();
        }
    }

    /// <summary>
    /// Turns on the toggle matching the stored GUI mode, fades the menu in through the loader and
    /// starts the start-scene music.
    /// </summary>
    private void InitializeMenuAndFade()
    {
        if(PEGameController.GetInstance().GetUseQuadGUI())
        {
            GameObject.Find("ToggleRectangles").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("ToggleSwipe").GetComponent<Toggle>().isOn = true;
        }
        menuLoader.CallFadeOut();

        PEMusicManager.GetInstance().PlayMusicFor(PEValuesMapping.SCENENAME_START);
    }
}
