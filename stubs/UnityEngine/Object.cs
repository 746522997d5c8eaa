// Stand-in for the Unity engine's objects, components and transforms (UnityEngine.Object, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform): only what src/ and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool (Object o) {
			return o != null && !o.destroyed;
		}

		public static T Instantiate<T> (T original) where T : Object {
			// Only a GameObject can be copied here, and the copy keeps the original's name, unlike
			// Unity, which copies any Object and appends (Clone).
			GameObject copy = ((GameObject)(Object)original).Copy ();
			foreach (MonoBehaviour b in copy.Behaviours ()) {
				Player.Changed (b, false);
			}
			return (T)(Object)copy;
		}

		public static void Destroy (Object o) {
			// Destroying a component removes nothing in this stub, since only GameObjects are
			// taken away at the end of the frame, unlike Unity, which removes the component.
			Player.doomed.Add (o);
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public bool activeSelf { get; private set; } = true;

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GameObject (string name, params Type[] types) {
			this.name = name;
			Player.objects.Add (this);
			transform = types.Contains (typeof (RectTransform)) ? new RectTransform () : new Transform ();
			Attach (transform);
			foreach (Type type in types.Where (t => t != typeof (RectTransform))) {
				Attach ((Component)Activator.CreateInstance (type));
			}
		}

		void Attach (Component c) {
			c.gameObject = this;
			components.Add (c);
			if (c is MonoBehaviour) {
				Player.Changed ((MonoBehaviour)c, false);
			}
		}

		public T AddComponent<T> () where T : Component, new () {
			T c = new T ();
			Attach (c);
			return c;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public void SetActive (bool value) {
			List<MonoBehaviour> behaviours = Behaviours ();
			bool[] was = behaviours.Select (b => b.live).ToArray ();
			activeSelf = value;
			for (int i = 0; i < behaviours.Count; i++) {
				Player.Changed (behaviours [i], was [i]);
			}
		}

		// The behaviours of this object and all below it, parents first.
		internal List<MonoBehaviour> Behaviours () {
			List<MonoBehaviour> list = components.OfType<MonoBehaviour> ().ToList ();
			foreach (Transform child in transform.children) {
				list.AddRange (child.gameObject.Behaviours ());
			}
			return list;
		}

		internal GameObject Copy () {
			GameObject copy = (GameObject)MemberwiseClone ();
			Player.objects.Add (copy);
			copy.components = components.Select (c => c.Clone (copy)).ToList ();
			copy.transform = (Transform)copy.components [components.IndexOf (transform)];
			foreach (Transform child in transform.children) {
				child.gameObject.Copy ().transform.SetParent (copy.transform);
			}
			return copy;
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) {
				received |= Player.Call (b, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage (string methodName, SendMessageOptions options) {
			SendMessage (methodName, null, options);
		}

		public static GameObject Find (string name) {
			return Player.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Player.objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		public void SendMessage (string methodName) {
			gameObject.SendMessage (methodName);
		}

		internal virtual Component Clone (GameObject owner) {
			Component c = (Component)MemberwiseClone ();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting this field calls no OnEnable or OnDisable in this stub, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public MonoBehaviour () {
			Player.behaviours.Add (this);
		}

		internal bool live {
			get { return enabled && gameObject.activeInHierarchy; }
		}

		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ()) {
				Player.coroutines.Add (Tuple.Create (this, routine));
			}
		}

		internal override Component Clone (GameObject owner) {
			MonoBehaviour b = (MonoBehaviour)base.Clone (owner);
			b.awoken = b.started = false;
			Player.behaviours.Add (b);
			return b;
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		internal List<Transform> children = new List<Transform> ();

		public Transform parent { get; private set; }

		public int childCount {
			get { return children.Count; }
		}

		public Vector3 position {
			// World position is the sum of local positions, ignoring the parents' scale and
			// rotation, which Unity applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform GetChild (int index) {
			return children [index];
		}

		public void SetParent (Transform p) {
			if (parent != null) {
				parent.children.Remove (this);
			}
			parent = p;
			if (p != null) {
				p.children.Add (this);
			}
		}

		internal override Component Clone (GameObject owner) {
			Transform t = (Transform)base.Clone (owner);
			t.parent = null;
			t.children = new List<Transform> ();
			return t;
		}
	}

	// Anchors stretch over the parent by default; the pivot is the centre.
	public class RectTransform : Transform
	{
		public Vector2 anchorMin;
		public Vector2 anchorMax = new Vector2 (1, 1);
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Vector2 anchoredPosition {
			get { return (offsetMin + offsetMax) / 2; }
			set {
				Vector2 move = value - anchoredPosition;
				offsetMin = offsetMin + move;
				offsetMax = offsetMax + move;
			}
		}

		public Vector3 anchoredPosition3D {
			get { return anchoredPosition; }
			set { anchoredPosition = value; }
		}

		public Rect rect {
			get {
				RectTransform p = parent as RectTransform;
				float width = p == null ? Screen.width : p.rect.width;
				float height = p == null ? Screen.height : p.rect.height;
				return new Rect (0, 0, width * (anchorMax.x - anchorMin.x) + offsetMax.x - offsetMin.x, height * (anchorMax.y - anchorMin.y) + offsetMax.y - offsetMin.y);
			}
		}
	}
}
