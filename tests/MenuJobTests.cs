/*
 * Runs the main menu scene through the host's text commands and then checks the static Data,
 * PlayerPrefs, shown objects and tk2d texts. Each test calls StartAtMain, sends messages or taps
 * to named scene objects through Run, and asserts on what changed. A test that edits Data before
 * looking at a screen calls ReloadMain so the scene's setup reads the new values. Two tests clear
 * Data.IsInit and start the Load scene to check that saved values are read back. Lookups go by
 * object name, so a renamed object makes Get throw instead of failing an assertion.
 */
using System;
using UnityEngine;
using Xunit;

// Jobs 5, 6, 7, 16 to 21: the main menu, its dialogs, shop, upgrades, rewards and save data, through the host's scenes.
public class MenuJobTests : GameTest
{
	/// <summary>
	/// GameObject.Find sees only active objects, so a hidden or missing name makes the GetComponent
	/// call throw a NullReferenceException; callers open the holding dialog or tab first.
	/// </summary>
	static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// Every mode and dialog writes its own caption into the text mesh named Title, and the tests
	/// tell screens apart by it.
	/// </summary>
	static string Title()
	{
		return Get<tk2dTextMesh>("Title").text;
	}

	// Main again, as after a level, so the menu reads what the test set.
	void ReloadMain()
	{
		// The wait gives the reloaded scene a frame to run its setup before the test reads it.
		Application.LoadLevel("Main");
		Run("wait 1");
	}

	[Fact]
	public void MainMenuSwitchesModesAndItsDialogsOpenAndCloseWhenNotAnimating()
	{
		StartAtMain();
		// A fresh start shows the daily reward dialog, so it is closed before a mode is chosen.
		Run("send Main DailyRewardClose", "wait 1", "send Main StoryMode", "wait 1");
		Assert.Equal("STORY MODE", Title());
		Assert.True(Shown("SubMenu") && Shown("StageSelect"));

		// Each row holds the message stem, the name of the object the dialog shows and the title
		// it sets; the battle quest and achievement objects have plural names.
		foreach (string[] dialog in new[] { new[] { "Shop", "Shop", "SHOP" }, new[] { "FreeCoin", "FreeCoin", "FREE COIN" }, new[] { "BattleQuest", "BattleQuests", "BATTLE QUEST" }, new[] { "Achievement", "Achievements", "ACHIEVEMENT" } })
		{
			// Close is sent in the same frame as Open, while the dialog is still animating in, and
			// must be ignored; this is the "when not animating" half of the test name.
			Run("send Main " + dialog[0] + "DialogOpen", "send Main " + dialog[0] + "DialogClose", "wait 1");
			Assert.True(Shown(dialog[1]));
			Assert.Equal(dialog[2], Title());
			// Find returns null here because the stage list is deactivated, not destroyed, while a
			// dialog covers it.
			Assert.Null(GameObject.Find("StageSelect"));
			Run("send Main " + dialog[0] + "DialogClose", "wait 1");
			Assert.False(Shown(dialog[1]));
			Assert.True(Shown("StageSelect"));
			Assert.Equal("STORY MODE", Title());
		}
		Run("send Main PreviewDialogOpen", "wait 1");
		Assert.True(Shown("Preview"));
		// Preview is closed first, because MainMenu and the mode switch are checked with no dialog
		// left open.
		Run("send Main PreviewDialogClose", "wait 1", "send Main MainMenu", "wait 1", "send Main InfinityMode", "wait 1");
		Assert.False(Shown("Preview"));
		Assert.Equal("INFINITY MODE", Title());
		Assert.True(Shown("Infinity"));

		Run("send Main MainMenu", "wait 1");
		// Leaving Infinity mode deactivates its panel, which Find then cannot see.
		Assert.Null(GameObject.Find("Infinity"));
		foreach (string dialog in new[] { "Option", "Credit" })
		{
			Run("send Main " + dialog + "DialogOpen", "wait 1");
			Assert.True(Shown(dialog));
			// Option and Credit take the place of the mode buttons, so StoryModeButton is hidden
			// while either is open.
			Assert.False(Shown("StoryModeButton"));
			Run("send Main " + dialog + "DialogClose", "wait 1");
			Assert.True(Shown("StoryModeButton"));
			Assert.Equal("SELECT MODE", Title());
		}
		// Run returns what the commands printed, which is how the rate dialog is seen without a
		// platform dialog.
		Assert.Contains("Rate us dialog", Run("send Main RateApps"));
	}

	[Fact]
	public void TheGuidePointerLeadsToEachGuidesButtonAndMovesOnWhenItIsDone()
	{
		StartAtMain();
		// On a fresh start the pointer sits on ShopButton; each step below moves it onto the next
		// button the guide wants pressed.
		Transform pointer = Get<GuidePointer>("GuidePointer").transform;
		Assert.Equal(GameObject.Find("ShopButton").transform.position, pointer.position);
		Run("send Main ShopDialogOpen", "wait 1");
		Assert.Equal(GameObject.Find("TabUpgrades").transform.position, pointer.position);
		Run("tap TabUpgrades");
		Assert.Equal(Get<UpgradeStatus>("UpgradeAttack").upgradeButton.transform.position, pointer.position);

		// Buying the attack upgrade finishes guide step 0, so PlayerGuide becomes 1 and the
		// pointer jumps to the mode 1 unlock button.
		Run("send UpgradeAttack Upgrade");
		Assert.Equal(1, Data.PlayerGuide);
		Assert.Equal(Get<UpgradeMode>("UpgradeMode1").unlockButton.transform.position, pointer.position);
		Run("send UpgradeMode1 Upgrade");
		Assert.Equal(2, Data.PlayerGuide);
		// After the last step the pointer is deactivated rather than moved.
		Assert.False(pointer.gameObject.activeSelf);
	}

	[Fact]
	public void TheGuideWaitsForItsMoneyAndSkipsAModeAlreadyUnlocked()
	{
		StartAtMain();
		// With 150 coins, fewer than the 200 the first attack upgrade costs, the guide is not
		// shown; the claim raises the balance and the pointer appears.
		Data.PlayerCoin = 150;
		ReloadMain();
		GameObject pointer = Get<Scene_Main>("Main").guidePointer.gameObject;
		Assert.False(pointer.activeSelf);
		Run("send DailyReward Claim");
		Assert.True(pointer.activeSelf);

		Data.PlayerGuide = 1;
		// Step 1 points at unlocking mode 1, and marking that mode unlocked makes SetGuide skip
		// straight to step 2, which hides the pointer.
		Data.PlayerMode[1] = 1;
		Run("send Main SetGuide");
		Assert.Equal(2, Data.PlayerGuide);
		Assert.False(pointer.activeSelf);
	}

	[Fact]
	public void TheDailyRewardOpensWhenDueAndItsClaimPaysTheDayThenWaitsForTomorrow()
	{
		StartAtMain();
		Assert.True(Shown("DailyReward"));
		// The row of day entries, one per day of the streak, each with its reward and its complete
		// and disable buttons.
		DailyRewardDialog.DailyReward[] days = Get<DailyRewardDialog>("DailyReward").dailyReward;
		Run("send DailyReward Claim");
		// The day 1 reward is added to the starting coins, and the day 2 entry is shown disabled
		// until it falls due.
		Assert.Equal(GameSettings.CoinStart + days[0].rewardAmount, Data.PlayerCoin);
		Assert.True(days[0].completeButton.activeSelf && days[1].disableButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("DailyReward"));
		// The next claim falls due at one in the morning tomorrow: claiming on any day saves Today
		// plus 1 day plus 1 hour.
		Assert.Equal(DateTime.Today.AddDays(1).AddHours(1), Data.LoadTime("DailyRewardTime"));

		Run("send Main DailyRewardClose", "wait 1");
		Assert.True(Shown("StoryModeButton"));
		ReloadMain();
		// The reward is no longer due, so the reloaded menu does not show the dialog at all.
		Assert.Null(GameObject.Find("DailyReward"));
	}

	[Theory]
	[InlineData(0, 1)] // claimed yesterday: the row goes on to day 2
	[InlineData(-1, 0)] // a day missed: the row starts again at day 1
	public void TheDailyRowGoesOnDayByDayRestartsAfterAMissedDayAndPaysOnceADay(int dueDays, int day)
	{
		StartAtMain();
		Data.DailyReward = 1;
		// A due time of today has already passed but is not a day late; a due time of yesterday
		// means a whole day was skipped.
		Data.SaveTime("DailyRewardTime", DateTime.Today.AddDays(dueDays));
		ReloadMain();
		int coins = Data.PlayerCoin;
		// The second Claim in the same run must pay nothing, so the balance grows by exactly one
		// day's reward.
		Run("send DailyReward Claim", "send DailyReward Claim");
		Assert.Equal(coins + Get<DailyRewardDialog>("DailyReward").dailyReward[day].rewardAmount, Data.PlayerCoin);
		// The saved streak counter becomes the index of the paid day plus one: 2 after the day 2
		// payment, 1 after a restart.
		Assert.Equal(day + 1, Data.DailyReward);
	}

	[Fact]
	public void TheInfinitySavePointIsResetOnADayAfterAMissedOne()
	{
		StartAtMain();
		Data.PlayerSavePoint = 3;
		// A reset time of yesterday is past due, so selecting an Infinity stage clears the save
		// point first.
		Data.SaveTime("SavePointResetTime", DateTime.Today.AddDays(-1));
		Run("send Main InfinityMode", "wait 1", "send Infinity SelectStage");
		Assert.Equal(0, Data.PlayerSavePoint);
		// The next reset is set to midnight tomorrow, with no extra hour unlike the daily reward.
		Assert.Equal(DateTime.Today.AddDays(1), Data.LoadTime("SavePointResetTime"));
	}

	[Fact]
	public void TheShopSellsItemsAndBoostsAndSavesThem()
	{
		StartAtMain();
		Run("send Main ShopDialogOpen", "wait 1", "send ItemHealPotion Buy");
		ItemsShop potion = Get<ItemsShop>("ItemHealPotion");
		Assert.Equal(1, Data.InventoryItems[0]);
		// The amount text reads owned/max for the item's slot index.
		Assert.Equal("1/" + GameSettings.Items[0].maxAmount, potion.amountText.text);
		Assert.Equal(GameSettings.CoinStart - potion.itemsPrice, Data.PlayerCoin);

		Run("tap TabBoosts", "send BoostRevive Buy");
		BoostsShop revive = Get<BoostsShop>("BoostRevive");
		Assert.True(Data.PlayerBoosts[3]);
		Assert.True(revive.alreadyButton.activeSelf);
		Assert.Equal(GameSettings.DiamondStart - revive.boostsPrice, Data.PlayerDiamond);
		// Purchases are written to PlayerPrefs at once under a name plus index key, with a boolean
		// boost stored as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("InventoryItems_0"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerBoosts_3"));
	}

	[Fact]
	public void APurchaseIsRefusedWithoutTheMoneyOrAtTheMaximum()
	{
		StartAtMain();
		Data.PlayerCoin = 250;
		// 250 coins and two below the cap: the first two buys fill the stock and leave 50 coins,
		// and the third is refused with the max button shown.
		Data.InventoryItems[0] = GameSettings.Items[0].maxAmount - 2;
		ReloadMain();
		Run("send Main ShopDialogOpen", "wait 1", "send ItemHealPotion Buy", "send ItemHealPotion Buy", "send ItemHealPotion Buy");
		Assert.Equal(GameSettings.Items[0].maxAmount, Data.InventoryItems[0]);
		Assert.Equal(50, Data.PlayerCoin);
		Assert.True(Get<ItemsShop>("ItemHealPotion").maxButton.activeSelf);

		// BoostHp is refused and shows its disable button, and the second revive is refused as
		// already owned, so the diamonds drop only by one revive's 5.
		Run("tap TabBoosts", "send BoostHp Buy", "send BoostRevive Buy", "send BoostRevive Buy");
		Assert.False(Data.PlayerBoosts[0]);
		Assert.True(Get<BoostsShop>("BoostHp").disableButton.activeSelf);
		Assert.Equal(GameSettings.DiamondStart - 5, Data.PlayerDiamond);
		// 50 coins left are not enough for the scouter, so neither the inventory nor the balance
		// changes.
		Run("tap TabEquipment", "send EquipScouter Buy");
		Assert.False(Data.InventoryEquipments[3]);
		Assert.Equal(50, Data.PlayerCoin);
	}

	[Fact]
	public void EquipmentIsBoughtWornPreviewedAndTakenOff()
	{
		StartAtMain();
		// The attack before any equipment, to compare with once the aura is worn and again after
		// it is taken off.
		int attack = Data.CalculateAttack();
		Run("send Main ShopDialogOpen", "wait 1", "tap TabEquipment", "send EquipAura Buy", "send EquipAura View", "wait 1");
		PreviewDialog preview = Get<PreviewDialog>("Preview");
		Assert.True(Data.InventoryEquipments[1]);
		// Buying also wears it: the aura slot holds equipment id 1, the same index as in
		// InventoryEquipments.
		Assert.Equal(1, Data.PlayerEquipped[Data.GetEquippedId(EquipmentTypes.Aura)]);
		Assert.Equal(GameSettings.CoinStart - Get<EquipmentShop>("EquipAura").equipmentPrice, Data.PlayerCoin);
		Assert.True(Data.CalculateAttack() > attack);
		Assert.True(Shown("Preview"));
		Assert.Equal("Golden Aura", preview.nameText.text);
		// The preview spawns the aura effect as a child of its preview point, and taking the aura
		// off removes that clone.
		Assert.Equal(preview.previewPoint, GameObject.Find("AuraEffect(Clone)").transform.parent);

		// UnequipAura is the button object that takes the aura off; the shop entry then shows its
		// unequip state.
		Run("send Main PreviewDialogClose", "wait 1", "send UnequipAura Equip");
		Assert.Equal(0, Data.PlayerEquipped[Data.GetEquippedId(EquipmentTypes.Aura)]);
		Assert.True(Get<EquipmentShop>("EquipAura").unequipButton.activeSelf);
		Assert.Equal(attack, Data.CalculateAttack());
		Assert.Null(GameObject.Find("AuraEffect(Clone)"));
	}

	[Fact]
	public void AnUpgradeRaisesItsLevelPriceAndTexts()
	{
		StartAtMain();
		Run("send Main ShopDialogOpen", "wait 1", "tap TabUpgrades");
		UpgradeStatus attack = Get<UpgradeStatus>("UpgradeAttack");
		// Prices double with each level: 200 for Lv.2, 400 for Lv.3, and 200 × 2^9 = 102,400 for
		// Lv.10.
		Assert.Equal("200", attack.priceText.text);
		Run("send UpgradeAttack Upgrade");
		Assert.Equal(2, Data.PlayerStatus[0]);
		// PlayerUpgrade counts upgrades bought, which the upgrade achievement reads.
		Assert.Equal(1, Data.PlayerUpgrade);
		Assert.Equal(GameSettings.CoinStart - 200, Data.PlayerCoin);
		Assert.Equal("Lv.2 - " + Data.ConvertStatus(0), attack.descText.text);
		Assert.Equal("400", attack.priceText.text);
		Assert.Contains("Lv.10 / Price = 102,400", Run("send UpgradeAttack DisplayUpgradeList"));
	}

	[Fact]
	public void AnUpgradeStaysLockedUntilItsStageOrModeIsReachedAndStopsAtTheMax()
	{
		StartAtMain();
		// Plenty of coins and attack already at its max level, so every refusal below comes from a
		// lock or the cap and not from price.
		Data.PlayerCoin = 100000;
		Data.PlayerStatus[0] = GameSettings.PlayerStatus[0].maxlv;
		ReloadMain();
		Run("send Main ShopDialogOpen", "wait 1", "tap TabUpgrades", "send UpgradeSkill3 Upgrade", "send UpgradeMode2 Upgrade", "send UpgradeAttack Upgrade");
		UpgradeSkill skill = Get<UpgradeSkill>("UpgradeSkill3");
		UpgradeMode mode = Get<UpgradeMode>("UpgradeMode2");
		UpgradeStatus attack = Get<UpgradeStatus>("UpgradeAttack");
		// None of the three sends spent anything.
		Assert.Equal(100000, Data.PlayerCoin);
		Assert.Equal("Clear Stage 1 to Unlock", skill.descText.text);
		Assert.Equal("Request Power Lv1", mode.descText.text);
		Assert.True(skill.lockButton.activeSelf && mode.lockButton.activeSelf);
		Assert.Equal("Lv Max", attack.priceText.text);
		Assert.True(attack.disableButton.activeSelf);

		// PlayerStage 2 means stage 1 is cleared; mode 2 then needs mode 1 first, so the order of
		// the sends matters.
		Data.PlayerStage = 2;
		Run("send UpgradeMode1 Upgrade", "send UpgradeMode2 Upgrade", "send UpgradeSkill3 Upgrade");
		Assert.Equal(1, Data.PlayerMode[2]);
		// An unlocked mode sits at level 1, while an upgraded skill goes to level 2.
		Assert.Equal(2, Data.PlayerSkill[3]);

		// Spirit Bomb asks for Ultimate at Lv2: a skill's level, not a mode's.
		UpgradeSkill bomb = Get<UpgradeSkill>("UpgradeSkill2");
		Assert.Equal("Request Ultimate Lv2", bomb.descText.text);
		Run("send UpgradeSkill1 Upgrade", "send UpgradeSkill2 Upgrade");
		Assert.Equal(2, Data.PlayerSkill[2]);
		Assert.Equal("Lv.2 - " + Data.ConvertSkill(2), bomb.descText.text);
	}

	[Fact]
	public void AFreeCoinVideoPaysAfterItEndsThenShowsItsCooldown()
	{
		StartAtMain();
		Run("send Main FreeCoinDialogOpen", "wait 1");
		ActionVideo video = Get<ActionVideo>("FreeCoinVideo");
		Assert.True(video.getButton.activeSelf);
		int reward = int.Parse(video.rewardText.text);
		// The reward is paid only after the video has played out, which the wait covers; the
		// printed line is how the show call is seen.
		Assert.Contains("UnityAds: show video " + video.zoneID, Run("send FreeCoinVideo GetReward", "wait 1"));
		Assert.Equal(GameSettings.CoinStart + reward, Data.PlayerCoin);
		Assert.False(Data.IsReadyTime("VideoRewardTime"));
		Assert.True(video.waitButton.activeSelf);
		// The cooldown counts down from about five minutes as mm:ss, so right after payment it
		// reads 05:xx or 04:xx.
		Assert.Matches("^0[45]:[0-5][0-9]$", video.cooldownText.text);
	}

	[Fact]
	public void NothingHappensBeforeATimerIsDue()
	{
		StartAtMain();
		// Both timers lie in the future, so neither the daily battle nor the video may start.
		Data.SaveTime("DailyBattleTime", DateTime.Now.AddHours(1));
		Data.SaveTime("VideoRewardTime", DateTime.Now.AddMinutes(5));
		// the tournament waits two days after the first start
		string printed = Run("send Main FreeCoinDialogOpen", "wait 1", "send FreeCoinVideo GetReward", "send Main OnDailyBattleMode", "send Main OnTournamentMode", "wait 2");
		// Neither battle mode loaded a level and no coins were paid.
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.True(Shown("FreeCoin"));
		Assert.Equal(GameSettings.CoinStart, Data.PlayerCoin);
		Assert.DoesNotContain("show video", printed);
	}

	[Fact]
	public void AnAchievementIsClaimedOnceItsCountIsReachedThenShownComplete()
	{
		StartAtMain();
		Run("send Main ShopDialogOpen", "wait 1", "tap TabUpgrades", "send UpgradeAttack Upgrade", "send Main ShopDialogClose", "wait 1", "send Main AchievementDialogOpen", "wait 1");
		// Achievement 4 counts upgrades, so the single attack upgrade bought above is enough to
		// claim it.
		Achievement upgrade = Get<Achievement>("Achievement4");
		Assert.True(upgrade.claimButton.activeSelf);
		int coins = Data.PlayerCoin;
		Run("send Achievement4 Claim");
		Assert.Equal(coins + GameSettings.Achievements[4].rewardAmount, Data.PlayerCoin);
		Assert.True(Data.PlayerAchievement[4]);
		// After the claim only the complete button shows, so it cannot be paid a second time.
		Assert.True(upgrade.completeButton.activeSelf);
		Assert.False(upgrade.claimButton.activeSelf);
	}

	[Fact]
	public void AnAchievementIsNotPaidBeforeItsCount()
	{
		StartAtMain();
		// One kill short of the count, so Claim must change nothing.
		Data.PlayerKill = GameSettings.Achievements[1].requestUnlock - 1;
		ReloadMain();
		int coins = Data.PlayerCoin;
		Run("send Main AchievementDialogOpen", "wait 1", "send Achievement1 Claim");
		Assert.Equal(coins, Data.PlayerCoin);
		Assert.False(Data.PlayerAchievement[1]);
		Assert.True(Get<Achievement>("Achievement1").disableButton.activeSelf);
	}

	[Fact]
	public void WhatThePlayerGotIsLoadedBackOnTheNextStart()
	{
		StartAtMain();
		int power = Data.CalculatePowerLevel();
		// Each send leaves something saved: the day 1 streak, a potion, the armor worn at once,
		// and a health upgrade.
		Run("send DailyReward Claim", "send Main ShopDialogOpen", "wait 1", "send ItemHealPotion Buy", "tap TabEquipment", "send EquipArmor Buy", "tap TabUpgrades", "send UpgradeHealth Upgrade");
		int coins = Data.PlayerCoin;
		int hp = Data.CalculateMaxHp();
		Assert.True(hp > Data.CalculateMaxHp(false));
		Assert.True(Data.CalculatePowerLevel() > power);
		power = Data.CalculatePowerLevel();

		Data.IsInit = false;
		// Clearing IsInit makes the Load scene read everything back from storage, and "show"
		// prints a summary that includes the coins.
		Host.Start("Load");
		Assert.Contains("coins: " + coins, Run("wait 6", "show"));
		Assert.Equal(1, Data.InventoryItems[0]);
		Assert.True(Data.InventoryEquipments[2]);
		// The armor slot holds equipment id 2, the same index as in InventoryEquipments.
		Assert.Equal(2, Data.PlayerEquipped[Data.GetEquippedId(EquipmentTypes.Armor)]);
		Assert.Equal(2, Data.PlayerStatus[1]);
		Assert.Equal(1, Data.DailyReward);
		Assert.Equal(hp, Data.CalculateMaxHp());
		Assert.Equal(power, Data.CalculatePowerLevel());
	}

	[Fact]
	public void TheOptionDialogSwitchesMusicSoundAndVibrateForTheLevelAndSavesThem()
	{
		StartAtMain();
		Run("send Main DailyRewardClose", "send Main OptionDialogOpen", "wait 1", "send Option SwitchMusic", "send Option SwitchVibrate");
		Assert.Equal("OFF", Get<tk2dTextMesh>("musicText").text);
		Assert.Equal("ON", Get<tk2dTextMesh>("soundText").text);
		// Settings chosen in the menu must reach the level's audio sources: music muted, sound
		// left on.
		Run("send Main OptionDialogClose", "wait 1", "send Main StoryMode", "wait 1", "send Stage1 Select", "wait 4", "send Level StateControl", "wait 1");
		Level level = Get<Level>("Level");
		Assert.Equal(0, level.music.volume);
		Assert.Equal(1, level.sound.volume);

		// The pause dialog inside the level switches sound off, and that change is saved too.
		Run("key Escape", "wait 1", "send LevelUI ShowOptionDialog", "wait 1", "send optionDialog SwitchSound");
		Assert.Equal(0, level.sound.volume);
		Data.IsInit = false;
		Host.Start("Load");
		Run("wait 6");
		Assert.Equal(0, Data.VolumeMusic);
		Assert.Equal(0, Data.VolumeSound);
		Assert.False(Data.VibrateEnabled);
	}
}
