// The host's part, which Unity and the phone do for the real app: the scenes logo and main built in
// code with the objects, names, tags and inspector fields the scripts look up, the frame loop (1/30 s)
// and the commands typed on standard input, one a line, each followed by one frame:
// click NAME [X Y], enter NAME [X Y], drag NAME X Y, type NAME TEXT, key escape, wait N, show.
// NAME>CHILD names a child; a click on no object clicks the GUI button of that label.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the app's scenes in code and drives them. The objects have the names, tags and inspector
/// fields the scripts look up. Scene objects live in Player's lists; this class keeps its own roots
/// list, which is the only place Find and Show start from.
/// </summary>
public static class Game
{
	/// <summary>
	/// Top-level objects of the current scene, in build order. Each scene builder clears it. An
	/// object can be found or shown only if it or an ancestor was made with a null parent.
	/// </summary>
	static List<GameObject> roots = new List<GameObject> ();
	/// <summary>
	/// The bg_chordboard of each chord view, gathered while the views are built so the chord set
	/// can take them as referPads. It is cleared at the start of each main build so a reload keeps
	/// no boards from the last one.
	/// </summary>
	static List<GameObject> chordBoards = new List<GameObject> ();
	/// <summary>
	/// The AppManager object of the current main scene. View and Menu use it as the receiver of
	/// their buttons, so it must be set before they run.
	/// </summary>
	static GameObject app;
	/// <summary>
	/// Player.AddScene appends without checking names, so this stops the builders from being added
	/// again when Start runs a second time.
	/// </summary>
	static bool registered;

	/// <summary>
	/// Reads commands until the end of input. Each command runs at least one frame unless it is
	/// "wait 0".
	/// </summary>
	public static void Main () {
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Command (line);
		}
	}

	/// <summary>
	/// Loads logo at once, so its behaviours get Awake and OnEnable before the first command. Their
	/// Start waits for the first frame.
	/// </summary>
	public static void Start () {
		if (!registered) {
			registered = true;
			Player.AddScene ("logo", BuildLogo);
			Player.AddScene ("main", BuildMain);
		}
		Application.LoadLevel ("logo");
	}

	/// <summary>
	/// Splits on single spaces, so doubled spaces give empty words. The second word is looked up as
	/// an object for every command, "wait N" too. The pointer moves only when there are exactly
	/// four words and that object exists. So "click Label 1 2" with no such object keeps the old
	/// pointer and clicks the GUI label "Label 1 2".
	/// </summary>
	public static void Command (string line) {
		string[] words = line.Split (' ');
		GameObject target = words.Length > 1 ? Find (words [1]) : null;
		if (words.Length == 4 && target != null) {
			Input.mousePosition = new Vector3 (float.Parse (words [2]), float.Parse (words [3]), 0);
		}
		// Every command but click holds the button through its frames (enter, drag, type, key,
		// wait, show). Click reports it released.
		Input.mouseHeld = words [0] != "click";
		switch (words [0]) {
		case "click":
			if (target == null) {
				// Everything after "click " becomes the label, so a label may contain spaces. It
				// is matched by the next frame's OnGUI, and Frame clears it after that pass.
				GUI.click = line.Substring (6);
			} else if (target.GetComponent<Button> () != null) {
				target.GetComponent<Button> ().onClick.Invoke ();
			} else if (target.GetComponent<Toggle> () != null) {
				Toggle toggle = target.GetComponent<Toggle> ();
				// A disabled toggle keeps its state.
				if (toggle.enabled) {
					toggle.isOn = !toggle.isOn;
				}
			} else {
				// Neither call requires a receiver, so an object with no mouse handler takes the
				// click silently.
				target.SendMessage ("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				target.SendMessage ("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			}
			break;
		case "enter":
			target.SendMessage ("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
			break;
		case "drag":
			// The pointer was already set to X Y above, since drag always has four words; keep it
			// to put back after the press.
			Vector3 grabbed = Input.mousePosition;
			Camera camera = Camera.main;
			// The press happens at the target's own x, turned into pixels at mid height; this is
			// the inverse of the stub's ScreenPointToRay. Example: camera at x 0, size 697.5,
			// aspect 16/9 gives a view 2480 wide, so a target at x 620 gives (620/2480 + 0.5) ×
			// 1280 = 960.
			Input.mousePosition = new Vector3 (((target.transform.position.x - camera.transform.position.x) / (2 * camera.orthographicSize * camera.aspect) + 0.5f) * Screen.width, Screen.height / 2, 0);
			target.SendMessage ("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			// Put the pointer back so OnMouseDrag and OnMouseUp see it at the X Y given, having
			// moved from the object.
			Input.mousePosition = grabbed;
			target.SendMessage ("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			target.SendMessage ("OnMouseUp", SendMessageOptions.DontRequireReceiver);
			break;
		case "type":
			// Skips the command, the name and two spaces, so the text may hold spaces. "type
			// chord_name Am 7" starts at 4 + 10 + 2 = 16 and gives "Am 7".
			target.GetComponent<InputField> ().text = line.Substring (words [0].Length + words [1].Length + 2);
			break;
		case "key":
			// Any key word gives Escape. Frame clears it after the frame.
			Input.key = KeyCode.Escape;
			break;
		case "show":
			// Prints the tree before this command's frame, so it shows the state the last command
			// left. GUI.drawn holds what the last frame's OnGUI drew.
			roots.ForEach (r => Show (r.transform, string.Empty));
			if (GUI.drawn.Count > 0) {
				Console.WriteLine ("GUI: " + string.Join (" ", GUI.drawn));
			}
			break;
		}
		// "wait N" runs N frames of 1/30 s, so "wait 30" is one second of game time. Every other
		// command runs one frame.
		for (int i = words [0] == "wait" ? int.Parse (words [1]) : 1; i > 0; i--) {
			Player.Frame (1 / 30f);
		}
		// The next command starts with the button released.
		Input.mouseHeld = false;
	}

	// The first active object of that name; "NAME>CHILD" is a child of it.
	static GameObject Find (string path) {
		GameObject found = null;
		// The first segment is searched among the roots and everything below them. Each later one
		// is searched below the previous match, at any depth, so a CHILD need not be a direct
		// child.
		foreach (string name in path.Split ('>')) {
			found = (found == null ? roots.Select (r => r.transform) : Enumerable.Range (0, found.transform.childCount).Select (found.transform.GetChild))
				.Select (t => Find (t, name)).FirstOrDefault (o => o != null);
		}
		return found;
	}

	/// <summary>
	/// Depth-first, parents before children, and the first hit wins. An inactive object hides its
	/// whole subtree, even descendants that are active themselves.
	/// </summary>
	static GameObject Find (Transform t, string name) {
		if (!t.gameObject.activeSelf) {
			return null;
		}
		if (t.name == name) {
			return t.gameObject;
		}
		return Enumerable.Range (0, t.childCount).Select (i => Find (t.GetChild (i), name)).FirstOrDefault (o => o != null);
	}

	static void Show (Transform t, string indent) {
		if (!t.gameObject.activeSelf) {
			return;
		}
		Text text = t.GetComponent<Text> ();
		TextMesh mesh = t.GetComponent<TextMesh> ();
		SpriteRenderer sprite = t.GetComponent<SpriteRenderer> ();
		// Text is in double quotes, TextMesh in single quotes and the sprite name in brackets. A
		// sprite is named only when one is assigned.
		Console.WriteLine (indent + t.name + (text != null ? " \"" + text.text + "\"" : "") + (mesh != null ? " '" + mesh.text + "'" : "")
			+ (sprite != null && sprite.sprite ? " [" + sprite.sprite.name + "]" : ""));
		for (int i = 0; i < t.childCount; i++) {
			Show (t.GetChild (i), indent + "  ");
		}
	}

	/// <summary>
	/// A null parent makes a root, which Find and Show can reach. Otherwise the object is appended
	/// to the parent's children, so child indexes follow build order.
	/// </summary>
	static GameObject Make (string name, GameObject parent, params Type[] types) {
		GameObject o = new GameObject (name, types);
		if (parent == null) {
			roots.Add (o);
		} else {
			o.transform.SetParent (parent.transform);
		}
		return o;
	}

	static GameObject Ui (string name, GameObject parent, params Type[] types) {
		// Adding RectTransform makes the GameObject constructor build a RectTransform instead of a
		// Transform. Slide and the ScrollRect content casts need it.
		return Make (name, parent, types.Concat (new[] { typeof (RectTransform) }).ToArray ());
	}

	/// <summary>
	/// Returns the same object so a Make call can be wrapped inline.
	/// </summary>
	static GameObject Hidden (GameObject o) {
		o.SetActive (false);
		return o;
	}

	// A button wired in the inspector: it sends the method to the target, then hides what it closes.
	static GameObject Wire (string name, GameObject parent, GameObject target, string method, GameObject closes = null) {
		// A uGUI button whose click the host raises directly.
		GameObject o = Ui (name, parent, typeof (Button));
		o.GetComponent<Button> ().onClick.AddListener (() => {
			// Uses the default that requires a receiver, so a method no script on the target has
			// is logged as an error.
			target.SendMessage (method);
			if (closes != null) {
				// Hidden only after the method has run, so the method still sees the dialog
				// active.
				closes.SetActive (false);
			}
		});
		return o;
	}

	/// <summary>
	/// A sprite button with no group by default. The receiver may be null, as for the chord pads.
	/// </summary>
	static MyButtonScript Btn (string name, GameObject parent, GameObject receiver, bool toggle = false) {
		MyButtonScript b = Make (name, parent, typeof (SpriteRenderer), typeof (MyButtonScript)).GetComponent<MyButtonScript> ();
		b.msgReceiver = receiver;
		b.isToggle = toggle;
		b.otherOfGroup = new GameObject[0];
		return b;
	}

	static AudioClip[] Clips (string guitar) {
		// Six silent mono clips of 44100 samples at 44.1 kHz, each one second long, named guitar_0
		// to guitar_5.
		return Enumerable.Range (0, 6).Select (i => AudioClip.Create (guitar + "_" + i, 44100, 1, 44100, false)).ToArray ();
	}

	static void BuildLogo () {
		// Player.Load has already removed the old scene's objects; the host's own list must be
		// emptied too.
		roots.Clear ();
		Make ("Invoker", null, typeof (Invoker));
		Make ("Logo", null, typeof (LogoScript));
	}

	/// <summary>
	/// Runs inside Player.Load while loading is set, so no Awake or OnEnable fires until the whole
	/// scene exists and every field below is assigned.
	/// </summary>
	static void BuildMain () {
		roots.Clear ();
		chordBoards.Clear ();
		GameObject camera = Make ("Main Camera", null, typeof (Camera));
		// Camera.main finds the camera by this tag; drag needs it. Its orthographic size and
		// aspect set the world-to-pixel scale that drag uses.
		camera.tag = "MainCamera";
		camera.GetComponent<Camera> ().orthographicSize = 697.5f;
		// All four scripts share one object, so a SendMessage to app reaches whichever of them has
		// the method.
		app = Make ("AppManager", null, typeof (AppManager), typeof (GooglePlayService), typeof (SoundScript), typeof (MessageBoxScript));
		AppManager manager = app.GetComponent<AppManager> ();
		manager.playMode = "solo";
		manager.guitarType = "accoustic";
		app.GetComponent<SoundScript> ().accousticClips = Clips ("accoustic");
		app.GetComponent<SoundScript> ().electronicClips = Clips ("electronic");
		// Templates hang under this hidden root, so they stay inactive and unstarted. Instantiate
		// gives a copy with no parent, which is active.
		GameObject prefabs = Hidden (Make ("prefabs", null));

		// The chord views add their boards to chordBoards, so all views must be built before the
		// chord set takes the boards below.
		manager.solo_accoustic = View ("solo_accoustic", true);
		manager.solo_electronic = View ("solo_electronic", true);
		manager.chord_accoustic = View ("chord_accoustic", false);
		manager.chord_electronic = View ("chord_electronic", false);
		manager.solo_accoustic_left = View ("solo_accoustic_left", true);
		manager.solo_electronic_left = View ("solo_electronic_left", true);
		manager.chord_accoustic_left = View ("chord_accoustic_left", false);
		manager.chord_electronic_left = View ("chord_electronic_left", false);
		manager.menu_solo = Menu ("menu_solo");
		manager.menu_chord = Menu ("menu_chord");
		manager.setting = Make ("setting", null);
		Make ("bg_setting", manager.setting);
		GameObject options = Make ("options", manager.setting);
		Btn ("Btn_settings_lefthanded", options, app);
		Btn ("Btn_settings_vibration_on", options, app);
		Btn ("Btn_settings_back", manager.setting, app);
		// Only the root is deactivated; its children keep activeSelf true and reappear with it.
		Hidden (manager.setting);
		manager.transScene = Hidden (Make ("transScene", null, typeof (SpriteRenderer)));

		// The chord library: a panel that slides in from the right, its list, the frets of the picked chord and the chord set.
		manager.chord_library = Ui ("chord_library", null);
		GameObject panel = Ui ("library_panel", manager.chord_library);
		// Starts one screen width to the right. Both offsets become (1280, 0), so anchoredPosition
		// is (1280, 0) and the size stays that of the parent.
		Slide (panel, Screen.width, 0);
		Wire ("Btn_library_back", panel, app, "onHideLibrary");
		GameObject content = Ui ("library_content", panel);
		GameObject list = Ui ("chord_list", Ui ("list_view", content, typeof (ScrollRect)), typeof (ChordListScript));
		// The cast holds because Ui gave chord_list a RectTransform.
		list.transform.parent.GetComponent<ScrollRect> ().content = (RectTransform)list.transform;
		// Becomes the list's first child, ahead of any rows added later.
		Ui ("list_top", list);
		list.GetComponent<ChordListScript> ().recordPrefab = Ui ("chord_row", prefabs, typeof (Image), typeof (Button));
		Ui ("chord_title", list.GetComponent<ChordListScript> ().recordPrefab, typeof (Text));
		GameObject frets = Ui ("frets_area", content);
		GameObject listFrets = Ui ("list_frets", Ui ("frets_view", frets), typeof (ChordPanelScript));
		Fret ("fret0", listFrets);
		// fret0 is a live row in the list; fret_panel is the template for more rows.
		listFrets.GetComponent<ChordPanelScript> ().panelPrefab = Fret ("fret_panel", prefabs);
		Ui ("Btn_notes", frets, typeof (Toggle)).GetComponent<Toggle> ().isOn = false;
		Wire ("Btn_new_chord", content, app, "onShowNewLibrary");
		GameObject set = Ui ("chord_set", panel, typeof (ChordSetScript));
		for (int i = 0; i < 5; i++) {
			GameObject toggle = Ui ("chord_toggle" + i, set, typeof (Toggle));
			Ui ("toggle_bg", toggle);
			Ui ("toggle_title", toggle, typeof (Text));
			// Every change, on or off, sends RemoveChordSet; the new value is dropped.
			toggle.GetComponent<Toggle> ().onValueChanged.AddListener (on => set.SendMessage ("RemoveChordSet"));
		}
		Wire ("Btn_add_chord", set, set, "addChordToSet");
		Wire ("Btn_play_chord", set, set, "playCurrentChord");
		GameObject confirm = Ui ("confirm_dialog", panel);
		// Both answers hide the dialog after the chord set has handled the message.
		Wire ("Btn_delete_yes", confirm, set, "OnDeleteConfirm", confirm);
		Wire ("Btn_delete_no", confirm, set, "refreshData", confirm);
		set.GetComponent<ChordSetScript> ().confirmDialog = Hidden (confirm);
		// ToArray copies the list as it is now; the four chord views built above are all in it.
		set.GetComponent<ChordSetScript> ().referPads = chordBoards.ToArray ();

		// The chord maker: slides in from the left, a scrollable board with six strings, the chord's icons and an input box for the name.
		manager.chord_newlibrary = Ui ("chord_newlibrary", null, typeof (NewChordScript));
		NewChordScript maker = manager.chord_newlibrary.GetComponent<NewChordScript> ();
		panel = Ui ("newlibrary_panel", manager.chord_newlibrary);
		Slide (panel, -Screen.width, 0);
		// The new value is dropped; the maker only learns that the bar moved.
		Ui ("board_scrollbar", panel, typeof (Scrollbar)).GetComponent<Scrollbar> ().onValueChanged.AddListener (v => maker.SendMessage ("OnScrollChanged"));
		GameObject board = Ui ("board_view", panel, typeof (ScrollRect));
		GameObject strings = Ui ("board", board);
		board.GetComponent<ScrollRect> ().content = (RectTransform)strings.transform;
		maker.chordIcons = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			// Line buttons send OnClickLine0 to OnClickLine5; the icons are kept in the same order
			// in chordIcons.
			Wire ("new_line_" + i, strings, maker.gameObject, "OnClickLine" + i);
			maker.chordIcons [i] = Ui ("chord_icon" + i, strings);
			Ui ("icon_note", maker.chordIcons [i], typeof (Text));
		}
		foreach (string method in new[] { "OnSave", "OnPlay", "OnChordSmall", "OnChordLarge", "OnScrollForward", "OnScrollBackward", "OnNoteChanged" }) {
			// A button is named after its method, so Btn_OnSave sends OnSave.
			Wire ("Btn_" + method, panel, maker.gameObject, method);
		}
		Wire ("Btn_newlibrary_back", panel, app, "onHideNewLibrary");
		maker.inputbox = Ui ("inputbox", manager.chord_newlibrary);
		GameObject box = Ui ("input_frame", maker.inputbox);
		Ui ("input_label", Ui ("input_title", box), typeof (Text));
		Ui ("chord_name", box, typeof (InputField));
		// The input box is hidden after OnOk has run.
		Wire ("Btn_ok", box, maker.gameObject, "OnOk", maker.inputbox);
		Hidden (maker.inputbox);

		// The saved recordings: a panel that slides down from the top, a row for each file and the rename dialog.
		manager.saved_files = Ui ("saved_files", null);
		panel = Ui ("saved_panel", manager.saved_files);
		Slide (panel, 0, Screen.height);
		Wire ("Btn_saved_back", panel, app, "onHideSavedFile");
		SavedFilePlayScript files = Ui ("file_list", panel, typeof (SavedFilePlayScript)).GetComponent<SavedFilePlayScript> ();
		Ui ("file_list_top", files.gameObject);
		files.filePrefab = Ui ("file_row", prefabs);
		Ui ("file_icon", files.filePrefab);
		// The name text is also a button, separate from share, rename and delete.
		Ui ("file_name", files.filePrefab, typeof (Text), typeof (Button));
		foreach (string button in new[] { "Btn_share", "Btn_rename", "Btn_delete" }) {
			Ui (button, files.filePrefab, typeof (Button));
		}
		files.renameDialog = Ui ("rename_dialog", manager.saved_files);
		box = Ui ("rename_frame", files.renameDialog);
		Ui ("rename_title", box, typeof (Text));
		Ui ("new_name", box, typeof (InputField));
		// The dialog is hidden after the file list's OnOk has run.
		Wire ("Btn_rename_ok", box, files.gameObject, "OnOk", files.renameDialog);
		Hidden (files.renameDialog);

		manager.go_pro = Make ("go_pro", null, typeof (Purchase));
		manager.go_pro.GetComponent<Purchase> ().manager = manager;
		// Buy and Restore send to go_pro itself, where Purchase takes them.
		Wire ("Buy", manager.go_pro, manager.go_pro, "Buy");
		Wire ("Restore", manager.go_pro, manager.go_pro, "Restore");
		Hidden (manager.go_pro);
		manager.go_info = Make ("go_info", null);
		Wire ("Btn_info_ok", manager.go_info, app, "GoInfo");
		Hidden (manager.go_info);
		// The Android stub posts InitGame and onClosedAds to the first active object named
		// Invoker. In this scene that is this one, linked to the Purchase.
		Make ("Invoker", null, typeof (Invoker)).GetComponent<Invoker> ().purchase = manager.go_pro.GetComponent<Purchase> ();
	}

	static void Slide (GameObject panel, float x, float y) {
		RectTransform rt = (RectTransform)panel.transform;
		// Equal offsets move the rect without resizing it. With the default stretch anchors, the
		// panel covers its parent shifted by (x, y).
		rt.offsetMin = rt.offsetMax = new Vector2 (x, y);
	}

	static GameObject View (string name, bool solo) {
		GameObject view = Make (name, null);
		for (int i = 0; i < 6; i++) {
			GameObject line = Make ("line_" + i, view, typeof (LineScript));
			line.tag = "line";
			line.transform.localPosition = new Vector3 (0, 250 - 100 * i, 0);
			line.GetComponent<LineScript> ().wave = 3f;
		}
		Make ("banner", view, typeof (SpriteRenderer), typeof (ShowHideBanner)).tag = "banner";
		// Record and play are toggles; the other buttons are plain.
		Btn ("Btn_record_active", view, app, true);
		Btn ("Btn_play_active", view, app, true);
		foreach (string button in new[] { "Btn_menu_active", "Btn_electricGuitar", "Btn_premium_active" }) {
			Btn (button, view, app);
		}
		if (solo) {
			GameObject slider = Make ("bg_slider", view, typeof (SlideScript));
			Make ("frets_pan", view);
			foreach (string button in new[] { "Btn_scroll_end", "Btn_scroll_end_left", "Btn_scroll_next", "Btn_scroll_previous", "minus", "plus" }) {
				// In solo views the scroll and zoom buttons report to the slider, not to
				// AppManager.
				Btn (button, view, slider);
			}
		} else {
			Btn ("Btn_chordsLibrary_active", view, app);
			GameObject board = Make ("bg_chordboard", view);
			chordBoards.Add (board);
			for (int i = 0; i < 5; i++) {
				// Pads start inactive and report to no receiver.
				MyButtonScript pad = Btn ("pad" + i, board, null, true);
				pad.isActive = false;
				Make ("pad_first", pad.gameObject, typeof (SpriteRenderer));
				Make ("pad_second", pad.gameObject, typeof (SpriteRenderer));
				Make ("pad_title", pad.gameObject, typeof (TextMesh));
			}
			for (int i = 0; i < 5; i++) {
				// Each pad gets the other four as its group; pad2 gets pad0, pad1, pad3 and pad4.
				// This relies on the pads being the board's first five children.
				board.transform.GetChild (i).GetComponent<MyButtonScript> ().otherOfGroup = Enumerable.Range (0, 5).Where (k => k != i).Select (k => board.transform.GetChild (k).gameObject).ToArray ();
			}
			GameObject beatPanel = Make ("beat_panel", view);
			GameObject beat = Make ("beat", beatPanel, typeof (BeatPannelScript));
			// Chord up and down report to the beat script, not to AppManager.
			Btn ("Btn_chord_down", beatPanel, beat);
			Btn ("Btn_chord_up", beatPanel, beat);
		}
		// Every view starts hidden.
		return Hidden (view);
	}

	static GameObject Menu (string name) {
		GameObject menu = Make (name, null);
		foreach (string button in new[] { "Btn_menu_back", "Btn_recordings_normal", "Btn_info_normal", "Btn_mode_solo_normal", "Btn_moreApps_normal", "Btn_settings_normal", "Btn_premium_normal" }) {
			Btn (button, menu, app);
		}
		return Hidden (menu);
	}

	// A row of the chord's frets: a cell for each string, named by its open note, and the fret number.
	static GameObject Fret (string name, GameObject parent) {
		// Children 0 to 5 are the string cells, from low E to high E2; child 6 is the fret number.
		GameObject fret = Ui (name, parent, typeof (Image));
		foreach (string note in new[] { "E", "A", "D1", "G1", "B1", "E2" }) {
			GameObject cell = Ui (note, fret);
			cell.tag = "chord_text";
			// Each cell's note text starts hidden and already reads its open note.
			Hidden (Ui ("cell_note", cell, typeof (Text))).GetComponent<Text> ().text = note;
		}
		Ui ("fret_number", fret, typeof (Text));
		return fret;
	}
}
