// Stand-in for the ONEway rewarded-video SDK (an ad service, not rebuilt): a video is ready once one was asked for.
namespace ONEway
{
	public class OWRewardedAd
	{
		bool loaded_;

		public void Load() { loaded_ = true; }
		public bool IsReady() { return loaded_; }
	}
}
