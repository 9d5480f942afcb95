using UnityEngine;

/// <summary>
/// Lives on the cinematic director. At the end of the cinematic it fades the screen in; once black,
/// the fader's menu (PEGUICinematicMenu) loads the current chapter, which can be set here first.
/// </summary>
public class PECinematicScript : MonoBehaviour {

	// Chapter scene played after the cinematic; empty keeps the current chapter.
	public string nextChapterName;

	private bool ended = false;

	public void EndCinematic () {
		if (ended) {
			return;
		}
		ended = true;

		if (!string.IsNullOrEmpty (nextChapterName)) {
			PEGameController.GetInstance ().SetCurrentChapterName (nextChapterName);
		}
		GameObject.Find (PEValuesMapping.FADING_SCEEN).GetComponent<PEFadingScreenGUI> ().FadIn ();
	}
}
