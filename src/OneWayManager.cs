using UnityEngine;
using ONEway;

// ONEway 리워드 동영상 광고 관리: 시작할 때 광고를 요청한다.
public class OneWayManager : SSingleton<OneWayManager>
{
	OWRewardedAd rewarded_ad_ = new OWRewardedAd();

	void Start()
	{
		rewarded_ad_.Load();
	}

	public bool isReadyToShow() { return rewarded_ad_.IsReady(); }
}
