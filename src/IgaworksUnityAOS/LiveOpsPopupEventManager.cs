/*
 * Receives popup callbacks from the Android plugin and re-raises them as C# events. The
 * constructor creates the plugin wrapper with itself as the listener, so callbacks can arrive once
 * construction finishes.
 */
using System;
using UnityEngine;

namespace IgaworksUnityAOS {
	class LiveOpsPopupEventManager : IgawLiveOpsPopupUnityEventListener {
		private LiveOpsPopupEventManagerPlugin mLiveOpsPopupEventManagerPlugin;

		/// <summary>
		/// Starting each event with an empty delegate keeps it non-null, so raising it needs no
		/// subscribers.
		/// </summary>
		public event EventHandler<EventArgs> OnPopupClick = delegate {};
		public event EventHandler<EventArgs> OnCancelPopupBtnClick = delegate {};
		public LiveOpsPopupEventManager() {
			mLiveOpsPopupEventManagerPlugin = new LiveOpsPopupEventManagerPlugin(this);
		}

		void IgawLiveOpsPopupUnityEventListener.onPopupClick() {
			if (this.OnPopupClick != null) {
				this.OnPopupClick(this, EventArgs.Empty);
			}
		}

		void IgawLiveOpsPopupUnityEventListener.onCancelPopupBtnClick() {
			if (this.OnCancelPopupBtnClick != null) {
				this.OnCancelPopupBtnClick(this,EventArgs.Empty);
			}
		}
	}
}
