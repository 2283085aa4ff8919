// Stand-in for the Tapjoy SDK (an ad service, not rebuilt): connecting only logs the key.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static void Connect(string sdkKey) { Debug.Log("Tapjoy.Connect " + sdkKey); }
	}
}
