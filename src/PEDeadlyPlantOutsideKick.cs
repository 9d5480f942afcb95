/*
 * A game element whose Initialize and RunAction are empty, so it ignores every action.
 */
using UnityEngine;


public class PEDeadlyPlantOutsideKick : PEGameElement {

    public override void Initialize()
    {

    }

    public override void RunAction(PERenderAction action) {

	}

}
