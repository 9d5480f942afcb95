/*
 * Turns quad-control presses into game moves. Each Toogle method fires the "toogled" trigger on
 * its corner's animator and passes the matching direction to the game controller's quad
 * calculation. An unassigned animator throws before the move is sent.
 */
using UnityEngine;


public class PEGUIQuadController : MonoBehaviour
{
    public Animator cornetNordAnimator;
    public Animator cornetEstAnimator;
    public Animator cornetSudAnimator;
    public Animator corneWestdAnimator;
    public Camera guiCamera;



    public void ToogleNord()
    {
        cornetNordAnimator.SetTrigger("toogled");
        PEGameController.GetInstance().QuadTriggerCalculate(PEDirections.Nord);
    }

    public void ToogleEst()
    {
        cornetEstAnimator.SetTrigger("toogled");
        PEGameController.GetInstance().QuadTriggerCalculate(PEDirections.Est);
    }

    public void ToogleSud()
    {
        cornetSudAnimator.SetTrigger("toogled");
        PEGameController.GetInstance().QuadTriggerCalculate(PEDirections.Sud);
    }

    public void ToogleWest()
    {
        corneWestdAnimator.SetTrigger("toogled");
        PEGameController.GetInstance().QuadTriggerCalculate(PEDirections.West);
    }
}
