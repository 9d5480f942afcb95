/*
 * Plain ground tile whose setup and RunAction are both empty, so it acts on no render action.
 */
using UnityEngine;

public class PEGroundTile : PEGameElement
{
	//	Methods
	public PEGroundTile() : base()
	{
	}

	public override void Initialize()
	{
	}

	public override void RunAction(PERenderAction action)
	{
	}
}
