using UnityEngine;
using System;

/// <summary>
/// Game-specific exception type so callers can catch game errors apart from system ones.
/// </summary>
public class PEException : Exception
{
    /// <summary>
    /// This is an exception for the game.
    /// </summary>
    /// <param name="message">Message.</param>
    public PEException(string message)
        : base(message)
    {
    }

}
