/*
 * Configures one chapter page's level and bonus-level buttons from the player's progress. Awake
 * splits child buttons into two lists by name prefix and sorts each by name, so list position
 * stands for level index. For the current chapter only, ConfigureButtons marks the current level
 * with particles unless the boss is accessible, then locks and dims every later level. On any page
 * it disables bonus buttons whose secret state is below 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PEGUIMenuLevelButtonManager : MonoBehaviour
{

    private List<Button> levelButtonList = new List<Button>();
    private List<Button> bonusLevelButtonList = new List<Button>();

    private void Awake()
    {
        Button[] buttons = this.GetComponentsInChildren<Button>();
        foreach (Button button in buttons)
        {
            //n.b: on doit connaitre au préalable le prefix pour les niveaux et les niveaux bonus.
            if (button.gameObject.name.StartsWith("LevelBonus"))
            {
                // The bonus prefix is tested first because "LevelBonus" names also start with
                // "Level".
                this.bonusLevelButtonList.Add(button);
            }
            else if (button.gameObject.name.StartsWith("Level"))
            {
                this.levelButtonList.Add(button);
            }
        }
        // string.Compare orders names as text, so "Level10" sorts before "Level2"; list positions
        // match level numbers only while names sort that way, e.g. with single digits.
        this.levelButtonList.Sort(CompareButtonByName);
        this.bonusLevelButtonList.Sort(CompareButtonByName);
    }

    public void ConfigureButtons(int currentChapter, int currentLevel)
    {
        // The chapter number is the last character of this object's name, so only chapters 0 to 9
        // can match.
        if ((int)char.GetNumericValue(this.gameObject.name[this.gameObject.name.Length - 1]) == currentChapter)
        {
            if (!PEGameController.GetInstance().IsBossAccessible())
            {
                var partEffect = (GameObject)Instantiate(Resources.Load("levelButtonParticles"));
                // currentLevel indexes the sorted list directly and must be below its count, or
                // this throws.
                partEffect.transform.SetParent(this.levelButtonList[currentLevel].transform, worldPositionStays: false);
            }

            for (int i = currentLevel + 1; i < this.levelButtonList.Count; i++)
            {
                //*-on desactive les niveaux au delà du niveau actuel+1
                this.levelButtonList[i].interactable = false;
                //*-on met en niveau sombre tout les fond et titre de ce niveau non atteint
                Image[] filterImg = this.levelButtonList[i].GetComponentsInChildren<Image>();
                // Index 0 is left enabled; when the button has its own Image,
                // GetComponentsInChildren returns it first, so only the images below it are
                // hidden.
                for (int j = 1; j < filterImg.Length; j++)
                {
                    filterImg[j].enabled = false;
                }
            }
        }

        foreach (Button bt in this.bonusLevelButtonList)
        {
            //on verifie si le bouton est bloqué ou non
            int unlock = PEGameController.GetInstance().GetSecretState((int)char.GetNumericValue(this.gameObject.name[this.gameObject.name.Length - 1]),
                                        (int)char.GetNumericValue(bt.gameObject.name[bt.gameObject.name.Length - 1]));
            if (unlock < 1)
            {
                bt.interactable = false;
            }
        }
    }

    public static int CompareButtonByName(Button a, Button b)
    {
        return string.Compare(a.name, b.name);
    }
}
