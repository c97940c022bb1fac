/*
 * Shows banner and interstitial ads through AdMob and Chartboost from one persistent object. Awake
 * sets the static instance that every static method reads, so none of them may run before Awake.
 * Start shows the banner and counts the first game; each IncrementInterstitialAdCounter call
 * reloads both networks' interstitials whenever the counter is zero. ShowInterstitialAd checks the
 * counter, checks that an ad is ready and checks a minimum time gap, then a coroutine waits,
 * prefers a cached Chartboost ad over AdMob, and resets the counter. The counter, loaded flags and
 * ad objects are static and shared; the paid-removal flag and the counter multiplier persist in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;

using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; the static methods read their settings through it, so calling them while
	/// it is still null throws a NullReferenceException.
	/// </summary>
	public static AdsManager instance = null;

	// Set this variable to true (in-editor) if you want to test ads
	public bool debugMode = false;

	// For admob banner ads integration only, you will need to set a value in the editor for each platform.
	public bool isEnabled = true;
	/// <summary>
	/// Has no initializer, so it is false, and the banner never shows, unless it is set in the
	/// editor.
	/// </summary>
	public bool isBannerAdEnabled;

	// For admob interstitial ads integration only, you will need to set a value in the editor for each platform.
	public bool isInterstitialAdEnabled = true;
	/// <summary>
	/// Games counted before an automatic interstitial, multiplied by the stored multiplier; with 10
	/// and a multiplier of 2 the counter must reach 20.
	/// </summary>
	public int numGamesShowIntestitialAd = 10;
	/// <summary>
	/// Seconds the show coroutine waits before it displays the ad.
	/// </summary>
	public float secondsInterstitialAdDelay = 1f;
	/// <summary>
	/// Minimum seconds of Time.time between two interstitial shows; the first show skips this
	/// check.
	/// </summary>
	public int adDurationGap = 45;

	// Chartboost IDs
	public string chartboostAppIdIOS="YOUR_CHARTBOOST_APP_ID_IOS";
	public string chartboostAppSignatureIOS="YOUR_CHARTBOOST_APP_SIGNATURE_IOS";

	// AdMob IDs
	public string admobBannerAdIdIOS = "YOUR_ADMOB_BANNER_AD_ID_IOS";
	public string admobInterstitialAdIdIOS = "YOUR_ADMOB_INTERSTITIAL_AD_ID_IOS";

	public string chartboostAppIdAndroid="YOUR_CHARTBOOST_APP_ID_ANDROID";
	public string chartboostAppSignatureAndroid="YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";

	// AdMob IDs
	public string admobBannerAdIdAndroid = "YOUR_ADMOB_BANNER_AD_ID_ANDROID";
	public string admobInterstitialAdIdAndroid = "YOUR_ADMOB_INTERSTITIAL_AD_ID_ANDROID";



	/// <summary>
	/// Set when any interstitial show starts and never cleared in this class.
	/// </summary>
	public static bool isFirstInterstitialAdShown { get; private set; }
	/// <summary>
	/// True from a show request until a close or finish event arrives from either network.
	/// </summary>
	public static bool isInterstitialAdOn { get; private set; }
	const string PREFS_PAYED_REMOVE_ADS = "PayedRemoveAds";
	const string PREF_NUM_GAMES_AD_MULTIPLIER = "NumGamesAdMultiplier";
	
	private static InterstitialAd _interstitialAd;
	private static BannerView _bannerView;

	/// <summary>
	/// Set by the AdMob loaded and failed handlers and cleared once the AdMob ad is shown, so it
	/// tells whether _interstitialAd can be shown now.
	/// </summary>
	private static bool _isAdMobInterstitialAdLoaded;
	private static bool _isBannerAdOn;
	
	/// <summary>
	/// Counts IncrementInterstitialAdCounter calls since the last show; the show coroutine resets
	/// it to 0.
	/// </summary>
	private static int _interstitialAdCounter;
	/// <summary>
	/// Time.time of the last show; 0 means no show yet, which skips the gap check.
	/// </summary>
	private static float lastAdsShowTime = 0;

	
	/// <summary>
	/// Persisted flag; any stored value other than 1, including the default 0 for a missing key,
	/// means ads were not paid off.
	/// </summary>
	public static bool payedRemoveAds { 
		get { return PlayerPrefs.GetInt(PREFS_PAYED_REMOVE_ADS) == 1; }
		set { PlayerPrefs.SetInt(PREFS_PAYED_REMOVE_ADS, 1); } }
	
	/// <summary>
	/// Both gates turn false once payedRemoveAds is set, so every later banner, load, count and
	/// show call returns early.
	/// </summary>
	bool canShowBannerAd {	get { return isEnabled && isBannerAdEnabled && !payedRemoveAds;	} }
	bool canShowInterstitialAd { get { return isEnabled && isInterstitialAdEnabled && !payedRemoveAds; } }
	
	/// <summary>
	/// Persisted factor, default 1, raised by each Facebook share; at 3 with
	/// numGamesShowIntestitialAd 10, an automatic interstitial needs 30 counted games.
	/// </summary>
	public static int numGamesShowIntestitialAdMultiplier 
	{ 
		get { return PlayerPrefs.GetInt(PREF_NUM_GAMES_AD_MULTIPLIER, 1); }
		set { PlayerPrefs.SetInt(PREF_NUM_GAMES_AD_MULTIPLIER, value); }
	}
		
	void Awake()
	{
		instance = this;
		// Keeps this object, and any coroutine it runs, alive across scene loads.
		DontDestroyOnLoad(gameObject);

		// Chartboost is started with the IDs for both platforms at once.
		Prime31.Chartboost.init(chartboostAppIdAndroid, chartboostAppSignatureAndroid, chartboostAppIdIOS, chartboostAppSignatureIOS, true);
	}

	void OnEnable()
	{
		// Chartboost finish events reach OnFinishInterstitial, which clears isInterstitialAdOn.
		Prime31.Chartboost.didFinishInterstitialEvent += OnFinishInterstitial;
	}
	
	void Start()
	{
		if (debugMode) {
			Debug.Log( string.Format("AdsManager:Start - isBannerAdEnabled={0}, isInterstitialAdEnabled={1}", isBannerAdEnabled, isInterstitialAdEnabled));
		}
		
		// If ads are disallowed just return.
		if (!isEnabled || payedRemoveAds) {
			return;
		}
		
		ToggleBannerAd();
		
		// The counter is 0 at launch, so this call also starts the first interstitial load.
		IncrementInterstitialAdCounter();
	}

	#region Banner Ad
	public static void ToggleBannerAd( bool isShown = true )
	{
		if (instance.debugMode) {
			Debug.Log( string.Format("AdsManager:ToggleBannerAd({0})", isShown) );				
		}
		
		// Hiding runs even when banner ads are disallowed, which lets RemoveAds take the banner
		// down.
		if ( !isShown )
		{
			if (_bannerView != null) {
				_bannerView.Destroy();
			}
			
			_isBannerAdOn = false;
			return;
		}
		
		// _isBannerAdOn stops a second call from creating another banner while one is up.
		if (!instance.canShowBannerAd || _isBannerAdOn) {
			return;
		}
		
		_bannerView = new BannerView(instance.admobBannerAdIdAndroid, AdSize.Banner, AdPosition.Bottom);

		AdRequest request = new AdRequest.Builder().Build();
		_bannerView.LoadAd(request);
		
		// The flag is set right after the request, before any load result is known.
		_isBannerAdOn = true;
		
		if (instance.debugMode) {
			Debug.Log( "AdsManager:ToggleBannerAd - Ad is on" );
		}
	}
	#endregion




	#region Interstitial Ad

	static void LoadInterstitialAd()
	{
		if (!instance.canShowInterstitialAd) {
			return;
		}
		
		if (instance.debugMode) {
			Debug.Log( "AdsManager:LoadInterstitialAd()" );
		}

		// A Chartboost interstitial is cached at the same time, so either network may serve the
		// next show.
		Prime31.Chartboost.cacheInterstitial("None");
		
		// Each load destroys the previous InterstitialAd, makes a new one and attaches the four
		// handlers to it.
		if (_interstitialAd != null) {
			_interstitialAd.Destroy();
		}
		_interstitialAd = new InterstitialAd(instance.admobInterstitialAdIdAndroid);
		
		// These handlers keep _isAdMobInterstitialAdLoaded and isInterstitialAdOn in step with the
		// new AdMob ad.
		_interstitialAd.AdOpened += HandleInterstitialAdOpened;  
		_interstitialAd.AdClosed += HandleInterstitialAdClosed;  
		_interstitialAd.AdLoaded += HandleInterstitialAdLoaded;
		_interstitialAd.AdFailedToLoad += HandleInterstitialAdFailedToLoad;
		

		AdRequest request = new AdRequest.Builder().Build();
		_interstitialAd.LoadAd(request);
	}

	public static void ShowInterstitialAd( bool isForced = false )
	{
		if (!instance.canShowInterstitialAd)
		{
			return;
		}

		if (instance.debugMode) {
			Debug.Log("AdsManager:ShowInterstitialAd - _interstitialAdCounter=" + _interstitialAdCounter + ", NUM_GAMES_SHOW_INTERSTITIAL_AD*numGamesShowIntestitialAdMultiplier=" + (instance.numGamesShowIntestitialAd * numGamesShowIntestitialAdMultiplier));
		}
		
		// Unless forced, the counter must reach the threshold; forcing skips only this check, and
		// every later check still applies.
		if (!isForced && _interstitialAdCounter < instance.numGamesShowIntestitialAd * numGamesShowIntestitialAdMultiplier) {
			return;
		}
		
		// Returns only when neither network is ready: no cached Chartboost ad and no loaded AdMob
		// ad.
		if (Prime31.Chartboost.hasCachedInterstitial("None") == false)
		{
			if (!_isAdMobInterstitialAdLoaded || _interstitialAd == null) {
				return;
			}
		}
		
		// After first time allow a duration gap
		if (lastAdsShowTime != 0 && (Time.time - lastAdsShowTime) < instance.adDurationGap)
		{
			// With adDurationGap at 45, a request 30 seconds after the last show returns here.
			return;
		}
		
		// Time and flags are set before the delay, so with a 45-second gap and a 1-second wait, a
		// second call during the wait returns at the gap check.
		lastAdsShowTime = Time.time;
				
		isInterstitialAdOn = true;
		isFirstInterstitialAdShown = true;
		instance.StartCoroutine( instance.ShowInterstitialAdCoroutine() );
	}

	IEnumerator ShowInterstitialAdCoroutine()
	{
		// Chartboost is checked again after the wait and still takes priority; AdMob is used only
		// when Chartboost has nothing cached.
		yield return new WaitForSeconds( secondsInterstitialAdDelay );
		
		if (Prime31.Chartboost.hasCachedInterstitial("None")) {
			Prime31.Chartboost.showInterstitial("None");
		}
		else {
			_interstitialAd.Show();
			// Clearing the flag stops the same AdMob ad from being shown twice; a fresh one loads
			// on the next counter increment.
			_isAdMobInterstitialAdLoaded = false;
		}

		// Back at 0, the next IncrementInterstitialAdCounter call reloads both networks before it
		// counts 1.
		_interstitialAdCounter = 0;

		if (debugMode) {
			Debug.Log( string.Format("AdsManager:ShowInterstitialAdCoroutine - Chartboost.hasCachedInterstitial={0}", Prime31.Chartboost.hasCachedInterstitial("None")) );
			Debug.Log( "AdsManager:ShowInterstitialAdCoroutine - Interstitial Ad should be showing now!" );
		}
	}

	public static void IncrementInterstitialAdCounter()
	{
		if(!instance.canShowInterstitialAd){
			return;
		}
		
		if (instance.debugMode) {
			Debug.Log( "AdsManager:IncrementInterstitialAdCounter - interstitialCounter=" + _interstitialAdCounter );
		}
		
		// Loads happen at the start of each counting cycle, so an ad has the whole cycle of games
		// to finish loading before the threshold is reached.
		if (_interstitialAdCounter == 0 || _interstitialAd == null) {
			LoadInterstitialAd();
		}
		
		_interstitialAdCounter++;
	}

	static void OnFinishInterstitial(string location, string reason)
	{
		if (instance.debugMode) {
			Debug.Log( string.Format("AdsManager:OnFinishInterstitial({0},{1})", location, reason) );		
		}

		// Only the on-screen flag is cleared; the next load is started by the counter.
		isInterstitialAdOn = false;
	}
	#endregion

	#region AdMob Interstitial Ad Callback Events
	static void HandleInterstitialAdLoaded( object sender, EventArgs args )
	{
		if (instance.debugMode) {
			Debug.Log( string.Format("AdsManager:HandleInterstitialAdLoaded({0},{1})", sender, args) );
		}

		_isAdMobInterstitialAdLoaded = true;
	}

	static void HandleInterstitialAdFailedToLoad( object sender, AdFailedToLoadEventArgs args )
	{
		if (instance.debugMode) {
			Debug.Log( string.Format("AdsManager:HandleInterstitialAdFailedToLoad({0},{1})", sender, args.Message) );
		}

		// A failed load leaves _interstitialAd in place, so nothing retries until the counter is
		// back at 0; Chartboost can still serve shows meanwhile.
		_isAdMobInterstitialAdLoaded = false;
	}

	static void HandleInterstitialAdOpened( object sender, EventArgs args )
	{
		if (instance.debugMode) {
			Debug.Log( string.Format("AdsManager:HandleInterstitialAdOpened({0},{1})", sender, args) );
		}

		isInterstitialAdOn = true;
	}

	static void HandleInterstitialAdClosed( object sender, EventArgs args )
	{
		if (instance.debugMode) {
			Debug.Log( string.Format("AdsManager:HandleInterstitialAdClosed({0},{1})", sender, args) );
		}

		isInterstitialAdOn = false;
	}
	#endregion

	#region Misc stuff
	/// <summary>
	/// Takes down both ad kinds and persists the paid flag, after which every gate returns early in
	/// this run and in later runs.
	/// </summary>
	public static void RemoveAds()
	{
		if (instance.debugMode) {
			Debug.Log( "AdsManager:RemoveAds()" );			
		}
		
		ToggleBannerAd( false );
		
		if (_interstitialAd != null) {
			_interstitialAd.Destroy();
		}
		
		if (_bannerView != null) {
			_bannerView.Destroy();
		}
						
		RemoveAdsUI();	
		
		// Set last; the setter stores 1 in PlayerPrefs.
		payedRemoveAds = true;		
	}

	static void RemoveAdsUI()
	{
	}
	#endregion
}
