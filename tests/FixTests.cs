/*
 * Xunit facts that play the example app through the JobTests helpers, which are imported with
 * using static, and pin down narrow behaviours: renaming saved recordings, restoring a purchase,
 * sounding a library chord, and saving a chord above fret nine. Each test starts from a fresh data
 * folder and then checks the console text, PlayerPrefs, files on disk or scene objects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static JobTests;

// The breaks mended along the jobs.
public class FixTests
{
	[Fact]
	public void RenameChangesOnlyTheFileNameOfItsOwnEntryAndOnlyOnceTheFileMoved () {
		Fresh ();
		string dir = Application.persistentDataPath;
		foreach (string name in new[] { "take", "take2" }) {
			File.WriteAllText (Path.Combine (dir, name), name);
		}
		// savedFiles lists full paths, each ended by ';', and both files are written before Boot,
		// so the recordings list shows them.
		PlayerPrefs.SetString ("savedFiles", dir + "/take;" + dir + "/take2;");
		Boot ("click Btn_menu_active;click Btn_recordings_normal;wait 20");
		Run ("click " + dir + "/take>Btn_rename;type new_name a;click Btn_rename_ok");
		Run ("click " + dir + "/a>Btn_rename;type new_name b;click Btn_rename_ok");
		Assert.Equal (new[] { "b", "take2" }, Directory.GetFiles (dir).Select (Path.GetFileName).Where (f => f != "prefs.json").OrderBy (f => f));
		Assert.Equal (dir + "/b;" + dir + "/take2;", PlayerPrefs.GetString ("savedFiles"));
		// A file named take2 already exists, so this rename changes nothing: file b keeps its
		// content "take", and savedFiles and b's label stay as they were.
		Run ("click " + dir + "/b>Btn_rename;type new_name take2;click Btn_rename_ok");
		Assert.Equal (("take", dir + "/b;" + dir + "/take2;"), (File.ReadAllText (dir + "/b"), PlayerPrefs.GetString ("savedFiles")));
		Assert.Equal ("b", GameObject.Find (dir + "/b").transform.GetChild (1).GetComponent<UnityEngine.UI.Text> ().text);
	}

	[Fact]
	public void RestoreAsksTheStoreAndTheAppStaysFree () {
		Assert.Contains ("Android: showBuyRestore()", Launch ("click Btn_premium_active;click Restore;wait 5"));
		Assert.Equal ((0, false, true), (PlayerPrefs.GetInt ("ProVersion"), AppManager.isProVersion, (bool)GameObject.Find ("go_pro")));
	}

	[Fact]
	public void PickingAChordInTheLibrarySoundsItOnce () {
		string[] lines = Lines (Launch (OpenLibrary, "click X32010;wait 20"));
		// Character 17 is the string digit after "Audio: accoustic_". X32010 mutes string 0, so
		// strings 1 to 5 each sound once.
		Assert.Equal (new[] { 1, 2, 3, 4, 5 }, lines.Where (l => l.StartsWith ("Audio")).Select (l => l [17] - '0'));
	}

	[Fact]
	public void ANewChordAboveFretNineKeepsOneCharacterAString () {
		Launch (OpenLibrary, "click Btn_new_chord;wait 30", string.Join (";", Enumerable.Repeat ("click Btn_OnScrollForward", 5)),
			"click new_line_2 600 360;click Btn_OnSave;type chord_name High;click Btn_ok;click 00c000");
		// The chord is saved as 00c000, where 'c' stands for fret 12, so each string keeps one
		// character.
		Assert.EndsWith ("*High:00c000*", PlayerPrefs.GetString ("chords_library"));
		Transform frets = GameObject.Find ("list_frets").transform;
		Assert.Equal (new[] { 12 }, Enumerable.Range (0, 15).Where (j => frets.GetChild (j).GetChild (2).gameObject.activeSelf));
	}
}
