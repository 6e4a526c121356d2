/*
 * Drives the first scenes through the host's commands. Check stays on its message and prints the
 * store page address for GameSettings.BundleIdentifier. A first start through Load reaches Home,
 * writes save data and creates a banner, and a second start reads the save back. Home opens the
 * tutorial until PlayerTutorial is set, then Main.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 1, 2 and 3: the start of the game through the host's scenes.
public class HostJobTests : GameTest
{
	[Fact]
	public void TheGenuineCopyCheckStopsAtItsMessage()
	{
		Host.Start("Check");
		string printed = Run("wait 1", "send Check Download");
		Assert.NotNull(GameObject.Find("Message"));
		Assert.Null(GameObject.Find("Loading"));
		Assert.Equal("Check", Application.loadedLevelName);
		Assert.Contains("https://play.google.com/store/apps/details?id=" + GameSettings.BundleIdentifier, printed);
	}

	[Fact]
	public void FirstStartCreatesSaveDataAndAdsThenTheNextStartKeepsThem()
	{
		Host.Start("Load");
		Run("wait 6");
		Assert.Equal("Home", Application.loadedLevelName);
		Assert.Equal(GameSettings.CoinStart, Data.PlayerCoin);
		Assert.True(PlayerPrefs.HasKey(Data.DataKey));
		Assert.Contains("Ads: create banner " + Data.AdsBannerId, Output);

		Data.PlayerCoin = 7;
		Data.SavePlayer();
		// Clearing IsInit makes the second Load run its start path again, yet the output must hold
		// just one "DATA : INIT DATA", from the first start.
		Data.IsInit = false;
		Host.Start("Load");
		Run("wait 6");
		Assert.Equal(7, Data.PlayerCoin);
		Assert.Single(Regex.Matches(Output, "DATA : INIT DATA"));
	}

	[Fact]
	public void HomeStartsTheTutorialFirstAndMainOnceItIsDone()
	{
		Host.Start("Load");
		Run("wait 6", "send Home StartGame", "wait 5");
		Assert.Equal("Level_Tutorial", Application.loadedLevelName);

		Data.PlayerTutorial = true;
		Application.LoadLevel("Home");
		Run("wait 1", "send Home StartGame", "wait 1");
		Assert.Equal("Main", Application.loadedLevelName);
	}
}
