// Stand-in for Unity's value types and math helpers (UnityEngine): vectors, quaternions, colours,
// Mathf, Random, Screen and layer masks, as the scripts use them.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }

		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }

		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public Vector3 (float x, float y) : this (x, y, 0) { }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized { get { return Normalize (this); } }

		public static Vector3 Normalize (Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v / m : zero;
		}

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }

		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator * (float d, Vector3 a) { return a * d; }

		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		/// <summary>Near-equal, as Unity's: the squared distance under 1e-10.</summary>
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }

		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public bool Equals (Vector3 o) { return x.Equals (o.x) && y.Equals (o.y) && z.Equals (o.z); }

		public override bool Equals (object o) { return o is Vector3 v && Equals (v); }

		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }

		/// <summary>One decimal, invariant: "(1.0, 0.0, 0.0)".</summary>
		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>A rotation kept as its Euler angles (the scripts only build and hand rotations on).</summary>
	public struct Quaternion
	{
		Vector3 euler;

		/// <summary>
		/// In this stub the default Quaternion is the identity, since both hold zero angles; in
		/// Unity the default struct is all zeros, and identity has w set to 1.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion (); } }

		public static Quaternion Euler (float x, float y, float z) { return new Quaternion { euler = new Vector3 (x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0); } }
		public static Color blue { get { return new Color (0, 0, 1); } }

		/// <summary>
		/// This compares every channel exactly, whereas Unity compares colours approximately, the
		/// way its Vector4 equality does.
		/// </summary>
		public static bool operator == (Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }

		public static bool operator != (Color a, Color b) { return !(a == b); }

		public override bool Equals (object o) { return o is Color c && c == this; }

		public override int GetHashCode () { return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode (); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{

		public static float Abs (float f) { return Math.Abs (f); }

		public static int Abs (int i) { return Math.Abs (i); }

		public static float Clamp01 (float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }

		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }

		public static float SmoothStep (float from, float to, float t)
		{
			t = Clamp01 (t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static int Max (int a, int b) { return a > b ? a : b; }

		/// <summary>Equal within float rounding (a millionth of the larger value).</summary>
		public static bool Approximately (float a, float b) { return Math.Abs (a - b) <= 1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)); }

	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		public static void InitState (int seed) { generator = new System.Random (seed); }

		/// <summary>Max exclusive, as Unity's int Range.</summary>
		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable and start at 1920 by 1080 here, whereas Unity's Screen size is
		/// read-only and follows the actual window.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public struct LayerMask
	{
		/// <summary>
		/// This is a fixed table of eleven names; Unity reads its 32 layer names from the project
		/// settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Current", "Next", "Under" };

		public int value;

		public static int NameToLayer (string layerName) { return Array.IndexOf (names, layerName); }

		public static string LayerToName (int layer) { return layer >= 0 && layer < names.Length ? names [layer] : ""; }

	}
}
