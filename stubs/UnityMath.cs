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

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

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
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized { get { return Normalize (this); } }

		public static Vector3 Normalize (Vector3 v)
		{
			float m = v.magnitude;
			return m > 1e-5f ? v / m : zero;
		}

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return a + (b - a) * t;
		}

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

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

	public struct Quaternion
	{
		public float x, y, z, w;
		Vector3 euler;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

		public static Quaternion Euler (float x, float y, float z) { return Euler (new Vector3 (x, y, z)); }

		public static Quaternion Euler (Vector3 angles)
		{
			double cx = Math.Cos (angles.x * Mathf.Deg2Rad / 2), sx = Math.Sin (angles.x * Mathf.Deg2Rad / 2);
			double cy = Math.Cos (angles.y * Mathf.Deg2Rad / 2), sy = Math.Sin (angles.y * Mathf.Deg2Rad / 2);
			double cz = Math.Cos (angles.z * Mathf.Deg2Rad / 2), sz = Math.Sin (angles.z * Mathf.Deg2Rad / 2);
			return new Quaternion {
				w = (float)(cx * cy * cz + sx * sy * sz), x = (float)(sx * cy * cz + cx * sy * sz),
				y = (float)(cx * sy * cz - sx * cy * sz), z = (float)(cx * cy * sz - sx * sy * cz), euler = angles
			};
		}

		public Vector3 eulerAngles { get { return euler; } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color (1, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0); } }
		public static Color blue { get { return new Color (0, 0, 1); } }
		public static Color red { get { return new Color (1, 0, 0); } }
		public static Color green { get { return new Color (0, 1, 0); } }
		public static Color clear { get { return new Color (0, 0, 0, 0); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static bool operator == (Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }

		public static bool operator != (Color a, Color b) { return !(a == b); }

		public override bool Equals (object o) { return o is Color c && c == this; }

		public override int GetHashCode () { return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode (); }

		public override string ToString () { return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs (float f) { return Math.Abs (f); }

		public static int Abs (int i) { return Math.Abs (i); }

		public static float Clamp01 (float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }

		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }

		public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

		public static float SmoothStep (float from, float to, float t)
		{
			t = Clamp01 (t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static float Min (float a, float b) { return a < b ? a : b; }

		public static float Max (float a, float b) { return a > b ? a : b; }

		public static int Min (int a, int b) { return a < b ? a : b; }

		public static int Max (int a, int b) { return a > b ? a : b; }

		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }

		public static float Sin (float f) { return (float)Math.Sin (f); }

		public static float Cos (float f) { return (float)Math.Cos (f); }

		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }

		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }

		public static int FloorToInt (float f) { return (int)Math.Floor (f); }

		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }

		public static float Floor (float f) { return (float)Math.Floor (f); }

		public static float Sign (float f) { return f >= 0 ? 1f : -1f; }

		public static bool Approximately (float a, float b) { return Math.Abs (b - a) < Math.Max (1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)), 1e-45f * 8); }

		public static float PingPong (float t, float length)
		{
			t = t % (length * 2);
			return length - Math.Abs (t - length);
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		public static void InitState (int seed) { generator = new System.Random (seed); }

		/// <summary>Max exclusive, as Unity's int Range.</summary>
		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }

		/// <summary>Max inclusive, as Unity's float Range.</summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }

		public static float value { get { return (float)generator.NextDouble (); } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Current", "Next", "Under" };

		public int value;

		public static int NameToLayer (string layerName) { return Array.IndexOf (names, layerName); }

		public static string LayerToName (int layer) { return layer >= 0 && layer < names.Length ? names [layer] : ""; }

		public static int GetMask (params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) if (NameToLayer (n) >= 0) mask |= 1 << NameToLayer (n);
			return mask;
		}
	}
}
