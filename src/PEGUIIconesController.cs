/*
 * Switches a chapter icon between its undiscovered, discovered and finished looks by toggling
 * child objects, and shows the character marker for the chapter in use. Start throws if any of the
 * four objects is unassigned.
 */
using UnityEngine;

public class PEGUIIconesController : MonoBehaviour
{
    public GameObject character;
    public GameObject undiscovered;
    public GameObject discovered;
    public GameObject finished;

    private void Start()
    {
        if (character == null || undiscovered == null || discovered == null || finished == null)
        {
            throw new PEException("One or more icones element are not set for " + gameObject.name);
        }
    }

    /// <summary>
    /// Each state setter hides the undiscovered object, and no method here shows it again.
    /// </summary>
    public void SetDiscoverd()
    {
        undiscovered.SetActive(false);
        finished.SetActive(false);
        discovered.SetActive(true);
    }

    public void SetCurrentUsedChapter(bool used)
    {
        character.SetActive(used);
    }

    public void SetFinished()
    {
        undiscovered.SetActive(false);
        finished.SetActive(true);
        discovered.SetActive(false);
    }

}
