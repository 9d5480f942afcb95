using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is just to store information (like floor and navigation properties) for a Game Element.
/// As such, allows for more dynamicity when setting Game Elements as "passable" or not, or set to going to a previous floors render layer.
/// </summary>
public class PEElementInfo : MonoBehaviour
{
    /// <summary>
    /// This is a way to determine if this element is to be destroyed when changing places.
    /// </summary>
    public bool cosmeticOnly;

    /// <summary>
    /// This determines if this element is "poisonous" or not.
    /// </summary>
    public bool isDeadlyToWalkOn;

    /// <summary>
    /// This determines whether this game element is static or not.
    /// </summary>
    public bool isStatic;

    /// <summary>
    /// Decides whether this game element can be walked on or not
    /// </summary>
    public bool canWalkOn;

    /// <summary>
    /// This determines if the player can walk on it or not. By default, most very elements are set to be able to be walked on, as such, this is just a reference for the Path Finging tool when creating a "map" based on which tiles are accessible or not.
    /// </summary>
    public bool isAnObstacle;

    /// <summary>
    /// This determines if the element reacts to proximity and changes accordingly (example: cinematicZone)
    /// </summary>
    public bool proximityActivation;

    /// <summary>
    /// This is a way to give the elements some priority, or give them more priority, when rendering them. "floor" is used as reference for the "sorting layer's" value.
    /// </summary>
    public int floor;

    /// <summary>
    /// Refers to which element script is attached to the game object
    /// </summary>
    public Component elementScript;

    /// <summary>
    /// Simulated isometric location of this element.
    /// </summary>
    public Vector3 simulatedIsoLocation;

    /// <summary>
    /// This is the current move of this element.
    /// </summary>
    public Vector3 currentMove;

    /// <summary>
    /// Determines if this element is to be destroyed.
    /// </summary>
    private bool markedForDestruction;

    /// <summary>
    /// Determines if this element is to be destroyed on making the next cleanup (i.e. changing places).
    /// </summary>
    private bool destructOnNextCleanup;

    /// <summary>
    /// This is a placeholder "floor" for simulations
    /// </summary>
    int simulatedFloor;

    /// <summary>
    /// List of sprite renderers for that game element
    /// </summary>
    private List<SpriteRenderer> spRend;

    /// <summary>
    /// List of particle systems of that game element
    /// </summary>
    private List<ParticleSystem> pSystem;

    /// <summary>
    /// Gets or sets the floor.
    /// </summary>
    /// <value>The floor.</value>
    public int Floor
    {
        get
        {
            return floor;
        }

        // Setting the floor also re-sorts every cached renderer, so callers should use this
        // property instead of the field.
        set
        {
            floor = value;
            ChangeRenderOrder(value);
        }
    }

    /// <summary>
    /// Start this instance.
    /// Initializes the lists of child sprite renderers and particle systems and
    /// sets the current render order based on the floor variable.
    /// </summary>
    private void Start()
    {
        // Renderers are cached once at Start; children added later are not re-sorted by floor
        // changes.
        spRend = new List<SpriteRenderer>();
        spRend.AddRange(gameObject.GetComponentsInChildren<SpriteRenderer>());

        pSystem = new List<ParticleSystem>();
        pSystem.AddRange(gameObject.GetComponentsInChildren<ParticleSystem>());

        // Applies the floor set in the inspector, since setting the field directly never
        // re-sorted.
        ChangeRenderOrder(Floor);
    }

    /// <summary>
    /// Marks this game element for destruction.
    /// </summary>
    /// <param name="nextCleanup">If set to <c>true</c> it will destruct this element on the next cleanup.</param>
    public void MarkForDestruction(bool nextCleanup)
    {
        // The tag change takes the element out of tag-based lookups at once, before any actual
        // destruction.
        markedForDestruction = true;
        destructOnNextCleanup = nextCleanup;
        gameObject.tag = PEValuesMapping.TAG_OUT_OF_GAME;
    }

    /// <summary>
    /// Determines if this game element is to be destructed on the next cleanup.
    /// </summary>
    /// <returns><c>true</c> as long as this is to be destructed on the next cleanup; <c>false</c> otherwise.</returns>
    public bool IsToBeDestrucOnNextCleanup()
    {
        return destructOnNextCleanup;
    }

    /// <summary>
    /// Changes this game element render order.
    /// </summary>
    /// <param name="order">New render order (a higher floor will appear on top of a lower one)</param>
    public void ChangeRenderOrder(int order)
    {
        // Before Start the caches are null, so a call here does nothing; Start then applies the
        // floor.
        if (spRend != null)
        {
            foreach (SpriteRenderer sprend in spRend)
            {
                // Skips cached renderers whose objects were destroyed since Start.
                if (sprend != null)
                {
                    // Objects with PEForceFloor keep their own sorting order and are never
                    // overwritten by the floor.
                    if (sprend.gameObject.GetComponent<PEForceFloor>() == null)
                    {
                        sprend.sortingOrder = order;
                    }
                }
            }

            // Particle sorting follows the same floor so effects stay layered with their sprites.
            foreach (ParticleSystem ptsys in pSystem)
            {
                if (ptsys != null)
                {
                    if (ptsys.gameObject.GetComponent<PEForceFloor>() == null)
                    {
                        // Only particles with a renderer can be sorted.
                        ParticleSystemRenderer renderer = ptsys.GetComponent<ParticleSystemRenderer>();
                        if (renderer != null)
                        {
                            renderer.sortingOrder = order;
                        }     
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the current move, i.e. the simulated distance to cover in a long movement.
    /// </summary>
    /// <param name="move">Simulated distance.</param>
    public void SetCurrentMove(Vector3 move)
    {
        currentMove = move;
    }

    /// <summary>
    /// Gets the current move of this element.
    /// </summary>
    /// <returns>The current move.</returns>
    public Vector3 GetCurrentMove()
    {
        return currentMove;
    }

    /// <summary>
    /// Sets the simulated location.
    /// </summary>
    /// <param name="simLoc">New simulated location.</param>
    public void SetSimulatedLoaction(Vector3 simLoc)
    {
        simulatedIsoLocation = simLoc;
    }

    /// <summary>
    /// Sets the simulated floor.
    /// </summary>
    /// <param name="simFloor">New simulated floor.</param>

    public void SetSimulatedFloor(int simFloor)
    {
        simulatedFloor = simFloor;
    }

    /// <summary>
    /// Gets the simulated floor.
    /// </summary>
    /// <returns>The simulated floor.</returns>
    public int GetSimulatedFloor()
    {
        return simulatedFloor;
    }

    /// <summary>
    /// Gets the simulated location.
    /// </summary>
    /// <returns>The simulated location.</returns>
    public Vector3 GetSimulatedlocation()
    {
        return simulatedIsoLocation;
    }

    /// <summary>
    /// Gets a value indicating if this game element is cosmetic or not.
    /// </summary>
    /// <returns><c>true</c>, if only cosmetic, <c>false</c> otherwise.</returns>
    public bool isCosmeticOnly()
    {
        return cosmeticOnly;
    }

    /// <summary>
    /// Gets a value indicating if this game element is deadly to walk on or not.
    /// </summary>
    /// <returns><c>true</c>, if deadly to walk on, <c>false</c> otherwise.</returns>
    public bool IsDeadlyToWalkOn()
    {
        return isDeadlyToWalkOn;
    }

    /// <summary>
    /// Gets a value indicating if this game element is static or not.
    /// </summary>
    /// <returns><c>true</c>, if static, <c>false</c> otherwise.</returns>
    public bool IsStatic()
    {
        return isStatic;
    }

    /// <summary>
    /// Gets a value indicating if this game element can be walked on or not.
    /// </summary>
    /// <returns><c>true</c>, if can be walked on, <c>false</c> otherwise.</returns>
    public bool CanWalkOn()
    {
        return canWalkOn;
    }

    /// <summary>
    /// Gets a value indicating if this game element is an obstacle or not.
    /// Remember that this value could be different from "CanWalkOn"
    /// </summary>
    /// <returns><c>true</c>, if an obstacle, <c>false</c> otherwise.</returns>
    public bool IsAnObstacle()
    {
        return isAnObstacle;
    }

    /// <summary>
    /// Gets a value indicating if this game element is marked for deletion or not.
    /// </summary>
    /// <returns><c>true</c>, if marked for destruction, <c>false</c> otherwise.</returns>
    public bool IsMarkedForDestruction()
    {
        return markedForDestruction;
    }

    /// <summary>
    /// Gets the element actions.
    /// The element actions is just a reference to the script attached to this game object.
    /// </summary>
    /// <returns>The element actions.</returns>
    public Component GetElementActions()
    {
        return elementScript;
    }
}
