/*
 * Draws an IMGUI message window from state kept in static fields. ShowDialog sets the title,
 * button labels, rect, receiver and timeout. Update counts the timeout down and keeps show true
 * until it goes negative, and OnGUI draws the window while show holds. ShowModal instead opens a
 * MobileNativeDialog whose result goes to OnDialogClose.
 */
using UnityEngine;
using System;

public class MessageBoxScript : MonoBehaviour
{
	private bool show=false;
	static Rect windowRect;
	static string title;
	static string yes;
	static string no;
	static GameObject recObject;
	static string message;
	static MobileNativeDialog dialog;
	/// <summary>
	/// A default GUIStyle is used for the title label, so it ignores the loaded skin.
	/// </summary>
	static GUIStyle style = new GUIStyle();
	static float timeOut = 0f;

    private void OnGUI()
    {
        if (show)
        {
			GUI.skin = Resources.Load<GUISkin>("customSkin");
            windowRect=GUI.Window(0, windowRect, WindowFunction, string.Empty);
		}
    }
	
	public static void ShowModaless(string ttl){
		// With no button labels this shows only the title, centred in the middle third of the
		// screen, for the 2-second non-modal timeout.
		ShowDialog(ttl,new Rect(Screen.width/3,Screen.height*0.4f, Screen.width/3, 50));
	}
	
	public static void ShowModal(string ttl, string y, string n, GameObject obj, string msg){
		dialog=new MobileNativeDialog(ttl, msg);
		dialog.OnComplete += OnDialogClose;
	}

	static void OnDialogClose(MNDialogResult result){
		switch(result) {
		    case MNDialogResult.YES:
			// YES opens the store page.
			Application.OpenURL("market://details?id=com.example.app");
			break;
		case MNDialogResult.NO:
			Debug.Log("No button pressed");
			break;
		default:
			break;
		}
	}
	
	public static void ShowDialog(string ttl, Rect rt, string y="", string n="", GameObject obj=null, string msg="", bool modal=false){
		title=ttl;
		yes=y;
		no=n;
		windowRect=rt;
		recObject=obj;
		message=msg;
		if(modal){
			// Modal windows get a timeout too large to run out, so they stay until a button sets
			// it negative.
			timeOut = 1e13f;
		} else {
			timeOut=2.0f;
		}
	}

    private void WindowFunction(int param)
    {
		GUI.Label(new Rect(windowRect.width*0.45f,windowRect.height*0.3f, windowRect.width*0.1f, windowRect.height*0.1f), title, style);
		// Each button is drawn only when its label is non-empty.
		if(!string.Empty.Equals(yes)){
			if (GUI.Button(new Rect(windowRect.width*0.05f, windowRect.height*0.65f, windowRect.width*0.4f,windowRect.height*0.25f), yes))
			{
				Application.OpenURL("market://details?id=com.example.app");
				if (recObject){
					// The stored message name is sent to the receiving object, and a missing
					// handler is ignored.
					recObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
				timeOut = -1f;
			}
		}
		if(!string.Empty.Equals(no)){
			if(GUI.Button(new Rect(windowRect.width*0.55f, windowRect.height*0.65f,windowRect.width*0.4f,windowRect.height*0.25f), no)){
				timeOut = -1f;
			}
		}
	}

    void Start()
    {
		
	}

	// Update is called once per frame
	void Update ()
	{
		if (timeOut < 0f) {
			show = false;
			return;
		}
		show = true;
		timeOut -= Time.deltaTime;
	}
	
}
