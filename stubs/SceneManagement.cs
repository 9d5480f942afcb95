// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): scenes are named by the host
// (PlayerLoop.RegisterScene) and built when loaded; loads finish on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal class SceneData
	{
		internal string name;
		internal bool isLoaded;
		internal readonly List<GameObject> roots = new List<GameObject> ();
	}

	public struct Scene
	{
		internal SceneData data;

		public string name { get { return data?.name; } }

		public bool isLoaded { get { return data != null && data.isLoaded; } }

		public bool IsValid () { return data != null; }

		public GameObject[] GetRootGameObjects () { return data == null ? new GameObject[0] : data.roots.Where (g => g).ToArray (); }

		public static bool operator == (Scene a, Scene b) { return a.data == b.data; }

		public static bool operator != (Scene a, Scene b) { return a.data != b.data; }

		public override bool Equals (object o) { return o is Scene s && s == this; }

		public override int GetHashCode () { return data == null ? 0 : data.GetHashCode (); }
	}

	public static class SceneManager
	{
		static readonly List<Scene> loaded = new List<Scene> ();
		internal static Scene activeScene;

		internal static void ResetScenes ()
		{
			loaded.Clear ();
			activeScene = default (Scene);
		}

		internal static Scene CreateSceneData (string name, bool listed)
		{
			Scene scene = new Scene { data = new SceneData { name = name, isLoaded = true } };
			if (listed) loaded.Add (scene);
			return scene;
		}

		public static int sceneCount { get { return loaded.Count; } }

		public static Scene GetSceneAt (int index) { return loaded [index]; }

		public static Scene GetActiveScene () { return activeScene; }

		public static Scene GetSceneByName (string name) { return loaded.FirstOrDefault (s => s.name == name); }

		public static void LoadScene (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync (sceneName, mode); }

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (!PlayerLoop.HasScene (sceneName)) {
				Debug.LogError ("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			AsyncOperation op = new AsyncOperation ();
			PlayerLoop.QueueSceneWork (() => {
				if (mode == LoadSceneMode.Single) {
					foreach (Scene s in loaded.ToArray ()) Unload (s);
				}
				Scene scene = CreateSceneData (sceneName, true);
				PlayerLoop.BuildScene (scene);
				if (mode == LoadSceneMode.Single || !activeScene.IsValid ()) activeScene = scene;
				PlayerLoop.WakeAll (scene.GetRootGameObjects ());
				op.Complete ();
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync (string sceneName)
		{
			Scene scene = GetSceneByName (sceneName);
			if (!scene.IsValid ()) return null;
			AsyncOperation op = new AsyncOperation ();
			PlayerLoop.QueueSceneWork (() => {
				Unload (scene);
				op.Complete ();
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync (Scene scene) { return UnloadSceneAsync (scene.name); }

		static void Unload (Scene scene)
		{
			// This stub allows unloading the last loaded scene; Unity refuses to unload the only
			// loaded scene.
			foreach (GameObject go in scene.data.roots.ToArray ()) PlayerLoop.DestroyNow (go);
			scene.data.isLoaded = false;
			loaded.Remove (scene);
			if (activeScene == scene) activeScene = loaded.FirstOrDefault ();
		}

		public static void MoveGameObjectToScene (GameObject go, Scene scene)
		{
			// This stub silently leaves a child object where it is, while Unity reports an error
			// that the object is not a root in a scene.
			if (go.transform.parent != null) return;
			if (go.sceneOf.IsValid ()) go.sceneOf.data.roots.Remove (go);
			go.sceneOf = scene;
			scene.data.roots.Add (go);
		}
	}
}
