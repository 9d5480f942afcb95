/*
 * Wall tile with empty setup; RunAction ignores every action it receives.
 */
using UnityEngine;
using UnityEngine.Events;

public class PEWallTile : PEGameElement
{
    public override void Initialize()
    {
    }

    public override void RunAction(PERenderAction action)
    {
    }
}
