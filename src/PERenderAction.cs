using UnityEngine;

/// <summary>
/// This class gives an action to be rendered for an element (either "physic element" or an object with a "iso transform"
/// </summary>
public class PERenderAction
{
	// The action to be executed at the next rendering call.
	private actionType renderAction;
	private string actionId;
	private int actionOrder;

	// Option parameters can only be chained in "key=value" format.
	private string[] actionParameters;

	private bool isDone;

	// Possible kind of actions that can be rendered.
	public enum actionType
	{
		Engine,
		Move,
		Activation,
		Animation,
		Sound,
		WaitFor,
		WaitTime,
		FreeMove
	}

	/// <summary>
	/// Parameters default to null, so GetParameterValue must not be handed this array unless it was
	/// supplied.
	/// </summary>
	public PERenderAction (actionType action, string id, string[] parameters = null, int order = 0)
	{
		renderAction = action;
		actionId = id;
		actionOrder = order;
		actionParameters = parameters;
	}
	
	// Return value of the action type.
	public actionType GetActionType ()
	{
		return renderAction;
	}
	
	// Return the id parameter of the action
	public string GetActionId ()
	{
		return actionId;
	}
	
	// Returns the rendering order parameters
	public int GetActionOrder ()
	{
		return actionOrder;
	}

	public string[] GetActionParameters ()
	{
		return actionParameters;
	}

	// Returns true if the animation has been completed (can be removed from active array for elements).
	public bool IsDone ()
	{
		return isDone;
	}
	
	// Calling finish removes the completed action from the activeAction array.
	public void Done ()
	{
		isDone = true;
	}
	
	// Search method for user of operator
	public static string GetParameterValue (string parameterName, string[] parameters)
	{
		// Throws on a null array. The first exact "key=value" match wins; entries with no '=' or
		// with more than one '=' are skipped, e.g. "a=b=c" gives three parts and never matches.
		foreach (string param in parameters) {
			string[] splitted = param.Split (new char[]{ '=' });
			if (splitted.Length == 2 && splitted [0].Equals (parameterName))
				return splitted [1];
		}

		return null;
	}

	/// <summary>
	/// Accepts "(1,2,3)" or "1,2,3". Fewer than three parts throws, extra parts are ignored, and
	/// float.Parse uses the current culture for the decimal separator.
	/// </summary>
	public static Vector3 GetVectorFromString (string vector)
	{
		if (vector.StartsWith ("(") && vector.EndsWith (")")) {
			vector = vector.Substring (1, vector.Length - 2);
		}

		string[] sArray = vector.Split (',');

		Vector3 result = new Vector3 (
			                 float.Parse (sArray [0]),
			                 float.Parse (sArray [1]),
			                 float.Parse (sArray [2]));

		return result;
	}

}
