/*
 * Plays story stages and battle quests through the host's commands and inspects Level, Player and
 * Enemy while they fight. A level starts with a Select send, a wait and a StateControl send, and
 * TapUntil is given a level check such as isLevelComplete. Enemy tests change Prefabs before the
 * level loads so the spawned enemies carry the changed settings; Mode reads Enemy's private mode
 * field by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 8, 10 and 15: story stages, battle quests and the enemies that fight back.
public class StoryTests : GameTest
{
	[Fact]
	public void AnUnlockedStageIsFoughtToItsEndAndUnlocksTheNext()
	{
		StartAtMain();
		// Stage 3 is still locked on a fresh start, so selecting it leaves the menu loaded.
		Run("send Main DailyRewardClose", "send Main StoryMode", "wait 1", "send Stage3 Select", "wait 1");
		Assert.Equal("Main", Application.loadedLevelName);

		Run("send Stage1 Select", "wait 4", "send Level StateControl");
		Assert.Equal("Level_StoryMode", Application.loadedLevelName);
		int coins = Data.PlayerCoin;
		TapUntil(Level.isLevelComplete);
		Run("wait 3", "send Level StateControl", "wait 1");

		Assert.Equal("Main", Application.loadedLevelName);
		// Clearing stage 1 unlocks stage 2 and the first battle quest.
		Assert.Equal(2, Data.PlayerStage);
		Assert.Equal(1, Data.PlayerBattleQuest);
		Assert.True(Data.PlayerScore[1] > 0);
		Assert.True(Data.PlayerCoin > coins);
	}

	[Fact]
	public void EnemiesLeftAloneWalkInAndBeatThePlayerAndTheFailDialogRestarts()
	{
		StartAtMain();
		// With no input for ten seconds the enemies reach the player and start doing damage.
		Run("send Main StoryMode", "wait 1", "send Stage1 Select", "wait 4", "send Level StateControl", "wait 10");
		Assert.True(Player.GetHp() < Level.Player.MaxHp);
		for (int i = 0; i < 60 && !Level.isLevelFail(); i++) Run("wait 1");
		Assert.True(Level.isLevelFail());
		Assert.Equal(0, Player.GetHp());

		// StateControl on the fail dialog shows an interstitial and reloads the same level.
		string printed = Run("send Level StateControl", "wait 4");
		Assert.Contains("Ads: show interstitial", printed);
		Assert.Equal("Level_StoryMode", Application.loadedLevelName);
	}

	[Fact]
	public void AnUnlockedBattleQuestPaysItsRewardAndALockedOneDoesNothing()
	{
		StartAtMain();
		// With one quest unlocked only Quest0 can be played; Quest1 stays locked.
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
		// The level's coin total includes the quest reward and is added to the balance in full.
		Assert.True(Level.coin >= GameSettings.BattleQuests[0].rewardAmount);
		Assert.Equal(coins + Level.coin, Data.PlayerCoin);
	}

	static int Mode(Enemy enemy)
	{
		return (int)typeof(Enemy).GetField("mode", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy);
	}

	[Fact]
	public void AnEnemyGoesUpOneModeAtEachHpThreshold()
	{
		StartAtMain();
		Enemy.Setting first = Prefabs.EnemyBoss.setting[0];
		// A second mode is inserted at index 1, which turns at 25 percent HP.
		Enemy.Setting second = Prefabs.Mode(first.attackPrefab, first.energyBulletPrefab, first.meleeSkill1Prefab, 1.25f, true);
		second.autoTransformHpRate = 25;
		Prefabs.EnemyBoss.setting.Insert(1, second);
		Play(GameMode.StoryMode, 3, 1);
		Run("wait 3");
		Enemy boss = Enemies().Single();

		// 100 of 200 HP leaves a ratio of 0.5, enough for the first mode change; 50 more leaves 50
		// of 200, which meets the inserted 25 percent threshold.
		boss.decreaseHp(100); // of 200
		Run("wait 1");
		Assert.Equal(1, Mode(boss));
		Assert.Equal(0.5f, boss.getHpRatio());
		boss.decreaseHp(50);
		Run("wait 2");
		Assert.Equal(2, Mode(boss));
	}

	[Fact]
	public void AnEscapingEnemyRunsToItsRangeAndEndsFacingThePlayer()
	{
		StartAtMain();
		Blank.Set(Prefabs.EnemyMelee, "meleeAction", new[] { Enemy.MeleeActions.Escape });
		Run("send Main StoryMode", "wait 1", "send Stage1 Select", "wait 4", "send Level StateControl", "press LeftControl", "wait 3");
		Transform enemy = Enemies().Single().transform;
		// Positive while the enemy stands to the right of the player.
		Func<float> distance = () => enemy.position.x - Level.Player.transform.position.x;
		// First wait for the enemy to close within 200, then for it to escape back out to 600.
		for (int i = 0; i < 200 && distance() > 200; i++) Run("wait 0.05");
		for (int i = 0; i < 200 && distance() < 600; i++) Run("wait 0.05");
		Run("wait 0.1");
		Assert.True(distance() >= 600);
		// A localScale.x of -1 flips the sprite to face left, toward the player.
		Assert.Equal(-1, enemy.GetComponent<tk2dSpriteAnimator>().transform.localScale.x);
	}

	[Fact]
	public void TheSolarFlareKeepsTheEnemiesStillUntilItEnds()
	{
		StartAtMain();
		Run("send Main StoryMode", "wait 1", "send Stage1 Select", "wait 4", "send Level StateControl");
		Enemy[] enemies = Enemies();
		// Wait for the first hit, so the enemies are known to be in range before the flare.
		for (int i = 0; i < 300 && Player.GetHp() == Level.Player.MaxHp; i++) Run("wait 0.1");
		Level.Player.showCustomButton(CustomControlTypes.SolarFlare, 10, true);
		for (int i = 0; i < 10 && !Player.SolarFlare(); i++) Run("tap CustomControl", "wait 0.2");
		Assert.True(Player.SolarFlare());
		Run("wait 0.3");

		int hp = Player.GetHp();
		// Positions and HP are recorded after the flare begins; for the next 1.5 seconds neither
		// may change, and damage must return once it ends.
		Vector3[] places = enemies.Select(e => e.transform.localPosition).ToArray();
		Run("wait 1.5");
		Assert.Equal(hp, Player.GetHp());
		Assert.Equal(places, enemies.Select(e => e.transform.localPosition));
		for (int i = 0; i < 100 && Player.GetHp() == hp; i++) Run("wait 0.1");
		Assert.True(Player.GetHp() < hp);
	}
}
