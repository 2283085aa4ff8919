/*
 * Relays the two popup callbacks that Java makes through the named Java interface to the C#
 * listener given at construction; Java reaches the private methods by name.
 */
using UnityEngine;

namespace IgaworksUnityAOS {
	public interface IgawLiveOpsPopupUnityEventListener {
		void onPopupClick();
		void onCancelPopupBtnClick();
	}

	// Java 리스너의 호출을 C# 리스너에 넘긴다.
	class AJPLiveOpsPopupUnityEventListener : AndroidJavaProxy {
		private IgawLiveOpsPopupUnityEventListener listener;

		public AJPLiveOpsPopupUnityEventListener(IgawLiveOpsPopupUnityEventListener listener)
			: base("com.igaworks.unity.plugin.IgawLiveOpsPopupUnityEventListener") {
			this.listener = listener;
		}

		void onPopupClick() {
			listener.onPopupClick();
		}

		void onCancelPopupBtnClick() {
			listener.onCancelPopupBtnClick();
		}
	}
}
