/*
 * Preloads the "main" scene with activation held back, then asks Android to open the splash
 * screen, with ads unless "ProVersion" is 1. CloseLogo, reached through Invoker.InitGame, switches
 * to main once, from scene 0 only.
 */
using UnityEngine;
using System.Collections;

public class LogoScript : MonoBehaviour
{

	private static bool init = true;
	private static AsyncOperation async;

	void Start ()
	{
		init = true;
		StartCoroutine (LoadMainSceneAsync ());
	}

	public static void CloseLogo ()
	{
		Invoker.InvokeSetScreenName ("Logo Screen");
		Debug.Log ("LoadMainSceneAsync: Init = " + init + "; LoadedLevel = " + Application.loadedLevel);
		if (init && Application.loadedLevel == 0) {
			init = false;

			// -1 stands for a load that has not started, so the synchronous fallback is used.
			float progress = (async != null ? async.progress : -1.0f);
			Debug.Log ("LoadMainSceneAsync: Async = " + (async != null) + "; Progress = " + progress);
			// Unity holds a load with activation disabled at 0.9, so above 0.89 the scene is ready
			// to activate.
			if (progress > 0.89) {
				async.allowSceneActivation = true;
			} else {
				Application.LoadLevel ("main");
			}
			Invoker.InvokeSetScreenName ("Game Screen");
		}

	}

	IEnumerator LoadMainSceneAsync ()
	{
		async = Application.LoadLevelAsync ("main");
		async.allowSceneActivation = false;
		Debug.Log ("LoadMainSceneAsync: " + async.progress);

		while (async.progress < 0.89) {
			yield return null;
		}


		Debug.Log ("LoadMainSceneAsync: " + async.progress);
		Invoker.InvokeOpenSplashScreen (PlayerPrefs.GetInt ("ProVersion", 0) != 1);
		yield return async;
	}
}
