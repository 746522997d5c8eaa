/*
 * Clicking toggles the parent panel between its start position and 950 units lower, moving it
 * there at up to 40 units per frame. OnButtonDown plays the selected chord, using the button name
 * after its first ten characters.
 */
using UnityEngine;

public class BeatPannelScript : MonoBehaviour {
	private Vector3 orgnPos;
	private Vector3 targetPos;

	private bool isActive = true;
	// Use this for initialization
	void Start () {
		orgnPos = gameObject.transform.parent.position;
		targetPos = orgnPos;
	}
	
	void OnMouseDown () {
		isActive = !isActive;
		if (!isActive) {
			targetPos = orgnPos + new Vector3(0,-950,0);
		} else {
			targetPos = orgnPos;
		}

	}

	// Update is called once per frame
	void Update () {
		Transform panel = gameObject.transform.parent;
		panel.position = Vector3.MoveTowards(panel.position,targetPos,40);
	}

	void OnButtonDown(string btn) {
		SoundScript.PlayChord(SoundScript.strSelectedChordValue,btn.Substring(10));
	}
}
