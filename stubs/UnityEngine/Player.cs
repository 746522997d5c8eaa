// Stand-in for the Unity player on an Android phone: scenes, the frame loop and the lifecycle calls,
// Application, Time, Input, Screen, Camera, PlayerPrefs, Resources, Debug and Handheld. The host
// (example/) registers and loads the scenes, sets the input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Player
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static List<Tuple<MonoBehaviour, IEnumerator>> coroutines = new List<Tuple<MonoBehaviour, IEnumerator>> ();
		internal static List<AudioSource> sources = new List<AudioSource> ();
		internal static List<Object> doomed = new List<Object> ();
		internal static List<Action> posted = new List<Action> ();
		internal static AsyncOperation pending;
		internal static int level;
		static bool loading;
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		public static void AddScene (string name, Action build) {
			scenes.Add (new KeyValuePair<string, Action> (name, build));
		}

		internal static void Load (string name) {
			objects.ToList ().ForEach (Remove);
			behaviours.Clear ();
			coroutines.Clear ();
			sources.Clear ();
			level = scenes.FindIndex (s => s.Key == name);
			loading = true;
			scenes [level].Value ();
			loading = false;
			foreach (MonoBehaviour b in objects.Where (o => o.transform.parent == null).SelectMany (o => o.Behaviours ()).ToList ()) {
				Changed (b, false);
			}
		}

		// Awake (the first time) and OnEnable, or OnDisable, as a behaviour comes alive or leaves.
		internal static void Changed (MonoBehaviour b, bool was) {
			if (loading || was == b.live) {
				return;
			}
			if (was) {
				Call (b, "OnDisable");
				return;
			}
			if (!b.awoken) {
				b.awoken = true;
				Call (b, "Awake");
			}
			Call (b, "OnEnable");
		}

		// Calls a method of that name, private or public, passing the arguments it takes.
		internal static bool Call (object target, string name, params object[] args) {
			string key = target.GetType ().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue (key, out m)) {
				methods [key] = m = target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault (x => x.Name == name);
			}
			if (m == null) {
				return false;
			}
			try {
				m.Invoke (target, args.Take (m.GetParameters ().Length).ToArray ());
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException);
			}
			return true;
		}

		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			if (pending != null && pending.allowSceneActivation) {
				AsyncOperation op = pending;
				pending = null;
				Load (op.scene);
				op.isDone = true;
			}
			List<Action> now = posted;
			posted = new List<Action> ();
			now.ForEach (a => a ());
			List<MonoBehaviour> due;
			while ((due = behaviours.Where (b => b.live && !b.started).ToList ()).Count > 0) {
				foreach (MonoBehaviour b in due.Where (b => !b.started)) {
					b.started = true;
					Call (b, "Start");
				}
			}
			Each ("Update");
			foreach (Tuple<MonoBehaviour, IEnumerator> c in coroutines.ToList ()) {
				AsyncOperation op = c.Item2.Current as AsyncOperation;
				// Any yielded value other than an AsyncOperation resumes at the next frame here,
				// so a WaitForSeconds does not wait as in Unity. A coroutine stops only when its
				// behaviour is destroyed, while Unity also stops it when the object is
				// deactivated.
				if (c.Item1.destroyed || (op == null || op.isDone) && !c.Item2.MoveNext ()) {
					coroutines.Remove (c);
				}
			}
			GUI.drawn.Clear ();
			Each ("OnGUI");
			GUI.click = null;
			sources.ForEach (s => s.Tick (deltaTime));
			Audio (new float[(int)(deltaTime * AudioSettings.outputSampleRate) * 2]);
			doomed.ForEach (Remove);
			doomed.Clear ();
			Input.key = null;
		}

		// Hands a block of stereo output to each behaviour that reads the audio (OnAudioFilterRead).
		public static void Audio (float[] data) {
			Each ("OnAudioFilterRead", data, 2);
		}

		static void Each (string message, params object[] args) {
			foreach (MonoBehaviour b in behaviours.ToList ().Where (b => b.live && b.started)) {
				Call (b, message, args);
			}
		}

		static void Remove (Object o) {
			GameObject g = o as GameObject;
			if (g == null) {
				return;
			}
			g.transform.SetParent (null);
			foreach (GameObject x in Below (g).ToList ()) {
				x.destroyed = true;
				x.components.ForEach (c => c.destroyed = true);
				objects.Remove (x);
				behaviours.RemoveAll (b => b.gameObject == x);
			}
		}

		static IEnumerable<GameObject> Below (GameObject g) {
			return new[] { g }.Concat (g.transform.children.SelectMany (c => Below (c.gameObject)));
		}
	}

	public class AsyncOperation
	{
		internal string scene;
		internal bool isDone;
		public bool allowSceneActivation = true;

		public float progress {
			get { return isDone ? 1f : 0.9f; }
		}
	}

	public static class Application
	{
		static string dataPath;

		public static string persistentDataPath {
			get {
				dataPath = dataPath ?? Path.Combine (AppContext.BaseDirectory, "persistent");
				Directory.CreateDirectory (dataPath);
				return dataPath;
			}
			set {
				dataPath = value;
				PlayerPrefs.prefs = null;
			}
		}

		public static RuntimePlatform platform {
			// Always Android here, unlike Unity, which reports the platform it runs on.
			get { return RuntimePlatform.Android; }
		}

		public static int loadedLevel {
			get { return Player.level; }
		}

		public static void OpenURL (string url) {
			// Only prints the address; Unity opens it.
			Console.WriteLine ("OpenURL " + url);
		}

		public static void LoadLevel (string name) {
			Player.Load (name);
		}

		public static AsyncOperation LoadLevelAsync (string name) {
			return Player.pending = new AsyncOperation { scene = name };
		}
	}

	public static class Time
	{
		public static float deltaTime;
	}

	// What the host sets for the frame.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseHeld;
		public static KeyCode? key;

		public static bool GetKeyDown (KeyCode k) {
			return key == k;
		}

		public static bool GetKey (KeyCode k) {
			return key == k;
		}

		public static bool GetMouseButton (int button) {
			// The button number is ignored: every button reads as held while the host sets
			// mouseHeld, unlike Unity, which tells buttons apart.
			return mouseHeld;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		public static Camera main {
			get { return GameObject.FindGameObjectsWithTag ("MainCamera").Select (o => o.GetComponent<Camera> ()).FirstOrDefault (); }
		}

		public Ray ScreenPointToRay (Vector3 p) {
			// Sets only the origin, as for an unrotated orthographic camera; Unity also sets the
			// direction and applies the camera's rotation.
			return new Ray { origin = transform.position + new Vector3 ((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, 0) };
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> prefs;

		static string file {
			get { return Path.Combine (Application.persistentDataPath, "prefs.json"); }
		}

		static Dictionary<string, string> all {
			get { return prefs = prefs ?? (File.Exists (file) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (file)) : new Dictionary<string, string> ()); }
		}

		public static int GetInt (string key, int defaultValue = 0) {
			return all.ContainsKey (key) ? int.Parse (all [key]) : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "") {
			return all.ContainsKey (key) ? all [key] : defaultValue;
		}

		public static void SetInt (string key, int value) {
			SetString (key, value.ToString ());
		}

		public static void SetString (string key, string value) {
			all [key] = value;
			// Every set writes the file at once, while Unity keeps changes in memory until Save or
			// quitting.
			Save ();
		}

		public static void Save () {
			File.WriteAllText (file, JsonSerializer.Serialize (all));
		}
	}

	// A blank placeholder of that name where Resources/ beside the program holds a file of that name.
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object, new () {
			string dir = Path.Combine (AppContext.BaseDirectory, "Resources");
			return Directory.EnumerateFiles (dir).Any (f => Path.GetFileNameWithoutExtension (f) == path) ? new T { name = path } : null;
		}
	}

	public static class Debug
	{
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void LogError (object message) {
			Console.WriteLine ("Error: " + message);
		}
	}

	public static class Handheld
	{
		public static void Vibrate () {
			Console.WriteLine ("Vibrate");
		}
	}
}
