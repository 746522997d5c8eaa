/*
 * Xunit facts that play the example app end to end, as a user would, by feeding text commands such
 * as click, enter, drag, type, key, wait and show to Game.Command. They read back what the host
 * prints, along with PlayerPrefs, files on disk and scene objects. Run captures the console for
 * the length of one call. Fresh points the app at a new data folder, Boot starts the game, and
 * Launch does both. Tests that seed PlayerPrefs call Fresh, set the prefs and then Boot, so the
 * app finds them when it starts. The other test classes reuse these helpers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, through the example's scenes and commands as a user would play them.
public class JobTests
{
	/// <summary>
	/// Opens the menu, presses the mode button and waits 70 for the switch; this is how the tests
	/// reach the chord view.
	/// </summary>
	internal const string ChordView = "click Btn_menu_active;click Btn_mode_solo_normal;wait 70";
	/// <summary>
	/// Continues from ChordView into the chord library and waits 30 for its panel.
	/// </summary>
	internal const string OpenLibrary = ChordView + ";click Btn_chordsLibrary_active;wait 30";

	/// <summary>
	/// Each argument may bundle several commands joined by ';', and they run in order into one
	/// captured output; the word start calls Game.Start, and any other command goes to
	/// Game.Command.
	/// </summary>
	internal static string Run (params string[] commands) {
		return Run (() => {
			foreach (string command in commands.SelectMany (c => c.Split (';'))) {
				if (command == "start") {
					Game.Start ();
				} else {
					Game.Command (command);
				}
			}
		});
	}

	/// <summary>
	/// Console.Out is put back in finally, so a command that throws does not leave later output
	/// going into this writer.
	/// </summary>
	internal static string Run (Action play) {
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			play ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	// A phone that has not run the app: a fresh data folder.
	internal static void Fresh () {
		// CreateTempSubdirectory makes a new unique folder on each call; the data folder under it
		// is only named here, not created.
		Application.persistentDataPath = Path.Combine (Directory.CreateTempSubdirectory ().FullName, "data");
	}

	internal static string Boot (params string[] commands) {
		// Every boot runs start;wait 5 ahead of the given commands, which may be none.
		return Run (new[] { "start;wait 5" }.Concat (commands).ToArray ());
	}

	internal static string Launch (params string[] commands) {
		Fresh ();
		return Boot (commands);
	}

	internal static string[] Lines (string output) {
		// When the output ends with a newline, the last element is an empty string.
		return output.Split (Environment.NewLine);
	}

	static bool Active (string name) {
		// The GameObject converts to bool, which is true when Find returned an object of that
		// name.
		return GameObject.Find (name);
	}

	[Fact]
	public void StartShowsTheSplashThenTheRightHandedSoloView () {
		// show prints lines naming what is on screen, so the exact-line checks tell the
		// right-handed view apart from its _left twin.
		string output = Launch ("show");
		Assert.Contains ("Android: InvokeOpenSplashScreen(True)", output);
		Assert.Equal (1, Application.loadedLevel);
		Assert.Contains ("solo_accoustic", Lines (output));
		Assert.DoesNotContain ("solo_accoustic_left", Lines (output));
	}

	[Fact]
	public void SoloPlaySoundsTheStringAtTheFretUnderThePointer () {
		// The x position picks the fret. At x 1000, 1.122444 is 1.0594546 squared, i.e. fret 2,
		// and line_2 entered at x 100 plays open at pitch 1. After Btn_scroll_previous, x 1000
		// gives 1.1891785, the cube, i.e. fret 3.
		string[] lines = Lines (Launch ("click line_0 1000 300", "enter line_2 100 300", "click Btn_scroll_previous", "click line_1 1000 300"));
		Assert.Contains ("Audio: accoustic_0 pitch 1.122444", lines);
		Assert.Contains ("Audio: accoustic_2 pitch 1", lines);
		Assert.Contains ("Audio: accoustic_1 pitch 1.1891785", lines);
	}

	[Fact]
	public void SliderButtonsAndDragMoveTheFretboardWithinItsEnds () {
		Launch ();
		Transform slider = GameObject.Find ("bg_slider").transform, frets = GameObject.Find ("frets_pan").transform;
		Run ("click Btn_scroll_next");
		// Slider and fretboard move in opposite directions: one Btn_scroll_next puts them at 660
		// and -2530.
		Assert.Equal ((660f, -2530f), (slider.localPosition.x, frets.localPosition.x));
		Run ("click Btn_scroll_previous");
		Assert.Equal (582.8f, slider.localPosition.x, 2);
		// Btn_scroll_previous at the left end leaves both at -650 and 3114, so the buttons stop at
		// the ends.
		Run ("click Btn_scroll_end_left;click Btn_scroll_previous");
		Assert.Equal ((-650f, 3114f), (slider.localPosition.x, frets.localPosition.x));
		// Dragging the slider to screen x 640 brings it back to local 0.
		Run ("drag bg_slider 640 360");
		Assert.Equal (0f, slider.localPosition.x, 2);
		// plus scales the slider by 1.1 and the fretboard by its inverse, 1/1.1.
		Run ("click plus");
		Assert.Equal ((1.1f, 1 / 1.1f), (slider.localScale.x, frets.localScale.x));
	}

	[Fact]
	public void ChordPlaySoundsThePickedPadsStringsAndStrums () {
		Fresh ();
		// Seeded before Boot, so the app starts with these five pads.
		PlayerPrefs.SetString ("chordSets", "C:X32010;Am:002210;Em:022000;F:133211;G:320003");
		Boot ();
		// The beat panel as the scene places it, below the middle of the screen.
		Transform view = AppManager.getInstance ().chord_accoustic.transform;
		Transform beat = Enumerable.Range (0, view.childCount).Select (view.GetChild).Single (t => t.name == "beat_panel");
		beat.localPosition = new Vector3 (0, -300, 0);
		// X32010 mutes string 0, so clicking line_0 sounds nothing, while string 1 at fret 3 plays
		// 1.1891785.
		string[] lines = Lines (Run (ChordView, "click X32010;click line_0;click line_1"));
		Assert.DoesNotContain (lines, l => l.StartsWith ("Audio: accoustic_0"));
		Assert.Contains ("Audio: accoustic_1 pitch 1.1891785", lines);
		// A down strum sounds strings 1 to 5 and an up strum 5 to 1, both skipping the muted
		// string 0.
		Assert.Equal (new[] { 1, 2, 3, 4, 5, 5, 4, 3, 2, 1 }, Lines (Run ("click Btn_chord_down;wait 10;click Btn_chord_up;wait 10"))
			.Where (l => l.StartsWith ("Audio")).Select (l => l [17] - '0'));
		Assert.Equal (-300f, beat.position.y);
		// Each click on beat, followed by wait 30, moves the panel between world y -300 and -1250.
		Run ("click beat;wait 30");
		Assert.Equal (-1250f, beat.position.y);
		Run ("click beat;wait 30");
		Assert.Equal (-300f, beat.position.y);
	}

	[Fact]
	public void ChordSetShowsRemovesAndAddsChords () {
		Fresh ();
		PlayerPrefs.SetString ("chords_library", "Dm(minor):XX0231*");
		Boot (ChordView);
		Transform pads = GameObject.Find ("bg_chordboard").transform;
		// With no saved chordSets, the pads show F, Am, Em, C and G, read from each pad's sprite
		// name.
		Assert.Equal (new[] { "F", "Am", "Em", "C", "G" }, Enumerable.Range (0, 5).Select (i => pads.GetChild (i).GetChild (0).GetComponent<SpriteRenderer> ().sprite.name));
		// The toggle for pad 1 asks for confirmation before the chord is removed.
		Run ("click Btn_chordsLibrary_active;wait 30;click chord_toggle1");
		Assert.True (Active ("confirm_dialog"));
		Run ("click Btn_delete_yes");
		// A removed pad is named 000000, and its label holds a single space.
		Assert.Equal (("000000", " "), (pads.GetChild (1).name, pads.GetChild (1).GetChild (2).GetComponent<TextMesh> ().text));
		Run ("click XX0231;click Btn_add_chord");
		// Adding XX0231 fills the emptied pad 1, and its label shows Dm, the name cut before the
		// bracket.
		Assert.Equal (("XX0231", "Dm"), (pads.GetChild (1).name, pads.GetChild (1).GetChild (2).GetComponent<TextMesh> ().text));
		Assert.True (pads.GetChild (1).GetChild (2).gameObject.activeSelf);
	}

	[Fact]
	public void ChordLibraryListsChordsAndShowsThePickedChordsFrets () {
		Launch (OpenLibrary);
		Transform list = GameObject.Find ("chord_list").transform;
		// Child 0 of the list is no chord, so children 1 onward line up with the names before ':'
		// in each '*'-separated library entry.
		Assert.Equal (SoundScript.chords_library.Split ('*', StringSplitOptions.RemoveEmptyEntries).Select (c => c.Split (':') [0]),
			Enumerable.Range (1, list.childCount - 1).Select (i => list.GetChild (i).GetChild (0).GetComponent<UnityEngine.UI.Text> ().text));
		Run ("click X32010;click Btn_notes");
		Transform frets = GameObject.Find ("list_frets").transform;
		// For each string this finds the one fret row whose child for that string is active, or -1
		// when none is; X32010 gives -1, 3, 2, 0, 1, 0.
		Assert.Equal (new[] { -1, 3, 2, 0, 1, 0 }, Enumerable.Range (0, 6).Select (s => Enumerable.Range (0, 15).Where (j => frets.GetChild (j).GetChild (s).gameObject.activeSelf).DefaultIfEmpty (-1).Single ()));
		Assert.Equal ("C1", frets.GetChild (3).GetChild (1).GetChild (0).GetComponent<UnityEngine.UI.Text> ().text);
		Assert.True (frets.GetChild (3).GetChild (1).GetChild (0).gameObject.activeSelf);
		Run ("click Btn_library_back;wait 30");
		// Going back leaves the panel's right offset at the screen width and its content inactive.
		Assert.Equal (Screen.width, ((RectTransform)GameObject.Find ("library_panel").transform).offsetMax.x);
		Assert.False (Active ("library_content"));
	}

	[Fact]
	public void ChordMakerBuildsPlaysAndSavesANewChord () {
		string[] lines = Lines (Launch (OpenLibrary, "click Btn_new_chord;wait 30", string.Join (";", Enumerable.Repeat ("click Btn_OnScrollForward", 11)),
			"click new_line_1 500 360;click new_line_5;click new_line_5;click Btn_OnPlay;wait 10;click Btn_OnSave"));
		// 1.334786 is 1.0594546 to the fifth power, i.e. fret 5.
		Assert.Contains ("Audio: accoustic_1 pitch 1.334786", lines);
		Assert.Equal ("D1", GameObject.Find ("chord_icon1").transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text);
		Assert.False (Active ("chord_icon5"));
		// Btn_OnPlay sounds strings 0 to 4 in order and skips the muted string 5.
		Assert.Equal (new[] { 0, 1, 2, 3, 4 }, lines.Where (l => l.StartsWith ("Audio")).TakeLast (5).Select (l => l [17] - '0'));
		Assert.Equal ("Enter chord name", GameObject.Find ("input_label").GetComponent<UnityEngine.UI.Text> ().text);
		Run ("type chord_name Mine;click Btn_ok");
		Assert.EndsWith ("*Mine:05000X*", PlayerPrefs.GetString ("chords_library"));
		Assert.Equal ("Mine", GameObject.Find ("05000X").transform.GetChild (0).GetComponent<UnityEngine.UI.Text> ().text);
		Assert.False (Active ("inputbox"));
	}

	// Records one frame of silence and a block of the host's own, and returns the file.
	internal static string Record () {
		Run ("click Btn_record_active");
		Player.Audio (new[] { 0.5f, -0.5f, 1f, 0f });
		Run ("click Btn_record_active");
		// The returned file is the first entry of savedFiles.
		return PlayerPrefs.GetString ("savedFiles").Split (';') [0];
	}

	[Fact]
	public void RecordingWritesAWavFileAndAFreeUserGetsOne () {
		Launch ();
		// A phone whose output runs at 48000 Hz.
		AudioSettings.outputSampleRate = 48000;
		string path = Record ();
		AudioSettings.outputSampleRate = 44100;
		byte[] wav = File.ReadAllBytes (path);
		// The length is the 44-byte header, plus 3200 16-bit samples from the silent frame, plus
		// the host's 4 samples at 2 bytes each.
		Assert.Equal ((Application.persistentDataPath, 44 + 3200 * 2 + 8), (Path.GetDirectoryName (path), wav.Length));
		// Offset 4 holds the RIFF size, length minus 8; offset 22 the channel count, 2; offset 24
		// the rate; offset 28 the byte rate, 48000 × 2 channels × 2 bytes; offset 40 the data
		// size, length minus 44.
		Assert.Equal (("RIFF", wav.Length - 8, 2, 48000, 48000 * 4, wav.Length - 44), (System.Text.Encoding.ASCII.GetString (wav, 0, 4), BitConverter.ToInt32 (wav, 4),
			(int)BitConverter.ToInt16 (wav, 22), BitConverter.ToInt32 (wav, 24), BitConverter.ToInt32 (wav, 28), BitConverter.ToInt32 (wav, 40)));
		// Floats are scaled by 32767 and truncated toward zero: 0.5 gives 16383.5, stored as
		// 16383, and -0.5 gives -16383.
		Assert.Equal (new short[] { 16383, -16383, 32767, 0 }, Enumerable.Range (0, 4).Select (i => BitConverter.ToInt16 (wav, wav.Length - 8 + 2 * i)));
		Assert.Equal (path + ";", PlayerPrefs.GetString ("savedFiles"));
		// A second recording by a free user opens go_pro instead and writes no second wav file.
		Run ("click Btn_record_active");
		Assert.True (Active ("go_pro"));
		Assert.Single (Directory.GetFiles (Application.persistentDataPath, "*.wav"));
	}

	[Fact]
	public void SavedRecordingsPlayShareRenameAndDelete () {
		Launch ("click Btn_record_active;wait 29;click Btn_record_active");
		string path = PlayerPrefs.GetString ("savedFiles").TrimEnd (';');
		// Opening the saved list as a free user shows ads.
		Assert.Contains ("Android: InvokeShowAds()", Run ("click Btn_play_active;wait 20"));
		// file_list keeps a non-file child 0, so the first recording sits at child 1, named by its
		// full path.
		Assert.Equal (path, GameObject.Find ("file_list").transform.GetChild (1).name);
		// path>child clicks the named child inside the row called path; clicking file_name starts
		// playback, which goes on through back and the menu.
		Run ("click " + path + ">file_name;click Btn_saved_back;wait 20;click Btn_menu_active");
		Assert.True (SoundScript.isPlayingRecord ());
		Assert.False (Active ("menu_solo"));
		// After wait 15, playback has ended without printing an error.
		Assert.DoesNotContain ("Error", Run ("wait 15"));
		Assert.False (SoundScript.isPlayingRecord ());
		Run ("click Btn_menu_active;click Btn_recordings_normal;wait 20");
		Assert.Contains ("Android: InvokeShareFile(" + path + ")", Run ("click " + path + ">Btn_share"));
		Run ("click " + path + ">Btn_rename;type new_name take.wav;click Btn_rename_ok");
		string renamed = Path.Combine (Application.persistentDataPath, "take.wav");
		// Renaming moves the file, replaces its savedFiles entry, renames the row to the new path
		// and sets take.wav as its label.
		Assert.Equal ((false, true, renamed + ";"), (File.Exists (path), File.Exists (renamed), PlayerPrefs.GetString ("savedFiles")));
		Assert.Equal ("take.wav", GameObject.Find (renamed).transform.GetChild (1).GetComponent<UnityEngine.UI.Text> ().text);
		Run ("click " + renamed + ">Btn_delete");
		// Delete removes the file, its savedFiles entry and its row, leaving only child 0.
		Assert.Equal ((false, "", 1), (File.Exists (renamed), PlayerPrefs.GetString ("savedFiles"), GameObject.Find ("file_list").transform.childCount));
	}

	[Fact]
	public void MenusAndSettingsSwitchViewsAndEscapeClosesTheTopPanel () {
		Launch ("click Btn_menu_active");
		Assert.True (Active ("menu_solo"));
		Run ("click Btn_menu_back;click Btn_electricGuitar;wait 70");
		Assert.Equal ((true, false), (Active ("solo_electronic"), Active ("solo_accoustic")));
		// The electronic view's strings play the electronic samples.
		Assert.Contains ("Audio: electronic_0 pitch 1", Lines (Run ("click line_0 10 300")));
		Run ("click Btn_electricGuitar;wait 70;click Btn_menu_active;click Btn_settings_normal;click Btn_settings_lefthanded;wait 70");
		Assert.True (Active ("solo_accoustic_left"));
		// With vibration on, a string click prints two Vibrate lines before the sound; in the
		// left-handed view, x 1270 plays the open string.
		Assert.Equal (new[] { "Vibrate", "Vibrate", "Audio: accoustic_0 pitch 1" }, Lines (Run ("click Btn_settings_vibration_on;click line_0 1270 300")).Take (3));
		Run ("click Btn_settings_back;click Btn_menu_active;click Btn_info_normal");
		Assert.Equal ((true, false), (Active ("go_info"), Active ("solo_accoustic_left")));
		Run ("click Btn_info_ok;click Btn_menu_active");
		Assert.Contains ("OpenURL https://play.google.com/store/apps/developer?id=Example+Studio", Run ("click Btn_moreApps_normal"));
		// The first escape closes setting while menu_solo stays open; the next one closes
		// menu_solo.
		Run ("click Btn_menu_active;click Btn_settings_normal;click Btn_menu_active;key escape");
		Assert.Equal ((true, false), (Active ("menu_solo"), Active ("setting")));
		Run ("key escape");
		Assert.False (Active ("menu_solo"));
		// The left-handed setting carries over to the chord view, and escape there closes the
		// library panel.
		Run (ChordView + ";click Btn_chordsLibrary_active;wait 30;key escape;wait 30");
		Assert.Equal ((true, Screen.width), (Active ("chord_accoustic_left"), ((RectTransform)GameObject.Find ("library_panel").transform).offsetMax.x));
	}

	[Fact]
	public void GoProStaysFreeUntilTheStoreCallsBack () {
		Launch ("click Btn_premium_active");
		Assert.True (Active ("go_pro"));
		// Buy only asks the store: ProVersion stays 0 and go_pro stays open.
		Assert.Contains ("Android: showBuy()", Run ("click Buy;wait 5"));
		Assert.Equal ((0, true), (PlayerPrefs.GetInt ("ProVersion"), Active ("go_pro")));
		// Pro mode starts only when the OnBuy message reaches Invoker: ProVersion becomes 1,
		// go_pro closes, and the banner is hidden with its sprite set to ads_pro.
		Assert.Contains ("Android: InvokeShowBanner(False)", Run (() => GameObject.Find ("Invoker").SendMessage ("OnBuy")));
		Assert.Equal ((1, false, "ads_pro"), (PlayerPrefs.GetInt ("ProVersion"), Active ("go_pro"), GameObject.Find ("banner").GetComponent<SpriteRenderer> ().sprite.name));
		Record ();
		Record ();
		Assert.Equal ((2, false), (PlayerPrefs.GetString ("savedFiles").Split (';', StringSplitOptions.RemoveEmptyEntries).Length, Active ("go_pro")));
		string output = Run ("click Btn_play_active;wait 20");
		Assert.DoesNotContain ("InvokeShowAds", output);
		// The two files plus child 0 make three rows, and no ads are shown.
		Assert.Equal (3, GameObject.Find ("file_list").transform.childCount);
	}

	[Fact]
	public void BannersFollowTheViewAndTheSecondGuitarSwitchAsksForARating () {
		Assert.Contains ("Android: InvokeShowBanner(True)", Launch ());
		string[] lines = Lines (Run ("click Btn_electricGuitar;wait 70"));
		// The first guitar switch hides the banner and shows it again for the new view without
		// asking for a rating; the second switch asks.
		Assert.Equal (new[] { "Android: InvokeShowBanner(False)", "Android: InvokeShowBanner(True)" }, lines.Where (l => l.Contains ("Banner")));
		Assert.DoesNotContain ("Android: InvokeShowRateDialog()", lines);
		Assert.Contains ("Android: InvokeShowRateDialog()", Run ("click Btn_electricGuitar"));
	}

	[Fact]
	public void MessageBoxShowsTitlesDialogsAndTheNativeDialog () {
		Launch ("click Btn_menu_active;click Btn_info_normal");
		Run (() => MessageBoxScript.ShowModaless ("Saved"));
		// The modeless title is still shown after 58 waits and gone 4 waits later.
		Assert.Contains ("GUI: Saved", Run ("wait 58;show"));
		Assert.DoesNotContain ("GUI:", Run ("wait 4;show"));
		Run (() => MessageBoxScript.ShowDialog ("Rate us", new Rect (0, 0, 400, 200), "Yes", "No", GameObject.Find ("AppManager"), "GoInfo"));
		Assert.Contains ("GUI: Rate us [Yes] [No]", Run ("wait 1;show"));
		// A click on Yes is reported by GUI.Button on the next pass; it opens the store page and
		// leaves the solo view showing.
		Assert.Contains ("OpenURL market://details?id=com.example.app", Run ("click Yes;show"));
		Assert.Equal ((false, true), (Active ("go_info"), Active ("solo_accoustic")));
		// With no target object the modal goes to the native dialog, printed as title: text, and
		// answering YES opens the same store page.
		Assert.Contains ("Dialog: Rate: Do you like it?", Run (() => MessageBoxScript.ShowModal ("Rate", "Yes", "No", null, "Do you like it?")));
		Assert.Contains ("OpenURL market://details?id=com.example.app", Run (() => MobileNativeDialog.current.Answer (MNDialogResult.YES)));
	}
}
