// Stand-in for the Chartboost SDK (an ad service, not rebuilt): an interstitial is there after it is cached,
// showing uses it up, and auto-cache caches the next.
namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public enum CBImpressionError { Internal }
	public enum CBClickError { Internal }

	public static class Chartboost
	{
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
		static bool autoCache;

		public static event Action<bool> didInitialize;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBClickError> didFailToRecordClick;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action didPauseClickForConfirmation;
		public static event Action<CBLocation> willDisplayVideo;

		public static void Create() { }

		public static void setAutoCacheAds(bool value) { autoCache = value; }

		/// <summary>
		/// Caches at once and raises didCacheInterstitial during this call, while the Chartboost
		/// SDK fetches an ad over the network and reports later through didCacheInterstitial or
		/// didFailToLoadInterstitial.
		/// </summary>
		public static void cacheInterstitial(CBLocation location)
		{
			cached.Add(location);
			didCacheInterstitial?.Invoke(location);
		}

		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

		public static void showInterstitial(CBLocation location)
		{
			if (!cached.Contains(location) || shouldDisplayInterstitial?.Invoke(location) == false)
				return;
			cached.Remove(location);
			didDisplayInterstitial?.Invoke(location);
			if (autoCache)
				cacheInterstitial(location);
		}
	}
}
