/*
 * Runs a fixed number of one-enemy rounds against a shuffled roster, with each enemy scaled to the
 * player's power level and a capped health multiple. InitLevel sets the next tournament time two
 * days ahead, reads the power, reward and mode levels from Data, and shuffles enemy. UpdateLevel
 * counts down to each round and spawns enemy[round]. Each kill goes to CheckTournament, which
 * queues the next round or, after battleRound rounds, pays coins and diamonds and completes the
 * level. enemy must hold at least battleRound entries.
 */
using UnityEngine;

public class Level_Tournament : Level
{
	#region Variable
	private const string LEVELTITLE = "Tournament";

	public Exp rewardExp;

	[Header("Tournament")]
	public int battleRound = 5;

	public Enemy[] enemy;

	private int round;
	private bool isBattle;
	private float battleStartTime;

	private int tournamentPowerLv;
	private int tournamentRewardLv;

	private int tournamenModeMultiple;

	public int baseRewardAmount = 49;
	public float multipleRewrardAmount = 0.02f;
	private int rewardAmount;

	#endregion

	#region Level

	protected override void InitLevel()
	{
		base.InitLevel();

		levelTitle = LEVELTITLE;

		// The next tournament time is saved at the start, whatever the outcome, as two days after
		// UnbiasedTime's current time.
		Data.SaveTime("TournamentTime",UnbiasedTime.Instance.Now().AddDays(2));

		tournamentPowerLv = Data.CalculatePowerLevel();
		tournamentRewardLv = Data.CalculateStatusLevel();
		tournamenModeMultiple = Mathf.CeilToInt(Data.CalcultateMaxModeMultiple());

		Debug.Log ("Next TournamentTime : "+Data.LoadTime("TournamentTime") +" Power Lv : "+tournamentPowerLv+" / Reward Lv : "+tournamentRewardLv);

		//Shuffle Array
		for (int i = 0; i < enemy.Length; ++i)
		{
			Enemy tmp = enemy [i];
			// Integer Random.Range excludes its max, so r lies in i..Length-1 and each slot is
			// swapped with itself or a later slot, as in a Fisher–Yates shuffle.
			int r = Random.Range (i, enemy.Length);

			enemy [i] = enemy [r];
			enemy [r] = tmp;
		}
		player.Stop ();
		player.activeBoostItem ();

		battleStartTime = 5f;
    }
	protected override void InitUI()
	{
		base.InitUI();

		LevelUI.ShowMessagePanel();
	}
	protected override void UpdateLevel()
	{
		base.UpdateLevel();

		if (!isBattle) 
		{
			battleStartTime -= Time.fixedDeltaTime;
			if (isBattleStart ()) 
			{
				isBattle = true;
				player.Play ();
				LevelUI.HideMessagePanel ();
				LevelUI.SetInfo ("Round "+(round + 1)+" / "+battleRound);

				Enemy _enemy = enemy[round].Spawn (EnemyParent, new Vector3(Random.Range(750,1250),0,0), Quaternion.identity);
				_enemy.setPowerLevel(tournamentPowerLv);
				// The mode multiple is capped at 70, then 2–11 is added; a mode multiple of 85
				// yields 72–81.
				_enemy.setMaxHpMultiple((tournamenModeMultiple > 70 ? 70 : tournamenModeMultiple) + Random.Range(2,12));
			}
		}
	}
	protected override void UpdateUI()
	{
		base.UpdateUI();

		if (!isBattle) 
		{
			LevelUI.SetMessageTitle ("Round "+(round+1));
			LevelUI.SetMessageText ("Battle start in "+Mathf.Round(battleStartTime).ToString("00") + " !!");
			LevelUI.SetInfo ("start in "+Mathf.Round(battleStartTime).ToString("00") + " !!");
		}
	}

	protected bool isBattleStart()
	{
		return battleStartTime <= 0;
	}

	protected void CheckTournament()
	{
		int i = round + 1;
		// round is zero-based, so with battleRound 5 the fifth kill reaches the else branch.
		if (i < battleRound)
		{
			round = i;
			battleStartTime = 5f;

			isBattle = false;

			LevelUI.ShowMessagePanel();
		}
		else 
		{
			allEnemyDie ();
		}
	}
	protected override void enemyDie()
	{
		// The player stays stopped between rounds until UpdateLevel calls Play for the next one.
		player.Stop ();
		CheckTournament ();
	}
	protected void allEnemyDie()
	{
		LevelUI.SetMessageTitle ("You Win !!");
		LevelUI.SetMessageText ("you are champion.");
		LevelUI.ShowMessagePanel();

		rewardAmount = baseRewardAmount;
		// Each reward level adds multipleRewrardAmount of the running total, rounded up. With the
		// defaults, level 2 gives 49 → 50 → 51, and level 0 leaves 49.
		for (int i = 1; i <= tournamentRewardLv; ++i) 
		{
			rewardAmount += Mathf.CeilToInt(rewardAmount * multipleRewrardAmount);
		}

		coin += rewardAmount;
		diamond += 25;

		LevelUI.SetCoin (coin);
		LevelUI.SetDiamond (diamond);

		Transform coinItem = LevelUI.GetCoinTransform();
		Transform diamondItem = LevelUI.GetDiamondTransform();

		// The reward effects spawn at the coin and diamond counters' positions.
		rewardExp.Spawn (coinItem, coinItem.position, coinItem.rotation);
		rewardExp.Spawn (diamondItem, diamondItem.position, diamondItem.rotation);

		player.Lock();
		player.Stop ();
        music.Stop();
		
		Invoke("CompleteLevel",2.5f);
	}

	protected override void playerHit()
	{
		player.increasePower ();
	}
	protected override void playerHitSuccess()
	{
		player.increaseCombo ();
	}
	protected override void playerDie()
	{
		LevelUI.SetMessageTitle ("You Lose !!");
		LevelUI.SetMessageText ("Please try again");
		LevelUI.ShowMessagePanel ();

		player.Lock();
		player.Stop ();
        music.Stop();
		
		Invoke("FailLevel",2.5f);
	}

	#endregion
}
