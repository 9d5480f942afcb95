using System;
using UnityEngine;

/// <summary>
/// Log helpers: every message starts with the name of the class that reports it.
/// </summary>
public static class PEDebugUtils {

	/// <summary>
	/// Why an element dropped a render action without playing it.
	/// </summary>
	public enum causes { ParameterNull, TypeNotUsed, MoveInProgress }

	public static void LogError (Type source, string message)
	{
		Debug.LogError (source.Name + " : " + message);
	}

	public static void LogWarning (Type source, string message)
	{
		Debug.LogWarning (source.Name + " : " + message);
	}

	public static void ActionDismissed (PERenderAction action, Type source, causes cause)
	{
		LogWarning (source, "action " + action.GetActionId () + " (" + action.GetActionType () + ") dismissed : " + cause);
	}

	public static void NoIsoTransform (Type source, GameObject gameObject)
	{
		LogWarning (source, gameObject.name + " has no IsoTransform");
	}

	public static void NoPEGameElement (Type source, GameObject gameObject)
	{
		LogWarning (source, gameObject.name + " has no PEGameElement");
	}
}
