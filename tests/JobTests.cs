using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, through the example's scenes and commands as a user would play them.
public class JobTests
{
	const string ChordView = "click Btn_menu_active;click Btn_mode_solo_normal;wait 70";
	const string OpenLibrary = ChordView + ";click Btn_chordsLibrary_active;wait 30";

	internal static string Run (params string[] commands) {
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			foreach (string command in commands.SelectMany (c => c.Split (';'))) {
				if (command == "start") {
					Game.Start ();
				} else {
					Game.Command (command);
				}
			}
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	// A phone that has not run the app: a fresh data folder.
	internal static void Fresh () {
		Application.persistentDataPath = Directory.CreateTempSubdirectory ().FullName;
	}

	internal static string Launch (params string[] commands) {
		Fresh ();
		return Run (new[] { "start;wait 5" }.Concat (commands).ToArray ());
	}

	internal static string[] Lines (string output) {
		return output.Split (Environment.NewLine);
	}

	static bool Active (string name) {
		return GameObject.Find (name);
	}

	[Fact]
	public void StartShowsTheSplashThenTheRightHandedSoloView () {
		string output = Launch ("show");
		Assert.Contains ("Android: InvokeOpenSplashScreen(True)", output);
		Assert.Equal (1, Application.loadedLevel);
		Assert.Contains ("solo_accoustic", Lines (output));
		Assert.DoesNotContain ("solo_accoustic_left", Lines (output));
	}

	[Fact]
	public void SoloPlaySoundsTheStringAtTheFretUnderThePointer () {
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
		Assert.Equal ((660f, -2530f), (slider.localPosition.x, frets.localPosition.x));
		Run ("click Btn_scroll_previous");
		Assert.Equal (582.8f, slider.localPosition.x, 2);
		Run ("click Btn_scroll_end_left;click Btn_scroll_previous");
		Assert.Equal ((-650f, 3114f), (slider.localPosition.x, frets.localPosition.x));
		Run ("drag bg_slider 640 360");
		Assert.Equal (0f, slider.localPosition.x, 2);
		Run ("click plus");
		Assert.Equal ((1.1f, 1 / 1.1f), (slider.localScale.x, frets.localScale.x));
	}

	[Fact]
	public void ChordPlaySoundsThePickedPadsStringsAndStrums () {
		Fresh ();
		PlayerPrefs.SetString ("chordSets", "C:X32010;Am:002210;Em:022000;F:133211;G:320003");
		string[] lines = Lines (Run ("start;wait 5", ChordView, "click X32010;click line_0;click line_1"));
		Assert.DoesNotContain (lines, l => l.StartsWith ("Audio: accoustic_0"));
		Assert.Contains ("Audio: accoustic_1 pitch 1.1891785", lines);
		Assert.Equal (new[] { 1, 2, 3, 4, 5, 5, 4, 3, 2, 1 }, Lines (Run ("click Btn_chord_down;wait 10;click Btn_chord_up;wait 10"))
			.Where (l => l.StartsWith ("Audio")).Select (l => l [17] - '0'));
		Transform beat = GameObject.Find ("beat_panel").transform;
		Run ("click beat;wait 30");
		Assert.Equal (-950f, beat.position.y);
		Run ("click beat;wait 30");
		Assert.Equal (0f, beat.position.y);
	}

	[Fact]
	public void ChordSetShowsRemovesAndAddsChords () {
		Fresh ();
		PlayerPrefs.SetString ("chords_library", "Dm(minor):XX0231*");
		Run ("start;wait 5", ChordView);
		Transform pads = GameObject.Find ("bg_chordboard").transform;
		Assert.Equal (new[] { "F", "Am", "Em", "C", "G" }, Enumerable.Range (0, 5).Select (i => pads.GetChild (i).GetChild (0).GetComponent<SpriteRenderer> ().sprite.name));
		Run ("click Btn_chordsLibrary_active;wait 30;click chord_toggle1");
		Assert.True (Active ("confirm_dialog"));
		Run ("click Btn_delete_yes");
		Assert.Equal (("000000", " "), (pads.GetChild (1).name, pads.GetChild (1).GetChild (2).GetComponent<TextMesh> ().text));
		Run ("click XX0231;click Btn_add_chord");
		Assert.Equal (("XX0231", "Dm"), (pads.GetChild (1).name, pads.GetChild (1).GetChild (2).GetComponent<TextMesh> ().text));
		Assert.True (pads.GetChild (1).GetChild (2).gameObject.activeSelf);
	}
}
