using UnityEngine;
using Xunit;

// Jobs 8, 10 and 15: story stages, battle quests and the enemies that fight back.
public class StoryTests : GameTest
{
	[Fact]
	public void AnUnlockedStageIsFoughtToItsEndAndUnlocksTheNext()
	{
		StartAtMain();
		Run("send Main DailyRewardClose", "send Main StoryMode", "wait 1", "send Stage3 Select", "wait 1");
		Assert.Equal("Main", Application.loadedLevelName);

		Run("send Stage1 Select", "wait 4", "send Level StateControl");
		Assert.Equal("Level_StoryMode", Application.loadedLevelName);
		int coins = Data.PlayerCoin;
		TapUntil(Level.isLevelComplete);
		Run("wait 3", "send Level StateControl", "wait 1");

		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Equal(2, Data.PlayerStage);
		Assert.Equal(1, Data.PlayerBattleQuest);
		Assert.True(Data.PlayerScore[1] > 0);
		Assert.True(Data.PlayerCoin > coins);
	}

	[Fact]
	public void EnemiesLeftAloneWalkInAndBeatThePlayerAndTheFailDialogRestarts()
	{
		StartAtMain();
		Run("send Main StoryMode", "wait 1", "send Stage1 Select", "wait 4", "send Level StateControl", "wait 10");
		Assert.True(Player.GetHp() < Level.Player.MaxHp);
		for (int i = 0; i < 60 && !Level.isLevelFail(); i++) Run("wait 1");
		Assert.True(Level.isLevelFail());
		Assert.Equal(0, Player.GetHp());

		string printed = Run("send Level StateControl", "wait 4");
		Assert.Contains("Ads: show interstitial", printed);
		Assert.Equal("Level_StoryMode", Application.loadedLevelName);
	}

	[Fact]
	public void AnUnlockedBattleQuestPaysItsRewardAndALockedOneDoesNothing()
	{
		StartAtMain();
		Data.PlayerBattleQuest = 1;
		Application.LoadLevel("Main");
		Run("send Main BattleQuestDialogOpen", "wait 1", "send Quest1 Select", "wait 1");
		Assert.Equal("Main", Application.loadedLevelName);

		Run("send Quest0 Select", "wait 4", "send Level StateControl");
		Assert.Equal("Level_BattleQuestMode", Application.loadedLevelName);
		Assert.Equal("EnemyMelee", GameSettings.BattleQuests[0].enemy.name);
		int coins = Data.PlayerCoin;
		Run("wait 3");
		TapUntil(Level.isLevelComplete);
		Assert.True(Level.coin >= GameSettings.BattleQuests[0].rewardAmount);
		Assert.Equal(coins + Level.coin, Data.PlayerCoin);
	}
}
