/*
 * Sends buy and restore requests to Invoker's Android calls and, when a purchase completes,
 * switches the assigned AppManager to pro.
 */
using UnityEngine;

public class Purchase : MonoBehaviour
{

	public AppManager manager;


	public void Buy ()
	{
		Invoker.showBuy ();
	}

	public void Restore ()
	{
		Invoker.showBuyRestore ();
	}

	public void OnBuy ()
	{
		if (manager) {
			manager.GoPro ();
		}
	}

}
