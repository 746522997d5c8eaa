/*
 * Bridges Unity and the Android activity in both directions. The static methods each fetch
 * UnityPlayer.currentActivity and call a Java method with the same name, passing any argument
 * along, so they only work on Android. The instance methods are entry points that forward into the
 * game: closing the logo, notifying AppManager that ads closed, completing a purchase through the
 * assigned Purchase, and storing the pro flag.
 */
using UnityEngine;

public class Invoker : MonoBehaviour
{

	public Purchase purchase;

	public void InitGame ()
	{
		// CloseLogo activates the preloaded main scene, so this is the step that ends the logo
		// screen.
		LogoScript.CloseLogo ();
	}

	public void onClosedAds ()
	{
		AppManager manager = AppManager.getInstance ();
		// AppManager.getInstance may return null, for example while the main scene is not loaded
		// yet.
		if (manager != null) {
			manager.onCloseAds ();
		}
	}


	public void OnBuy ()
	{
		if (purchase != null) {
			purchase.OnBuy ();
		}
	}

	public void setPremiumStatus ()
	{

		// LogoScript reads "ProVersion" to decide whether the splash screen shows ads; Save writes
		// it to disk at once.
		PlayerPrefs.SetInt ("ProVersion", 1);
		PlayerPrefs.Save ();
	}

	public void setDisableRateDialog ()
	{
	}

	public static void InvokeOpenSplashScreen (bool showAds)
	{
		Debug.Log ("InvokeShowAds");
		// The using blocks dispose the JNI references to the class and activity after each call.
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("InvokeOpenSplashScreen", showAds);
			}
		}
	}

	public static void InvokeShowAds ()
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("InvokeShowAds");
			}
		}
	}

	public static void InvokeShowBanner (bool visible)
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("InvokeShowBanner", visible);
			}
		}
	}

	public static void showBuy ()
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("showBuy");
			}
		}
	}

	public static void showBuyRestore ()
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("showBuyRestore");
			}
		}
	}

	public static void InvokeSetScreenName (string nameScreen)
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("InvokeSetScreenName", nameScreen);
			}
		}
	}

	public static void InvokeShowRateDialog ()
	{
		using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject playerActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				playerActivity.Call ("InvokeShowRateDialog");
			}
		}
	}
}
