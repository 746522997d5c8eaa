// Stand-in for the Android player's Java side (AndroidJavaClass, AndroidJavaObject): prints each call as
// "Android: method(args)". The splash and the interstitial close at once and, at the next frame, send
// InitGame / onClosedAds to the object named Invoker, as UnitySendMessage does. The store answers
// unpaid: nothing is bought or restored and nothing is called back.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public void Call (string methodName, params object[] args) {
			Console.WriteLine ("Android: " + methodName + "(" + string.Join (", ", args) + ")");
			if (methodName == "InvokeOpenSplashScreen") {
				UnitySendMessage ("Invoker", "InitGame");
			} else if (methodName == "InvokeShowAds") {
				UnitySendMessage ("Invoker", "onClosedAds");
			}
		}

		static void UnitySendMessage (string objectName, string methodName) {
			Player.posted.Add (() => {
				GameObject target = GameObject.Find (objectName);
				if (target) {
					target.SendMessage (methodName);
				}
			});
		}

		public void Dispose () {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) {
		}

		public T GetStatic<T> (string fieldName) where T : new () {
			return new T ();
		}
	}
}
