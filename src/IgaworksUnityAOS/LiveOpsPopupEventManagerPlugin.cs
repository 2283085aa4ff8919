/*
 * Creates the Java-side popup event manager with the current Unity activity and a bridge that
 * forwards to the given listener, and keeps a reference to it; this works only on an Android
 * player.
 */
using UnityEngine;

namespace IgaworksUnityAOS {
	class LiveOpsPopupEventManagerPlugin {
		private AndroidJavaObject popupEventMgrAndroidObject;
		
		public LiveOpsPopupEventManagerPlugin(IgawLiveOpsPopupUnityEventListener listener) {
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

			this.popupEventMgrAndroidObject = new AndroidJavaObject("com.igaworks.unity.plugin.IgawLiveOpsPopupEventManager", currentActivity, new AJPLiveOpsPopupUnityEventListener(listener));
		}
	}
}
