using UnityEngine;

/// <summary>
/// Needed to force a set floor on a specific element in start
/// Needs a later update loop to signal that this was updated
/// (see PElement Info for more)
/// </summary>
public class PEForceFloor : MonoBehaviour
{
    /// <summary>
    /// Sorting order applied once in Start; PEElementInfo skips objects with this component.
    /// </summary>
    public int floorToForceOnStart;

    private void Start()
    {
        // Assumes a SpriteRenderer on the same object; particle renderers are not set here.
        SpriteRenderer s = gameObject.GetComponent<SpriteRenderer>();
        s.sortingOrder = floorToForceOnStart;
    }
}
