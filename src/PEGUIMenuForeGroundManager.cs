/*
 * Manages a chapter menu's foreground. Awake collects the child Animators whose object names start
 * with "menu_plant", and the two Launch methods fire the Grow or In trigger on each of them.
 * ConfigureButtons disables the ButtonDown child when the parent's chapter number matches the
 * given one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PEGUIMenuForeGroundManager : MonoBehaviour
{

    private List<Animator> plantAnimators = new List<Animator>();

    private void Awake()
    {
        Animator[] animators = GetComponentsInChildren<Animator>();
        foreach (Animator anim in animators)
        {
            if (anim.gameObject.name.StartsWith("menu_plant"))
            {
                this.plantAnimators.Add(anim);
            }
        }

    }

    public void LaunchPlantsGrowthAnimation()
    {
        foreach (Animator plant in this.plantAnimators)
        {
            plant.SetTrigger("Grow");
        }
    }

    public void LaunchPlantsInAnimation()
    {
        foreach (Animator plant in this.plantAnimators)
        {
            plant.SetTrigger("In");
        }
    }

    public void ConfigureButtons(int currentDiscoveredChapter)
    {
        // The chapter digit is the ninth character of the parent's name, e.g. "Chapter_3" yields
        // 3. A non-digit yields -1, and a name shorter than nine characters throws.
        if ((int)char.GetNumericValue(this.transform.parent.gameObject.name[8]) == currentDiscoveredChapter)
        {
            GameObject buttonDown = this.transform.Find("ButtonDown").gameObject;
            buttonDown.GetComponent<Button>().interactable = false;
        }
    }
}
