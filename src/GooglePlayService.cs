/*
 * Thin wrapper that routes banner visibility and interstitial display requests to the Android
 * activity through Invoker's static bridge calls.
 */
using UnityEngine;

public class GooglePlayService : MonoBehaviour
{

	private void RequestBanner ()
	{
	}

	private void RequestInterstitial ()
	{
	}

	private void ShowInterstitial ()
	{
		Invoker.InvokeShowAds ();
	}

	public static void ShowBanner ()
	{
		Invoker.InvokeShowBanner (true);
	}

	public static void HideBanner ()
	{
		Invoker.InvokeShowBanner (false);
	}
}
