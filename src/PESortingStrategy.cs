using System.Collections.Generic;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;
using Assets.UltimateIsometricToolkit.Scripts.Utils;

/// <summary>
/// Sorting strategy for the tiles.
/// </summary>
public class PESortingStrategy : SortingStrategy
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

    /// <summary>
    /// Removing an entity that is not in the set does nothing.
    /// </summary>
    public override void Remove (IsoTransform isoTransform)
    {
        _entities.Remove (isoTransform);
    }

    /// <summary>
    /// The position is taken straight from iso space and the set ignores duplicates, so resolving
    /// the same transform twice changes nothing.
    /// </summary>
    public override void Resolve (IsoTransform isoTransform)
    {
        isoTransform.transform.position = Isometric.IsoToUnitySpace (isoTransform.Position);
        _entities.Add (isoTransform);
    }

    /// <summary>
    /// Empty on purpose: Resolve already places each object, so no extra ordering pass is done
    /// here.
    /// </summary>
    public override void Sort ()
    {
        // Parent has already perform all tasks

    }
}
