/*
 * Runs a timed fight against the single enemy configured for the selected stage. UpdateLevel
 * counts down a 3 second start delay, then starts the player, hides the message panel and spawns
 * the enemy. After that it counts down battleTime and calls battleEnd at zero. Killing the enemy
 * pays the stage's coin or diamond reward, while dying or timing out fails the level; each ending
 * locks the player, stops the music and invokes the result after 2.5 seconds.
 */
using UnityEngine;

using System;

public class Level_BattleQuest : Level {
	
	private const string LEVELTITLE = "Battle Quest";
	
	[Header("Battle Quest")]
	public float battleDuation = 150f;
	public Exp rewardExp;
	public Enemy enemy;
		
	private bool isBattle;
	private float battleStartTime;
	private float battleTime;
	private MoneyTypes rewardType;
	private int rewardAmount;
	
	protected override void InitLevel () {
		base.InitLevel();
		
		levelTitle = LEVELTITLE;
		enemy = GameSettings.BattleQuests[Data.StageSelect].enemy;
		
		// The player stays stopped during the countdown and starts when the battle begins.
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
				enemy.Spawn(Level.EnemyParent, new Vector3(UnityEngine.Random.Range(750, 1250), 0, 0), Quaternion.identity);
			}
		} else if(!isBattleEnd()) {
			// This only ticks while time remains. Each ending sets battleTime to 0, so after a win
			// or loss this branch stops and battleEnd is not reached.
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
			// The countdown is rounded: 2.6 seconds left shows as 03.
			LevelUI.SetMessageText("Battle start in " + Mathf.Round(battleStartTime).ToString("00") + " !!");
			
			LevelUI.SetInfo("start in " + Mathf.Round(battleStartTime).ToString("00") + " !!");
		} else {
			// For example, 150 seconds left displays as Battle Time - 02:30.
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
		rewardType = GameSettings.BattleQuests[Data.StageSelect].rewardType;
		rewardAmount = GameSettings.BattleQuests[Data.StageSelect].rewardAmount;
		// Reward types other than Coin or Diamond add nothing here.
		if(rewardType == MoneyTypes.Coin) {
			Level.coin += rewardAmount;
			LevelUI.SetCoin(Level.coin);
			Transform coinTF = LevelUI.GetCoinTransform();
			rewardExp.Spawn(coinTF, coinTF.position, coinTF.rotation);
		} else if(rewardType == MoneyTypes.Diamond) {
			Level.diamond += rewardAmount;
			LevelUI.SetDiamond(Level.diamond);
			Transform diamondTF = LevelUI.GetDiamondTransform();
			rewardExp.Spawn(diamondTF, diamondTF.position, diamondTF.rotation);
		}
		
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
