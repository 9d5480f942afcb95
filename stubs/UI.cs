// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): buttons, toggles,
// sliders, images and texts keep their values; a click or a value change fires the UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();

		public void AddListener (UnityAction call) { listeners.Add (call); }

		public void RemoveListener (UnityAction call) { listeners.Remove (call); }

		public void RemoveAllListeners () { listeners.Clear (); }

		public void Invoke () { foreach (UnityAction l in listeners.ToArray ()) PlayerLoop.Guard (() => l ()); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call) { listeners.Add (call); }

		public void RemoveListener (UnityAction<T0> call) { listeners.Remove (call); }

		public void RemoveAllListeners () { listeners.Clear (); }

		public void Invoke (T0 arg0) { foreach (UnityAction<T0> l in listeners.ToArray ()) PlayerLoop.Guard (() => l (arg0)); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		/// <summary>
		/// Nothing in this stub clicks the button or checks interactable; in Unity, pressing a
		/// button that is not interactable does not invoke onClick.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		bool on;
		public ToggleEvent onValueChanged = new ToggleEvent ();

		public bool isOn {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				onValueChanged.Invoke (value);
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		float current;
		public float minValue = 0f;
		public float maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent ();

		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp (value, minValue, maxValue);
				if (current == v) return;
				current = v;
				onValueChanged.Invoke (v);
			}
		}
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}
}
