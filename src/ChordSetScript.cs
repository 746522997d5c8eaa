/*
 * Keeps five chord slots, each a title and a six-character fret string, loaded from PlayerPrefs
 * "chordSets" as "title:value" pairs joined by ';'. refreshData pushes the slots to the first five
 * child toggles and to the same-index child of every referenced pad, where each title is drawn as
 * one or two sprites or as text. RemoveChordSet stores the chosen slot in currBtnIndex for
 * OnDeleteConfirm, which blanks that slot and disables its toggle. addChordToSet then treats the
 * first disabled toggle as the free slot and fills it from ChordPanelScript's current chord.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ChordSetScript : MonoBehaviour
{

	public GameObject[] referPads;
	public GameObject confirmDialog;
	bool requireAds;
	string[] chordSetTitles = new string[5];
	string[] chordSetValues = new string[5];

	int currBtnIndex = -1;
	bool isAddChordFirst = true;

	void Start ()
	{
		// The stored string must hold at least five ';'-separated entries, each containing a ':',
		// or the loop below indexes past the array.
		string[] chordSets = PlayerPrefs.GetString ("chordSets", "F:133211;Am:002210;Em:022000;C:332010;G:320003").Split (';');
		for (int i = 0; i < 5; i++) {
			string[] res = chordSets [i].Split (':');
			chordSetTitles [i] = res [0];
			chordSetValues [i] = res [1];
		}
		refreshData ();
	}

	void playCurrentChord ()
	{
		SoundScript.PlayChord (ChordPanelScript.currChordValue, "normal");
	}

	private void refreshData ()
	{
		for (int i = 0; i < 5; i++) {
			Toggle tg = gameObject.transform.GetChild (i).GetComponent<Toggle> ();
			// The label child's name carries the fret string and its Text shows the title, so a
			// slot's value travels with its UI object.
			tg.transform.GetChild (1).name = chordSetValues [i];
			tg.transform.GetChild (1).GetComponent<Text> ().text = chordSetTitles [i];

			for (int pi = 0; pi < referPads.Length; pi++) {
				referPads [pi].transform.GetChild (i).name = chordSetValues [i];

				string firstStr = string.Empty;
				string secondStr = string.Empty;
				//two letter
				if (chordSetTitles [i].Length > 1) {
					//#m sticky
					if (chordSetTitles [i].Substring (1).StartsWith ("#m")) {
						// "#m" after the root keeps both signs in the first sprite name, e.g.
						// "F#m7" gives "F#m" and "7".
						firstStr = chordSetTitles [i].Substring (0, 3);
						secondStr = chordSetTitles [i].Substring (3);
					} else if (chordSetTitles [i].Substring (1).StartsWith ("m") || chordSetTitles [i].Substring (1).StartsWith ("#")) {
						// A single "m" or "#" joins the root, e.g. "Am" gives "Am" and an empty
						// suffix, and "C#7" gives "C#" and "7".
						firstStr = chordSetTitles [i].Substring (0, 2);
						secondStr = chordSetTitles [i].Substring (2);
					} else {
						// Any other suffix is split after the root letter, e.g. "C7" gives "C" and
						// "7".
						firstStr = chordSetTitles [i].Substring (0, 1);
						secondStr = chordSetTitles [i].Substring (1);
					}
					//one letter
				} else {
					firstStr = chordSetTitles [i];
					secondStr = string.Empty;
				}
				Sprite s1 = Resources.Load<Sprite> (firstStr);
				Sprite s2 = Resources.Load<Sprite> (secondStr);

				// Sprites are used only when the root sprite exists and the suffix either has a
				// sprite or is empty; otherwise the TextMesh fallback shows the title.
				if (s1 != null && (s2 != null || (s2 == null && secondStr == string.Empty))) {
					referPads [pi].transform.GetChild (i).GetChild (0).gameObject.GetComponent<SpriteRenderer> ().sprite = s1;
					referPads [pi].transform.GetChild (i).GetChild (1).gameObject.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (secondStr);
					referPads [pi].transform.GetChild (i).GetChild (0).gameObject.SetActive (true);
					referPads [pi].transform.GetChild (i).GetChild (1).gameObject.SetActive (true);
					referPads [pi].transform.GetChild (i).GetChild (2).gameObject.SetActive (false);
				} else {
					referPads [pi].transform.GetChild (i).GetChild (0).gameObject.SetActive (false);
					referPads [pi].transform.GetChild (i).GetChild (1).gameObject.SetActive (false);
					referPads [pi].transform.GetChild (i).GetChild (2).gameObject.SetActive (true);
					// The fallback text is cut to three characters, e.g. "Asus4" shows "Asu".
					referPads [pi].transform.GetChild (i).GetChild (2).GetComponent<TextMesh> ().text = chordSetTitles [i].Substring (0, chordSetTitles [i].Length > 3 ? 3 : chordSetTitles [i].Length);
				}
			}
		}
	}

	private void RemoveChordSet ()
	{
		for (int i = 0; i < 5; i++) {
			Toggle tg = gameObject.transform.GetChild (i).GetComponent<Toggle> ();
			// Only the first toggle that is off and not already blanked to " " is picked for
			// deletion.
			if (!tg.isOn && chordSetTitles [i] != " ") {
				currBtnIndex = i;
				confirmDialog.SetActive (true);
				break;
			}
		}
	}

	private void OnDeleteConfirm ()
	{
		// Delete chord here;
		if (currBtnIndex >= 0) {
			// Disabling the toggle marks the slot as free, which is the test addChordToSet uses to
			// find a slot to fill.
			gameObject.transform.GetChild (currBtnIndex).GetComponent<Toggle> ().enabled = false;
			chordSetValues [currBtnIndex] = "000000";
			chordSetTitles [currBtnIndex] = " ";
			refreshData ();
		}
	}

	private void addChordToSet ()
	{
		int i = 0;
		for (i = 0; i < 5; i++) {
			Toggle tg = gameObject.transform.GetChild (i).GetComponent<Toggle> ();
			if (!tg.enabled) {
				tg.enabled = true;
				tg.isOn = true;
				chordSetValues [i] = ChordPanelScript.currChordValue;
				// A trailing "(...)" part is dropped, e.g. "Am(2)" becomes "Am"; a "(" at index 0
				// falls through to the three-character cut.
				int offs = ChordPanelScript.currChordTitle.LastIndexOf ("(");
				if (offs > 0) {
					chordSetTitles [i] = ChordPanelScript.currChordTitle.Substring (0, offs);
				} else {
					chordSetTitles [i] = ChordPanelScript.currChordTitle.Substring (0, ChordPanelScript.currChordTitle.Length > 3 ? 3 : ChordPanelScript.currChordTitle.Length);
				}

				break;
			}
		}
		//require ads
		if (i < 5) {
			// Earlier slots are all enabled because the first free one was chosen, so if no later
			// slot is disabled, k reaches 5 and the set has just become full.
			int k = i + 1;
			for (k = i + 1; k < 5; k++) {
				Toggle tg = gameObject.transform.GetChild (k).GetComponent<Toggle> ();
				if (!tg.enabled) {
					break;
				}
			}
			// requireAds is raised only the first time the set fills during this component's life.
			if (k == 5 && isAddChordFirst) {
				isAddChordFirst = false;
				requireAds = true;
			}
		}
		refreshData ();
	}
}
