// Stand-in for Stan's Assets' AndroidNativeUtility: logs the store page it would open.
using UnityEngine;

public static class AndroidNativeUtility {
	
	public static void OpenAppRatingPage (string url) {
		Debug.Log("Open app rating page: " + url);
	}
}
