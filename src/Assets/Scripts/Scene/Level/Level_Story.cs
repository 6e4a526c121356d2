/*
 * Runs a numbered story stage. The one-based Data.StageSelect picks an entry in levels, and its
 * waves are fought in turn, starting at Data.WaveSelect. The spawn countdown in UpdateLevel
 * releases one enemy at a time. Kills pass through enemyDie to CheckWave, which may record a
 * battle quest and then either starts the next wave or finishes the stage. Finishing adds a time
 * bonus and records progress in Data, while dying records only the wave reached. Both paths
 * schedule a scene change 2.5 seconds later.
 */
using UnityEngine;

public class Level_Story : Level 
{
	#region Variable

	[SerializeField]
	[Header("Enemies Setting")]
	protected Levels[] levels;

	[SerializeField]
	protected int level;
	[SerializeField]
	protected int wave;
	[SerializeField]
	protected int order;
	[SerializeField]
	protected int wavekill;
	[SerializeField]
	protected float nextSpwanTime;

	[System.Serializable]
	public class Waves
	{
		public bool				waveShow;

		public bool				battleQuestUnlock;
		public int				battleQuestId;

		public Enemy[]			enemy;
		[Range(0.1f,50)]
		public float			minNextSpawnTime;
		[Range(0.1f,50)]
		public float			maxNextSpwanTime;
	}

	[System.Serializable]
	public class Levels
	{
		public bool				levelShow;

		public GameObject		levelEffect;
		public AudioClip		levelMusic;
		
		public Waves[]			waves;
	}

	private bool isBattle;

	#endregion

	#region Level

	protected override void InitLevel()
	{
		base.InitLevel();

		levelTitle = "Level " + Data.StageSelect.ToString("D2");

		// Stage 1 maps to levels[0]; any stage past the array sends the player back to Main.
		level = Data.StageSelect - 1;

		if (level >= levels.Length)
		{
			Debug.Log ("No level data !!");

			loadSceneName = "Main";
			LoadScene ();
			// Returning here skips the effect, music, animations and spawn countdown for a missing
			// stage.
			return;
		}

		if (levels [level].levelEffect != null) {
			levels [level].levelEffect.SetActive (true);
		}

		levelMusic = levels [level].levelMusic;
		wave = Data.WaveSelect;

		// Animation state names use the stage number padded to two digits, such as stage03 for
		// stage 3.
		stage.Play ("stage"+Data.StageSelect.ToString("D2"));
		background.Play ("bg"+Data.StageSelect.ToString("D2"));

		player.activeBoostItem ();

		nextSpwanTime = 3f;
    }
	protected override void InitUI()
	{
		base.InitUI();

		LevelUI.ShowMessagePanel();
	}
	protected override void UpdateLevel()
	{
		base.UpdateLevel();

		if (!isReadySpawn()) 
		{
			nextSpwanTime -= Time.fixedDeltaTime;
			if (isReadySpawn()) 
			{
				enemySpawn ();
			}
		}
	}
	protected override void UpdateUI()
	{
		base.UpdateUI();

		if (!isBattle) 
		{
			LevelUI.SetMessageTitle ("Wave "+(wave+1));
			LevelUI.SetMessageText ("wave "+(wave+1)+" start in "+Mathf.Round(nextSpwanTime).ToString("00") + " !!");
			// Shows one-based progress, such as "Wave 2 / 5".
			LevelUI.SetInfo ("Wave "+(wave+1) + " / "+levels[level].waves.Length);
		}
	}

	protected bool isReadySpawn()
	{
		return nextSpwanTime <= 0;
	}

	protected void CheckWave()
	{
		if (wavekill < levels [level].waves [wave].enemy.Length)
			return;

		// The quest is recorded before checking for another wave, so the final wave can unlock one
		// too.
		if (levels [level].waves [wave].battleQuestUnlock) 
		{
			Data.UpdateBattleQuest(levels [level].waves [wave].battleQuestId);
		}

		int i = wave + 1;
		if (i < levels [level].waves.Length)
		{
			wave = i;
			order = 0;
			wavekill = 0;

			nextSpwanTime = 3f;

			isBattle = false;
			LevelUI.ShowMessagePanel();
		}
		else 
		{
			allEnemyDie ();
		}
	}
	protected override void CalculateBonusScore()
	{
		base.CalculateBonusScore();

		// Whole seconds since startTime, rounded up. A 100.2-second run counts as 101, giving a
		// bonus of (720 - 101) * 10 = 6190. Runs longer than 720 seconds give a negative bonus.
		int usedTime = Mathf.CeilToInt(Time.timeSinceLevelLoad - startTime);
		int timeBonus = (720 - usedTime) * 10;
		score += timeBonus;
	}

	protected void enemySpawn()
	{
		if (levels [level].waves.Length <= 0) 
		{
			Debug.Log ("No wave data in : Level - " + id + " !!");
			player.Stop ();
			return;
		}
		if (levels [level].waves [wave].enemy.Length <= 0) 
		{
			Debug.Log ("No enemy data in : Level - " + id + " / wave " + (wave + 1) + " !!");
			player.Stop ();
			return;
		}

		if (!isBattle) 
		{
			isBattle = true;
			LevelUI.HideMessagePanel();
		}

		// Each later spawn is pushed further along x: 1000 plus 50–99 per earlier spawn in the
		// wave.
		levels [level].waves [wave].enemy [order].Spawn (EnemyParent, new Vector3(1000+(Random.Range(50,100)*order),0,0), Quaternion.identity);
		order++;

		if (order < levels [level].waves [wave].enemy.Length)
		{
			nextSpwanTime = Random.Range (levels [level].waves [wave].minNextSpawnTime, levels [level].waves [wave].maxNextSpwanTime);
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
		player.Lock ();
		player.Stop ();
		music.Stop ();

		CalculateBonusScore ();

		// The wave reached is stored in WaveSelect as well as passed to UpdatePlayerWave.
		Data.WaveSelect = wave;

		Data.UpdatePlayerWave (wave);
		Data.UpdatePlayerScore (score);
		Data.UpdatePlayerStage ();

		Invoke ("CompleteLevel",2.5f);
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
		player.Lock();
		player.Stop ();
		music.Stop();

		// On death only the wave is written; score and stage progress are left unchanged.
		Data.WaveSelect = wave;
		Data.UpdatePlayerWave (wave);

		Invoke("FailLevel",2.5f);
	}

	#endregion
}
