/*
 * Wraps Chartboost interstitials at the default location. Instance finds or creates a single
 * object kept across scenes, and Init must run on it before ads can load. Update polls the SDK
 * every 31st frame and caches whether an interstitial is available. isReady and Show read only
 * that cached flag. The SDK's display callback is answered from showInterstitial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ChartboostSDK;

public class CBAdsManager : MonoBehaviour {
	private static CBAdsManager _instance = null;

	public static CBAdsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(CBAdsManager)) as CBAdsManager;
				if (_instance == null)
				{
					_instance = new GameObject().AddComponent<CBAdsManager>();
					_instance.gameObject.name = _instance.GetType().Name;
				}
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	private string AppID = "YOUR_CHARTBOOST_APP_ID";
	private string Signature = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	private bool hasInterstitial;
	/// <summary>
	/// Counts Update calls since the last poll.
	/// </summary>
	private int frameCount;
	
	//オートキャッシュ ON/OFF
	private bool autocache = true;
	/// <summary>
	/// Returned from shouldDisplayInterstitial when the SDK asks whether to display.
	/// </summary>
	private bool showInterstitial = true;

	private List<string> delegateHistory;
	
	/// <summary>
	/// Must run before Show or isReady mean anything; it creates the SDK, attaches the handlers, turns on
	/// auto caching and requests the first interstitial.
	/// </summary>
	public void Init() {
		delegateHistory = new List<string>();

		Chartboost.Create();
		SetupDelegates();
		// autocache is true, so the SDK is asked to cache ads by itself after they are shown.
		Chartboost.setAutoCacheAds(autocache);
		// Cache an interstitial
		Chartboost.cacheInterstitial(CBLocation.Default);
	}
	
	/// <summary>
	/// Attaches the handlers; Init calls it.
	/// </summary>
	private void SetupDelegates() 
	{
		// Assign all Chartboost delegates for interactivity
		Chartboost.didInitialize += didInitialize;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		
		Chartboost.didFailToRecordClick += didFailToRecordClick;
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        Chartboost.willDisplayVideo += willDisplayVideo;
	}

	void Update() 
	{
		frameCount++;
		
		// Starting from 0, the 31st Update raises frameCount to 31, polls, and resets it, so at 60
		// fps the flag refreshes about twice a second.
		if (frameCount > 30)
		{
			// Polls the same location that Init caches and Show displays.
			hasInterstitial = Chartboost.hasInterstitial(CBLocation.Default);
			frameCount = 0;
		}
	}

	/// <summary>
	/// False until the first poll, and it can lag the SDK by up to 30 frames.
	/// </summary>
	public bool isReady() { return hasInterstitial; }

	public void Show()
	{
		// With no cached interstitial the call returns silently, giving the caller no sign that
		// nothing was shown.
		if(!hasInterstitial)
			return;
		
		Chartboost.showInterstitial(CBLocation.Default);
		
	}

	// Delegate
	void didInitialize(bool status)
	{
		
	}
	
	void didFailToLoadInterstitial(CBLocation location , CBImpressionError error)
	{

	}
	
	void didDismissInterstitial(CBLocation location)
	{

	}
	
	void didCloseInterstitial(CBLocation location)
	{

	}
	
	void didClickInterstitial(CBLocation location)
	{

	}

	void didCacheInterstitial(CBLocation location)
	{

	}
	
	bool shouldDisplayInterstitial(CBLocation location)
	{
		return showInterstitial;
	}
	
	void didDisplayInterstitial(CBLocation location)
	{

	}
	
	void didFailToRecordClick (CBLocation location, CBClickError error) {
	}
	
	void didFailToLoadRewardedVideo (CBLocation location, CBImpressionError error) {
	}
	
	void didDismissRewardedVideo (CBLocation location) {
	}
	
	void didCloseRewardedVideo (CBLocation location) {
	}
	
	void didClickRewardedVideo (CBLocation location) {
	}
	
	void didCacheRewardedVideo (CBLocation location) {
	}
	
	void didCompleteRewardedVideo (CBLocation location , int reward) {

	}
	void didDisplayRewardedVideo(CBLocation location)
	{
        
	}
	
	void didPauseClickForConfirmation () {
	}

    void willDisplayVideo (CBLocation location) {
    }
}
