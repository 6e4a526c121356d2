/*
 * Home screen: shows the banner ad and the start dialog. Starting sends players who have not done
 * the tutorial through Load into it, and everyone else to Main.
 */
using UnityEngine;

public class Scene_Home : Scene 
{
	#region Variable

	[Header("Animation")]
	public GEAnim startDialog;

	private bool modeMenuActive;
	
	#endregion
	
	#region Scene
	
	protected override void InitScene()
	{
		base.InitScene();

		UM_AdManager.ShowBanner (Data.AdsBannerId);
	}
	protected override void StartScene()
	{
		base.StartScene();

		startDialog.MoveIn(eGUIMove.SelfAndChildren);
	}

	public void StartGame()
	{
		if (!Data.PlayerTutorial) 
		{
			Data.ModeSelect = GameMode.Tutorial;
			loadSceneName = "Load";
		} 
		else 
		{
			loadSceneName = "Main";
		}

		Invoke ("LoadScene", 0.25f);
	}

	#endregion
}
