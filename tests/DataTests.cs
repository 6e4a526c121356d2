/*
 * Checks the static Data class directly, without loading scenes. The tests cover first-start
 * defaults written to PlayerPrefs and read back after Loop.Reset, attack and hp growth with
 * levels, milestones and equipment, shortened number text, and saved times. Each test begins from
 * GameTest's fresh Data fields and its own prefs file, so tests that need defaults call
 * Data.InitData first.
 */
using System;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void FirstStartWritesDefaultsThatTheNextStartReadsBack()
	{
		Data.InitData();
		Assert.Equal(GameSettings.CoinStart, Data.PlayerCoin);
		Assert.Equal(1, Data.PlayerStage);
		Assert.True(Data.InventoryEquipments[0]);
		Assert.False(Data.InventoryEquipments[1]);

		Data.PlayerCoin = 5;
		Data.SavePlayer();
		Loop.Reset();
		// Zeroed before the second InitData, so the 5 asserted next can only come from the saved
		// prefs.
		Data.PlayerCoin = 0;
		Data.InitData();
		Assert.Equal(5, Data.PlayerCoin);
		Assert.Contains("DATA : INIT DATA", Output);
	}

	[Fact]
	public void StatsGrowWithMilestonesAndEquipment()
	{
		Data.InitData();
		int atk = GameSettings.PlayerBaseAtk;
		// The expected attack grows 1 % per level for levels 1 to 10, each step rounded up, then
		// takes a further 10 % at level 10.
		for (int i = 1; i <= 10; i++) {
			atk += Mathf.CeilToInt(atk * 0.01f);
		}
		atk += Mathf.CeilToInt(atk * 0.10f);
		Assert.Equal(atk, Data.CalculateAttack(false, 10));
		Assert.True(Data.CalculateMaxHp(false, 25) > Data.CalculateMaxHp(false, 24) * 1.4f);

		int armor = Array.FindIndex(GameSettings.Equipments, e => e.type == EquipmentTypes.Armor);
		int hp = Data.CalculateMaxHp();
		Data.PlayerEquipped[Data.GetEquippedId(EquipmentTypes.Armor)] = armor;
		Assert.Equal(hp + Mathf.CeilToInt(hp * GameSettings.Equipments[armor].bonusHp / 100f), Data.CalculateMaxHp());

		Data.PlayerStatus[0] = 2;
		Data.PlayerStatus[1] = 1;
		Assert.Equal(2, Data.CalculateStatusLevel());
	}

	[Fact]
	public void NumbersAreShortened()
	{
		Assert.Equal("999", Data.ConvertNumber(999));
		Assert.Equal("1.5k", Data.ConvertNumber(1500));
		Assert.Equal("2m", Data.ConvertNumber(2000000));
	}

	[Fact]
	public void ASavedTimeIsReadyOnlyOnceItHasPassed()
	{
		Data.SaveTime("Timer", DateTime.Now.AddHours(1));
		Assert.False(Data.IsReadyTime("Timer"));
		Data.SaveTime("Timer", DateTime.Now.AddMinutes(-1));
		Assert.True(Data.IsReadyTime("Timer"));
	}
}
