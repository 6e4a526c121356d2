/*
 * Plays the levels through the host's commands and checks what the player sees and what gets
 * saved. The tests cover tutorial steps, infinity waves and save points, the daily boss, the
 * tournament, pausing, drops, skill buttons, touch controls, boosts with revive, and when ads
 * show. Most tests start at Home, some with a strong player so fights end fast, then load a level
 * through Play or menu commands and tap or wait until a condition holds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 4, 9, 11, 12, 13, 14 and 22: the levels, their controls, items and ads, through the host's scenes.
public class LevelJobTests : GameTest
{
	#region Helpers

	/// <summary>
	/// GameObject.Find sees only active objects, so this throws when the label is hidden or
	/// missing.
	/// </summary>
	static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
	}

	// At Home after the first start, the tutorial done; strong: one-hit kills and every hit blocked.
	void AtHome(bool strong = false)
	{
		StartAtHome();
		if (strong)
		{
			Data.PlayerStatus[0] = 400;
			Data.PlayerStatus[4] = 200;
		}
		Data.SavePlayer();
	}

	// Attacks while an enemy stands within reach, else lets the player walk on.
	void Fight(Func<bool> done, float seconds = 120)
	{
		// t counts rounds at 0.25 each, not game time, so the default of 120 allows at most 480
		// rounds.
		for (float t = 0; t < seconds && !done(); t += 0.25f)
		{
			// An enemy past x 0 counts as within reach; otherwise a near-zero wait lets the player
			// walk on.
			Run(Enemies().Any(e => e.transform.position.x < 0) ? "tap RightControl" : "wait 0.01", "wait 0.2");
		}
	}

	void WaitUntil(Func<bool> done, float seconds = 60)
	{
		// Polls every 0.05 s of game time; on timeout it simply returns and the test's next assert
		// fails.
		for (float t = 0; t < seconds && !done(); t += 0.05f)
		{
			Run("wait 0.05");
		}
	}

	static string LastBanner(string printed)
	{
		// Last throws when no line mentions a banner, and Trim drops a trailing carriage return.
		return printed.Split('\n').Last(line => line.Contains(" banner ")).Trim();
	}

	#endregion

	#region Jobs

	[Fact]
	public void TutorialStepsFinishByTheirActionsAndTheLastCompletesTheLevel()
	{
		Host.Start("Load");
		Run("wait 6", "send Home StartGame", "wait 3", "send Level StateControl", "wait 2");
		Assert.Equal("Welcome", Text("messageTitle"));
		Run("wait 7");
		Assert.Equal("Attack", Text("messageTitle"));
		Assert.Equal("Tutorial 1 / 6", Text("infoText"));
		Run("tap RightControl", "wait 5");
		Assert.Equal("Guard", Text("messageTitle"));
		Run("press LeftControl", "wait 0.5", "release LeftControl", "wait 5");
		Assert.Equal("Charge", Text("messageTitle"));
		Run("press RightControl", "wait 0.5", "release RightControl", "wait 5");
		Assert.Equal("Energy Bullet", Text("messageTitle"));
		Run("press LeftControl", "press RightControl", "release RightControl", "release LeftControl", "wait 5");
		Assert.Equal("Ultimate", Text("messageTitle"));
		Assert.Equal("Hold the right side to charge your SP.", Text("messageText"));
		Run("press RightControl", "wait 3", "release RightControl", "press LeftControl", "press RightControl", "wait 1", "release RightControl", "release LeftControl", "wait 5");
		Assert.Equal("Fight", Text("messageTitle"));

		Run("tap RightControl", "wait 5");
		Assert.Equal("Fight", Text("messageTitle"));
		Assert.NotNull(GameObject.Find("EnemyMelee(Clone)"));
		Fight(Level.isLevelComplete, 60);
		Assert.True(Level.isLevelComplete());
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerTutorial"));
	}

	[Fact]
	public void InfinityWavesRunToTheLastAndAddToTheTotals()
	{
		AtHome(true);
		Run("send Home StartGame", "wait 1", "send Main InfinityMode", "wait 1");
		Assert.Equal("1", Text("highWaveText"));
		Run("send Infinity SelectStage", "wait 4", "send Level StateControl");
		Assert.Equal("Level_InfinityMode", Application.loadedLevelName);

		Fight(Level.isLevelComplete);
		Assert.True(Level.isLevelComplete());
		Assert.Equal(3, PlayerPrefs.GetInt("PlayerWave_0"));
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerSavePoint"));
		Assert.Equal(5, PlayerPrefs.GetInt("PlayerKill"));
		Assert.Equal(Level.tap, Data.PlayerTap);
		Assert.True(Level.tap >= 5);

		Run("send Level StateControl", "wait 2", "send Main InfinityMode", "wait 1");
		Assert.Equal("4", Text("highWaveText"));
		Assert.Equal("5", Text("killText"));
	}

	[Fact]
	public void DailyBattleWhenDuePicksTheDaysBossScaledToThePlayerAndAWinPaysUntilTomorrow()
	{
		AtHome(true);
		Data.SaveTime("DailyBattleSettingTime", DateTime.Now.AddDays(-1));
		Run("send Home StartGame", "wait 1", "send Main OnDailyBattleMode", "wait 4");
		Assert.Equal("Level_DailyBattleMode", Application.loadedLevelName);
		Assert.Equal(Data.CalculatePowerLevel(), PlayerPrefs.GetInt("DailyBattlePowerLv"));
		Assert.Equal(DateTime.Today, Data.LoadTime("DailyBattleSettingTime").Date);

		int coins = Data.PlayerCoin, diamonds = Data.PlayerDiamond;
		Run("send Level StateControl");
		Fight(Level.isLevelComplete, 60);
		Assert.Equal("You Win !!", Text("messageTitle"));
		Assert.Equal(DateTime.Today.AddDays(1), Data.LoadTime("DailyBattleTime"));
		Assert.True(Level.coin > 49 && Level.diamond >= 5);
		Assert.Equal(coins + Level.coin, Data.PlayerCoin);
		Assert.Equal(diamonds + Level.diamond, Data.PlayerDiamond);
	}

	[Fact]
	public void TournamentOfFiveRoundsPaysTheChampionAndComesBackInTwoDays()
	{
		AtHome(true);
		Data.SaveTime("TournamentTime", DateTime.Now.AddMinutes(-1));
		Run("send Home StartGame", "wait 1", "send Main OnTournamentMode", "wait 4", "send Level StateControl");
		Assert.Equal("Level_TournamentMode", Application.loadedLevelName);
		Assert.InRange((Data.LoadTime("TournamentTime") - DateTime.Now).TotalHours, 47.9, 48);

		int diamonds = Data.PlayerDiamond;
		Fight(Level.isLevelComplete, 200);
		Assert.Equal("Round 5 / 5", Text("infoText"));
		Assert.Equal("You Win !!", Text("messageTitle"));
		Assert.True(Level.diamond >= 25 && Level.coin > 49);
		Assert.Equal(diamonds + Level.diamond, Data.PlayerDiamond);
	}

	[Fact]
	public void TheStateControlStartsPausesAndResumesAndPauseStopsPlay()
	{
		AtHome();
		Play(GameMode.StoryMode, 1);
		Assert.True(Shown("panel"));
		Run("wait 3.5");
		Transform enemy = Enemies().Single().transform;

		Run("key Escape");
		Assert.True(Level.isLevelPaused());
		Assert.True(Shown("pauseDialog"));
		Assert.Equal(0, Time.timeScale);
		Vector3 at = enemy.position;
		Run("tap RightControl", "wait 3");
		Assert.Equal(at, enemy.position);
		Assert.Null(GameObject.Find("PlayerAttack(Clone)"));

		Run("send Level StateControl", "wait 0.5");
		Assert.True(Level.isLevelPlay());
		Assert.True(Shown("panel"));
		Assert.True(enemy.position.x < at.x);
	}

	[Fact]
	public void ItemsDroppedByAnEnemyFlyToTheirIconsAndApply()
	{
		AtHome(true);
		foreach (Enemy.DropItem drop in Prefabs.EnemyMelee.dropItem)
		{
			drop.chance = 100;
		}
		Play(GameMode.StoryMode, 1);
		Fight(() => Level.kill > 0, 30);
		Run("wait 1");
		Assert.Equal(10, Level.coin);
		Assert.Equal(1, Level.diamond);
		Assert.Equal("10", Text("coinText"));
		Assert.Equal(1, PlayerPrefs.GetInt("InventoryItems_0"));
		Assert.Equal("x1", Text("healPotionText"));

		GameObject button = new[] { "superChargeButton", "superFireButton", "dashStrikeButton", "solarFlareButton" }.Select(GameObject.Find).Single(b => b != null);
		Run("tap CustomControl");
		Assert.False(button.activeSelf);
		Assert.Null(GameObject.Find("CustomControl"));
	}

	[Fact]
	public void ATappedDashStrikeButtonCarriesThePlayerForwardAndItsFireHitsTheEnemy()
	{
		AtHome();
		Play(GameMode.StoryMode, 1);
		WaitUntil(() => Enemies().Any(e => e.transform.position.x < 200));
		Enemy enemy = Enemies().Single();
		Transform player = Level.Player.transform;
		Level.Player.showCustomButton(CustomControlTypes.DashStrike, 10, true);
		for (int i = 0; i < 10 && player.position.x == -250; i++)
		{
			Run("tap CustomControl", "wait 0.1");
		}
		Assert.True(player.position.x > -250);
		Run("wait 0.5");
		Assert.True(enemy.getHpRatio() < 1);
	}

	[Fact]
	public void BannerShowsOnMenusAndDialogsHidesInPlayAndAnInterstitialFollowsExit()
	{
		Host.Start("Load");
		Assert.Equal("Ads: show banner 1", LastBanner(Run("wait 6")));
		Data.PlayerTutorial = true;
		Data.PlayerStatus[0] = 400;
		Assert.Equal("Ads: show banner 1", LastBanner(Run("send Home StartGame", "wait 1", "send Main DailyRewardClose", "send Main StoryMode", "wait 1")));
		Assert.Equal("Ads: show banner 1", LastBanner(Run("send Stage1 Select", "wait 4")));
		Assert.Equal("Ads: hide banner 1", LastBanner(Run("send Level StateControl")));
		Assert.Equal("Ads: show banner 1", LastBanner(Run("key Escape")));
		Assert.Equal("Ads: hide banner 1", LastBanner(Run("key Escape")));

		TapUntil(Level.isLevelComplete);
		Assert.Equal("Ads: show banner 1", LastBanner(Output));
		Assert.Contains("Ads: show interstitial", Run("send Level StateControl", "wait 1"));
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void TouchControlsAttackChargeGuardFireAndReleaseTheUltimate()
	{
		AtHome();
		Data.PlayerStatus[4] = 200;
		Play(GameMode.InfinityMode);
		Player player = Level.Player;
		Run("tap RightControl", "wait 0.5");
		Assert.Equal(1, Level.tap);

		Run("press RightControl", "wait 6");
		Assert.Equal("x1", Text("damageText"));
		Assert.True(player.sp > 250);
		Run("release RightControl", "press LeftControl", "wait 1");
		float sp = player.sp;
		Run("wait 1", "release LeftControl");
		// sp is read after 1 s of guarding and again a second later, so 25 is the drain over that
		// one second, to within 1.0.
		Assert.Equal(sp - 25, player.sp, 1.0);

		sp = player.sp;
		Run("press LeftControl", "press RightControl", "release RightControl", "release LeftControl", "wait 0.5");
		// The energy bullet costs 50 sp.
		Assert.Equal(sp - 50, player.sp, 1.0);

		Run("wait 0.5", "press LeftControl", "press RightControl", "wait 1", "release RightControl", "release LeftControl", "wait 0.5");
		Assert.Equal(1, Level.ultimate);
		Assert.NotNull(GameObject.Find("PlayerUltimate(Clone)"));
	}

	[Fact]
	public void AnUnlockedModeTransformsTheChargingPlayerAndSkillButtonsStrikeAndBomb()
	{
		AtHome();
		Data.PlayerStatus[4] = 200;
		Data.PlayerMode[1] = 1;
		Play(GameMode.StoryMode, 1);
		Player player = Level.Player;
		Assert.Null(GameObject.Find("SpecialControl"));
		Run("press RightControl", "wait 6");
		Assert.Equal("x1.5", Text("damageText"));
		WaitUntil(() => player.sp >= 850, 30);
		Run("release RightControl");
		WaitUntil(() => Enemies().Single().transform.position.x < 0);

		float sp = player.sp;
		Run("tap EnemyControl", "tap StrikeControl", "wait 0.4");
		Assert.InRange(player.sp, sp - 100, sp - 80);
		Assert.True(player.transform.position.x > -240);
		Run("wait 1");
		Assert.Equal(-250, player.transform.position.x);

		Run("wait 2.5");
		sp = player.sp;
		for (int i = 0; i < 10 && player.sp > sp - 250; i++)
		{
			Run("tap SpecialControl", "wait 0.1");
		}
		Run("wait 0.4");
		Assert.InRange(player.sp, sp - 250, sp - 200);
		Assert.NotNull(GameObject.Find("PlayerSpiritBomb(Clone)"));
	}

	#endregion

	#region Rules

	[Fact]
	public void TheDaysBossIsPickedOnlyOnceADay()
	{
		AtHome();
		Data.DailyBattle = 1;
		Data.DailyBattlePowerLv = 300;
		Data.SaveSetting();
		Data.SaveTime("DailyBattleSettingTime", DateTime.Now);
		Play(GameMode.DailyBattleMode);
		Run("wait 3.5");
		Enemy boss = Enemies().Single();
		Assert.Equal("EnemyBossRanged(Clone)", boss.name);
		Assert.Equal(300 * 6, int.Parse(Text("bossHealthBarText").Replace(",", "")));
	}

	[Fact]
	public void AnInfinityWaveNotClearedInTimeFailsTheLevel()
	{
		AtHome();
		Data.PlayerStatus[4] = 200;
		Play(GameMode.InfinityMode);
		Run("wait 20");
		Assert.True(Level.isLevelPlay());
		Run("wait 20");
		Assert.Equal("Time Up !!", Text("messageTitle"));
		Assert.True(Level.isLevelFail());
		Assert.True(Shown("failDialog"));
		Assert.Equal(0, Data.PlayerDeath);
	}

	[Fact]
	public void InfinityStartsAtTheSavedWaveOrTheFirstAsChosen()
	{
		AtHome();
		Data.PlayerSavePoint = 2;
		Data.SavePlayer();
		Data.SaveTime("SavePointResetTime", DateTime.Today.AddDays(1));
		Run("send Home StartGame", "wait 1", "send Main InfinityMode", "wait 1");
		Assert.Equal("3", Text("savePointText"));
		Run("send Infinity SelectStage", "wait 1");
		Assert.True(Shown("animationSavePoint"));
		Run("send Infinity SavePoint", "wait 4", "send Level StateControl", "wait 1");
		Assert.Equal("Save Point !!", Text("messageTitle"));
		Assert.Equal("Wave 3", Text("infoText"));

		Application.LoadLevel("Main");
		Run("wait 1", "send Main InfinityMode", "wait 1", "send Infinity SelectStage", "wait 1", "send Infinity FirstWave", "wait 4", "send Level StateControl", "wait 1");
		Assert.Equal("Wave 1", Text("infoText"));
	}

	[Fact]
	public void TheHealButtonShowsAtLowHpAndUsesAPotion()
	{
		AtHome();
		Data.InventoryItems[0] = 2;
		Play(GameMode.StoryMode, 1);
		WaitUntil(() => GameObject.Find("healButton") != null);
		int hp = Player.GetHp(), max = Level.Player.MaxHp;
		Assert.True(hp <= max / 4);

		Run("tap CustomControl");
		Assert.Equal(hp + Mathf.CeilToInt(max * 0.5f), Player.GetHp());
		Assert.Null(GameObject.Find("healButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("InventoryItems_0"));
		Assert.Equal("x1", Text("healPotionText"));
	}

	[Fact]
	public void BoughtBoostsApplyOnceAndReviveBringsThePlayerBackOnce()
	{
		AtHome();
		for (int i = 0; i < Data.PlayerBoosts.Length; i++)
		{
			Data.PlayerBoosts[i] = true;
		}
		Data.PlayerMode[1] = 1;
		Data.SavePlayer();
		// The first day's boss keeps the default power of 2000 and beats a new player fast.
		Play(GameMode.DailyBattleMode);
		Assert.Equal(2 * Data.CalculateMaxHp(), Level.Player.MaxHp);
		Assert.True(Level.Player.chargeBonus > 0 && Level.Player.dodgeBonus > 0);
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerBoosts_0") + PlayerPrefs.GetInt("PlayerBoosts_1") + PlayerPrefs.GetInt("PlayerBoosts_2"));
		Assert.NotNull(GameObject.Find("reviveIcon"));

		// A stunning hit kills the player in its first transformed mode, which has its own animations.
		Player player = Level.Player;
		tk2dSpriteAnimator animator = player.GetComponent<tk2dSpriteAnimator>();
		// A distinct copy, so Assert.Same can tell the transformed mode's library from the first
		// mode's.
		player.setting[1].animLib = UnityEngine.Object.Instantiate(player.setting[0].animLib);
		player.sp = 300;
		Run("wait 1");
		Assert.Same(player.setting[1].animLib, animator.Library);
		// An enemy skill spawned on the player, with damage far above its hp that neither dodge
		// nor guard stops.
		Fire hit = ((GameObject)Resources.Load("EnemySkill")).GetComponent<Fire>().Spawn(Level.FireParent, player.transform.position, Quaternion.identity);
		hit.damage = 100000;
		hit.isIgnoreDodge = hit.isIgnoreGuard = true;
		hit.launch(1);
		WaitUntil(() => !Player.IsAlive);
		WaitUntil(() => Player.IsAlive, 6);
		Assert.Equal(Level.Player.MaxHp, Player.GetHp());
		// Revived: the first mode's animations, and no stun left over from before the death.
		Assert.Same(player.setting[0].animLib, animator.Library);
		Run("press RightControl", "wait 0.5");
		Assert.True(player.sp > 0);
		Run("release RightControl");
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerBoosts_3"));
		Assert.Null(GameObject.Find("reviveIcon"));

		WaitUntil(Level.isLevelFail);
		Assert.Equal("You Lose !!", Text("messageTitle"));
		Assert.Contains("Ads: show interstitial", Run("send Level StateControl", "wait 4"));
		Assert.Equal(Data.CalculateMaxHp(), Level.Player.MaxHp);
		Assert.False(Level.Player.reviveBonus);
	}

	#endregion
}
