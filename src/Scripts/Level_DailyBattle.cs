/*
 * Runs a once-per-day boss fight with a countdown, a timer and rewards. When the saved setting
 * date differs from today, InitLevel rerolls the day's enemy, power level and reward level and
 * saves them, so every attempt on the same day meets the same boss. After a 3 second delay the
 * boss spawns with that power and a scaled health multiple. Winning pays compounding coins plus 5
 * diamonds and records the next midnight; dying or timing out fails the level after 2.5 seconds.
 */
using UnityEngine;

using System;

public class Level_DailyBattle : Level {
	
	private const string LEVELTITLE = "Daily Battle";
	
	[Header("Dailry Battle")]
	public float battleDuation = 60f;
	public Exp rewardExp;
	/// <summary>
	/// The saved daily pick indexes this array, so changing its length or order changes which boss
	/// a stored pick refers to.
	/// </summary>
	public Enemy[] enemy;
	
	public int baseRewardAmount = 49;
	public float multipleRewrardAmount = 0.02f;
	
	private bool isBattle;
	
	private float battleStartTime;
	private float battleTime;
	
	private int dailyBattle;
	private int dailyBattlePowerLv;
	private int dailyBattleRewardLv;
	
	private int dailyBattleModeMultiple;
	
	private int rewardAmount;
	
	protected override void InitLevel () {
		base.InitLevel();
		
		levelTitle = LEVELTITLE;
		
		// Only the calendar dates are compared, so the roll changes at most once per day however
		// often the level is opened.
		if(UnbiasedTime.Instance.Now().Date != Data.LoadTime("DailyBattleSettingTime").Date) {
			Data.DailyBattle = UnityEngine.Random.Range(0, enemy.Length);
			Data.DailyBattlePowerLv = Data.CalculatePowerLevel();
			Data.DailyBattleRewardLv = Data.CalculateStatusLevel();
			Data.SaveSetting();
			Data.SaveTime("DailyBattleSettingTime", UnbiasedTime.Instance.Now());
		}
		
		dailyBattle = Data.DailyBattle;
		dailyBattlePowerLv = Data.DailyBattlePowerLv;
		dailyBattleRewardLv = Data.DailyBattleRewardLv;
		
		// The result is rounded up, so 12.3 becomes 13.
		dailyBattleModeMultiple = Mathf.CeilToInt(Data.CalcultateMaxModeMultiple());
		
		Debug.Log("Daily BattleSettingTime : " + Data.LoadTime("DailyBattleSettingTime") + " / Battle ID : " + dailyBattle + " / Power Lv : " + dailyBattlePowerLv + " / Reward Lv : " + dailyBattleRewardLv);
		
		player.Stop();
		player.activeBoostItem();
		
		battleStartTime = 3f;
		battleTime = battleDuation;
	}
	
	protected override void InitUI () {
		base.InitUI();
		LevelUI.ShowMessagePanel();
	}
	
	protected override void UpdateLevel () {
		base.UpdateLevel();
		
		if(!isBattle) {
			battleStartTime -= Time.fixedDeltaTime;
			if(isBattleStart()) {
				isBattle = true;
				player.Play();
				
				LevelUI.HideMessagePanel();
				Enemy bossEnemy = enemy[dailyBattle].Spawn(Level.EnemyParent, new Vector3(UnityEngine.Random.Range(750, 1250), 0, 0), Quaternion.identity);
				bossEnemy.setPowerLevel(dailyBattlePowerLv);
				// The mode multiple is capped at 75 before 5 is added: 40 gives 45 and 90 gives
				// 80.
				bossEnemy.setMaxHpMultiple((dailyBattleModeMultiple > 75 ? 75 : dailyBattleModeMultiple) + 5);
			}
		} else if(!isBattleEnd()) {
			// Each ending sets battleTime to 0, which stops this countdown and keeps battleEnd
			// from firing after a win or loss.
			battleTime -= Time.fixedDeltaTime;
			if(isBattleEnd()) {
				battleEnd();
			}
		}
	}
	
	protected override void UpdateUI () {
		base.UpdateUI();
		
		if(!isBattle) {
			LevelUI.SetMessageTitle("Get Ready");
			LevelUI.SetMessageText("Battle start in " + Mathf.Round(battleStartTime).ToString("00") + " !!");
			
			LevelUI.SetInfo("start in " + Mathf.Round(battleStartTime).ToString("00") + " !!");
		} else {
			TimeSpan timeSpan = TimeSpan.FromSeconds(battleTime);
			LevelUI.SetInfo(string.Format ("Battle Time - {0:D2}:{1:D2}",
						timeSpan.Minutes,
						timeSpan.Seconds));
		}
	}
	
	protected bool isBattleStart () {
		return battleStartTime <= 0f;
	}
	
	protected bool isBattleEnd () {
		return battleTime <= 0f;
	}
	
	protected override void enemyDie () {
		battleTime = 0f;
		LevelUI.SetMessageTitle("You Win !!");
		LevelUI.SetMessageText("you are winner of the day.");
		LevelUI.ShowMessagePanel();
		
		DateTime newDay = UnbiasedTime.Instance.Now().AddDays(1);
		// This is midnight at the start of tomorrow, saved under DailyBattleTime.
		DateTime date = new DateTime(newDay.Year, newDay.Month, newDay.Day, 0, 0, 0);
		Data.SaveTime("DailyBattleTime", date);
		Debug.Log("Next Daily BattleTime : " + date);

		rewardAmount = baseRewardAmount;
		// The reward compounds once per reward level with ceiling rounding. At a base of 49 and
		// 2%, level 1 gives 49 + 1 = 50 and level 2 gives 50 + 1 = 51; level 0 pays the base.
		for(int i = 1; i <= dailyBattleRewardLv; i++) {
			rewardAmount += Mathf.CeilToInt(rewardAmount * multipleRewrardAmount);
		}
		Level.coin += rewardAmount;
		Level.diamond += 5;
		LevelUI.SetCoin(Level.coin);
		LevelUI.SetDiamond(Level.diamond);
		
		Transform coinTF = LevelUI.GetCoinTransform();
		Transform diamondTF = LevelUI.GetDiamondTransform();
		rewardExp.Spawn(coinTF, coinTF.position, coinTF.rotation);
		rewardExp.Spawn(diamondTF, diamondTF.position, diamondTF.rotation);
		
		player.Lock();
		player.Stop();
		music.Stop();
		Invoke("CompleteLevel", 2.5f);
	}
	
	protected override void playerHit () {
		player.increasePower();
	}
	
	protected override void playerHitSuccess () {
		player.increaseCombo();
	}
	
	protected override void playerDie () {
		battleTime = 0f;
		LevelUI.SetMessageTitle("You Lose !!");
		LevelUI.SetMessageText("Please try again");
		LevelUI.ShowMessagePanel();
		
		player.Lock();
		player.Stop();
		music.Stop();
		Invoke("FailLevel", 2.5f);
	}
	
	protected void battleEnd () {
		battleTime = 0f;
		LevelUI.SetMessageTitle("Time Up !!");
		LevelUI.SetMessageText("Please try again");
		LevelUI.ShowMessagePanel();
		
		player.Lock();
		player.Stop();
		music.Stop();
		Invoke("FailLevel", 2.5f);
	}
}
