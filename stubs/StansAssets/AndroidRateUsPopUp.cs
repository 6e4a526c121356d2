// Stand-in for Stan's Assets' AndroidRateUsPopUp: logs the rate-us dialog it would open.
using UnityEngine;

public static class AndroidRateUsPopUp {
	
	public static void Create (string title, string message, string url) {
		Debug.Log("Rate us dialog: " + title + " - " + message + " (" + url + ")");
	}
}
