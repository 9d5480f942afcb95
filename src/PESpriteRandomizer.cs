// This class is set up when we assign multiple sprites to a sprite randomizer and loads one when firing.
using UnityEngine;

public class PESpriteRandomizer : MonoBehaviour
{
	// Is a random sprites loaded at the begning of the scene
	public Sprite[] spritesCollection;

	void Awake ()
	{
		// Get the sprite variable
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer> ();

		// Nothing is done without a SpriteRenderer or sprites, so an Animator on such an object
		// keeps its own default state.
		if (spritesCollection != null && spritesCollection.Length > 0 && sr != null) {
			int idx = Random.Range (0, this.spritesCollection.Length);
			sr.sprite = this.spritesCollection [idx];

			Animator anim = gameObject.GetComponent<Animator> ();
		
			if (anim != null) {
				// The Animator index is one-based: sprite 0 gives "default" = 1, so 0 can stay the
				// animator's untouched value.
				anim.SetInteger ("default", idx + 1);
			}
		}
	}
}
