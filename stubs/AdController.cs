// Stand-in for the ad network's plug-in (banner and interstitial ads), which is not rebuilt here:
// no ad is fetched or shown. It keeps whether the banner should show and counts interstitial
// requests, and logs each call.
using UnityEngine;

public class AdController : MonoBehaviour {
	public bool BannerShown;
	public int InterstitialRequests;

	public void ShowBanner (bool Show) {
		BannerShown = Show;
		Debug.Log ("Ad banner " + (Show ? "shown" : "hidden"));
	}

	public void RequestInterstitial () {
		InterstitialRequests++;
		Debug.Log ("Ad interstitial requested (" + InterstitialRequests + ")");
	}
}
