using UnityEngine;

/// <summary>
/// The moves of the grid: one cell on x or z, one floor (0.8) on y. On screen Nord goes up-right,
/// Est down-right, Sud down-left and West up-left.
/// </summary>
public static class PEDirections {

	public static readonly Vector3 None = new Vector3 (0f, 0f, 0f);
	public static readonly Vector3 Up = new Vector3 (0f, 0.8f, 0f);
	public static readonly Vector3 Down = new Vector3 (0f, -0.8f, 0f);
	public static readonly Vector3 Nord = new Vector3 (1f, 0f, 0f);
	public static readonly Vector3 Sud = new Vector3 (-1f, 0f, 0f);
	public static readonly Vector3 Est = new Vector3 (0f, 0f, -1f);
	public static readonly Vector3 West = new Vector3 (0f, 0f, 1f);

	/// <summary>
	/// True when vector points the way of direction, whatever its length: (0, 0, -3) is on Est.
	/// </summary>
	public static bool IsVectorOnDirection (Vector3 direction, Vector3 vector)
	{
		return Dot (direction, vector) > 0.0001f && CrossIsZero (direction, vector);
	}

	/// <summary>
	/// True when both are non-zero and point in exactly opposite ways.
	/// </summary>
	public static bool AreDirectionsOpposed (Vector3 a, Vector3 b)
	{
		return Dot (a, b) < -0.0001f && CrossIsZero (a, b);
	}

	private static float Dot (Vector3 a, Vector3 b)
	{
		return a.x * b.x + a.y * b.y + a.z * b.z;
	}

	private static bool CrossIsZero (Vector3 a, Vector3 b)
	{
		float cx = a.y * b.z - a.z * b.y;
		float cy = a.z * b.x - a.x * b.z;
		float cz = a.x * b.y - a.y * b.x;
		return cx * cx + cy * cy + cz * cz < 0.0001f;
	}
}
