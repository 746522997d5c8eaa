/*
 * Chord editor with a six-string fretboard. Clicking a string cycles it from open to the fret
 * under the pointer, then to muted, then back to open. refresh places each string's marker by
 * anchor and can show its note name. getChordString encodes the six states as one character each;
 * OnPlay plays that code, and OnOk appends it with a typed name to the PlayerPrefs chord library.
 * Zoom and scroll handlers change currentScale and the scrollbar, which OnScrollChanged turns into
 * content offsets.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewChordScript : MonoBehaviour
{

	public GameObject inputbox;
	public GameObject[] chordIcons;
	/// <summary>
	/// Per string: -1 muted, 0 open, n fretted at fret n.
	/// </summary>
	int[] iconStatus = new int[6];
	/// <summary>
	/// Open-string names, passed with the fret to SoundScript.getMusicCode for marker labels.
	/// </summary>
	string[] basicMusic = new string[6]{ "E", "A", "D1", "G1", "B1", "E2" };
	bool isNote = false;
	float currentScale = 1f;

	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android) {
			// On Android the back key closes the name input box.
			if (Input.GetKey (KeyCode.Escape) && inputbox.activeSelf) {
				inputbox.SetActive (false);
			}
		}
	}

	void OnNoteChanged ()
	{
		isNote = !isNote;
		refresh ();
	}

	public void init ()
	{
		// A fresh array sets every string to open.
		iconStatus = new int[6];
		refresh ();
	}

	public void refresh ()
	{
		OnScrollChanged ();
		for (int i = 0; i < 6; i++) {
			if (iconStatus [i] == -1) {
				chordIcons [i].SetActive (false);
				chordIcons [i].transform.GetChild (0).GetComponent<Text> ().text = "X";
			} else {
				chordIcons [i].SetActive (true);
				if (iconStatus [i] == 0) {
					// Open strings sit at anchor x 0.995; fret n sits at 0.9725875 -
					// (n-1)*0.043412507, e.g. fret 3 gives about 0.8858.
					chordIcons [i].GetComponent<RectTransform> ().anchorMin = new Vector2 (0.995f, chordIcons [i].GetComponent<RectTransform> ().anchorMin.y);
				} else {
					chordIcons [i].GetComponent<RectTransform> ().anchorMin = new Vector2 (0.9725875f - (iconStatus [i] - 1) * 0.043412507f, chordIcons [i].GetComponent<RectTransform> ().anchorMin.y);
				}
				chordIcons [i].transform.GetChild (0).GetComponent<Text> ().text = SoundScript.getMusicCode (basicMusic [i], iconStatus [i]);
				// Equal min and max anchors collapse the marker to a point, and the zero position
				// places it there.
				chordIcons [i].GetComponent<RectTransform> ().anchorMax = chordIcons [i].GetComponent<RectTransform> ().anchorMin;
				chordIcons [i].GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
				// Note labels show only while isNote is set, which OnNoteChanged flips.
				chordIcons [i].transform.GetChild (0).gameObject.SetActive (isNote);
			}
		}
	}

	void Start ()
	{
		// The panel size stored here is the width the scroll and click mapping uses.
		AppManager.ScreenSize.x = gameObject.GetComponent<RectTransform> ().rect.width;
		AppManager.ScreenSize.y = gameObject.GetComponent<RectTransform> ().rect.height;
		refresh ();
	}

	void OnChordSmall ()
	{
		currentScale *= 1.1f;
		RectTransform rt = gameObject.transform.GetChild (0).GetChild (1).GetComponent<ScrollRect> ().content;
		rt.offsetMin = rt.offsetMin * 1.1f;
		rt.offsetMax = rt.offsetMax * 1.1f;
	}

	void OnChordLarge ()
	{
		currentScale /= 1.1f;
		RectTransform rt = gameObject.transform.GetChild (0).GetChild (1).GetComponent<ScrollRect> ().content;
		rt.offsetMin = rt.offsetMin / 1.1f;
		rt.offsetMax = rt.offsetMax / 1.1f;
	}

	public void OnScrollForward ()
	{
		Transform headTransform = gameObject.transform.GetChild (0);
		float cur = headTransform.GetChild (0).GetComponent<Scrollbar> ().value;
		// Each step moves the scrollbar by 0.1, clamped to 0..1.
		headTransform.GetChild (0).GetComponent<Scrollbar> ().value = cur + 0.1f > 1f ? 1f : cur + 0.1f;
	}
	public void OnScrollBackward ()
	{
		Transform headTransform = gameObject.transform.GetChild (0);
		float cur = headTransform.GetChild (0).GetComponent<Scrollbar> ().value;
		headTransform.GetChild (0).GetComponent<Scrollbar> ().value = cur - 0.1f < 0f ? 0f : cur - 0.1f;
	}

	private void OnScrollChanged ()
	{
		Transform headTransform = gameObject.transform.GetChild (0);
		float cur = headTransform.GetChild (0).GetComponent<Scrollbar> ().value;
		RectTransform rt = headTransform.GetChild (1).GetChild (0).GetComponent<RectTransform> ();
		float sum = AppManager.ScreenSize.x * currentScale;
		// The content extends 2*sum beyond the panel, split by the scrollbar value: at 0 it all
		// lies to the right, at 1 to the left.
		rt.offsetMin = new Vector2 (-sum * 2.0f * cur, 0f);
		rt.offsetMax = new Vector2 (sum * 2.0f * (1f - cur), 0f);
	}

	void OnClickLine0 ()
	{
		OnClickLine (0);
	}

	void OnClickLine1 ()
	{
		OnClickLine (1);
	}

	void OnClickLine2 ()
	{
		OnClickLine (2);
	}

	void OnClickLine3 ()
	{
		OnClickLine (3);
	}

	void OnClickLine4 ()
	{
		OnClickLine (4);
	}

	void OnClickLine5 ()
	{
		OnClickLine (5);
	}

	void OnClickLine (int index)
	{
		RectTransform trans = gameObject.transform.GetChild (0).GetChild (1).GetChild (0).GetComponent<RectTransform> ();
		float width = AppManager.ScreenSize.x;
		// Distance is measured from the screen's right edge, where fret 0 is, as a fraction of the
		// fretboard's width.
		float dist = (trans.offsetMax.x + (width - Input.mousePosition.x)) / trans.rect.width;

		// A fraction of 0.1 gives (int)(2.3 - 0.15) + 1 = 3.
		int fret = (int)(dist * 23f - 0.15f) + 1;
		Debug.Log (index + ":" + fret);
		if (iconStatus [index] == -1) {
			iconStatus [index] = 0;
		} else if (iconStatus [index] == 0) {
			iconStatus [index] = fret;
		} else {
			iconStatus [index] = -1;
		}
		refresh ();
		float v = 1.0f;
		// Each fret multiplies the pitch by about one equal-tempered semitone, so fret 12 gives
		// about 2; open gives 1.
		for (int i = 0; i < iconStatus [index]; i++) {
			v *= 1.0594546f;
		}
		// Muted strings are not played.
		if (iconStatus [index] != -1) {
			SoundScript.PlaySolo (index, v);
		}
	}

	void OnSave ()
	{
		inputbox.transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<Text> ().text = "Enter chord name";
		inputbox.SetActive (true);
	}

	void OnOk ()
	{
		// Entries are stored as "name:code*", with the name used as typed.
		SoundScript.chords_library += inputbox.transform.GetChild (0).GetChild (1).GetComponent<InputField> ().text + ":" + getChordString () + "*";
		PlayerPrefs.SetString ("chords_library", SoundScript.chords_library);
		ChordListScript.refreshList ();
	}

	void OnPlay ()
	{
		SoundScript.PlayChord (getChordString (), "normal");
	}

	string getChordString ()
	{
		string res = string.Empty;
		for (int i = 0; i < 6; i++) {
			if (iconStatus [i] == -1) {
				res += "X";
			} else if (iconStatus [i] > 9) {
				// Frets from 10 up become letters from 'a', e.g. 12 gives 'c', keeping one
				// character per string.
				res += (char)('a' + iconStatus [i] - 10);
			} else {
				res += iconStatus [i];
			}
		}
		return res;
	}

}
