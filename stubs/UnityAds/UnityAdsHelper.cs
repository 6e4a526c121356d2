// Stand-in for the Unity Ads helper (UnityAdsHelper): ready after Initialize; a shown video logs and ends at once.
using UnityEngine;

public static class UnityAdsHelper {
	
	public static System.Action onFinished;
	
	private static bool initialized;
	
	static UnityAdsHelper () {
		Loop.OnReset += () => {
			initialized = false;
			onFinished = null;
		};
	}
	
	public static void Initialize () {
		initialized = true;
		Debug.Log("UnityAds: initialize");
	}
	
	public static bool IsReady (string zone) {
		return initialized;
	}
	
	public static void ShowAd (string zone) {
		Debug.Log("UnityAds: show video " + zone);
		if(onFinished != null) onFinished();
	}
}
