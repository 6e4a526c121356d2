/*
 * On first run, initializes Data and the ad services with fixed waits, creates the banner and
 * opens Home. On later visits it hides the banner, loads an interstitial and opens the level for
 * Data.ModeSelect.
 */
using UnityEngine;
using System.Collections;

public class Scene_Load : Scene 
{

	#region Scene
	
	protected override void InitScene()
	{
		if (Data.IsInit) 
		{
			StartCoroutine (InitAds ());
		}
		else
		{
			StartCoroutine (InitGame ());
		}
	}
	
	IEnumerator InitGame()
	{
		Data.InitData ();

		yield return new WaitForSeconds (0.5f);

		UnityAdsHelper.Initialize ();
		yield return new WaitForSeconds (2f);

		UM_AdManager.Init ();
		yield return new WaitForSeconds (2f);

		Data.AdsBannerId = UM_AdManager.CreateAdBanner (TextAnchor.UpperCenter, GADBannerSize.BANNER);
		yield return new WaitForSeconds (0.5f);

		Application.LoadLevel ("Home");
	}
	IEnumerator InitAds()
	{
		UM_AdManager.HideBanner (Data.AdsBannerId);
		yield return new WaitForSeconds (0.5f);
		
		UM_AdManager.LoadInterstitialAd ();
		yield return new WaitForSeconds (2f);


		// The scene name is "Level_" plus the mode's enum name, so GameMode.Tutorial opens
		// Level_Tutorial.
		Application.LoadLevel ("Level_"+Data.ModeSelect);
	}
	
	#endregion
}
