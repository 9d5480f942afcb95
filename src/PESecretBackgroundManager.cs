using UnityEngine;

/*
 * This class manage the transition between state in the state machine.
 * */
public class PESecretBackgroundManager : MonoBehaviour {

	public Sprite[] backgroundChapter;

	// Time to make the transition in seconds
	public float transitionTime = 2f;

	private bool transition = false;

	private float timestamp;

	private SpriteRenderer currentSP;

	// Use this for initialization
	void Start () {
	
		// An empty array is rejected here; the platform index below is still not bounds-checked
		// against it.
		if (backgroundChapter == null || backgroundChapter.Length < 1) {
			throw new System.Exception ("The chapter backgrounds are not assigned to the Secret Background Manager Component.");
		}
	
		// Get the sprite renderer component
		currentSP = this.GetComponent<SpriteRenderer> ();

		// Set the correct Background
		currentSP.sprite = backgroundChapter[PEGameController.GetInstance().GetCurrentPlatform()];
	}
	
	// Update is called once per frame
	void Update () {
	
		// check if transition is on going
		if (transition) {

			// Calculate the transition coeff
			float transitionCoefficient = (Time.time - timestamp) / transitionTime;

			// Change the transparency of sprites
			currentSP.color = new Color (currentSP.color.r, currentSP.color.g, currentSP.color.b, Mathf.SmoothStep (0.0f, 1.0f, transitionCoefficient));

			if (transitionCoefficient >= 1.0f) {
				transition = false;
			}
		}

	}

	// Reset the colors and the transision time for both bg
	public void Reset(){

		// Reset leaves the sprite fully transparent, so InitBGTransition must follow for it to
		// fade back in.
		transition = false;

		// Reset the destination background totally transparent
		currentSP.color = new Color (currentSP.color.r, currentSP.color.g, currentSP.color.b, 0);
	}

	// Called by the state machine manager when a transition is called.
	public void InitBGTransition(){
		transition = true;
		timestamp = Time.time;
	}

}
