/*
 * Compares the running Android package name with GameSettings.BundleIdentifier after a half-second
 * delay. On a match it loads the Load scene; on a mismatch it hides the loading object and shows
 * the message object. The handler unsubscribes itself on its first call.
 */
using UnityEngine;
using SA.Common.Pattern;

public class Scene_Check : Scene 
{
	#region Variable

	[Header("UI")]
	public GameObject loading;
	public GameObject message;

	#endregion

	#region Scene

	protected override void InitScene()
	{
		Invoke ("LoadAppInfo", 0.5f);
	}

	private void LoadAppInfo()
	{
		AndroidAppInfoLoader.ActionPacakgeInfoLoaded += LoadAppInfoComplete;
		Singleton<AndroidAppInfoLoader>.instance.LoadPackageInfo();
	}
	private void LoadAppInfoComplete(PackageAppInfo PacakgeInfo)
	{
		AndroidAppInfoLoader.ActionPacakgeInfoLoaded -= LoadAppInfoComplete;

		if (GameSettings.BundleIdentifier != PacakgeInfo.packageName) 
		{
			loading.SetActive (false);
			message.SetActive (true);
		} 
		else 
		{
			LoadGame ();
		}
	}
	private void Download()
	{
		AndroidNativeUtility.OpenAppRatingPage ("https://play.google.com/store/apps/details?id="+GameSettings.BundleIdentifier);
	}
	private void LoadGame()
	{
		Application.LoadLevel ("Load");
	}

	#endregion
}
