using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class GoogleAdScript : MonoBehaviour {
	
	private BannerView bannerView;
	private InterstitialAd interstitial;

	public static bool isRequestBanner = false;
	public static bool isShowInterstitial;

	string adIdB = "YOUR_BANNER_AD_UNIT_ID";
	string adIdI = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	void Awake() {
		RequestInterstitial();
	}

	void Update() {
		if( isRequestBanner == true ) {
			RequestBanner();
		}
		if ( isShowInterstitial == true ) {
			ShowInterstitial();
		}
	}

	/*********************************************************************/
	private void RequestBanner() {
		isRequestBanner = false;
		#if UNITY_ANDROID
		string adUnitId = adIdB;
		#elif UNITY_IPHONE
		string adUnitId = adIdB;
		#else
		string adUnitId = adIdB;
		#endif

		// Create a smart banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;

		// Load a banner ad.
		bannerView.LoadAd( createAdRequest() );
	}

	/*********************************************************************/
	private void RequestInterstitial() {
		#if UNITY_ANDROID
		string adUnitId = adIdI;
		#elif UNITY_IPHONE
		string adUnitId = adIdI;
		#else
		string adUnitId = adIdI;
		#endif

		if( interstitial != null ) {
			interstitial.Destroy();
		}
		// Create an interstitial.
		interstitial = new InterstitialAd(adUnitId);

		// Register for ad events.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

		// Load an interstitial ad.
		interstitial.LoadAd( createAdRequest() );
	}

	/*********************************************************************/
	private AdRequest createAdRequest () {
		return new AdRequest.Builder()
			.AddTestDevice( AdRequest.TestDeviceSimulator )
				.AddTestDevice( "DeviceID" )
				.AddKeyword("game")
				.SetGender( Gender.Unknown )
				.SetBirthday( new DateTime( 1985,1,1 ) )
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg","9B30FF")
				.Build();
	}

	/*********************************************************************/
	private void ShowInterstitial() {
		isShowInterstitial = false;
		if ( interstitial.IsLoaded() ) {
			if( bannerView != null ) {
				bannerView.Destroy();
			}
			interstitial.Show();
		}
		else {
			print("Interstitial is not ready yet.");
			this.RequestInterstitial();
		}
	}

	/*********************************************************************/
	#region Banner callback handlers

	public void HandleAdLoaded(object sender, EventArgs args) {
		print("HandleAdLoaded event received.");
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleAdOpened(object sender, EventArgs args) {
		print("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, EventArgs args) {
		print("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, EventArgs args) {
		print("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, EventArgs args) {
		print("HandleAdLeftApplication event received");
	}
	#endregion
	
	#region Interstitial callback handlers

	public void HandleInterstitialLoaded(object sender, EventArgs args) {
		print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args) {
		print("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, EventArgs args) {
		print("HandleInterstitialClosing event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args) {
        print("HandleInterstitialClosed event received");
        isRequestBanner = true;
        this.RequestInterstitial();
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args) {
		print("HandleInterstitialLeftApplication event received");
	}
	#endregion
}
