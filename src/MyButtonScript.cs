/*
 * Sprite-swapping button with optional radio-group behaviour. toggleState flips isActive and, on
 * activation, deactivates every active member of otherOfGroup. Presses are ignored while a
 * recording plays, except on "Btn_play_active". On release the button sends OnButtonDown or
 * OnRestore to msgReceiver with its own name.
 */
using UnityEngine;

public class MyButtonScript : MonoBehaviour
{

	public GameObject msgReceiver;
	public Sprite activeSprite;
	public Sprite inactiveSprite;
	public GameObject[] otherOfGroup;
	public bool isNonActive = false;
	public bool isActive = true;
	public bool isToggle = true;

	void Start ()
	{
		gameObject.AddComponent<BoxCollider2D> ();
		if (this.gameObject.name == "left") {
			// The "left" and "right" buttons start from the handedness setting.
			isActive = !AppManager.isRighthand;
		}
		if (this.gameObject.name == "right") {
			isActive = AppManager.isRighthand;
		}
		// The value is inverted first because toggleState flips it back and applies the matching
		// sprite.
		isActive = !isActive;
		toggleState ();
	}

	void toggleState ()
	{	
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer> ();
		isActive = !isActive;
		if (!isActive) {
			sr.sprite = inactiveSprite;	
		} else {
			sr.sprite = activeSprite;
			for (int i = 0; i < otherOfGroup.Length; i++) {
				if (otherOfGroup [i].GetComponent<MyButtonScript> ().isActive) {
					otherOfGroup [i].GetComponent<SpriteRenderer> ().sprite = otherOfGroup [i].GetComponent<MyButtonScript> ().inactiveSprite;
					otherOfGroup [i].GetComponent<MyButtonScript> ().isActive = false;
				}
			}
		}
	}

	void OnMouseDown ()
	{
		if (SoundScript.isPlayingRecord () && gameObject.name != "Btn_play_active") {
			return;
		}
		// With isNonActive set, only an active button reacts to a press, and that press turns it
		// inactive.
		if (!isNonActive || (isNonActive && isActive)) {
			toggleState ();
		}
	}

	void OnMouseUp ()
	{
		if (SoundScript.isPlayingRecord () && gameObject.name != "Btn_play_active") {
			return;
		}
		// A non-toggle button goes inactive on press and snaps back to active here, so it acts as
		// a momentary push button.
		if (!isToggle && !isActive) {
			isActive = true;
			gameObject.GetComponent<SpriteRenderer> ().sprite = activeSprite;
		}
		// Toggle buttons send OnButtonDown when the press left them inactive and OnRestore when it
		// left them active.
		if ((msgReceiver) && (!isToggle || (isToggle && !isActive))) {
			msgReceiver.SendMessage ("OnButtonDown", gameObject.name, SendMessageOptions.DontRequireReceiver);
		}
		if ((msgReceiver) && isToggle && isActive) {
			msgReceiver.SendMessage ("OnRestore", gameObject.name, SendMessageOptions.DontRequireReceiver);
		}
		if (gameObject.transform.parent.name == "bg_chordboard") {
			// A chord board button's name is its fret string, which becomes the chord LineScript
			// plays.
			SoundScript.strSelectedChordValue = gameObject.name;
		}
	}
}
