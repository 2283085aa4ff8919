/*
 * Each frame, decides whether an ad reward button can be pressed. If a GMAdsUI is linked, it
 * receives a combined readiness flag and nothing else runs. If a GMChestUI is linked, the chest
 * refreshes first and may stop the update. Otherwise the label and BoxCollider follow whether the
 * ad is loaded and target_reward_'s interval has passed.
 */
using UnityEngine;

// 광고 시청과 그 리워드를 지급하는 버튼.
// 다른 스크립트로 강제로 동작시킬 것이 불명확하므로 인스펙터창에서 리워드를 선정하게 한다.

/*------- OneWayManager의 isReadyToShow가 필요 ------*/
public class AdsButton : MonoBehaviour
{
    public UILabel  obj_ads_label_  ;
    public eIntervalType target_reward_;
    public string   local_id_;
    public GMAdsUI  obj_gmads_;
    public GMChestUI obj_chest_;

    /// <summary>
    /// Shown while the ad is not loaded or the interval has not elapsed.
    /// </summary>
    public string   loading_text_ = "...";

    void Update()
    {
        if (obj_gmads_ != null)
        {
            // Uses the fixed R_Video_Gift interval rather than target_reward_, and returns so the
            // label and collider are left as they are.
            obj_gmads_.ADSActiveSupply(OneWayManager.Instance.isReadyToShow() && AdsIntervalManager.Instance.isItPossibleToShowAds(eIntervalType.R_Video_Gift));
            return;
        }
        else if (obj_chest_ != null)
        {
            obj_chest_.BoxRefresh();
            // While the chest reports checked, the label and collider keep their last state.
            if (obj_chest_.isItChecked())
                return;
        }

        // Only when both checks pass is the localized text shown and the collider enabled.
        if (AdsIntervalManager.Instance.isItPossibleToShowAds(target_reward_) && OneWayManager.Instance.isReadyToShow())
        {
            obj_ads_label_.text = GMLocal.Localize.Text(local_id_);
            var boxcollider = GetComponent<BoxCollider>();
            if (boxcollider != null)
                boxcollider.enabled = true;
        }
        else if (! OneWayManager.Instance.isReadyToShow())
        {
            obj_ads_label_.text = loading_text_;
            var boxcollider = GetComponent<BoxCollider>();
            if (boxcollider != null)
                boxcollider.enabled = false;
        }
        else
        {
            obj_ads_label_.text = loading_text_;
            var boxcollider = GetComponent<BoxCollider>();
            if (boxcollider != null)
                boxcollider.enabled = false;
        }
    }
}
