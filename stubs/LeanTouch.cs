// Stand-in for the Lean Touch input library (Lean.Touch): the host feeds a tap or a swipe, which
// is sent to the OnFingerTap / OnFingerSwipe listeners while a LeanTouch object is active.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	public class LeanFinger
	{
		public Vector2 StartScreenPosition;
		public Vector2 ScreenPosition;
		public int TapCount;
		public bool IsOverGui;
		public bool StartedOverGui;

		public Vector2 SwipeScreenDelta { get { return ScreenPosition - StartScreenPosition; } }

		public Vector2 GetSnapshotScreenDelta (float deltaThreshold) { return SwipeScreenDelta; }

		public Vector3 GetWorldPosition (float distance, Camera camera = null)
		{
			if (camera == null) camera = Camera.main;
			return camera != null ? camera.ScreenToWorldPoint (new Vector3 (ScreenPosition.x, ScreenPosition.y, distance)) : new Vector3 (ScreenPosition.x, ScreenPosition.y, distance);
		}
	}

	public class LeanTouch : MonoBehaviour
	{
		public static LeanTouch Instance;
		public static event Action<LeanFinger> OnFingerTap;
		public static event Action<LeanFinger> OnFingerSwipe;
		static readonly List<LeanFinger> fingers = new List<LeanFinger> ();
		public float TapThreshold = 0.2f;

		void OnEnable () { Instance = this; }

		void OnDisable () { if (Instance == this) Instance = null; }

		public static List<LeanFinger> GetFingers (bool ignoreIfStartedOverGui, int requiredFingerCount, object requiredSelectable)
		{
			return new List<LeanFinger> (fingers);
		}

		/// <summary>Host input: a finger down at one point and up at another, as a tap when they are the same.</summary>
		public static void Feed (Vector2 start, Vector2 end)
		{
			if (Instance == null) return;
			LeanFinger finger = new LeanFinger { StartScreenPosition = start, ScreenPosition = end, TapCount = 1 };
			fingers.Add (finger);
			if (finger.SwipeScreenDelta.magnitude < 1f) PlayerLoop.Guard (() => OnFingerTap?.Invoke (finger));
			else PlayerLoop.Guard (() => OnFingerSwipe?.Invoke (finger));
			fingers.Remove (finger);
		}
	}
}
