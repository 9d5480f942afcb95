using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Ads of the Free build. An ad needs the network: when none is ready the game goes to the
/// no-network scene, whose retry button comes back here.
/// </summary>
public class PEAdsManager {

	public string gameId = PEValuesMapping.FREE_ANDROIDE;

	/// <summary>
	/// In game (fromNoNetworkScene false) a ready ad is shown, otherwise the no-network scene is
	/// loaded. From the no-network scene, a ready ad brings the player back to the chapter, whose
	/// start tries an ad again; without one the player stays there.
	/// </summary>
	public void TryAnAd (bool fromNoNetworkScene)
	{
		if (!Advertisement.isInitialized) {
			Advertisement.Initialize (gameId);
		}
		if (Advertisement.IsReady ()) {
			if (fromNoNetworkScene) {
				SceneManager.LoadScene (PEGameController.GetInstance ().GetCurrentChapterName ());
			} else {
				Advertisement.Show ();
			}
		} else if (!fromNoNetworkScene) {
			SceneManager.LoadScene (PEValuesMapping.SCENENAME_ADMOB_NO_NETWORK);
		}
	}

	public void RetryAnAdLoading ()
	{
		TryAnAd (true);
	}
}
