/*
 * Moves a draggable scroll handle along x and pans "frets_pan" to match, storing the position as
 * scrollVal between 0 and 1. Dragging, the scroll buttons and enabling all go through gotoSlide,
 * which clamps the position. Plus and minus change chordScale, which resizes both the handle's
 * range and the fret span. GetFretNumber turns a screen point into a fret from the same scrollVal
 * and chordScale.
 */
using UnityEngine;

public class SlideScript : MonoBehaviour {

	private float delta;
	private float scrollVal;
	float chordScale = 1.0f;

	void Start () {
		
	}

	void OnEnable()
	{
		if (AppManager.isRighthand)
		{
			// At chordScale 1, 800 lies past the top of the range and clamps to scrollVal 1 at x
			// 660.
			gotoSlide(800.0f);
		}
		else
		{
			gotoSlide(-800.0f);
		}
	}

	void OnMouseDown()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// Keeps the offset between handle and pointer, so a drag does not make the handle jump to
		// the pointer.
		delta = this.gameObject.transform.localPosition.x - ray.origin.x;
	}

	void OnMouseDrag()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		gotoSlide (ray.origin.x + delta);
	}

	void gotoSlide(float slidePos)
	{
		// At chordScale 1 the handle spans -650 to 660; at 1.1 it spans -630 to 640.
		float minValue = -650.0f - 400.0f * (1.0f - chordScale) / 2.0f;
		float range = 1310.0f + 400.0f * (1.0f - chordScale);
		scrollVal = ( slidePos - minValue ) / range;
		if (scrollVal > 1.0f)
		{
			scrollVal = 1.0f;
		}
		if (scrollVal < 0.0f)
		{
			scrollVal = 0.0f;
		}
		this.gameObject.transform.localPosition = new Vector3(scrollVal*range + minValue, -3.0f, -0.1f);
		float width = 7540.0f / chordScale;
		if (AppManager.isRighthand)
		{
			// At chordScale 1 this runs from 3114 at scrollVal 0 to -2530 at scrollVal 1; the
			// left-hand branch is the same shifted by 584.
			GameObject.Find("frets_pan").transform.localPosition = new Vector3(584.0f + width/2 - 1240.0f - scrollVal * (width - 2480 + 584), -94.4f, 1.0f);
		}
		else
		{
			GameObject.Find("frets_pan").transform.localPosition = new Vector3(width/2 - 1240.0f - scrollVal * (width - 2480 + 584), -94.4f, 1.0f);
		}
	
	}

	private void OnButtonDown(object param){
		Debug.Log (param);
		if ("Btn_scroll_end".Equals (param)) {
			gotoSlide (800.0f);
		} else if ("Btn_scroll_end_left".Equals (param))
		{
			gotoSlide (-800.0f);
		} else if ("Btn_scroll_next".Equals (param)) {
			gotoSlide (this.gameObject.transform.localPosition.x + 77.2f);
		} else if ("Btn_scroll_previous".Equals (param)) {
			gotoSlide (this.gameObject.transform.localPosition.x - 77.2f);
		} else if (param.Equals ("minus")) {
			chordScale /= 1.1f;
			this.gameObject.transform.localScale = new Vector2(this.gameObject.transform.localScale.x / 1.1f, 1.0f);
			GameObject.Find ("frets_pan").transform.localScale = new Vector2 (GameObject.Find ("frets_pan").transform.localScale.x * 1.1f, 1.0f);
			// Re-clamps the current position to the range that the new chordScale has changed.
			gotoSlide (this.gameObject.transform.localPosition.x);
		} else if (param.Equals ("plus")) {
			chordScale *= 1.1f;
			this.gameObject.transform.localScale = new Vector2(this.gameObject.transform.localScale.x * 1.1f, 1.0f);
			GameObject.Find ("frets_pan").transform.localScale = new Vector2 (GameObject.Find ("frets_pan").transform.localScale.x / 1.1f, 1.0f);
			gotoSlide (this.gameObject.transform.localPosition.x);
		}
	}

	public int GetFretNumber(Vector3 pos)
	{
		int fretNumber = 0;
		float width = 7540.0f / chordScale;
		if (AppManager.isRighthand)
		{
			float xPos = Camera.main.ScreenPointToRay(pos).origin.x;
			if (xPos < -440) 
			{
				return 0;
			}
			// Each fret covers 332.1 units divided by chordScale; at chordScale 1 and scrollVal 1,
			// x 1240 gives fret 1 and x 907.9 gives fret 2.
			fretNumber = 1 + (int)(((1.0f - scrollVal) * (width - 2480 + 584) + (1240 - xPos)) / 332.1f * chordScale);
		}
		else
		{
			float xPos = Camera.main.ScreenPointToRay(pos).origin.x;
			if (xPos > 440) 
			{
				return 0;
			}
			fretNumber = 1 + (int)((scrollVal * (width - 2480 + 584) + (1240 + xPos)) / 332.1f * chordScale);
		}		
		
		return fretNumber;
	}
}
