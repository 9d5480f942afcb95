// Stand-in for the Unity engine's object model and player loop (UnityEngine): objects, game
// objects, components, transforms, behaviours, coroutines, time, logging, resources and the frame
// loop that the host program drives through PlayerLoop. Plain code written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }

	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		public string name { get; set; } = "";

		public int GetInstanceID () { return instanceId; }

		internal static bool Alive (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }

		public static bool operator == (Object a, Object b)
		{
			bool aAlive = Alive (a), bAlive = Alive (b);
			if (!aAlive || !bAlive) return aAlive == bAlive;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static implicit operator bool (Object o) { return Alive (o); }

		public override bool Equals (object other) { return other is Object o ? this == o : other == null && !Alive (this); }

		public override int GetHashCode () { return instanceId; }

		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static void Destroy (Object obj, float t = 0f) { PlayerLoop.ScheduleDestroy (obj, t); }

		public static void DestroyImmediate (Object obj) { PlayerLoop.DestroyNow (obj); }

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For a child object, this stub moves its whole root to the kept scene; Unity keeps
			// only root objects and warns when given a child.
			if (go != null) SceneManager.MoveGameObjectToScene (go.transform.root.gameObject, PlayerLoop.DontDestroyScene);
		}

		public static T Instantiate<T> (T original) where T : Object { return (T)PlayerLoop.Clone (original, null, null, null); }

		public static T Instantiate<T> (T original, Transform parent) where T : Object { return (T)PlayerLoop.Clone (original, parent, null, null); }

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object { return (T)PlayerLoop.Clone (original, null, position, rotation); }

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)PlayerLoop.Clone (original, parent, position, rotation); }

		public static Object[] FindObjectsOfType (Type type) { return PlayerLoop.Find (type, false); }

		public static T[] FindObjectsOfType<T> () where T : Object { return FindObjectsOfType (typeof (T)).Cast<T> ().ToArray (); }

		public static T FindObjectOfType<T> () where T : Object { return FindObjectsOfType<T> ().FirstOrDefault (); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal Scene sceneOf;
		internal bool isPrefab;
		bool active = true;
		string tagValue = "Untagged";

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			AddComponentInternal (new Transform ());
			PlayerLoop.Register (this);
			foreach (Type t in types) AddComponent (t);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public GameObject gameObject { get { return this; } }

		public string tag {
			get { return tagValue; }
			// This stub accepts any tag string, unlike Unity, which throws when the tag is not
			// defined in the project.
			set { tagValue = value; }
		}

		/// <summary>
		/// This stub does no range check; Unity allows only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public bool isStatic { get; set; }

		public Scene scene { get { return transform.root.gameObject.sceneOf; } }

		public bool CompareTag (string t) { return tagValue == t; }

		public void SetActive (bool value)
		{
			if (value == active) return;
			bool wasActive = activeInHierarchy;
			active = value;
			PlayerLoop.ActiveChanged (this, wasActive);
		}

		internal Component AddComponentInternal (Component c)
		{
			c.gameObjectRef = this;
			components.Add (c);
			return c;
		}

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			if (c is Transform t) {
				// As in Unity, a RectTransform replaces the object's Transform.
				t.gameObjectRef = this;
				t.Replace (transform);
				components [0] = t;
				return t;
			}
			AddComponentInternal (c);
			PlayerLoop.ComponentAdded (c);
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component GetComponent (Type type) { return components.FirstOrDefault (c => Alive (c) && type.IsInstanceOfType (c)); }

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }

		public Component GetComponent (string type) { return components.FirstOrDefault (c => Alive (c) && c.GetType ().Name == type); }

		public T[] GetComponents<T> () { return components.Where (c => Alive (c) && c is T).Cast<T> ().ToArray (); }

		public T GetComponentInChildren<T> (bool includeInactive = false) { return GetComponentsInChildren<T> (includeInactive).FirstOrDefault (); }

		/// <summary>Children switched off themselves are skipped unless asked for; the object asked is always searched.</summary>
		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			List<T> found = new List<T> ();
			Collect (this, includeInactive, found);
			return found.ToArray ();
		}

		void Collect<T> (GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && go != this && !go.activeSelf) return;
			found.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform) Collect (child.gameObject, includeInactive, found);
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				if (c is MonoBehaviour && Alive (c)) received |= PlayerLoop.Call (c, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name) { return PlayerLoop.FindGameObject (name); }
	}

	public class Component : Object
	{
		internal GameObject gameObjectRef;
		internal bool awoken, started;

		public GameObject gameObject { get { return gameObjectRef; } }

		public Transform transform { get { return gameObjectRef.transform; } }

		public new string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }

		public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }

		public bool CompareTag (string t) { return gameObjectRef.CompareTag (t); }

		public Component GetComponent (Type type) { return gameObjectRef.GetComponent (type); }

		public T GetComponent<T> () { return gameObjectRef.GetComponent<T> (); }

		public T[] GetComponents<T> () { return gameObjectRef.GetComponents<T> (); }

		public T GetComponentInChildren<T> (bool includeInactive = false) { return gameObjectRef.GetComponentInChildren<T> (includeInactive); }

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return gameObjectRef.GetComponentsInChildren<T> (includeInactive); }

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObjectRef.SendMessage (methodName, value, options);
		}

		public override string ToString () { return (gameObjectRef != null ? gameObjectRef.name : "") + " (" + GetType ().Name + ")"; }
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled {
			get { return enabledValue; }
			set {
				if (value == enabledValue) return;
				enabledValue = value;
				PlayerLoop.EnabledChanged (this);
			}
		}

	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine) { return PlayerLoop.StartCoroutine (this, routine); }

		public void StopCoroutine (Coroutine routine) { if (routine != null) routine.stopped = true; }

		public void StopCoroutine (IEnumerator routine) { PlayerLoop.StopCoroutines (this, routine); }

		public void Invoke (string methodName, float time)
		{
			StartCoroutine (InvokeLater (methodName, time));
		}

		IEnumerator InvokeLater (string methodName, float time)
		{
			yield return new WaitForSeconds (time);
			// This stub silently skips a name with no matching method; Unity logs an error that
			// the method couldn't be called.
			PlayerLoop.Call (this, methodName, null);
		}

	}

	public class Transform : Component, IEnumerable
	{
		Transform parentRef;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent {
			get { return parentRef; }
			set { SetParent (value); }
		}

		public Transform root { get { return parentRef == null ? this : parentRef.root; } }

		public Vector3 position {
			// This stub adds only the parents' positions; Unity also applies their rotation and
			// scale.
			get { return parentRef == null ? localPosition : parentRef.position + localPosition; }
			set { localPosition = parentRef == null ? value : value - parentRef.position; }
		}

		/// <summary>
		/// Here this is the local rotation alone; Unity combines it with every parent's rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

		public void SetParent (Transform p) { SetParent (p, true); }

		public void SetParent (Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentRef != null) parentRef.children.Remove (this);
			else if (gameObject.sceneOf.IsValid ()) gameObject.sceneOf.data.roots.Remove (gameObject);
			parentRef = p;
			if (p != null) {
				p.children.Add (this);
				gameObject.sceneOf = default (Scene);
			} else {
				gameObject.sceneOf = SceneManager.GetActiveScene ();
				if (gameObject.sceneOf.IsValid ()) gameObject.sceneOf.data.roots.Add (gameObject);
			}
			if (worldPositionStays) position = world;
			if (wasActive != gameObject.activeInHierarchy) PlayerLoop.ActiveChanged (gameObject, wasActive, true);
		}

		internal void DetachForDestroy ()
		{
			if (parentRef != null) parentRef.children.Remove (this);
		}

		public Transform Find (string path)
		{
			Transform current = this;
			foreach (string part in path.Split ('/')) {
				current = current.children.FirstOrDefault (c => c.gameObject.name == part);
				if (current == null) return null;
			}
			return current;
		}

		/// <summary>
		/// This stub adds the step to the local position as given; Unity's default Space.Self first
		/// turns it by the object's rotation.
		/// </summary>
		public void Translate (Vector3 translation) { localPosition += translation; }

		public IEnumerator GetEnumerator () { return children.ToList ().GetEnumerator (); }

		/// <summary>Takes the place of the object's old transform in the hierarchy.</summary>
		internal void Replace (Transform old)
		{
			parentRef = old.parentRef;
			if (parentRef != null) parentRef.children [parentRef.children.IndexOf (old)] = this;
			children.AddRange (old.children);
			foreach (Transform child in children) child.parentRef = this;
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
		}
	}

	public class RectTransform : Transform
	{
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext () { return keepWaiting; }
		public void Reset () { }
	}

	public class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil (Func<bool> predicate) { this.predicate = predicate; }

		public override bool keepWaiting { get { return !predicate (); } }
	}

	public class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal readonly IEnumerator root;
		internal object waitingOn;
		internal float resumeAt;
		internal bool stopped, finished;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push (routine);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress is only 0 or 1 here; Unity reports values in between while a scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;

		internal void Complete ()
		{
			isDone = true;
			PlayerLoop.Guard (() => completed?.Invoke (this));
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// This stays the same every frame here (0.02 seconds by default); in Unity it is the
		/// measured length of the last frame.
		/// </summary>
		public static float deltaTime { get; internal set; } = 0.02f;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log (object message) { Application.Report (LogType.Log, message); }

		public static void LogWarning (object message) { Application.Report (LogType.Warning, message); }

		public static void LogError (object message) { Application.Report (LogType.Error, message); }

		public static void LogException (Exception exception) { Application.Report (LogType.Exception, exception); }
	}

	public static class Application
	{
		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		/// <summary>Every log line, as the player's console gets it; the host prints or records them.</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>
		/// This stub uses a fixed folder under the system temp directory; Unity gives a platform
		/// folder for each application.
		/// </summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "unity-stand-in");

		internal static void Report (LogType type, object message)
		{
			string text = message?.ToString () ?? "Null";
			// The stack trace is always empty here, unlike in Unity's callback.
			if (logMessageReceived != null) logMessageReceived (text, "", type);
			else Console.Error.WriteLine (type + ": " + text);
		}

		/// <summary>Opens nothing: the URL is recorded in the log.</summary>
		public static void OpenURL (string url) { Debug.Log ("[OpenURL] " + url); }

		public static void Quit ()
		{
			// This stub only logs; Unity's player shuts down, and the Editor ignores the call.
			Debug.Log ("[Quit]");
		}
	}

	public static class Resources
	{
		/// <summary>
		/// This stub finds only prefabs registered by the host, by exact path; Unity loads any
		/// asset under a Resources folder.
		/// </summary>
		public static Object Load (string path) { return PlayerLoop.Prefab (path); }

		/// <summary>
		/// This stub leaves prefabs out, since RegisterPrefab drops them from the object list;
		/// Unity also returns loaded assets, prefabs and hidden objects.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll (Type type) { return PlayerLoop.Find (type, true); }
	}

	/// <summary>
	/// Unity's part that no script calls: the host registers scenes and prefabs, then runs frames.
	/// Objects are awoken when they come alive on an active object; a loaded scene's objects all
	/// wake before any Start; Start runs before a component's first Update.
	/// </summary>
	public static class PlayerLoop
	{
		static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>> ();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action> ();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject> ();
		static readonly List<Action> pendingSceneWork = new List<Action> ();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo> ();
		static readonly List<IFrameListener> frameListeners = new List<IFrameListener> ();
		internal static int holdWake;

		internal static Scene DontDestroyScene;

		/// <summary>Per-frame work of stood-in components (animators).</summary>
		internal interface IFrameListener { void Tick (); }

		internal static void AddFrameListener (IFrameListener listener) { frameListeners.Add (listener); }

		/// <summary>Forgets every object, scene, prefab and time: a new world, as a fresh start of the player.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects.ToArray ()) DestroyNow (go);
			objects.Clear ();
			coroutines.Clear ();
			pendingDestroy.Clear ();
			sceneBuilders.Clear ();
			prefabs.Clear ();
			pendingSceneWork.Clear ();
			frameListeners.Clear ();
			holdWake = 0;
			Time.time = 0;
			SceneManager.ResetScenes ();
			DontDestroyScene = SceneManager.CreateSceneData ("DontDestroyOnLoad", false);
		}

		/// <summary>Names a scene and what it holds: the builder creates its objects when the scene loads.</summary>
		public static void RegisterScene (string name, Action builder) { sceneBuilders [name] = builder; }

		internal static bool HasScene (string name) { return sceneBuilders.ContainsKey (name); }

		/// <summary>Builds a prefab that Resources.Load returns by path; it lives in no scene and never wakes.</summary>
		public static GameObject RegisterPrefab (string path, Func<GameObject> build)
		{
			holdWake++;
			Scene active = SceneManager.activeScene;
			SceneManager.activeScene = default (Scene);
			try {
				GameObject prefab = build ();
				prefab.sceneOf = default (Scene);
				objects.Remove (prefab);
				RemoveTree (prefab);
				prefab.isPrefab = true;
				prefabs [path] = prefab;
				return prefab;
			} finally {
				SceneManager.activeScene = active;
				holdWake--;
			}
		}

		static void RemoveTree (GameObject go)
		{
			objects.Remove (go);
			foreach (Transform child in go.transform) RemoveTree (child.gameObject);
		}

		internal static Object Prefab (string path)
		{
			GameObject p;
			return prefabs.TryGetValue (path, out p) ? p : null;
		}

		/// <summary>Runs one frame: pending scene work, Start, FixedUpdate, Update, coroutines, animators and audio, LateUpdate, then destroys.</summary>
		public static void Frame ()
		{
			Time.time += Time.deltaTime;
			foreach (Action work in pendingSceneWork.ToArray ()) {
				pendingSceneWork.Remove (work);
				work ();
			}
			foreach (Component c in LiveBehaviours ()) {
				if (!c.started && c.awoken && Runs (c)) {
					c.started = true;
					Call (c, "Start", null);
				}
			}
			// This stub runs FixedUpdate exactly once per frame; Unity runs it on its fixed
			// timestep, zero or more times per frame.
			foreach (string message in new [] { "FixedUpdate", "Update" }) {
				foreach (Component c in LiveBehaviours ())
					if (c.started && Runs (c)) Call (c, message, null);
			}
			foreach (Coroutine co in coroutines.ToArray ()) Step (co);
			foreach (IFrameListener listener in frameListeners.ToArray ()) listener.Tick ();
			foreach (Component c in LiveBehaviours ())
				if (c.started && Runs (c)) Call (c, "LateUpdate", null);
			foreach (KeyValuePair<Object, float> entry in pendingDestroy.ToArray ()) {
				if (entry.Value <= Time.time) {
					pendingDestroy.Remove (entry);
					DestroyNow (entry.Key);
				}
			}
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run (float seconds)
		{
			int frames = Math.Max (1, (int)Math.Ceiling (seconds / Time.deltaTime));
			for (int i = 0; i < frames; i++) Frame ();
		}

		static bool Runs (Component c)
		{
			return Object.Alive (c) && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
		}

		static List<Component> LiveBehaviours ()
		{
			List<Component> list = new List<Component> ();
			foreach (GameObject go in objects.ToArray ())
				if (Object.Alive (go)) list.AddRange (go.components.Where (c => c is MonoBehaviour && Object.Alive (c)));
			return list;
		}

		internal static void Register (GameObject go)
		{
			objects.Add (go);
			go.sceneOf = SceneManager.activeScene;
			if (go.sceneOf.IsValid ()) go.sceneOf.data.roots.Add (go);
		}

		internal static void ComponentAdded (Component c)
		{
			if (holdWake == 0 && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab) Wake (c);
		}

		internal static void Wake (Component c)
		{
			if (c.awoken || !Object.Alive (c)) return;
			c.awoken = true;
			Call (c, "Awake", null);
			if (Runs (c)) Call (c, "OnEnable", null);
		}

		/// <summary>Wakes every component of these trees that is on an active object, in order.</summary>
		internal static void WakeAll (IEnumerable<GameObject> roots)
		{
			List<Component> toWake = new List<Component> ();
			foreach (GameObject root in roots) toWake.AddRange (root.GetComponentsInChildren<Component> (true).Where (c => c.gameObject.activeInHierarchy));
			foreach (Component c in toWake) Wake (c);
		}

		internal static void ActiveChanged (GameObject go, bool wasActive, bool reparented = false)
		{
			bool nowActive = go.activeInHierarchy;
			if (wasActive == nowActive || go.isPrefab || holdWake > 0) return;
			foreach (Component c in go.GetComponentsInChildren<Component> (true)) {
				if (!c.gameObject.activeInHierarchy && nowActive) continue;
				if (nowActive) {
					if (!c.awoken) Wake (c);
					else if (Runs (c)) Call (c, "OnEnable", null);
				} else if (c.awoken && (!(c is Behaviour b) || b.enabled)) {
					Call (c, "OnDisable", null);
					coroutines.RemoveAll (co => co.owner == c);
				}
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			if (!b.awoken || !b.gameObject.activeInHierarchy) return;
			Call (b, b.enabled ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>Calls a message method by name on a component, with its one parameter if it takes one.</summary>
		internal static bool Call (Component c, string methodName, object value)
		{
			Type type = c.GetType ();
			Tuple<Type, string> key = Tuple.Create (type, methodName);
			MethodInfo method;
			if (!methodCache.TryGetValue (key, out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == methodName && m.GetParameters ().Length <= 1);
				methodCache [key] = method;
			}
			if (method == null) return false;
			ParameterInfo[] parameters = method.GetParameters ();
			object result;
			try {
				result = method.Invoke (c, parameters.Length == 0 ? null : new [] { Argument (parameters [0].ParameterType, value) });
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
				return true;
			}
			// This stub turns any message method returning IEnumerator into a coroutine; Unity
			// allows that for Start but not for Awake or Update.
			if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine (routine);
			return true;
		}

		static object Argument (Type type, object value)
		{
			if (value is AnimationEvent ev && type != typeof (AnimationEvent)) {
				if (type == typeof (string)) return ev.stringParameter;
				if (type == typeof (int)) return ev.intParameter;
				if (type == typeof (float)) return ev.floatParameter;
				if (typeof (Object).IsAssignableFrom (type)) return ev.objectReferenceParameter;
			}
			if (value == null && type.IsValueType) return Activator.CreateInstance (type);
			return value;
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			// This stub starts the coroutine even when the owner's object is inactive: it runs to
			// its first yield before Step drops it, whereas Unity refuses with an error.
			Coroutine co = new Coroutine (owner, routine);
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		internal static void StopCoroutines (MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.Where (co => co.owner == owner && (routine == null || co.root == routine)))
				co.stopped = true;
		}

		static void Step (Coroutine co)
		{
			if (co.stopped || !Object.Alive (co.owner) || !co.owner.gameObject.activeInHierarchy) {
				coroutines.Remove (co);
				return;
			}
			object w = co.waitingOn;
			if (w is WaitForSeconds && Time.time < co.resumeAt) return;
			if (w is AsyncOperation op && !op.isDone) return;
			if (w is Coroutine inner && !inner.finished && !inner.stopped) return;
			Advance (co);
		}

		static void Advance (Coroutine co)
		{
			while (co.stack.Count > 0) {
				IEnumerator top = co.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogException (e);
					more = false;
					co.stack.Clear ();
					break;
				}
				if (!more) {
					co.stack.Pop ();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) {
					co.stack.Push (nested);
					continue;
				}
				co.waitingOn = current;
				if (current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
				if (co.stopped) break;
				return;
			}
			co.finished = true;
			coroutines.Remove (co);
		}

		internal static void ScheduleDestroy (Object obj, float delay)
		{
			if (!Object.Alive (obj)) return;
			pendingDestroy.Add (new KeyValuePair<Object, float> (obj, Time.time + delay));
		}

		internal static void DestroyNow (Object obj)
		{
			if (!Object.Alive (obj)) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform) DestroyNow (child.gameObject);
				foreach (Component c in go.components.ToArray ()) {
					if (c.awoken && Runs (c)) Call (c, "OnDisable", null);
					if (c.awoken) Call (c, "OnDestroy", null);
					c.destroyed = true;
				}
				go.transform.DetachForDestroy ();
				if (go.sceneOf.IsValid ()) go.sceneOf.data.roots.Remove (go);
				coroutines.RemoveAll (co => co.owner.gameObject == go);
				objects.Remove (go);
				go.destroyed = true;
			} else if (obj is Component c && !(c is Transform)) {
				if (c.awoken && Runs (c)) Call (c, "OnDisable", null);
				if (c.awoken) Call (c, "OnDestroy", null);
				c.gameObject.components.Remove (c);
				coroutines.RemoveAll (co => co.owner == c);
				c.destroyed = true;
			} else {
				obj.destroyed = true;
			}
		}

		internal static Object[] Find (Type type, bool includeInactive)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in objects) {
				if (!Object.Alive (go) || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType (go)) found.Add (go);
				else found.AddRange (go.components.Where (c => Object.Alive (c) && type.IsInstanceOfType (c)));
			}
			Array typed = Array.CreateInstance (type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue (found [i], i);
			return (Object[])typed;
		}

		internal static GameObject FindGameObject (string path)
		{
			string trimmed = path.TrimStart ('/');
			foreach (GameObject go in objects) {
				if (!Object.Alive (go) || !go.activeInHierarchy) continue;
				if (path.StartsWith ("/") && go.transform.parent != null) continue;
				if (PathOf (go).EndsWith ("/" + trimmed) || PathOf (go) == trimmed) return go;
			}
			return null;
		}

		static string PathOf (GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf (go.transform.parent.gameObject) + "/" + go.name;
		}

		/// <summary>Runs a callback as the player does: an exception is logged and the frame goes on.</summary>
		public static void Guard (Action callback)
		{
			try {
				callback ();
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		internal static void QueueSceneWork (Action work) { pendingSceneWork.Add (work); }

		internal static void BuildScene (Scene scene)
		{
			Action builder;
			if (!sceneBuilders.TryGetValue (scene.name, out builder))
				throw new ArgumentException ("Scene '" + scene.name + "' couldn't be loaded because it has not been registered by the host");
			Scene active = SceneManager.activeScene;
			SceneManager.activeScene = scene;
			holdWake++;
			try {
				builder ();
			} finally {
				holdWake--;
				SceneManager.activeScene = active;
			}
			scene.data.isLoaded = true;
		}

		internal static IEnumerable<GameObject> All { get { return objects.ToArray (); } }

		internal static Object Clone (Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			Scene active = SceneManager.activeScene;
			holdWake++;
			GameObject copy;
			try {
				if (parent != null) SceneManager.activeScene = default (Scene);
				copy = CloneTree (source, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component from) CopyFields (from, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent (parent, false);
			} finally {
				SceneManager.activeScene = active;
				holdWake--;
			}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy) WakeAll (new [] { copy });
			return original is GameObject ? copy : map [original];
		}

		static GameObject CloneTree (GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject (source.name);
			map [source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf) copy.SetActive (false);
			map [source.transform] = copy.transform;
			foreach (Component c in source.components.Skip (1)) {
				Component cc = (Component)Activator.CreateInstance (c.GetType (), true);
				copy.AddComponentInternal (cc);
				map [c] = cc;
			}
			foreach (Transform child in source.transform) {
				GameObject childCopy = CloneTree (child.gameObject, map);
				childCopy.transform.SetParent (copy.transform, false);
			}
			return copy;
		}

		/// <summary>
		/// Copies what Unity serializes: a script's public and [SerializeField] fields, a stood-in
		/// component's own data; references into the cloned tree point at the clones.
		/// </summary>
		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType ().Assembly == typeof (Object).Assembly;
			for (Type t = from.GetType (); t != typeof (Component) && t != typeof (Behaviour) && t != typeof (MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField> () == null) continue;
					if (t == typeof (Transform) && f.Name != "<localPosition>k__BackingField" && f.Name != "<localRotation>k__BackingField" && f.Name != "<localScale>k__BackingField") continue;
					object value = CopyValue (f.GetValue (from), map, engineType);
					if (value != Skip) f.SetValue (to, value);
				}
			}
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
		}

		static readonly object Skip = new object ();

		static object CopyValue (object value, Dictionary<Object, Object> map, bool engineType)
		{
			if (value == null || value is string || value.GetType ().IsValueType) return value;
			if (value is Object o) {
				Object mapped;
				return map.TryGetValue (o, out mapped) ? mapped : o;
			}
			if (value is Array array) {
				Array copy = Array.CreateInstance (array.GetType ().GetElementType (), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue (CopyValue (array.GetValue (i), map, engineType), i);
				return copy;
			}
			if (value is IList list && value.GetType ().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) copy.Add (CopyValue (item, map, engineType));
				return copy;
			}
			// This stub hands a reference of a .NET-serializable type, a Dictionary included, to
			// the clone as the same object; Unity serializes [Serializable] classes by value and
			// skips dictionaries, so there the clone gets its own copy or keeps its field
			// initializer's value.
			return engineType || value.GetType ().IsSerializable ? value : Skip;
		}
	}
}
