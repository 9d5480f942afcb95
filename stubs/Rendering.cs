// Stand-in for Unity's rendering components (UnityEngine): sprites, renderers, materials, particle
// systems and cameras keep the values the scripts set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite (string name) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }

		public void SetColor (string property, Color value) { colors [property] = value; }

		public Color GetColor (string property) { Color c; return colors.TryGetValue (property, out c) ? c : Color.white; }
	}

	public class Renderer : Component
	{
		[System.NonSerialized] Material own;
		public bool enabled = true;
		public int sortingOrder;

		public Material material { get { return own ?? (own = new Material ()); } set { own = value; } }

	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		bool playing;
		public bool playOnAwake = true;

		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

		public void Play () { playing = true; }

		/// <summary>
		/// withChildren is ignored in this stub and only this system plays; Unity also plays the
		/// child systems when it is true.
		/// </summary>
		public void Play (bool withChildren) { playing = true; }

		public void Stop () { playing = false; }

		public void Stop (bool withChildren) { playing = false; }

		/// <summary>
		/// Clear does nothing here; Unity removes the live particles.
		/// </summary>
		public void Clear () { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera> ()) if (c.tag == "MainCamera") return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			Vector3 center = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);
			Vector3 world = transform.position + (position - center) * unitsPerPixel;
			world.z = transform.position.z + position.z;
			return world;
		}
	}
}
