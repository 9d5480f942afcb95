using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the roots that are still alive; a root's animation event (PEBadRoot.LaunchHitEvents)
/// makes every living root play its hit animation.
/// </summary>
public class PEBadRootManager : MonoBehaviour {

	private List<PEBadRoot> liveRoots = new List<PEBadRoot> ();

	public void RegisterLiveRoot (PEBadRoot root) {
		// Roots of an unloaded platform are gone; a reloaded one registers again.
		liveRoots.RemoveAll (r => r == null);
		if (!liveRoots.Contains (root)) {
			liveRoots.Add (root);
		}
	}

	public void RegisterDead (PEBadRoot root) {
		liveRoots.Remove (root);
	}

	public void LaunchHitEvents () {
		foreach (PEBadRoot root in liveRoots) {
			if (root != null && root.rootAnimator != null) {
				root.rootAnimator.SetTrigger (PEValuesMapping.ANIMATOR_PROP_HIT);
			}
		}
	}
}
