/*
 * Draws a fretboard of 15 rows, child 0 plus 14 instantiated frets, each with six string cells
 * labelled by SoundScript.getMusicCode for that string and fret. On onChordChanged, each of the
 * six characters of currChordValue is decoded to a row index and only that row's marker shows for
 * the string. The panel then scrolls to the highest marked row, and the chord plays on the next
 * Update. A toggle two levels up shows or hides note names on chord_text objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChordPanelScript : MonoBehaviour {

	public GameObject panelPrefab;
	public static string currChordValue = "000000";
	public static string currChordTitle = "?";
	int isChangedChord = 0;
	bool isNote = false;
	float panHeight = 50f;
	// Update is called once per frame
	void Update () {
		// onChordChanged sets this to 2; the next Update lowers it to 1 and plays the chord once,
		// and the following Update takes it to 0.
		if (isChangedChord > 0) {
			isChangedChord--;
		}
		if (isChangedChord == 1) {
			SoundScript.PlayChord(currChordValue,"normal");
		}
	}

	void Start() {
		// Integer arithmetic: a 1920-pixel-wide screen gives 101760/1280 = 79, not 79.5.
		panHeight = 53*Screen.width/1280;
		refreshPanel();
		gameObject.transform.parent.parent.GetChild(1).GetComponent<Toggle>().onValueChanged.AddListener(onNoteChanged);
	}

	void onNoteChanged (bool value) {
		isNote = value;
		foreach (GameObject target in GameObject.FindGameObjectsWithTag("chord_text"))
		{
			target.transform.GetChild(0).gameObject.SetActive(value);
		}
	}

	void onChordChanged () {
		isChangedChord = 2;
		Transform trans;
		GameObject trgt;
		float maxYValue = -100000f;
		for(int i = 0 ; i < 6 ; i++) {
			for(int j = 0 ; j < 15 ; j++) {
				trans = transform.GetChild(j);
				trgt = trans.GetChild(i).gameObject;
				trgt.SetActive(false);
				if(j == SoundScript.decodeNumberFromString(currChordValue[i])) {
					trgt.SetActive(true);
					RectTransform rt = trans.GetComponent<RectTransform>();
					if(maxYValue < rt.anchoredPosition3D.y) {
						maxYValue = rt.anchoredPosition3D.y;
					}
				}
			}
		}

		// The panel's y is -900 minus the highest marked row's y; with panHeight 53, fret 3 sits
		// at -265, so the panel goes to -635.
		RectTransform rt2 = gameObject.GetComponent<RectTransform>();
		if(Mathf.Abs(maxYValue-100000f)<1) rt2.anchoredPosition = new Vector2(0,-1600);
		else
			rt2.anchoredPosition = new Vector2(0,-900-maxYValue);
		// If no string matched any row, the sentinel -100000 remains and the panel is parked at
		// -1600.
		if(maxYValue==-100000f) {
			rt2.anchoredPosition = new Vector2(0,-1600);
		}

		onNoteChanged(isNote);
	}

	void refreshPanel() {
		for(int i = 1 ; i < gameObject.transform.childCount ; i++) {
			Destroy(gameObject.transform.GetChild(i).gameObject);
		}
		GameObject panel;
		RectTransform rt;
		GameObject fret;
		panel = gameObject.transform.GetChild(0).gameObject;
		rt = panel.GetComponent<RectTransform>();
		rt.offsetMin = new Vector2(0,-panHeight*2);
		rt.offsetMax = new Vector2(0,0);
		rt.anchoredPosition3D = new Vector3(0,panHeight-1*panHeight*2,0);
		for(int i = 1 ; i < 15 ; i++) {
			fret = Instantiate(panelPrefab);
			fret.name = "fret"+i;
			fret.transform.SetParent(gameObject.transform);
			if(i == 1) fret.GetComponent<Image>().enabled = false;
			rt = fret.GetComponent<RectTransform>();
			rt.offsetMin = new Vector2(0,-panHeight*2);
			rt.offsetMax = new Vector2(0,0);
			rt.anchoredPosition3D = new Vector3(0,panHeight-i*panHeight*2,0);
			fret.transform.GetChild(6).GetComponent<Text>().text = i+"";
			GameObject g;
			string musicCode;
			for(int j = 0 ; j < 6 ; j++) {
				g = fret.transform.GetChild(j).GetChild(0).gameObject;
				musicCode = SoundScript.getMusicCode(g.transform.parent.name,i);
				fret.transform.GetChild(j).name = musicCode;
				g.GetComponent<Text>().text = musicCode;
			}
		}
	}
}
