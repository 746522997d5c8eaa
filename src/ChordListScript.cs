/*
 * Builds the chord list from SoundScript.chords_library: entries are separated by '*', and each is
 * split on ':' into a title and a value. Each row is a 50-unit prefab; clicking one greys it,
 * restores the previous row, stores the chord in ChordPanelScript's statics and notifies
 * list_frets. Scrolling activates only rows near the visible position. refreshList works through
 * the static instance, so Start must have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChordListScript : MonoBehaviour {
	public GameObject recordPrefab;
	static ChordListScript instance = null;
	private static Image beforeClick;
	private float lastScrollvalue;
	// Use this for initialization
	void Start () {
		instance = this;
		refreshList();
		gameObject.transform.parent.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScroll);
		OnScroll(new Vector2(1,1));
	}

	void OnScroll (Vector2 pos) {
		lastScrollvalue = pos.y;
		for(int i = 1 ; i < instance.gameObject.transform.childCount ; i++) {
			// Row i stays active when 1 - pos.y - i/1800 lies between -0.013 and 0.001; at the top
			// (pos.y of 1), that means rows 1 to 23.
			if(1-lastScrollvalue-i/60f/30>-0.013f&&1-lastScrollvalue-i/60f/30<0.001f) {
				instance.gameObject.transform.GetChild(i).gameObject.SetActive(true);
			} else {
				instance.gameObject.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	public static void refreshList() {
		// Child 0 is kept; rows from earlier calls are destroyed.
		for(int i = 1; i < instance.gameObject.transform.childCount ; i++) {
			Destroy(instance.gameObject.transform.GetChild(i).gameObject);
		}
		string[] chordArr = SoundScript.chords_library.Split(new char[]{'*'},System.StringSplitOptions.RemoveEmptyEntries);
		RectTransform rt = instance.gameObject.GetComponent<RectTransform>();
		rt.offsetMin = new Vector2(0,-50*chordArr.Length+50);
		rt.offsetMax = new Vector2(0,0);
		for(int i = 0 ; i < chordArr.Length ; i++) {
			string[] strTemp = chordArr[i].Split(new char[]{':'},System.StringSplitOptions.RemoveEmptyEntries);
			GameObject newChord = Instantiate(instance.recordPrefab);
			newChord.transform.SetParent(instance.gameObject.transform);
			newChord.name = strTemp[1];
			newChord.SetActive(true);

			rt = newChord.GetComponent<RectTransform>();
			rt.offsetMin = new Vector2(0,-50);
			rt.offsetMax = new Vector2(0,0);
			rt.anchoredPosition3D = new Vector3(0,-25-i*50,0);
			
			newChord.transform.GetChild(0).GetComponent<Text>().text = strTemp[0];
			newChord.GetComponent<Button>().onClick
				.AddListener(()=>{
					if(beforeClick)
						beforeClick.color = new Color(1,1,1,1);
					beforeClick = newChord.GetComponent<Image>();
					beforeClick.color = new Color(0.8f,0.8f,0.8f,1);
					ChordPanelScript.currChordValue = strTemp[1];
					ChordPanelScript.currChordTitle = strTemp[0];
					GameObject.Find("list_frets").SendMessage("onChordChanged",SendMessageOptions.DontRequireReceiver);
				});
		}
	}
}
