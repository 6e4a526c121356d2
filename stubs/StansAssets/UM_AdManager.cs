// Stand-in for Stan's Assets' UM_AdManager: logs each banner and interstitial it would show; no ad is fetched.
using UnityEngine;

public static class UM_AdManager {
	
	private static int lastBannerId;
	
	static UM_AdManager () {
		Loop.OnReset += () => lastBannerId = 0;
	}
	
	public static void Init () {
		Debug.Log("Ads: init");
	}
	
	public static int CreateAdBanner (TextAnchor anchor, GADBannerSize size) {
		lastBannerId++;
		Debug.Log("Ads: create banner " + lastBannerId + " (" + size + ", " + anchor + ")");
		return lastBannerId;
	}
	
	public static void ShowBanner (int id) {
		Debug.Log("Ads: show banner " + id);
	}
	
	public static void HideBanner (int id) {
		Debug.Log("Ads: hide banner " + id);
	}
	
	public static void LoadInterstitialAd () {
		Debug.Log("Ads: load interstitial");
	}
	
	public static void ShowInterstitialAd () {
		Debug.Log("Ads: show interstitial");
	}
}
