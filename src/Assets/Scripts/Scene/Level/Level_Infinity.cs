/*
 * Runs a wave-by-wave mode. Enemies from the current entry of waves spawn one at a time on a
 * countdown, and kills are counted toward that wave; clearing every enemy moves play to the next
 * wave. UpdateLevel drives two timers from Time.fixedDeltaTime: the spawn countdown, and a battle
 * clock that starts once the wave's first enemy appears. The run ends when the last wave is
 * cleared, the player dies, or the clock runs out. Each ending locks the player, stops the music,
 * adds the run counters to Data and schedules a scene change 2.5 seconds later.
 */
using UnityEngine;

public class Level_Infinity : Level
{
	#region Variable

	[Header("Enemies Setting")]
	[SerializeField]
	protected Waves[] waves;

	/// <summary>
	/// Zero-based index into waves, starting from Data.WaveSelect, so that value must be a valid
	/// index before InitLevel reads waveTime.
	/// </summary>
	[SerializeField]
	protected int wave;
	[SerializeField]
	protected int order;
	/// <summary>
	/// Kills in the current wave; CheckWave clears the wave when this reaches its enemy count.
	/// </summary>
	[SerializeField]
	protected int wavekill;
	[SerializeField]
	protected float nextSpwanTime;

	[System.Serializable]
	public class Waves
	{
		public bool				waveShow;
		public bool				savePoint;

		public Enemy[]			enemy;
		[Range(0.1f,50)]
		public float			minNextSpawnTime;
		[Range(0.1f,50)]
		public float			maxNextSpwanTime;
		public float			waveTime = 30;
	}

	private bool isBattle;
	private float battleTime;

	#endregion

	#region Level

	protected override void InitLevel()
	{
		base.InitLevel();

		levelTitle = "Infinity";

		player.activeBoostItem ();

		wave = Data.WaveSelect;

		nextSpwanTime = 5f;
		battleTime = waves [wave].waveTime;
    }
	protected override void InitUI()
	{
		base.InitUI();

		LevelUI.ShowMessagePanel();
	}
	protected override void UpdateLevel()
	{
		base.UpdateLevel();

		// The countdown runs only while it is positive, so enemySpawn fires once when it crosses
		// zero; at 0.02 per step, 5 seconds takes 250 updates.
		if (!isReadySpawn()) 
		{
			nextSpwanTime -= Time.fixedDeltaTime;
			if (isReadySpawn()) 
			{
				enemySpawn ();
			}
		}

		// The clock ticks only after enemySpawn sets isBattle, so the pre-wave countdown does not
		// use up waveTime.
		if (!isBattleEnd () && isBattle) 
		{
			battleTime -= Time.fixedDeltaTime;
			if (isBattleEnd ()) 
			{
				battleEnd ();
			}
		}
	}
	protected override void UpdateUI()
	{
		base.UpdateUI();

		if (!isBattle) 
		{
			LevelUI.SetMessageTitle (waves[wave].savePoint ? "Save Point !!" : "Wave "+(wave+1));
			LevelUI.SetMessageText ("wave "+(wave+1)+" start in "+Mathf.Round(nextSpwanTime).ToString("00") + " !!");

			LevelUI.SetInfo ("Wave "+(wave+1));
			LevelUI.SetInfo2 ("");
		}
		else 
		{
			LevelUI.SetInfo2 (battleTime.ToString("n1"));
		}
	}

	protected bool isReadySpawn()
	{
		return nextSpwanTime <= 0;
	}
	protected bool isBattleEnd()
	{
		return battleTime <= 0;
	}

	protected void CheckWave()
	{
		// Returns early until every enemy of this wave has been killed.
		if (wavekill < waves [wave].enemy.Length)
			return;

		int i = wave + 1;
		if (i < waves.Length)
		{
			wave = i;
			order = 0;
			wavekill = 0;

			nextSpwanTime = 5f;
			battleTime = waves [wave].waveTime;

			isBattle = false;

			if (waves [wave].savePoint) 
			{
				SetSavePoint ();
			}
			LevelUI.ShowMessagePanel();
		}
		else 
		{
			allEnemyDie ();
		}
	}

	protected void SetSavePoint()
	{
		// Only raises the stored save point and writes only when it changes.
		if (Data.PlayerSavePoint < wave) 
		{
			Data.PlayerSavePoint = wave;
			Data.SavePlayer ();
		}
	}
	
	protected void enemySpawn()
	{
		if (waves.Length <= 0) 
		{
			Debug.Log ("No wave data");
			player.Stop ();
			return;
		}
		if (waves [wave].enemy.Length <= 0) 
		{
			Debug.Log ("No enemy data in : Wave " + (wave + 1) + " !!");
			player.Stop ();
			return;
		}

		if (!isBattle) 
		{
			isBattle = true;
			LevelUI.HideMessagePanel();
		}

		// Integer Random.Range excludes its max, so order 2 spawns at x 1100–1198, further out
		// than earlier enemies.
		waves [wave].enemy [order].Spawn (EnemyParent, new Vector3(1000+(Random.Range(50,100)*order),0,0), Quaternion.identity);
		order++;

		// After the last enemy the countdown stays at or below zero, so nothing spawns until
		// CheckWave resets it.
		if (order < waves [wave].enemy.Length)
		{
			nextSpwanTime = Random.Range (waves [wave].minNextSpawnTime, waves [wave].maxNextSpwanTime);
		}
	}
	protected override void enemyDie()
	{
		score += player.getCombo () * 10;
		kill += 1;
		wavekill++;

		CheckWave ();
	}
	protected void allEnemyDie()
	{
		// Zeroing battleTime stops UpdateLevel's clock, so battleEnd is not also triggered.
		battleTime = 0;
		player.Lock ();
		player.Stop ();
        music.Stop();

		Data.PlayerKill += kill;
		Data.PlayerTap += tap;
		Data.PlayerUltimate += ultimate;

		Data.UpdatePlayerWave(wave);
		Data.UpdatePlayerScore (score);
		
		Invoke("CompleteLevel",2.5f);
	}

	protected override void playerAction(PlayerActions action)
	{
		if (action == PlayerActions.Attack)
		{
			tap++;
		}
		else if (action == PlayerActions.SkillUltimate)
		{
			ultimate++;
		}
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
		battleTime = 0;
		player.Lock();
		player.Stop ();
		music.Stop();

		Data.PlayerKill += kill;
		Data.PlayerTap += tap;
		Data.PlayerUltimate += ultimate;

		Data.PlayerDeath += 1;

		Data.UpdatePlayerWave(wave);
		Data.UpdatePlayerScore (score);
		
		Invoke("FailLevel",2.5f);
	}

	protected void battleEnd()
	{
		battleTime = 0;
		LevelUI.SetMessageTitle ("Time Up !!");
		LevelUI.SetMessageText ("Please try again");
		LevelUI.ShowMessagePanel ();

		player.Lock();
		player.Stop ();
        music.Stop();

		Data.PlayerKill += kill;
		Data.PlayerTap += tap;
		Data.PlayerUltimate += ultimate;

		Data.UpdatePlayerWave(wave);
		Data.UpdatePlayerScore (score);

		Invoke("FailLevel",2.5f);
	}
	#endregion
}
