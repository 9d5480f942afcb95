// Stand-in for the isometric toolkit (Assets.UltimateIsometricToolkit.Scripts.*): an IsoTransform
// holds an iso-space position; IsoSorting asks its SortingStrategy to place every iso object in
// Unity space when positions changed.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.UltimateIsometricToolkit.Scripts.Core
{
	public class IsoTransform : MonoBehaviour
	{
		[SerializeField] Vector3 position;

		public Vector3 Position {
			get { return position; }
			set {
				position = value;
				IsoSorting.Moved = true;
			}
		}

		public void Translate (Vector3 delta) { Position = position + delta; }
	}

	public abstract class SortingStrategy : MonoBehaviour
	{
		public abstract IEnumerable<IsoTransform> Entities { get; }

		public abstract void Remove (IsoTransform isoTransform);

		public abstract void Resolve (IsoTransform isoTransform);

		public abstract void Sort ();
	}

	public class IsoSorting : MonoBehaviour
	{
		internal static bool Moved;
		public bool Dirty;

		void Update ()
		{
			if (!Dirty && !Moved) return;
			SortingStrategy strategy = GetComponent<SortingStrategy> ();
			if (strategy == null) return;
			foreach (IsoTransform iso in FindObjectsOfType<IsoTransform> ()) strategy.Resolve (iso);
			strategy.Sort ();
			Dirty = Moved = false;
		}
	}
}

namespace Assets.UltimateIsometricToolkit.Scripts.Utils
{
	public static class Isometric
	{
		/// <summary>A 2:1 isometric projection; z is the draw depth (nearer cells lower).</summary>
		public static Vector3 IsoToUnitySpace (Vector3 iso)
		{
			return new Vector3 (iso.x - iso.z, (iso.x + iso.z) * 0.5f + iso.y, iso.x + iso.z - iso.y);
		}
	}
}

namespace Assets.UltimateIsometricToolkit.Scripts.Models
{
	// The scripts name this namespace and use nothing from it.
	internal class Nothing { }
}
