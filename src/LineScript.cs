/*
 * Each guitar string object vibrates and plays its note when tapped or dragged across. vibrate
 * starts a shake that Update plays out by flipping the string's vertical offset every frame with
 * shrinking amplitude. The static vibrateLines shakes every object tagged "line".
 */
using UnityEngine;

public class LineScript : MonoBehaviour
{

	public float wave;
	Vector3 orgnPos;
	float tempWide;
	int tempDir = -1;

	void Start ()
	{
		// The collider is needed for the OnMouse callbacks below to fire.
		gameObject.AddComponent<BoxCollider2D> ();
		orgnPos = gameObject.transform.position;
	}

	public static void vibrateLines ()
	{
		GameObject[] lines = GameObject.FindGameObjectsWithTag ("line");
		foreach (GameObject line in lines) {
			line.GetComponent<LineScript> ().vibrate ();
		}
	}

	public void vibrate ()
	{
		tempWide = wave;
		gameObject.transform.position = orgnPos;
	}

	void Update ()
	{
		if (tempWide > 0f) {
			tempDir *= -1;
			gameObject.transform.position = orgnPos + new Vector3 (0f, tempWide * tempDir, 0f);
			// Amplitude drops by 0.03 per frame, so a wave of 0.15 shakes for about five frames.
			tempWide -= 0.03f;
		}
	}

	void OnMouseDown ()
	{
		PlaySound ();
	}

	void OnMouseEnter ()
	{
		// Entering a string plays it only while the primary button is held, so dragging across
		// strings strums them.
		if (!Input.GetMouseButton (0)) {
			return;
		}
		PlaySound ();
	}

	private void PlaySound ()
	{
		vibrate ();
		// The string index is read from the name after its first five characters, e.g. "line_2"
		// gives 2.
		int lineIndex = int.Parse (gameObject.name.Substring (5));
		if (AppManager.getInstance ().playMode == "solo") {
			// In solo mode the pitch comes from the fret under the pointer; otherwise it comes
			// from this string's character in the selected chord's fret string.
			SoundScript.PlaySolo (lineIndex, SoundScript.GetPitchOfSoundFromFret (GameObject.Find ("bg_slider").GetComponent<SlideScript> ().GetFretNumber (Input.mousePosition)));
		} else {
			SoundScript.PlaySolo (lineIndex, SoundScript.decodePitchFromString (SoundScript.strSelectedChordValue [lineIndex]));
		}
	}
}
