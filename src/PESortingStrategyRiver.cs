using System.Collections.Generic;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Utils;

/// <summary>
/// Sorting strategy for the tiles.
/// </summary>
public class PESortingStrategyRiver : SortingStrategy
{
    /// <summary>
    /// Entities.
    /// </summary>
    private readonly HashSet<IsoTransform> _entities = new HashSet<IsoTransform>();

    /// <summary>
    /// Gets the entities.
    /// </summary>
    /// <value>The entities.</value>
    public override IEnumerable<IsoTransform> Entities
    {
        get { return _entities; }
    }

    public override void Remove (IsoTransform isoTransform)
    {
        _entities.Remove (isoTransform);
    }

    public override void Resolve (IsoTransform isoTransform)
    {
		// Any exception, such as a box without PEBoxElement or PEElementInfo, is only logged; the
		// object then keeps its old position and is not added.
		try {
			// For rolling box (z value might need to change)
			if (isoTransform.gameObject.tag == PEValuesMapping.TAG_BOX_TILE && isoTransform.gameObject.GetComponent<PEBoxElement> ().IsInRiver ()) {

				// Get the Ii position  of the rolling box
				PEElementInfo elemInfo = isoTransform.gameObject.GetComponent<PEElementInfo> ();
			
				// Get the two cartesien position (can be different if rolling box)
				Vector3 shownPosition = Isometric.IsoToUnitySpace (isoTransform.Position);
				Vector3 simulatedPosition = Isometric.IsoToUnitySpace (elemInfo.GetSimulatedlocation ());
				// x and y follow the visible iso position, while z follows the simulated location,
				// so draw depth matches where the box logically is.
				Vector3 unityPosition = new Vector3 (shownPosition.x, shownPosition.y, simulatedPosition.z);
			
				// Move the Object
				isoTransform.transform.position = unityPosition;
			} else {
				
				// Move the Object for all elements
				isoTransform.transform.position = Isometric.IsoToUnitySpace (isoTransform.Position);
			}

			_entities.Add (isoTransform);
		} catch (System.Exception ex) {
			PEDebugUtils.LogError(this.GetType (), ex.Message);
		}
	}

    public override void Sort ()
    {
        // Parent has already perform all tasks

    }
}
