/*
 * Runs one stage. It resets the shared per-run counters, spawns the player hidden, wires the four
 * on-screen buttons, and steps through a state machine kept in a static int. Awake initialises
 * data and then UI, Start switches to ready and plays the level music, and StateControl advances
 * the state when Escape is pressed. Update turns button hold times into player actions, while
 * FixedUpdate scrolls the parallax only during play. Static accessors and forwarding methods let
 * other objects reach the live instance, whose empty virtual hooks a subclass can override.
 */
using UnityEngine;
using System.Collections;

public class Level : MonoBehaviour
{
	/// <summary>
	/// Set in InitLevel; every static member that dereferences it fails if called before any Level
	/// has run Awake.
	/// </summary>
	private static Level instance;
	
	[Header("Level Setting")]
	[SerializeField] protected string levelTitle = "Level ??";
	protected string loadSceneName;
	
	[SerializeField] protected Transform environment;
	[SerializeField] protected Transform parallax;
	[SerializeField] protected tk2dSpriteAnimator stage;
	[SerializeField] protected tk2dSpriteAnimator background;
	[SerializeField] protected Player player;
	
	[Header("Controller")]
	[SerializeField] protected tk2dUIItem leftControl;
	[SerializeField] protected tk2dUIItem rightControl;
	[SerializeField] protected tk2dUIItem specialControl;
	[SerializeField] protected tk2dUIItem strikeControl;
	[SerializeField] protected bool leftControlPress = false;
	[SerializeField] protected bool rightControlPress = false;
	protected float leftControlPressTime = 0;
	protected float rightControlPressTime = 0;
	protected float LRControlPressTime = 0;
	
	[Header("Audio")]
	public AudioSource music;
	public AudioSource sound;
	public AudioClip levelMusic;
	public AudioClip completeMusic;
	public AudioClip failMusic;
	
	[Header("Parent")]
	public Transform enemyParent;
	public Transform effectParent;
	public Transform fireParent;
	public Transform itemParent;
	
	public static Transform PlayerTarget;
	public static Player Player { get { return instance.player; } }
	public static Transform EnemyParent { get { return instance.enemyParent; } }
	public static Transform EffectParent { get { return instance.effectParent; } }
	public static Transform FireParent { get { return instance.fireParent; } }
	public static Transform ItemParent { get { return instance.itemParent; } }
	
	/// <summary>
	/// Static counters survive scene loads, which is why InitLevel zeroes them for each new run.
	/// </summary>
	public static int id;
	public static int coin;
	public static int diamond;
	public static int kill;
	public static int tap;
	public static int ultimate;
	public static int score;
	public static float direction;
	public static float startTime;
	public static float levelTime;
	
	protected static int LEVEL_IDLE = 0;
	protected static int LEVEL_READY = 1;
	protected static int LEVEL_PLAY = 2;
	protected static int LEVEL_PAUSED = 3;
	protected static int LEVEL_COMPLETED = 4;
	protected static int LEVEL_FAIL = 5;
	
	/// <summary>
	/// Because state is static, the isLevel queries answer for whichever Level last changed it.
	/// </summary>
	protected static int state;
	
	private void Awake()
	{
		InitLevel();
		// InitUI reads coin, diamond and score, so it must run after InitLevel has reset them.
		InitUI();
	}
	
	protected virtual void InitLevel()
	{
		instance = this;
		
		id = Data.StageSelect;
		coin = 0;
		diamond = 0;
		kill = 0;
		tap = 0;
		ultimate = 0;
		score = 0;
		
		// The field is replaced with the object Spawn returns, placed 250 units left of this
		// transform; it stays inactive until StartLevel.
		player = player.Spawn(transform, Vector3.left * 250 , Quaternion.identity);
		player.gameObject.SetActive(false);
		
		leftControl.OnDown += OnLeftControlDown;
		leftControl.OnRelease += OnLeftControlRelease;
		rightControl.OnDown += OnRightControlDown;
		rightControl.OnRelease += OnRightControlRelease;
		specialControl.OnRelease += OnSpecialControlRelease;
		strikeControl.OnRelease += OnStrikeControlRelease;
		
		UM_AdManager.HideBanner(Data.AdsBannerId);
	}
	
	protected virtual void InitUI()
	{
		LevelUI.SetTitle(levelTitle);
		LevelUI.SetCoin(coin);
		LevelUI.SetDiamond(diamond);
		LevelUI.SetScore(score);
		LevelUI.ShowStartDialog();
	}
	
	private void Start()
	{
		state = LEVEL_READY;
		
		PlayMusic();
	}
	
	private void Update()
	{
		// Volumes are re-read every frame, so changes to the stored settings apply without
		// reloading.
		music.volume = Data.VolumeMusic;
		sound.volume = Data.VolumeSound;
		
		UpdateControl();
	}
	
	private void FixedUpdate()
	{
		// FixedUpdate does not run while timeScale is 0, and this check also stops scrolling in
		// the ready, completed and fail states.
		if(state == LEVEL_PLAY)
		{
			UpdateLevel();
			UpdateUI();
		}
	}
	
	protected virtual void UpdateLevel()
	{
		// The parallax moves against direction by 10 units per physics step: direction 1 shifts it
		// 10 left each step, and direction 0 leaves it still.
		parallax.localPosition = new Vector3(parallax.localPosition.x - direction * 10, 0, 0);
	}
	
	protected virtual void UpdateUI()
	{
		
	}

	protected virtual void UpdateControl()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			StateControl();
		}
		
		// Once both buttons have been held together, LRControlPressTime stays above zero even
		// after one is let go. This branch therefore keeps running until the right release, the
		// special button or the strike button resets it. The timers use deltaTime, so they do not
		// advance while paused.
		if((leftControlPress && rightControlPress) || LRControlPressTime > 0)
		{
			LRControlPressTime += Time.deltaTime;
			if(LRControlPressTime > 0.55f)
			{
				player.Action(PlayerActions.SkillUltimateCharge, false);
			}
		}
		else if(leftControlPress)
		{
			leftControlPressTime += Time.deltaTime;
			// A single hold longer than 0.25 s becomes guard on the left side or charge on the
			// right side; shorter presses are resolved on release.
			if(leftControlPressTime > 0.25f)
			{
				player.Action(PlayerActions.Guard, false);
			}
		}
		else if(rightControlPress)
		{
			rightControlPressTime += Time.deltaTime;
			if(rightControlPressTime > 0.25f)
			{
				player.Action(PlayerActions.Charge, false);
			}
		}
	}
	
	private void OnLeftControlDown()
	{
		// Pressing one side first cancels the held action of the other side.
		player.Action(PlayerActions.ChargeCancel, true);
		leftControlPress = true;
	}
	
	private void OnRightControlDown()
	{
		player.Action(PlayerActions.GuardCancel, true);
		rightControlPress = true;
	}
	
	private void OnLeftControlRelease()
	{
		player.Action(PlayerActions.GuardCancel, true);
		// Releasing left clears both press flags but keeps LRControlPressTime, so a combined hold
		// still resolves on the right release.
		rightControlPress = false;
		leftControlPress = false;
		leftControlPressTime = 0;
	}
	
	private void OnRightControlRelease()
	{
		// Release outcomes: both held 0.3 s gives SkillFire, both held 0.7 s gives SkillUltimate,
		// right alone for 0.4 s cancels the charge, and right alone for 0.1 s is a plain Attack.
		if(LRControlPressTime > 0)
		{
			if(LRControlPressTime > 0.55f)
			{
				player.Action(PlayerActions.SkillUltimate, true);
			}
			else
			{
				player.Action(PlayerActions.SkillFire, false);
			}
		}
		else if(rightControlPressTime > 0.25f)
		{
			player.Action(PlayerActions.ChargeCancel, true);
		}
		else
		{
			player.Action(PlayerActions.Attack, false);
		}
		
		leftControlPress = false;
		rightControlPress = false;
		rightControlPressTime = 0;
		LRControlPressTime = 0;
	}
	
	private void OnSpecialControlRelease()
	{
		// Clears every hold so no charge or guard continues after the special move.
		leftControlPress = false;
		leftControlPressTime = 0;
		rightControlPress = false;
		rightControlPressTime = 0;
		LRControlPressTime = 0;
		
		player.Action(PlayerActions.ChargeCancel, false);
		player.Action(PlayerActions.GuardCancel, false);
		player.Action(PlayerActions.SkillSpiritBomb, false);
	}
	
	private void OnStrikeControlRelease()
	{
		leftControlPress = false;
		leftControlPressTime = 0;
		rightControlPress = false;
		rightControlPressTime = 0;
		LRControlPressTime = 0;
		
		LevelUI.HideStrikeButton();
		player.Action(PlayerActions.ChargeCancel, false);
		player.Action(PlayerActions.GuardCancel, false);
		player.Action(PlayerActions.SkillBlinkStrike, true);
	}
	
	public static void Vibrate()
	{
		if(Data.VibrateEnabled) Handheld.Vibrate();
	}
	
	public static void Shake(float duration, float richter = 10)
	{
		instance.StartCoroutine(Shaking(duration, richter));
	}
	
	private static IEnumerator Shaking(float duration, float richter)
	{
		float softTime = duration / 2;
		// factor is how much richter drops per physics step so that it reaches 0 over the second
		// half. For example, duration 1 s with a 0.02 s step gives softTime 0.5 and factor
		// richter/25, so a richter of 10 falls by 0.4 per step for 25 steps.
		float factor = richter / (softTime / Time.fixedDeltaTime);

		while(duration > 0)
		{
			instance.environment.transform.localPosition = Random.insideUnitCircle * richter;
			duration -= Time.fixedDeltaTime;
			// The shake keeps full strength while more than half of the duration remains, then
			// fades.
			richter -= (softTime > duration? factor : 0);
			yield return new WaitForFixedUpdate();
		}
		
		instance.environment.transform.localPosition = Vector3.zero;
	}
	
	public static void PlayMusic(AudioClip clip = null)
	{
		instance.music.Stop();
		// Passing no clip plays the level's own music; the completion and failure paths pass their
		// own clips.
		instance.music.clip = (clip == null)? instance.levelMusic : clip;
		instance.music.Play();
	}
	
	public static void StopMusic()
	{
		instance.music.Stop();
	}
	
	public static bool isLevelPlay()
	{
		return state == LEVEL_PLAY;
	}
	
	public static bool isLevelPaused()
	{
		return state == LEVEL_PAUSED;
	}
	
	public static bool isLevelComplete()
	{
		return state == LEVEL_COMPLETED;
	}
	
	public static bool isLevelFail()
	{
		return state == LEVEL_FAIL;
	}

	public void StateControl()
	{
		if(state == LEVEL_READY)
		{
			StartLevel();
		}
		else if(state == LEVEL_PLAY)
		{
			PauseLevel();
		}
		else if(state == LEVEL_PAUSED)
		{
			ResumeLevel();
		}
		else if(state == LEVEL_COMPLETED)
		{
			// A completed level returns to the Main scene, and a failed one reloads through the
			// Load scene.
			ExitLevel();
		}
		else if(state == LEVEL_FAIL)
		{
			RestartLevel();
		}
	}
	
	public void StateDebug()
	{
		if(state == LEVEL_READY) StartLevel();
		else if(state == LEVEL_PLAY)
		{
			// Pauses by time scale alone, without locking the player or switching dialogs as
			// PauseLevel does.
			state = LEVEL_PAUSED;
			Time.timeScale = 0f;
		}
		else if(state == LEVEL_PAUSED)
		{
			state = LEVEL_PLAY;
			Time.timeScale = 1f;
		}
		else if(state == LEVEL_COMPLETED)
		{
			
		}
	}
	
	protected void StartLevel()
	{
		state = LEVEL_PLAY;
		// Stored so that CompleteLevel and FailLevel measure play time from the start of play
		// rather than from scene load.
		startTime = Time.timeSinceLevelLoad;
		
		player.gameObject.SetActive(true);
		LevelUI.HideStartDialog();
		LevelUI.ShowPanel();
	}
	
	protected void CompleteLevel()
	{
		state = LEVEL_COMPLETED;
		levelTime = Time.timeSinceLevelLoad - startTime;
		
		PlayMusic(completeMusic);
		
		// Collected coins and diamonds are banked and saved on failure as well as on completion.
		Data.AddMoney(MoneyTypes.Coin, coin);
		Data.AddMoney(MoneyTypes.Diamond, diamond);
		Data.SavePlayer();
		
		LevelUI.HidePanel();
		LevelUI.ShowCompleteDialog();
		
		// Formats as minutes:seconds; for example, a levelTime of 125.7 gives 2:05.
		Debug.Log("Level Complete - Time : " + string.Format("{0}:{1:00}", (int)levelTime / 60, (int)levelTime % 60));
	}
	
	protected void FailLevel()
	{
		state = LEVEL_FAIL;
		levelTime = Time.timeSinceLevelLoad - startTime;
		
		PlayMusic(failMusic);
		
		Data.AddMoney(MoneyTypes.Coin, coin);
		Data.AddMoney(MoneyTypes.Diamond, diamond);
		Data.SavePlayer();
		
		LevelUI.HidePanel();
		LevelUI.ShowFailDialog();
		
		Debug.Log("Level Fail - Time : " + string.Format("{0}:{1:00}", (int)levelTime / 60, (int)levelTime % 60));
	}
	
	protected void PauseLevel()
	{
		state = LEVEL_PAUSED;
		Time.timeScale = 0f;
		
		player.Lock();
		LevelUI.HidePanel();
		LevelUI.ShowPasueDialog();
	}
	
	protected void ResumeLevel()
	{
		state = LEVEL_PLAY;
		Time.timeScale = 1f;
		
		player.Unlock();
		LevelUI.HidePasueDialog();
		LevelUI.ShowPanel();
	}
	
	protected void RestartLevel()
	{
		state = LEVEL_IDLE;
		// timeScale is global and keeps its value across scene loads, so it is set back to 1
		// before leaving.
		Time.timeScale = 1f;
		loadSceneName = "Load";
		
		UM_AdManager.ShowInterstitialAd();
		
		LoadScene();
	}
	
	protected void ExitLevel()
	{	
		state = LEVEL_IDLE;
		Time.timeScale = 1f;
		loadSceneName = "Main";
		
		UM_AdManager.ShowInterstitialAd();
		
		LoadScene();
	}
	
	protected virtual void CalculateBonusScore()
	{
		
	}
	
	public static void PlayerAction(PlayerActions action)
	{
		// These static forwarders let other objects report events to the live Level. The hooks
		// they call are empty here and do nothing unless a subclass overrides them.
		instance.playerAction(action);
	}
	
	protected virtual void playerAction(PlayerActions action)
	{
		
	}
	
	public static void PlayerHit()
	{
		instance.playerHit();
	}
	
	protected virtual void playerHit()
	{
		
	}
	
	public static void PlayerHitSuccess()
	{
		instance.playerHitSuccess();
	}
	
	protected virtual void playerHitSuccess()
	{
		
	}
	
	public static void PlayerHitFail()
	{
		instance.playerHitFail();
	}
	
	protected virtual void playerHitFail()
	{
		
	}
	
	public static void PlayerDie()
	{
		instance.playerDie();
	}
	
	protected virtual void playerDie()
	{
		
	}
	
	public static void EnemyDie()
	{
		instance.enemyDie();
	}
	
	protected virtual void enemyDie()
	{
		
	}
	
	protected void LoadScene()
	{
		// Loads by scene name, so callers must set loadSceneName first.
		Application.LoadLevel(loadSceneName);
	}
}
