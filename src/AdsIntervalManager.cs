/*
 * Keeps, per ad type, a minimum gap and the time an ad of that type was last shown, both compared
 * against TimeManager.Now. Last-shown times are stored in PlayerPrefs under the enum name, so they
 * persist between runs. Awake registers four types. isItPossibleToShowAds and GetLeftTime compare
 * last plus gap with now, and RefreshAdsInterval stamps now. A separate pause flag is set and
 * cleared by callers, and Instance finds or creates one object that lives across scenes.
 */
using UnityEngine;
using System.Collections.Generic;

// 광고 횟수 관리
public class AdsIntervalManager : MonoBehaviour
{
    private static AdsIntervalManager _instance = null;

    /// <summary>
    /// Set by PauseNow and cleared only by ClearPauseInformation.
    /// </summary>
    bool pause_by_ads_ = false;

    public bool isPauseByReward() { return pause_by_ads_; }

    public void PauseNow() { pause_by_ads_ = true; }
    public void ClearPauseInformation() { pause_by_ads_ = false; }

    // Flagに用いるデータ
    Dictionary<eIntervalType, int> interval_data_ = new Dictionary<eIntervalType, int>();
    // 最後に表示した時間
    Dictionary<eIntervalType, int>   interval_last_ = new Dictionary<eIntervalType, int>();

    public static AdsIntervalManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AdsIntervalManager)) as AdsIntervalManager;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<AdsIntervalManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }
    //-----------------------------------------------//
    void Awake()
    {
        // Every other method indexes both dictionaries directly, so only these four types may be
        // passed to them.
        Set(eIntervalType.Full_Resume , 60);
        Set(eIntervalType.Full_Resurt , 0);
        Set(eIntervalType.R_Video_Gift, 180);
        Set(eIntervalType.R_Video_Key ,   0);
    }
    void Set(eIntervalType _type , int _interval)
    {
        // Dictionary.Add throws on a duplicate key, so each type can be registered only once.
        interval_data_.Add(_type , _interval);
        // A type never stored reads as 0, so on first run Full_Resume becomes allowed once Now
        // exceeds 60.
        interval_last_.Add(_type , PlayerPrefs.GetInt(_type.ToString() , 0));
    }

    //----------------------------------------------//
    public bool isItPossibleToShowAds(eIntervalType _type)
    {
        // Strict comparison: with last 1000 and gap 180, an ad is allowed only when Now is 1181 or
        // more.
        return interval_last_[_type]+interval_data_[_type] < TimeManager.Now;
    }
    public int GetInterval(eIntervalType _type)
    {
        return interval_data_[_type];
    }
    public void RefreshAdsInterval(eIntervalType _type)
    {
        interval_last_[_type] = TimeManager.Now;

        PlayerPrefs.SetInt(_type.ToString() , TimeManager.Now);
    }

    // 남은 시간초 return
    public int GetLeftTime(eIntervalType _type)
    {
        // With last 1000, gap 180 and Now 1100, this returns 80; it goes negative once the gap has
        // passed.
        return interval_last_[_type] + interval_data_[_type] - TimeManager.Now;
    }
}
