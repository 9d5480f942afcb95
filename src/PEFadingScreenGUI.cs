using UnityEngine;
using UnityEngine.UI;

/*
 * Handle the fading screen of persophone
 * */
public class PEFadingScreenGUI : MonoBehaviour
{
	private Image blackImage;
	private SpriteRenderer blackSprite;

	// private variables : Smoothstep variables
	public float duration = 1.0f;

	private float startTime;

	private bool fadeIn = false;
	private bool fadeOut = false;

	// Reset are screen at the end of the next fadOut to full White
	private bool reset = false;

	public GameObject menu;
	public GameObject loadingWeel;

	public void Start ()
	{
		// Get Image component
		blackImage = this.gameObject.GetComponent<Image> ();

		// An Image takes priority; a SpriteRenderer is the fallback. With neither, the color calls
		// below throw.
		if (blackImage == null) {
			blackSprite = this.gameObject.GetComponent<SpriteRenderer> ();
		}
	}

	// Call this function to change the sceen with a fading effect (black screen)
	public void FadIn ()
	{
		// After WhiteScreen the overlay is white and opaque, so it is set back to transparent
		// black before fading in.
		if (reset) {
			this.BackToBlackScreen ();
		}

		// A fade-out still running is given up for this fade-in.
		this.startTime = Time.time;
		this.fadeIn = true;
		this.fadeOut = false;
	}

	// Call this function to change the sceen with a fading effect (black screen)
	public void FadOut ()
	{
		this.startTime = Time.time;
		this.fadeOut = true;

		// Desactivate the animator with is window in
		if (this.loadingWeel != null && !this.reset) {
			this.loadingWeel.GetComponent<Animator> ().SetTrigger ("out");
		}
	}

	// Set the fading screen duration
	public void SetFadeDuration (float duration)
	{
		this.duration = duration;
	}

	public void WhiteScreen ()
	{
		if (blackImage != null) {
			blackImage.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		} else {
			blackSprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

		this.reset = true;
	}

	private void BackToBlackScreen ()
	{
		if (blackImage != null) {
			blackImage.color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		} else {
			blackSprite.color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		}
			
		this.reset = false;
	}

	// Update is called once per frame
	public void Update ()
	{
		if (this.fadeIn || this.fadeOut) {

			// SmoothStep clamps perc, so alpha reaches exactly 1 or 0 once duration has passed;
			// that is why the exact equality checks below hold.
			float perc = (Time.time - this.startTime) / duration;
			float newAlpha = 0;

			if (this.fadeIn) {
				newAlpha = Mathf.SmoothStep (0f, 1.0f, perc);
			} else {
				newAlpha = Mathf.SmoothStep (1.0f, 0.0f, perc);
			}

			if (blackImage != null) {
				blackImage.color = new Color (blackImage.color.r, blackImage.color.g, blackImage.color.b, newAlpha);
			} else {
				blackSprite.color = new Color (blackSprite.color.r, blackSprite.color.g, blackSprite.color.b, newAlpha);
			}

			// as this is a r is a ratio : check if operation is end
			if (this.fadeIn && newAlpha == 1.0f) {
				this.fadeIn = false;

				// inform the ingame controller
				this.menu.GetComponent<IPEGUIMenuController> ().LoadNextSceen ();
			}

			if (this.fadeOut && newAlpha == 0) {
				this.fadeOut = false;

				// The white screen lasts until its fade-out is over, then turns back to the usual
				// transparent black.
				if (reset) {
					this.BackToBlackScreen ();
				}
			}
		}
	}
}
