// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events) and its immediate-mode GUI: only what
// src/ and the example call. GUI keeps what the last OnGUI pass drew, for the host to show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T> (T arg);

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction> ();

		public void AddListener (UnityAction call) {
			calls.Add (call);
		}

		public void Invoke () {
			calls.ToList ().ForEach (c => c ());
		}
	}

	public class UnityEvent<T>
	{
		List<UnityAction<T>> calls = new List<UnityAction<T>> ();

		public void AddListener (UnityAction<T> call) {
			calls.Add (call);
		}

		public void Invoke (T arg) {
			calls.ToList ().ForEach (c => c (arg));
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent ();

		internal override Component Clone (GameObject owner) {
			Button b = (Button)base.Clone (owner);
			b.onClick = new UnityEvent ();
			return b;
		}
	}

	public class Toggle : Behaviour
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();
		bool on = true;

		public bool isOn {
			get { return on; }
			set {
				if (on != value) {
					on = value;
					onValueChanged.Invoke (value);
				}
			}
		}
	}

	public class Scrollbar : Behaviour
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float> ();
		float current;

		/// <summary>
		/// Unity's Scrollbar clamps value to the range 0 to 1, while this stub keeps any float it
		/// is given and fires onValueChanged whenever the value differs from the stored one.
		/// </summary>
		public float value {
			get { return current; }
			set {
				if (current != value) {
					current = value;
					onValueChanged.Invoke (value);
				}
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2> ();
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine
{
	public class GUISkin : Object
	{
	}

	public class GUIStyle
	{
	}

	public static class GUI
	{
		public delegate void WindowFunction (int id);

		public static GUISkin skin;
		public static List<string> drawn = new List<string> ();
		public static string click;

		public static Rect Window (int id, Rect clientRect, WindowFunction func, string text) {
			func (id);
			return clientRect;
		}

		/// <summary>
		/// Only the text is recorded here, and position and style are ignored, whereas Unity draws
		/// the label in the given rect.
		/// </summary>
		public static void Label (Rect position, string text, GUIStyle style) {
			drawn.Add (text);
		}

		// True once, for the label the host clicked before this pass.
		public static bool Button (Rect position, string text) {
			drawn.Add ("[" + text + "]");
			if (click == null || click != text) {
				return false;
			}
			click = null;
			return true;
		}
	}
}
