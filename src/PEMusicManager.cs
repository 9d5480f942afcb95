/*
 * Keeps one persistent music manager that plays a music track and an ambient loop for each scene
 * and cross-fades between them. PlayMusicFor maps a scene name to a clip pool and an ambient clip.
 * PlayRandom picks a clip from the pool, and PlayMusic either starts it at once or queues it and
 * arms a fade. Update runs the fade each frame; when it ends, the queued clip starts and
 * PlayAmbient swaps in the queued ambient clip. For cinematics both sources fade to silence and
 * stop, and while randomLoop is set, Update restarts the scene's music whenever the music source
 * goes quiet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PEMusicManager : MonoBehaviour
{
    #region ATTRIBUTES

    public AudioSource MusicAudioSource;
    public AudioSource AmbientAudioSource;
    public AudioSource introMenuAudioSource;

    /// <summary>
    /// Holds the last scene name requested, not a clip. It is compared to skip repeated requests
    /// and is reused by the random loop.
    /// </summary>
    private string currentlyPlaying = string.Empty;

    public float transitionTime = 1.0f;
    public bool randomLoop = true;

	public AudioClip musicIntroMenu;
	public AudioClip[] musicsStartMenu;
	public AudioClip[] musicsChapter1;
	public AudioClip[] musicsChapter2;
	public AudioClip[] musicsChapter3;
	public AudioClip[] musicsChapter4;
	public AudioClip[] musicsChapter5;
	public AudioClip[] musicsBoss;
	public AudioClip[] musicsChapterSecret;
	public AudioClip musicAmbient1;
	public AudioClip musicAmbient2;
	public AudioClip musicAmbient3;
	public AudioClip musicAmbient4;
	public AudioClip musicAmbient5;
	public AudioClip musicAmbientBoss;
	public AudioClip musicAmbiantEnd01;
	public AudioClip[] musicEnd2;


	public float musicIntroMenuVolume = 1f;
	public float musicStartMenuVolume = 1f;
	public float musicChapter1Volume = 1f;
	public float musicChapter2Volume = 1f;
	public float musicChapter3Volume = 1f;
	public float musicChapter4Volume = 1f;
	public float musicChapter5Volume = 1f;
	public float musicBossVolume = 1f;
	public float musicChapterSecretVolume = 1f;
	public float musicAmbient1Volume = 0.5f;
	public float musicAmbient2Volume = 0.5f;
	public float musicAmbient3Volume = 0.5f;
	public float musicAmbient4Volume = 0.5f;
	public float musicAmbient5Volume = 0.5f;
	public float musicAmbientBossVolume = 0.5f;
	public float musicAmbientEnd01Volume = 1f;
	public float musicEnd2Volume = 1f;




    // Etat du fade/transition
    private bool musicTransition;
    /// <summary>
    /// Volumes captured when a fade starts; the fade curves run from them down to 0.
    /// </summary>
    private float savedMusicVolume;
	private float savedAmbientVolume;

    /// <summary>
    /// Start time shared by the track-change fade and the stop fade.
    /// </summary>
    private float timeStamp;
    private float nextVolume;
    /// <summary>
    /// Clip waiting for the current track to finish fading out.
    /// </summary>
    private AudioClip nextClip;

	/// <summary>
	/// Ambient clip waiting to be played; PlayAmbient clears it once it has been played.
	/// </summary>
	private float nextAmbientVolume;
	private AudioClip nextAmbientClip;

	/// <summary>
	/// Kept so that PlayRandom can cancel the intro sequence.
	/// </summary>
	private IEnumerator coroutine;

	private bool stoppingMusic;

    #endregion

    #region METHODS

    private static PEMusicManager singleton;

    public static PEMusicManager GetInstance()
    {
        return singleton;
    }

    private void Awake()
    {
        // The first instance survives scene loads and later ones destroy themselves. The
        // audio-source check still runs for a duplicate that is being destroyed.
        if (singleton == null)
        {
            DontDestroyOnLoad(gameObject);
            singleton = this;
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }

        if (MusicAudioSource == null || AmbientAudioSource == null || introMenuAudioSource == null )
        {
            throw new System.Exception("Error, audio source missing on AudioController");
        }
    }

    void Update()
    {
        // Once the music source goes quiet, a new random clip is picked for the same scene. During
        // cinematics this is skipped, so the silence holds.
        if (randomLoop && !MusicAudioSource.isPlaying)
        {
            if (currentlyPlaying != PEValuesMapping.REFERENCE_CINEMATICS)
                PlayMusicFor(currentlyPlaying);
        }

        // Si on a un fading en cours
        if (musicTransition || stoppingMusic)
        {
            // Temps parcouru depuis le timestamp par rapport à la durée de la transition (en %)
            float t = (Time.time - timeStamp) / transitionTime;

            if (t >= 1.0f) // normal ending
            {

                if (musicTransition)
                {
                    musicTransition = false;

                    // Clearing the clip sends PlayMusic down its direct-start path, so the queued
                    // clip starts at its own volume and the queued ambient clip starts with it.
                    MusicAudioSource.clip = null;

                    if (nextClip != null)
                    {
                        PlayMusic(nextClip, nextVolume);
                    }

                    nextClip = null;
                }
                else
                {
                    // Clearing both clips makes the next PlayMusic start directly instead of
                    // fading.
                    stoppingMusic = false;
                    MusicAudioSource.Stop();
                    AmbientAudioSource.Stop();
                    MusicAudioSource.clip = null;
                    AmbientAudioSource.clip = null;
                }
            }
            else
            {
                // The ambient source fades along with the music. A saved volume of 0.8 at t = 0.5
                // gives 0.4.
                MusicAudioSource.volume = Mathf.SmoothStep(savedMusicVolume, 0, t);
                AmbientAudioSource.volume = Mathf.SmoothStep(savedAmbientVolume, 0, t);
            }
        }
    }

    /// <summary>
    /// Arms a fade without queuing a clip, so unless one is already queued, the music is simply
    /// cleared when the fade ends. The duration given replaces transitionTime for every later fade.
    /// </summary>
    public void StartMusicTransition(float transitionTime)
    {
        musicTransition = true;

        // on lit le temps actuel
        timeStamp = Time.time;

        // on sauvegarde le volume de la chanson
        savedMusicVolume = MusicAudioSource.volume;
		savedAmbientVolume = AmbientAudioSource.volume;

        this.transitionTime = transitionTime;
    }

	/// <summary>
	/// Change la musique affiché en fonction de la scène demandée
	/// </summary>
	/// <param name="sceneName">Nom de la scène.</param>
	public void PlayMusicFor(string sceneName)
    {
		//On fade out dans le cas des cinématiques
        if (sceneName == PEValuesMapping.REFERENCE_CINEMATICS)
        {
			// currentlyPlaying takes the cinematic reference so that the random loop in Update
			// stays idle until another scene is requested.
			stoppingMusic = true;
			timeStamp = Time.time;
			savedMusicVolume = MusicAudioSource.volume;
			savedAmbientVolume = AmbientAudioSource.volume;
            currentlyPlaying = sceneName;
			return;
        }

		//si la scène ne change pas
		if (currentlyPlaying == sceneName && MusicAudioSource.isPlaying)
			return;
		
		currentlyPlaying = sceneName;
		// A stop still fading (after a cutscene) must not stop the music asked for now.
		stoppingMusic = false;

        // Each branch queues an ambient clip and then picks music; a name that matches no branch
        // only updates currentlyPlaying. The start menu queues no ambient, so unless a clip is
        // still pending, PlayAmbient stops the ambient source.
        if(sceneName == PEValuesMapping.SCENENAME_START)
        {			
			PlayRandom (musicsStartMenu,musicStartMenuVolume);
        }
        else if(sceneName == PEValuesMapping.SCENENAME_CHAPTER_1 || sceneName == PEValuesMapping.SCENENAME_CHAPTER_1_EVENT)
        {			
			nextAmbientClip = musicAmbient1;
			nextAmbientVolume = musicAmbient1Volume;
			PlayRandom (musicsChapter1,musicChapter1Volume);
        }
        else if(sceneName == PEValuesMapping.SCENENAME_CHAPTER_2 || sceneName == PEValuesMapping.SCENENAME_CHAPTER_2_EVENT)
        {			
			nextAmbientClip = musicAmbient2;
			nextAmbientVolume = musicAmbient2Volume;
			PlayRandom (musicsChapter2,musicChapter2Volume);
        }
        else if(sceneName == PEValuesMapping.SCENENAME_CHAPTER_3 || sceneName == PEValuesMapping.SCENENAME_CHAPTER_3_EVENT)
        {			
			nextAmbientClip = musicAmbient3;
			nextAmbientVolume = musicAmbient3Volume;
			PlayRandom (musicsChapter3,musicChapter3Volume);
        }
        else if(sceneName == PEValuesMapping.SCENENAME_CHAPTER_4)
        {			
			nextAmbientClip = musicAmbient4;
			nextAmbientVolume = musicAmbient4Volume;
			PlayRandom (musicsChapter4,musicChapter4Volume);
        }
        else if(sceneName == PEValuesMapping.SCENENAME_CHAPTER_5)
        {			
			nextAmbientClip = musicAmbient5;
			nextAmbientVolume = musicAmbient5Volume;
			PlayRandom (musicsChapter5,musicChapter5Volume);
        }
        else if(sceneName == PEValuesMapping.SCENENAME_BOSS)
        {			
			nextAmbientClip = musicAmbientBoss;
			nextAmbientVolume = musicAmbientBossVolume;
			PlayRandom (musicsBoss,musicBossVolume);
        }
		else if(sceneName == PEValuesMapping.SCENENAME_SECRET)
		{
			// Secret platforms 0 to 4 reuse the ambient clips of chapters 1 to 5; any other number
			// leaves the pending ambient clip as it was.
			switch (PEGameController.GetInstance ().GetSecretPlatformNumber ())
			{
			case 0:
				nextAmbientClip = musicAmbient1;
				nextAmbientVolume = musicAmbient1Volume;
				break;
			case 1:
				nextAmbientClip = musicAmbient2;
				nextAmbientVolume = musicAmbient2Volume;
				break;
			case 2:
				nextAmbientClip = musicAmbient3;
				nextAmbientVolume = musicAmbient3Volume;
				break;
			case 3:
				nextAmbientClip = musicAmbient4;
				nextAmbientVolume = musicAmbient4Volume;
				break;
			case 4:
				nextAmbientClip = musicAmbient5;
				nextAmbientVolume = musicAmbient5Volume;
				break;
			}

			PlayRandom (musicsChapterSecret,musicChapterSecretVolume);
		}
		else if (sceneName == PEValuesMapping.SCENENAME_CINEMATIC_END1) {
			nextAmbientClip = musicAmbiantEnd01;
			nextAmbientVolume = musicAmbientEnd01Volume;
			// A music volume of 0 leaves the picked track silent, so only the ambient loop is
			// heard; the choice scene does the same.
			PlayRandom (musicEnd2, 0f);
		} 
		else if (sceneName == PEValuesMapping.SCENENAME_CINEMATIC_END2) {
			nextAmbientClip = musicAmbient4;
			nextAmbientVolume = musicAmbient4Volume;
			PlayRandom (musicEnd2, musicEnd2Volume);
		} 
		else if (sceneName == PEValuesMapping.SCENENAME_CHOICE) {
			nextAmbientClip = musicAmbient2;
			nextAmbientVolume = musicAmbient2Volume;
			PlayRandom (musicsChapter2, 0f);
		}
    }

    public void PlayIntroMenu()
    {
        // The handle is stored so that a later random pick can interrupt the intro.
        coroutine = PlayIntroMenuCoroutine();
        StartCoroutine(coroutine);
    }

    IEnumerator PlayIntroMenuCoroutine ()
    {
        introMenuAudioSource.gameObject.SetActive(true);

        introMenuAudioSource.clip = musicIntroMenu;
        introMenuAudioSource.volume = musicIntroMenuVolume;
        // musicsStartMenu must hold at least one clip. It is loaded here but only starts after the
        // intro clip ends.
        MusicAudioSource.clip = musicsStartMenu[0];
		MusicAudioSource.volume = musicStartMenuVolume;

        introMenuAudioSource.Play();

        // WaitForSeconds counts scaled time, so a changed time scale stretches the wait.
        yield return new WaitForSeconds(musicIntroMenu.length);

        MusicAudioSource.Play();

        yield return new WaitUntil(()=> MusicAudioSource.isPlaying);

        // From here, a request for the start scene is skipped while this music plays.
        currentlyPlaying = PEValuesMapping.SCENENAME_START;

        introMenuAudioSource.gameObject.SetActive(false);
    }

    private void PlayRandom(AudioClip[] clipCollection, float volume)
    {
        // A null or empty pool changes nothing, and a running intro sequence carries on.
        if (clipCollection != null)
        {
            if (clipCollection.Length > 0)
            {
                PlayMusic(clipCollection[Random.Range(0, clipCollection.Length)], volume);

                // on interrompt la coroutine
                if (coroutine != null)
                {
                    // Any successful pick ends the intro sequence, so its clip and the new music
                    // never overlap.
                    introMenuAudioSource.Stop();

                    introMenuAudioSource.gameObject.SetActive(false);
                    StopCoroutine(coroutine);
                    coroutine = null;
                }
            }
        }
    }

    private void PlayMusic(AudioClip musicClip, float musicVolume)
    {
        // Si on n'a pas de musique en cours, on passe la musique demandée et on la play
        if (MusicAudioSource.clip == null)
        {
            MusicAudioSource.clip = musicClip;
            MusicAudioSource.volume = musicVolume;
            MusicAudioSource.Play();
            PlayAmbient();
            return;
        }

        // si on est en train de transitionner, Stop Force
        if (musicTransition)
        {
            // A request made during a fade switches tracks at once at full target volume and drops
            // the queued clip.
            MusicAudioSource.Stop();
            MusicAudioSource.clip = musicClip;
            MusicAudioSource.volume = musicVolume;
            MusicAudioSource.Play();
            musicTransition = false;

            nextClip = null;
            PlayAmbient();
        }
        // sinon on lance la transition de musique
        else if (MusicAudioSource.clip.name != musicClip.name)
        {
            // A clip with a different name is queued, and the fade is armed; its ambient clip
            // stays pending until Update starts the queued clip.
            nextClip = musicClip;
            nextVolume = musicVolume;

            musicTransition = true;
            timeStamp = Time.time;
            savedMusicVolume = MusicAudioSource.volume;
			savedAmbientVolume = AmbientAudioSource.volume;
        }
        else
        {
            // Same clip name: Play is called on the loaded clip, and its volume is left unchanged.
            MusicAudioSource.Play();
			PlayAmbient ();
        }
    }

	private void PlayAmbient()
	{
		// Each queued ambient clip is played once and then cleared; with nothing pending, the
		// ambient source is stopped.
		if (nextAmbientClip != null) 
		{
			AmbientAudioSource.Stop ();
			AmbientAudioSource.clip = nextAmbientClip;
			AmbientAudioSource.volume = nextAmbientVolume;
			AmbientAudioSource.Play ();
			nextAmbientClip = null;
		}
		else
			AmbientAudioSource.Stop ();
	}

    #endregion
}
