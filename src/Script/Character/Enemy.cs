/*
 * Runs one enemy unit in a 2D level: its stats, movement, attacks, skills, mode changes, hit
 * handling and death. Awake, OnEnable, OnDisable and FixedUpdate each call an overridable Self, AI
 * and Panel hook in that order, so a subclass adds behaviour by overriding those hooks. Actions
 * are started by name through RangedAction or MeleeAction. Each action is gated by animationWait
 * and by deadlines measured on aliveTime, which only FixedUpdate advances. Every tuning value is
 * read from setting[mode], so transforming swaps the whole parameter set. Player fire arrives
 * through OnTriggerEnter2D, and OnHitFire turns it into a dodge, a block, damage, knockback, stun
 * or death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Uses the collider2D, rigidbody2D and audio shortcut properties, so the GameObject must carry a
/// 2D collider, a Rigidbody2D and an AudioSource.
/// </summary>
public class Enemy : MonoBehaviour {

	// --> ==== Enemy Setting ==== <--
	// -> Basic Game Object <-
	protected Transform target;					// enemy target.
	/// <summary>
	/// Its AnimationCompleted callback is pointed at AnimationCompleted on every enable and at
	/// DieCompleted on death.
	/// </summary>
	[SerializeField] protected tk2dSpriteAnimator animator;			// Enemy sprite animator
	/// <summary>
	/// Tapping it calls Focus. It is hidden while a strike is offered and again on death.
	/// </summary>
	[SerializeField] protected tk2dUIItem controller;                 // Enemy ui controller.

	// -> Unit States <-
	[SerializeField] protected bool animationWait;					// animationWait is true if Framework waiting for enemy animator completely first time action begin.
	/// <summary>
	/// Set true in EnableSelf and false only in Die. While it is false, FixedUpdate and
	/// OnTriggerEnter2D do nothing, and Die returns at once, so Die runs only once per life.
	/// </summary>
	[SerializeField] protected bool isAlive;							// isAlive is true if enemy health point more than 0 (or health not empty).
	/// <summary>
	/// True from Idle until IdleCancel fires idleDuration seconds later.
	/// </summary>
	[SerializeField] protected bool isIdle;							
	/// <summary>
	/// Forward keeps it true while the target is still outside attackRange. KnockedBack clears it.
	/// </summary>
	[SerializeField] protected bool isForward;						    // this enemy is moving toward player
	/// <summary>
	/// While true, the MOVE state plays "move_back" instead of "move".
	/// </summary>
	[SerializeField] protected bool isBackward;						    // this enemy is moving away from player.
	/// <summary>
	/// Tracks an unfinished dash run. Dash switches effects and plays its sound only on a call made
	/// while this is false.
	/// </summary>
	[SerializeField] protected bool isDash;							    // this enemy is making dash attack.
	/// <summary>
	/// Tracks an unfinished escape run, in the same way isDash does for Dash.
	/// </summary>
	[SerializeField] protected bool isEscape;						    // this enemy is making a quick fleeing state.
	/// <summary>
	/// OnHitFire sets it for the whole loop over one fire's hits and clears it afterwards.
	/// </summary>
	[SerializeField] protected bool isDamage;						    // this enemy is hitting the player.
	/// <summary>
	/// True from Guard until GuardCancel. While it is true, every hit is blocked unless the fire
	/// ignores guard, Stun does nothing, and Block and Dodge skip their animations.
	/// </summary>
	[SerializeField] protected bool isGuard;						    // this enemy is guard when receving the fire or strike. mostely all unit can't guard when damaging.
	/// <summary>
	/// Set by the coroutine skills and TransformModeCompleted while they run, and cleared when each
	/// one ends or by DisableSelf.
	/// </summary>
	[SerializeField] protected bool isActiveSkill;					    // this enemy is executing some skill. i call active skill.
	/// <summary>
	/// While true, Move and Idle return at once, so the knockback speed is not overwritten.
	/// </summary>
	[SerializeField] protected bool isKnockedBack;						// if true, it means this enemy change the position by player fire or strike attached.
	/// <summary>
	/// Move treats a stunned enemy like speed 0, and Stun also pushes actionDelayTime past the
	/// stun.
	/// </summary>
	[SerializeField] protected bool isStun;							    // if true, it means this enemy loss the control to move.
	/// <summary>
	/// Recomputed on every UpdateSelf from a radius-10 circle at touchPoint tested against
	/// touchLayer. Forward stops moving while it is set.
	/// </summary>
	[SerializeField] protected bool isDetect;						    // if true, it means this enemy meet the obstacle or something.
	/// <summary>
	/// Holds the return value of LevelUI.ShowBossPanel. Gates the health bar updates in UpdatePanel
	/// and the reset in Die.
	/// </summary>
	[SerializeField] protected bool isShowHealthbar;					
	/// <summary>
	/// Inspector switch. EnablePanel asks for the boss panel only when it is true.
	/// </summary>
	[SerializeField] protected bool showHealthbar;
	
	// -> Game Object Components <-
	[SerializeField] protected Transform attackPoint;					
	/// <summary>
	/// Centre of the obstacle probe in UpdateSelf.
	/// </summary>
	[SerializeField] protected Transform touchPoint;	
	[SerializeField] protected LayerMask touchLayer;					// detected layer , used for meet obstacle.
	[SerializeField] protected AudioClip themeMusic;					// this enemy theme music.
	/// <summary>
	/// Only the length is read here: an empty array makes RangedAction do nothing.
	/// </summary>
	[SerializeField] protected RangedActions[] rangedAction;			// use by RanadAction() inside AI.cs . for controlling enemy action in defult way.
	/// <summary>
	/// Only the length is read here: an empty array makes MeleeAction do nothing.
	/// </summary>
	[SerializeField] protected MeleeActions[] meleeAction;			    // use by MeleeAction() inside AI.cs . for controlling enemy action in defult way.

	// --> ==== Drop Setting ==== <--
	[Header("Drop Setting")]
	public DropItem[] dropItem;							        // thing that will drop when this enemy has die.
	protected int dropItemRange;

	/// <summary>
	/// Chooses which prefab field and which launch call DropItems uses for an entry.
	/// </summary>
	public enum DropType {
		Item,
		Coin,
		Diamond
	}

	// used for dropItem method.
	[System.Serializable]
	public class DropItem {
		public DropType type;                                   // what kind of drop item.
		public Item itemPrefab;								    // if type item, we determined the special item.
		public Coin coinPrefab;								    // if type coin, we determined amount of coin.
		public Diamond diamondPrefab;						    // if type diamond, we determined amount of diamond.
		/// <summary>
		/// A percent. DropItems rolls Random.Range(0, 100) and drops when the roll is below this
		/// value, so 25 drops about a quarter of the time and 0 never drops.
		/// </summary>
		public float chance;								    // chance of this enemy drop the item.
		/// <summary>
		/// Passed to launchCoin, and read only when type is Coin.
		/// </summary>
		public int coinValue = 1;							    // determined amount of drop coin.
		public int diamondValue = 1;						    // determined amount of drop diamond.
	}

	// --> ==== Sound Setting ==== <--
	[Header("Sound Setting")]
	public AudioClip attackSound;
	/// <summary>
	/// Played by Block. All clips are optional: playSound skips a null clip.
	/// </summary>
	public AudioClip blockSound;
	/// <summary>
	/// Played by Blink and by each teleport of BehindAttack, BlinkAttack and BlinkStrike.
	/// </summary>
	public AudioClip blinkSound;
	/// <summary>
	/// Played at the start of both Dash and Escape.
	/// </summary>
	public AudioClip dashSound;
	public AudioClip dodgeSound;
	/// <summary>
	/// Played once from Die.
	/// </summary>
	public AudioClip dieSound;
	/// <summary>
	/// Played per shot by EnergyBullet and by every hit of ContinuousEnergyBullet.
	/// </summary>
	public AudioClip energyBulletSound;
	public AudioClip guardSound;
	/// <summary>
	/// Played by KnockedStrike and BlinkStrike.
	/// </summary>
	public AudioClip strikeSound;

	// --> ==== Mode Setting ==== <--
	[Header("Mode Setting")]
	public List<Setting> setting = new List<Setting>(1);	    // used for determined the global setting of enemy when it enable.
	/// <summary>
	/// Index into setting for the active parameter set. TransformModeCompleted raises it by one, up
	/// to setting.Count - 1. TransformBack lowers it, and DisableSelf resets it to 0. Every
	/// setting[mode] read needs the list to hold at least one entry.
	/// </summary>
	[SerializeField]
	protected int mode = 0;

	// --> ==== Main Class ==== <--
	[System.Serializable]
	public class Setting {
		// animator library for this enemy, determined animation base on this type.
		public tk2dSpriteAnimation animLib;

		// auto transform mode depends on hp ratio (see->autoTransformHpRate).
		public bool autoTransform;

		// main effect.
		public GameObject effect;

		// duration before reset back to the previos mode, only if > 0.
		public float duration;

		/// <summary>
		/// Played while Dash runs. Stopped by Escape, BehindAttackCompleted and Die.
		/// </summary>
		public ParticleSystem dashEffect;
		/// <summary>
		/// Played while Escape runs. Stopped when the escape ends, by Dash, by BlinkAttack, by
		/// BlinkStrike and by Die.
		/// </summary>
		public ParticleSystem escapeEffect;

		// --> ==== Fire Prefab ==== <--
		[Header("Attack")]
		public Fire attackPrefab;
		/// <summary>
		/// When true, the burst length is drawn from continuiusAttackMinHit to
		/// continuiusAttackMaxHit inclusive. Otherwise continuiusAttackHit is used.
		/// </summary>
		public bool continuiusAttackRandomHit;

		[Header("Energy Bullet")]
		public Fire energyBulletPrefab;
		/// <summary>
		/// Same choice as continuiusAttackRandomHit, for the ContinuousEnergyBullet burst length.
		/// </summary>
		public bool continuiusEnergyBulletRandomHit;

		[Header("Behind Attack")]
		public Fire behindAttackPrefab;

		[Header("Blink Attack")]
		public Fire blinkAttackPrefab;

		[Header("Knocked Strike")]
		public Fire knockedStrikePrefab;

		[Header("Blink Strike")]
		public Fire blinkStrikePrefab;

		[Header("Melee SKill 1")]
		public Fire meleeSkill1Prefab;
		public ParticleSystem meleeSkill1Effect;
		public AudioClip meleeSkill1Sound;
		/// <summary>
		/// Played when the skill's fire spawns, after the Anime delay. meleeSkill1Sound plays when
		/// the skill starts. Every other skill group pairs its two sounds the same way.
		/// </summary>
		public AudioClip meleeSKill1CSound;

		[Header("Melee SKill 2")]
		public Fire meleeSkill2Prefab;
		public ParticleSystem meleeSkill2Effect;
		public AudioClip meleeSkill2Sound;
		public AudioClip meleeSkill2CSound;

		[Header("Melee Ultimate")]
		public Fire meleeUltimatePrefab;
		public ParticleSystem meleeUltimateEffect;
		public AudioClip meleeUltimateSound;
		public AudioClip meleeUltimateCSound;

		[Header("Ranged SKill 1")]
		public Fire rangedSkill1Prefab;
		public ParticleSystem rangedSkill1Effect;
		public AudioClip rangedSkill1Sound;
		public AudioClip rangedSkill1CSound;

		[Header("Ranged SKill 2")]
		public Fire rangedSkill2Prefab;
		public ParticleSystem rangedSkill2Effect;
		public AudioClip rangedSkill2Sound;
		public AudioClip rangedSkill2CSound;

		[Header("Ranged Ultimate")]
		public Fire rangedUltimatePrefab;
		public ParticleSystem rangedUltimateEffect;
		public AudioClip rangedUltimateSound;
		public AudioClip rangedUltimateCSound;

		/// <summary>
		/// Played from the mode being left, before mode is raised.
		/// </summary>
		public ParticleSystem transformEffect;
		/// <summary>
		/// Played from the mode being returned to, after mode is lowered.
		/// </summary>
		public ParticleSystem transformBackEffect;
		/// <summary>
		/// Read from the mode being left, like transformEffect.
		/// </summary>
		public AudioClip transformSound;

		// --> ==== Enemy Status ==== <--
		[Range(0f, 100f)]
		public float autoTransformHpRate = 10f;

		/// <summary>
		/// Copied onto the fire by the attacks, bullets and blink or strike moves. Behind, blink
		/// and strike moves add their bonus to it, while the skills leave the prefab's own value.
		/// </summary>
		[Range(1.5f, 10f), Header("Status")]
		public float criticalMultiple = 1.5f;		            // critical multiply base on attack.

		/// <summary>
		/// A percent. Skills overwrite the fire's rate with 0 and both strikes with 100.
		/// </summary>
		[Range(0f, 100f)]
		public float criticalRate = 1f;					        // enemy chance to make a critcal attack.


		/// <summary>
		/// Rolled again for every hit in OnHitFire, from 0 to 100.
		/// </summary>
		[Range(0f, 100f)]
		public float blockRate = 1f;					        // enemy chance to block the attack.


		/// <summary>
		/// Rolled once per incoming fire in OnTriggerEnter2D, before any hit is counted.
		/// </summary>
		[Range(0f, 100f)]
		public float dodgeRate = 1f;					        // enemy chance to dodge the attack.

		// --> ==== Action Setting ==== <--
		[Header("Idle")]
		public float idleDuration = 1f;

		/// <summary>
		/// Guard does not set actionDelayTime, so another action can be picked while the guard
		/// timer runs.
		/// </summary>
		[Header("Guard")]
		public float guardDuration = 1f;						// guardDuration for enemy when called guard action.

		// moveDelay->if delayed, this enemy can't execute the next movement.
		// actionDelay->if delayed, this enemy can't execute other skill.
		// this rule also apply to all action below.

		[Header("Forward")]
		[Range(1f, 10f)]
		public float forwardSpeedMultiple = 1f;
		/// <summary>
		/// Added to aliveTime when Forward reaches range. Arriving at aliveTime 12 with 1 blocks
		/// movement until 13.
		/// </summary>
		public float forwardMoveDelay = 1f;
		public float forwardActionDelay = 0.1f;

		[Header("Backward")]
		[Range(1f, 10f)]
		public float backwardSpeedMultiple = 1f;
		public float backwardMoveDelay = 1f;
		public float backwardActionDelay = 0.1f;
		/// <summary>
		/// Backward keeps moving away while the target is within this distance.
		/// </summary>
		public float backwardRange = 400f;

		[Range(1.5f, 10f), Header("Dash")]
		public float dashSpeedMultiple = 1.5f;
		public float dashMoveDelay = 1f;
		public float dashActionDelay = 0.1f;

		[Header("Escape")]
		[Range(1.5f, 10f)]
		public float escapeSpeedMultiple = 1.5f;
		public float escapeMoveDelay = 1f;
		public float escapeActionDelay = 0.1f;
		/// <summary>
		/// Escape keeps fleeing while the target is within this distance.
		/// </summary>
		public float escapeRange = 600f;

		[Header("Blink")]
		public float blinkMoveDelay = 1f;
		public float blinkActionDelay = 0.1f;
		/// <summary>
		/// When the target is within attackRange, BlinkCompleted lands a random distance between
		/// blinkMinRange and blinkMaxRange to the target's right. Otherwise it lands exactly
		/// attackRange to the right.
		/// </summary>
		public float blinkMinRange = 250f;
		public float blinkMaxRange = 500f;

		public float attackAnime = 0.1f;					    // animation duration.
		public float attackDelay = 0.1f;					    // delay after this attack finished.
		public float attackActionDelay = 0.1f;                  // delay inside the action.
		/// <summary>
		/// Damage is CeilToInt(atk * attackMultiple), so atk 1 with 1.5 gives 2.
		/// </summary>
		[Range(1f, 10f)]
		public float attackMultiple = 1f;					    // multiply base on 'atk' player.

		[Header("Continuius Attack")]
		public float continuiusAttackAnime = 0.1f;
		/// <summary>
		/// The cooldown starts when the whole burst ends, not when it starts.
		/// </summary>
		public float continuiusAttackDelay = 10f;
		public float continuiusAttackActionDelay = 1f;
		[Range(0f, 10f)]
		public float continuiusAttackMultiple = 0.2f;
		/// <summary>
		/// Fixed burst length, used when continuiusAttackRandomHit is false.
		/// </summary>
		public int continuiusAttackHit = 5;
		public int continuiusAttackMinHit = 5;
		public int continuiusAttackMaxHit = 10;
		[Range(0f, 0.2f)]
		public float continuiusAttackHitDelay = 0.1f;

		public float energyBulletAnime = 0.1f;
		public float energyBulletDelay = 0.5f;
		public float energyBulletActionDelay = 0.1f;
		[Range(1f, 10f)]
		public float energyBulletMultiple = 1f;

		[Header("Continuius Energy Bullet")]
		public float continuiusEnergyBulletAnime = 0.1f;
		public float continuiusEnergyBulletDelay = 10f;
		public float continuiusEnergyBulletActionDelay = 1f;
		[Range(0f, 10f)]
		public float continuiusEnergyBulletMultiple = 0.2f;
		/// <summary>
		/// Fixed burst length, used when continuiusEnergyBulletRandomHit is false.
		/// </summary>
		public int continuiusEnergyBulletHit = 5;
		public int continuiusEnergyBulletMinHit = 5;
		public int continuiusEnergyBulletMaxHit = 10;
		[Range(0f, 0.2f)]
		public float continuiusEnergyBulletHitDelay = 0.2f;

		public float behindAttackAnime = 0.1f;
		public float behindAttackDelay = 10f;
		public float behindAttackActionDelay = 1f;
		[Range(1f, 50f)]
		public float behindAttackMultiple = 1.5f;
		[Range(0f, 50f)]
		public float behindAttackCriMultipleBonus = 1.5f;
		/// <summary>
		/// Added to criticalRate, so a base rate of 1 becomes 26 percent for this attack.
		/// </summary>
		[Range(0f, 100f)]
		public int behindAttackCriRateBonus = 25;

		public float blinkAttackAnime = 0.1f;
		public float blinkAttackDelay = 10f;
		public float blinkAttackActionDelay = 1f;
		[Range(1f, 50f)]
		public float blinkAttackMultiple = 1f;
		[Range(0f, 50f)]
		public float blinkAttackCriMultipleBonus = 1.5f;
		[Range(0f, 100f)]
		public int blinkAttackCriRateBonus = 25;

		public float knockedStrikeAnime = 0.2f;
		public float knockedStrikeDelay = 20f;
		public float knockedStrikeActionDelay = 1.5f;
		[Range(1f, 50f)]
		public float knockedStrikeMultiple = 3f;
		[Range(0f, 50f)]
		public float knockedStrikeCriMultipleBonus = 1.5f;
		/// <summary>
		/// Added to the prefab's own knockbackRange, which OnHitFire hands to KnockedBack on the
		/// player side of the fire.
		/// </summary>
		public int knockedStrikeKnockbackRangeBonus = 50;

		public float blinkStrikeAnime = 0.2f;
		public float blinkStrikeDelay = 20f;
		public float blinkStrikeActionDelay = 1.5f;
		[Range(1f, 50f)]
		public float blinkStrikeMultiple = 2.5f;
		[Range(0f, 50f)]
		public float blinkStrikeCriMultipleBonus = 1.5f;
		/// <summary>
		/// Added to the prefab's knockbackRange, as with knockedStrikeKnockbackRangeBonus.
		/// </summary>
		public int blinkStrikeKnockbackRangeBonus = 100;

		public float meleeSkill1Anime = 0.1f;
		public float meleeSkill1Delay = 10f;
		public float meleeSkill1ActionDelay = 1f;
		[Range(1f, 100f)]
		public float meleeSkill1Multiple = 1f;

		public float meleeSkill2Anime = 0.1f;
		public float meleeSkill2Delay = 10f;
		public float meleeSkill2ActionDelay = 1f;
		[Range(1f, 100f)]
		public float meleeSkill2Multiple = 1f;

		public float meleeUltimateAnime = 0.1f;
		public float meleeUltimateDelay = 30f;
		public float meleeUltimateActionDelay = 1f;
		[Range(1f, 100f)]
		public float meleeUltimateMultiple = 1f;

		public float rangedSkill1Anime = 0.1f;
		public float rangedSkill1Delay = 10f;
		public float rangedSkill1ActionDelay = 1f;
		[Range(1f, 100f)]
		public float rangedSkill1Multiple = 1f;

		public float rangedSkill2Anime = 0.1f;
		public float rangedSkill2Delay = 10f;
		public float rangedSkill2ActionDelay = 1f;
		[Range(1f, 100f)]
		public float rangedSkill2Multiple = 1f;

		public float rangedUltimateAnime = 0.1f;
		public float rangedUltimateDelay = 30f;
		public float rangedUltimateActionDelay = 1f;
		[Range(1f, 100f)]
		public float rangedUltimateMultiple = 1f;

		// --> ==== Transform Mode ==== <--
		[Header("Transform Mode")]
		public float transformDelay = 20f;
		/// <summary>
		/// Both transform delays are read from the mode being left, not from the one entered.
		/// </summary>
		public float transformActionDelay = 1f;
	}

	// --> ==== State Machine ==== <--
	protected enum states {
		IDLE, 
		MOVE, 
		GUARD, 
		CHARGE, 
		ATK, 
		FIRE, 
		STRIKE, 
		MELEE_SKILL1, 
		MELEE_SKILL2,
		MELEE_ULTIMATE, 
		RANGED_SKILL1, 
		RANGED_SKILL2,
		RANGED_ULTIMATE, 
		TRANSFORM, 
		TRANSFORM_BACK, 
		BLINK,
		BLOCK,
		DODGE,
		DAMAGE,
		DIE
	}
	/// <summary>
	/// Starts as IDLE, the enum's first value. chState returns at once when asked for the state it
	/// already holds.
	/// </summary>
	protected states state;

	// --> ==== Enemy Stats ==== <--
	[Header("Enemy Setting")]
	[SerializeField] protected int powerLevel = 100;
	/// <summary>
	/// MaxHp = CeilToInt(powerLevel * hpMultiple), so 100 * 1.5 gives 150.
	/// </summary>
	[SerializeField, Range(0.5f, 500f)] protected float hpMultiple = 1f;
	/// <summary>
	/// atk = CeilToInt(powerLevel * 0.01 * atkMultiple). 100 * 0.01 * 1 gives 1, and 250 * 0.01 *
	/// 1.3 = 3.25 rounds up to 4.
	/// </summary>
	[SerializeField, Range(0.5f, 15f)] protected float atkMultiple = 1f;
	/// <summary>
	/// Default distance for CheckRange and LockTarget, and the offset at which the blink attacks
	/// land beside the target.
	/// </summary>
	[SerializeField] protected float attackRange = 100f;
	/// <summary>
	/// Base for every move speed. Move turns it into speedVX, which becomes the rigidbody's x
	/// velocity.
	/// </summary>
	[SerializeField] protected float moveSpeed = 500f;
	[Space(10f)]
	[SerializeField] protected int MaxHp = 100;
	/// <summary>
	/// Overwritten from MaxHp on every enable, and kept within 0 to MaxHp by increaseHp and
	/// decreaseHp.
	/// </summary>
	[SerializeField] protected int hp = 100;
	/// <summary>
	/// The inspector value is replaced in Awake by setPowerLevel.
	/// </summary>
	[SerializeField] protected int atk = 100;

	// --> ==== Action List ==== <--
	public enum MeleeActions {
		/// <summary>
		/// Member names must match method names exactly, because MeleeAction sends
		/// action.ToString() through SendMessage.
		/// </summary>
		Idle,
		Guard,
		Backward,
		Escape,
		Attack,
		ContinuiusAttack,
		Blink,
		BehindAttack,
		KnockedStrike,
		MeleeSkill1,
		MeleeSkill2,
		MeleeUltimate,
		TransformMode,
	}
	public enum RangedActions {
		/// <summary>
		/// Same rule as MeleeActions: each name is sent through SendMessage, so it must match a
		/// method.
		/// </summary>
		Idle,
		Guard,
		Forward,
		Dash,
		EnergyBullet,
		ContinuousEnergyBullet,
		Blink,
		BlinkAttack,
		BlinkStrike,
		RangedSkill1,
		RangedSkill2,
		RangedUltimate,
		TransformMode,
	}

	// --> ==== General ==== <--
	private float direction;
	/// <summary>
	/// Horizontal speed requested for the next physics step. UpdateSelf applies it and sets it back
	/// to 0, so a movement lasts only while something requests it again every step.
	/// </summary>
	private float speedVX;

	// --> ==== TimeData ==== <--
	[SerializeField] protected float aliveTime;
	/// <summary>
	/// Every DelayTime field is an absolute deadline on the aliveTime clock, not a duration. This
	/// one blocks starting any action.
	/// </summary>
	protected float actionDelayTime;
	/// <summary>
	/// Deadline before Move and the move actions may run again.
	/// </summary>
	protected float moveDelayTime;
	/// <summary>
	/// From here on, each field is a per-action cooldown deadline, set when that action finishes.
	/// </summary>
	private float attackDelayTime;
	private float energyBulletDelayTime;
	private float continuiusAttackDelayTime;
	private float continuiusEnergyBulletDelayTime;
	private float behindAttackDelayTime;
	private float blinkAttackDelayTime;
	private float knockedStrikeDelayTime;
	private float blinkStrikeDelayTime;
	private float meleeSkill1DelayTime;
	private float meleeSkill2DelayTime;
	private float meleeUltimateDelayTime;
	private float rangedSkill1DelayTime;
	private float rangedSkill2DelayTime;
	private float rangedUltimateDelayTime;
	private float transformModeDelayTime;

	// ==>--==>--==>--==>--==>--<-- HERE WE GO GUYS -->--<==--<==--<==--<==--<==--

	void Awake () {
		// InitSelf runs first, so target and the derived stats exist before the AI and panel
		// setup.
		InitSelf();
		InitAI();
		InitPanel();
	}

	protected virtual void InitSelf () {
		target = Player.GetTransform();
		// Called with 0, so it keeps the inspector powerLevel and only derives MaxHp and atk.
		setPowerLevel();
	}

	protected virtual void InitAI () {} // place for default action behavior.

	protected virtual void InitPanel () {} // like healthbar and more.

	void OnEnable () {
		// Runs on every enable, so each reuse of the object restarts with full hp and a zero
		// clock.
		EnableSelf();
		EnableAI();
		EnablePanel();
	}

	protected virtual void EnableSelf () {
		// aliveTime restarts at 0, matching the deadlines that DisableSelf zeroed.
		isAlive = true;
		aliveTime = 0;

		hp = MaxHp;

		// Turns the collider back on after Die disabled it.
		collider2D.enabled = true;
		controller.gameObject.SetActive(true);
		// Paired with the removal in Die.
		controller.OnClick += Focus;

		// Facing is taken from the sign of the sprite's x scale.
		direction = animator.transform.localScale.x;
        // Restores the normal completion handler, since the DIE state swaps in DieCompleted.
        animator.AnimationCompleted = AnimationCompleted;
        // The library comes from the current mode, which DisableSelf has set back to 0.
        animator.Library = setting[mode].animLib;
		chState(states.IDLE);

		showEffect(setting[mode].effect);
		playMusic();

		// Turns the sprite toward the target before any action runs.
		PointTarget();
	}

	protected virtual void EnableAI () {}

	protected virtual void EnablePanel () {
		// boss health bar.
		if (showHealthbar) {
			// Boss panel and health bar updates run only if the panel call reports it is shown.
			isShowHealthbar = LevelUI.ShowBossPanel();
		}
	}

	void OnDisable () {
		// Clears flags, mode and every deadline, so the next enable starts fresh.
		DisableSelf();
		DisableAI();
		DisablePanel();
	}

	protected virtual void DisableSelf () {
		animationWait = false;
		isIdle = false;
		isForward = false;
		isBackward = false;
		isDash = false;
		isEscape = false;
		isDamage = false;
		isGuard = false;
		isActiveSkill = false;
		isKnockedBack = false;
		isStun = false;
		isShowHealthbar = false;
		mode = 0;

		speedVX = 0;

		// With aliveTime also 0 after enable, isDelayed(0) is true until the first UpdateTimeData,
		// so every gated action waits one physics step.
		actionDelayTime = 0;
		moveDelayTime = 0;
		attackDelayTime = 0;
		energyBulletDelayTime = 0;
		continuiusAttackDelayTime = 0;
		continuiusEnergyBulletDelayTime = 0;
		behindAttackDelayTime = 0;
		blinkAttackDelayTime = 0;
		knockedStrikeDelayTime = 0;
		blinkStrikeDelayTime = 0;

		meleeSkill1DelayTime = 0;
		meleeSkill2DelayTime = 0;
		meleeUltimateDelayTime = 0;

		rangedSkill1DelayTime = 0;
		rangedSkill2DelayTime = 0;
		rangedUltimateDelayTime = 0;

		transformModeDelayTime = 0;
	}

	protected virtual void DisableAI () {}

	protected virtual void DisablePanel () {}

	void FixedUpdate () {
		// A dead enemy skips every update, including the aliveTime clock, so its deadlines stop
		// advancing.
		if (!isAlive) return;

		// UpdateSelf applies the speedVX left by the previous step's AI and coroutines, so a move
		// requested now takes effect on the next step.
		UpdateSelf();
		UpdateAI();
		UpdatePanel();
		// Runs last, so every deadline set during this step is compared with the same aliveTime.
		UpdateTimeData();
	}


	protected virtual void UpdateSelf () {
		// if true, it means the enemy meet the obstacle.
		isDetect = (Physics2D.OverlapCircle(touchPoint.position, 10, touchLayer) == null) ? false : true;

		// used for all kind force movement like KnockedBack and MoveXXXX.
		rigidbody2D.velocity = new Vector2(speedVX, rigidbody2D.velocity.y);
		// Cleared so a move lasts only while Move or KnockedBack keeps setting it.
		speedVX = 0;
	}

	protected virtual void UpdateAI () {} // used for default action behaivor

	protected virtual void UpdatePanel () {
		// used for bosshealthbar only
		if (isShowHealthbar) {
			// getHpRatio gives a 0 to 1 fill value, so 75 of 100 gives 0.75.
			LevelUI.SetBossHealthBar(getHpRatio());
			LevelUI.SetBossHealthText(hp);
		}
	}

	/// <summary>
	/// Counts seconds of physics time since enable, while alive. It is the clock for every
	/// deadline.
	/// </summary>
	protected virtual void UpdateTimeData () {
		// update the enemy alive time.
		aliveTime += Time.fixedDeltaTime;
	}
	
	/// <summary>
	/// Called at the end of every clip. Clearing animationWait lets chState and the action entry
	/// points proceed again.
	/// </summary>
	protected virtual void AnimationCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		animationWait = false;
	}

	// ==>--==>--==>--==>--==>--<-- DEFULT ACTION -->--<==--<==--<==--<==--<==--
	public void RangedAction (RangedActions action) {
		// The array acts only as an on/off switch here.
		if (rangedAction.Length == 0) return;
		// Waits until any one-shot animation started by chState has finished.
		if (animationWait) return;
		if (isDelayed(actionDelayTime)) return;
		// Calls the method with the enum member's name on this GameObject's components, through
		// Unity's SendMessage.
		SendMessage(action.ToString());
	}

	public void MeleeAction (MeleeActions action) {
		if (meleeAction.Length == 0) return;
		if (animationWait) return;
		if (isDelayed(actionDelayTime)) return;
		SendMessage(action.ToString());
	}

	/// <summary>
	/// Reached by tapping the controller and by a knockback of exactly 150.
	/// </summary>
	public void Focus () {
		if(!Level.isLevelPlay()) return;
		if(!Player.IsAlive) return;
		if(!Player.CanStrike()) return;

		// Hidden so it cannot be tapped again until activeController runs.
		controller.gameObject.SetActive(false);

		Level.PlayerTarget = transform;
		LevelUI.ShowStrikeButton(transform);
		// Restores the controller and hides the strike button after 2 seconds, unless Die cancels
		// all invokes first.
		Invoke("activeController", 2f);
	}

	// ==>--==>--==>--==>--==>--<-- Life Method -->--<==--<==--<==--<==--<==--
	public void setPowerLevel (int lv = 0) {
		// 0 keeps the current powerLevel. setPowerLevel(300) with hpMultiple 2 and atkMultiple 1
		// gives MaxHp 600 and atk 3.
		powerLevel = (lv == 0)? powerLevel : lv;
		// hp is not changed here. EnableSelf copies MaxHp into hp on the next enable.
		MaxHp = Mathf.CeilToInt(powerLevel * hpMultiple);
		atk = Mathf.CeilToInt(powerLevel * 0.01f * atkMultiple);
	}

	public void setMaxHpMultiple (int x = 0) {
		// 0 keeps the current multiple. Unlike setPowerLevel, this refills hp at once.
		hpMultiple = (x == 0)? hpMultiple : x;
		MaxHp = Mathf.CeilToInt(powerLevel * hpMultiple);
		hp = MaxHp;
	}

	public float getHpRatio () {
		// The float cast avoids integer division, which would give 0 for any hp below MaxHp.
		return (hp / (float)MaxHp);
	}

	public void increaseHp (int value) {
		hp += value;
		// Heals never exceed MaxHp.
		if(hp > MaxHp) hp =  MaxHp;
	}

	public void decreaseHp (int value) {
		hp -= value;
		// Clamped at 0, so the hp <= 0 check in OnHitFire sees exactly 0 on a killing hit.
		if(hp < 0) hp = 0;
	}

	// ==>--==>--==>--==>--==>--<-- Special Method -->--<==--<==--<==--<==--<==--
	private void playSound (AudioClip sound) {
		// PlayOneShot lets clips overlap on one AudioSource, at the volume in Data.VolumeSound.
		if (sound != null) audio.PlayOneShot(sound, Data.VolumeSound);
	}

	private void playMusic () {
		if (themeMusic != null) Level.PlayMusic(themeMusic);
	}

	private void stopMusic () {
		// Stops the level music by passing null, and only if this enemy started its own theme.
		if (themeMusic != null) Level.PlayMusic(null);
	}

	private void playEffect (ParticleSystem effect) {
		if (effect != null) effect.Play();
	}

	private void stopEffect (ParticleSystem effect) {
		if (effect != null) effect.Stop();
	}

	private void showEffect (GameObject effect) {
		if (effect != null) effect.SetActive(true);
	}

	private void hideEffect (GameObject effect) {
		if (effect != null) effect.SetActive(false);
	}

	private void activeController () {
		controller.gameObject.SetActive(true);
		// Ends the strike window opened by Focus.
		LevelUI.HideStrikeButton();
	}

	// use to stuck during delayed before continue to check action.
	protected bool isDelayed (float delayTime) {
		// Returns true while the deadline has not passed. With a deadline of 5.1, aliveTime 5.0 is
		// delayed and 5.12 is not. Equal values count as delayed.
		return (delayTime >= aliveTime);
	}

	protected bool isMaxTransform () {
		// With 3 settings this is true once mode reaches 2. With one setting it is always true, so
		// TransformMode never runs.
		return (mode >= setting.Count - 1);
	}

	// drop item when this enemy has die.
	protected void DropItems () {
		// Each entry is rolled on its own, so one death can drop several items.
		for (int i = 0; i < dropItem.Length; i++) {
			if (Random.Range(0f, 100f) < dropItem[i].chance) {
				if (dropItem[i].type == DropType.Item) {
					if (dropItem[i].itemPrefab != null) {
						// Spawned at the enemy's position under Level.ItemParent, then launched.
						dropItem[i].itemPrefab.Spawn(Level.ItemParent, transform.position, transform.rotation).launch();
					}
				} else if (dropItem[i].type == DropType.Coin) {
					if (dropItem[i].coinPrefab != null) {
						dropItem[i].coinPrefab.Spawn(Level.ItemParent, transform.position, transform.rotation).launchCoin(dropItem[i].coinValue);
					}
				} else if (dropItem[i].type == DropType.Diamond) {
				if (dropItem[i].diamondPrefab != null) {
						dropItem[i].diamondPrefab.Spawn(Level.ItemParent, transform.position, transform.rotation).launchDiamond(dropItem[i].diamondValue);
					}
				}
			}
		}
	}

	// to check if the player is in the attack range or not.
	protected bool CheckRange (float range = 0) {
		// A value of 0 or below means attackRange.
		range = (range > 0)? range : attackRange;
		// Full 3D distance, so a vertical gap counts toward range too.
		float distance = Vector3.Distance(transform.position, target.position);
		return (distance <= range)? true : false;
	}

	// check if the transform mode hp require has met the hp ratio.
	protected bool CheckAutoTransform () {
		// Health as a percent. 8 hp of 100 gives 8, which meets a threshold of 10.
		float hpRate = ((float)hp / MaxHp) * 100;
		// Both the threshold and the on/off flag come from the current mode.
		return (hpRate <= setting[mode].autoTransformHpRate && setting[mode].autoTransform)? true : false;
	}

	// locked any ranged action if the player is outside from enemy range.
	protected bool LockTarget () {
		// Same test as CheckRange with the default range.
		float distance = Vector3.Distance(transform.position, target.position);
		return (distance <= attackRange)? true : false;
	}

	protected void PointTarget () {
		// When the x positions are equal the enemy faces left (-1).
		Flip((transform.position.x < target.position.x)? 1 : -1);
	}

	// ==>--==>--==>--==>--==>--<-- Move Method -->--<==--<==--<==--<==--<==--
	protected void Move (float speed , float n = 0) {
		// Knockback owns speedVX while it runs, so movement requests are dropped.
		if (isKnockedBack) {
			return;
		}
		else if (speed == 0 || isDelayed(moveDelayTime) || isStun) {
			// Speed 0, a pending move deadline or a stun stops the enemy and requests idle without
			// forcing, so a one-shot animation that is playing is not cut.
			speedVX = 0;
			chState(states.IDLE , false);
		} else {
			// n only supplies the sign. The default 0 gives no velocity but still enters MOVE.
			speedVX = speed * n; 
			chState(states.MOVE , false);
		}
	}

	protected void MoveToNear (float speed) {
		// n is +1 when the target is to the right, which moves toward it.
		Move(speed, (transform.position.x < target.position.x)? 1 : -1);
	}

	protected void MoveToFar (float speed) {
		// n is +1 when the target is to the left, which moves away from it.
		Move(speed, (transform.position.x > target.position.x)? 1 : -1);
	}

	protected void MoveBack (float speed) {
		// Moves opposite to the current facing.
		Move(speed , (direction == 1)? -1 : 1);
	}

	protected void Flip (float n = 0) {
		// +1 or -1 sets the facing directly. Any other value flips the current scale, so a scale
		// of 1 becomes -1.
		if (n == 1 || n == -1) {
			direction = n;
		} else {
			direction = (animator.transform.localScale.x == 1)? -1 : 1;
		}

		// The y and z scale are always reset to 1.
		animator.transform.localScale = new Vector3(direction, 1, 1); // flip sprite.
	}

	// ==>--==>--==>--==>--==>--<-- EnumMe -->--<==--<==--<==--<==--<==--
	protected IEnumerator KnockedBack (float range, float n) {
		// A range of 0 or below causes no knockback and no move delay.
		if (range <= 0) yield break;

		isKnockedBack = true;
		isForward = false;
		isDash = false;

		// The push lasts range * 0.001 seconds. Range 100 gives 0.1 s at speedVX 1000 * n, then a
		// 0.2 s move delay.
		float knockedbackTime = aliveTime + (range * 0.001f);
		while (aliveTime < knockedbackTime) {
			speedVX = (range * 10) * n;
			// speedVX must be set again every step, because UpdateSelf zeroes it after applying
			// it.
			yield return new WaitForFixedUpdate();
		}

		isKnockedBack = false;
		moveDelayTime = aliveTime + (range * 0.002f);

		// Only a knockback of exactly 150 opens the strike window through Focus.
		if (range == 150) {
			Focus(); // focus to player.
		}
	}

	protected IEnumerator Stun (float duration) {
		if(duration <= 0) yield break;
		// A guarding enemy is never stunned.
		if (isGuard) yield break;

		isStun = true;
		// Blocks new actions for the whole stun, while isStun stops movement through Move.
		actionDelayTime = aliveTime + duration;
		yield return new WaitForSeconds(duration);
		isStun = false;
	}

	// ==>--==>--==>--==>--==>--<-- DEFULT ACTION -->--<==--<==--<==--<==--<==--
	protected virtual void Idle () {
		if (isKnockedBack) return;
		// Only one idle runs at a time. A pending IdleCancel means one is already running.
		if (IsInvoking("IdleCancel")) return;

		// Forced, so idle interrupts a one-shot animation.
		chState(states.IDLE, true);
		isIdle = true;
		actionDelayTime = aliveTime + setting[mode].idleDuration;
		Invoke("IdleCancel", setting[mode].idleDuration);
	}

	protected virtual void IdleCancel () {
		isIdle = false;
	}

	protected virtual void Forward () {
		if (isDelayed(moveDelayTime)) return;
		if (isDetect) {
			isForward = false;
			return;
		}
		MoveToNear(moveSpeed * setting[mode].forwardSpeedMultiple);
		// Stays true while out of attackRange, so the caller keeps calling Forward every step. The
		// delays are set once it arrives.
		isForward = (CheckRange())? false : true;

		// if done, set new delay time.
		if (!isForward) {
			moveDelayTime = aliveTime + setting[mode].forwardMoveDelay;
			actionDelayTime = aliveTime + setting[mode].forwardActionDelay;
		}
	}

	// ranged action.
	protected virtual void Backward () {
		if (isDelayed(moveDelayTime)) return;
		if (!isBackward) {
			isBackward = true;
		}
		// 100 is added before the multiplier, so moveSpeed 500 with 1.5 gives 900.
		MoveToFar((moveSpeed + 100) * setting[mode].backwardSpeedMultiple);
		// Keeps retreating while the target is still within backwardRange.
		isBackward = (CheckRange(setting[mode].backwardRange))? true : false;

		// if done, set new delay time.
		if (!isBackward) {
			moveDelayTime = aliveTime + setting[mode].backwardMoveDelay;
			actionDelayTime = aliveTime + setting[mode].backwardActionDelay;
		}
	}

	// melee action.
	protected virtual void Dash () {
		if (isDelayed(moveDelayTime)) return;
		if (!isDash) {
			// Swaps the main effect for the dash effect at the start of a run.
			hideEffect(setting[mode].effect);
			stopEffect(setting[mode].escapeEffect);
			playEffect(setting[mode].dashEffect);
			playSound(dashSound);
		}

		MoveToNear(moveSpeed * setting[mode].dashSpeedMultiple);
		// Stops at attackRange plus 5% of moveSpeed, so 100 + 500 * 0.05 gives 125.
		isDash = (CheckRange(attackRange + moveSpeed * 0.05f))? false : true;

		// if done, set new delay time.
		if (!isDash) {
			showEffect(setting[mode].effect);
			moveDelayTime = aliveTime + setting[mode].dashMoveDelay;
			actionDelayTime = aliveTime + setting[mode].dashActionDelay;
		}
	}

	protected virtual void Escape () {
		if (isDelayed(moveDelayTime)) return;
		if (!isEscape) {
			// Flip() with no argument turns the sprite around to face the flight direction.
			Flip();
			hideEffect(setting[mode].effect);
			stopEffect(setting[mode].dashEffect);
			playEffect(setting[mode].escapeEffect);
			playSound(dashSound);
		}
		MoveToFar((moveSpeed + 100) * setting[mode].escapeSpeedMultiple);
		isEscape = (CheckRange(setting[mode].escapeRange))? true : false;

		// if done, set new delay time.
		if (!isEscape) {
			// Faces the target again once the escape is over.
			PointTarget();
			showEffect(setting[mode].effect);
			stopEffect(setting[mode].escapeEffect);
			moveDelayTime = aliveTime + setting[mode].escapeMoveDelay;
			actionDelayTime = aliveTime + setting[mode].escapeActionDelay;
		}
	}

	// ==>--==>--==>--==>--==>--<-- ENERGY SKILL -->--<==--<==--<==--<==--<==--
	protected virtual void Blink () {
		if (isDelayed(moveDelayTime)) return;
		// Forced, so the blink animation cuts whatever is playing.
		chState(states.BLINK, true);
		hideEffect(setting[mode].effect);
		playSound(blinkSound);

		// The teleport happens 0.15 s later in BlinkCompleted.
		Invoke("BlinkCompleted", 0.15f);
	}

	protected virtual void BlinkCompleted () {
		// The offset is always positive x, so the enemy lands to the target's right.
		transform.position = target.position + new Vector3(
			(LockTarget())? Random.Range(setting[mode].blinkMinRange, setting[mode].blinkMaxRange) : attackRange, 0, 0
		);
		showEffect(setting[mode].effect);
		moveDelayTime = aliveTime + setting[mode].blinkMoveDelay;
		actionDelayTime = aliveTime + setting[mode].blinkActionDelay;
	}

	protected virtual void Guard () {
		// A pending GuardCancel means a guard is already running.
		if (IsInvoking("GuardCancel")) return;
		chState(states.GUARD, true);
		playSound(guardSound);

		isGuard = true;
		Invoke("GuardCancel", setting[mode].guardDuration);
	}

	protected virtual void GuardCancel () {
		isGuard = false;
	}

	protected virtual void Attack () {
		if(!Player.IsAlive) return; // exit if player has died.
		// A pending AttackCompleted means a swing is already running.
		if (IsInvoking("AttackCompleted")) return;
		if (isDelayed(attackDelayTime)) return;

		chState(states.ATK, true);
		playSound(attackSound);

		// The fire spawns after attackAnime, so the swing shows first. The cooldowns start at the
		// spawn.
		Invoke("AttackCompleted", setting[mode].attackAnime);
	}

	protected virtual void AttackCompleted () {
		// The current mode's attackPrefab must be set. The fire spawns at attackPoint under
		// Level.FireParent.
		Fire fire	= setting[mode].attackPrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		// Damage rounds up, so atk 1 * 1.5 gives 2.
		fire.damage	= Mathf.CeilToInt(atk * setting[mode].attackMultiple);
		fire.criticalMultiple 	= setting[mode].criticalMultiple;
		fire.criticalRate 	= setting[mode].criticalRate;
		fire.launch(direction, 0);

		attackDelayTime = aliveTime + setting[mode].attackDelay;
		actionDelayTime = aliveTime + setting[mode].attackActionDelay;
	}

	protected virtual void ContinuiusAttack () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (isDelayed(continuiusAttackDelayTime)) return;
		StartCoroutine(ContinuiusAttackCompleted());
	}

	protected virtual IEnumerator ContinuiusAttackCompleted () {
		isActiveSkill = true;

		// Random.Range with ints excludes its upper bound, so the +1 makes MaxHit reachable. A
		// range of 5 to 10 can give 10.
		int hitAmount = (setting[mode].continuiusAttackRandomHit)? Random.Range(setting[mode].continuiusAttackMinHit, setting[mode].continuiusAttackMaxHit+1) : setting[mode].continuiusAttackHit;
		for (int hit = 1; hit <= hitAmount; hit++) {
			// Forced on every hit. Switching to IDLE after each hit makes the next ATK a real
			// state change, so the animation replays.
			chState(states.ATK, true);
			playSound(attackSound);
			yield return new WaitForSeconds(setting[mode].continuiusAttackAnime);
			
			Fire fire	= setting[mode].attackPrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
			fire.damage 	= Mathf.CeilToInt(atk * setting[mode].continuiusAttackMultiple);
			fire.criticalMultiple = setting[mode].criticalMultiple;
			fire.criticalRate 	= setting[mode].criticalRate;
			fire.launch(direction, 0);

			yield return new WaitForSeconds(setting[mode].continuiusAttackHitDelay);
			chState(states.IDLE, true);

			// ==>--==> TIPE -->--<== <--==>
			// if condition true , the attack may be countinue a bit after player away.
			if (!CheckRange(0)) {
				// Ends the burst early once the target leaves attackRange after a hit.
				break;
			}
		}

		// Cooldown and action delay start from the end of the burst, including after an early
		// stop.
		continuiusAttackDelayTime = aliveTime + setting[mode].continuiusAttackDelay;
		actionDelayTime = aliveTime + setting[mode].continuiusAttackActionDelay;
		isActiveSkill = false;
	}

	protected virtual void EnergyBullet () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("EnergyBulletCompleted")) return;
		if (isDelayed(energyBulletDelayTime)) return;
		// Bullets are only fired at a target within 750 units.
		if (!CheckRange(750)) return;

		chState(states.FIRE, true);
		playSound(energyBulletSound);
		// The bullet spawns after energyBulletAnime, in EnergyBulletCompleted.
		Invoke("EnergyBulletCompleted", setting[mode].energyBulletAnime);
	}

	protected virtual void EnergyBulletCompleted () {
		Fire fire	= setting[mode].energyBulletPrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage	= Mathf.CeilToInt(atk * setting[mode].energyBulletMultiple);
		fire.criticalMultiple 	= setting[mode].criticalMultiple;
		fire.criticalRate 	= setting[mode].criticalRate;
		fire.launch(direction, 0);

		energyBulletDelayTime = aliveTime + setting[mode].energyBulletDelay;
		actionDelayTime = aliveTime + setting[mode].energyBulletActionDelay;
	}

	protected virtual void ContinuousEnergyBullet () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (isDelayed(continuiusEnergyBulletDelayTime)) return;
		if (!CheckRange(750)) return;

		StartCoroutine(ContinuousEnergyBulletCompleted());
	}

	protected virtual IEnumerator ContinuousEnergyBulletCompleted () {
		isActiveSkill = true;

		// Same inclusive hit-count draw as ContinuiusAttackCompleted.
		int hitAmount = (setting[mode].continuiusEnergyBulletRandomHit)? Random.Range(setting[mode].continuiusEnergyBulletMinHit, setting[mode].continuiusEnergyBulletMaxHit+1) : setting[mode].continuiusEnergyBulletHit;
		for (int hit = 1; hit <= hitAmount; hit++) {
			chState(states.FIRE, true);
			playSound(energyBulletSound);
			yield return new WaitForSeconds(setting[mode].continuiusEnergyBulletAnime);
			
			Fire fire	= setting[mode].energyBulletPrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
			fire.damage	= Mathf.CeilToInt(atk * setting[mode].continuiusEnergyBulletMultiple);
			fire.criticalMultiple 	= setting[mode].criticalMultiple;
			fire.criticalRate 	= setting[mode].criticalRate;
			fire.launch(direction, 0);

			yield return new WaitForSeconds(setting[mode].continuiusEnergyBulletHitDelay);
			// Returning to IDLE lets the next FIRE replay its animation.
			chState(states.IDLE, true);
		}
		
		// Unlike the melee burst, this loop has no range check, so the full count always fires.
		continuiusEnergyBulletDelayTime = aliveTime + setting[mode].continuiusEnergyBulletDelay;
		actionDelayTime = aliveTime + setting[mode].continuiusEnergyBulletActionDelay;
		isActiveSkill = false;
	}

	protected virtual void BehindAttack () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (isDelayed(behindAttackDelayTime)) return;
		StartCoroutine(BehindAttackCompleted());
	}

	protected virtual IEnumerator BehindAttackCompleted () {
		isActiveSkill = true;
		chState(states.BLINK, true);
		stopEffect(setting[mode].dashEffect);
		playSound(blinkSound);
		yield return new WaitForSeconds(0.15f);
		// Lands attackRange to the target's left. PointTarget then turns the enemy to face right,
		// at the target.
		transform.position = target.position - new Vector3(attackRange, 0, 0);
		PointTarget();
		yield return new WaitForSeconds(0.15f);

		chState(states.ATK, true);
		playSound(attackSound);
		yield return new WaitForSeconds(setting[mode].behindAttackAnime);
		
		Fire fire	= setting[mode].behindAttackPrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].behindAttackMultiple);
		// Bonuses are added, so a base of 1.5 with a bonus of 1.5 gives a 3x critical.
		fire.criticalMultiple 	= setting[mode].criticalMultiple + setting[mode].behindAttackCriMultipleBonus;
		fire.criticalRate 	= setting[mode].criticalRate + setting[mode].behindAttackCriRateBonus;
		fire.launch(direction, 0);

		yield return new WaitForSeconds(0.15f);
		chState(states.BLINK, true);
		playSound(blinkSound);
		yield return new WaitForSeconds(0.15f);
		// Returns to the target's right side, attackRange away.
		transform.position = target.position + new Vector3(attackRange, 0, 0);
		PointTarget();
		yield return new WaitForSeconds(0.15f);

		behindAttackDelayTime = aliveTime + setting[mode].behindAttackDelay;
		actionDelayTime = aliveTime + setting[mode].behindAttackActionDelay;
		isActiveSkill = false;
	}

	protected virtual void BlinkAttack () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (isDelayed(blinkAttackDelayTime)) return;
		StartCoroutine(BlinkAttackCompleted());
	}

	protected virtual IEnumerator BlinkAttackCompleted () {
		isActiveSkill = true;
		// Distance before the blink. The enemy returns to this distance afterwards.
		float startRange = Vector3.Distance(transform.position, target.position);

		chState(states.BLINK, true);
		stopEffect(setting[mode].escapeEffect);
		playSound(blinkSound);
		yield return new WaitForSeconds(0.15f);
		// There is no PointTarget call here, so the fire launches in the facing held before the
		// blink.
		transform.position = target.position + new Vector3(attackRange, 0, 0);
		yield return new WaitForSeconds(0.15f);

		chState(states.ATK, true);
		playSound(attackSound);
		yield return new WaitForSeconds(setting[mode].blinkAttackAnime);
		
		Fire fire	= setting[mode].blinkAttackPrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].blinkAttackMultiple);
		fire.criticalMultiple 	= setting[mode].criticalMultiple + setting[mode].blinkAttackCriMultipleBonus;
		fire.criticalRate 	= setting[mode].criticalRate + setting[mode].blinkAttackCriRateBonus;
		fire.launch(direction, 0);

		yield return new WaitForSeconds(0.15f);
		chState(states.BLINK, true);
		playSound(blinkSound);
		yield return new WaitForSeconds(0.15f);
		// Lands startRange to the target's right, whichever side the enemy started on.
		transform.position = target.position + new Vector3(startRange, 0, 0);
		yield return new WaitForSeconds(0.15f);

		blinkAttackDelayTime = aliveTime + setting[mode].blinkAttackDelay;
		actionDelayTime = aliveTime + setting[mode].blinkAttackActionDelay;
		isActiveSkill = false;
	}

	protected virtual void KnockedStrike () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (isDelayed(knockedStrikeDelayTime)) return;
		StartCoroutine(KnockedStrikeCompleted());
	}

	protected virtual IEnumerator KnockedStrikeCompleted () {
		isActiveSkill = true;

		chState(states.STRIKE, true);
		playSound(strikeSound);
		yield return new WaitForSeconds(setting[mode].knockedStrikeAnime);
		
		Fire fire	= setting[mode].knockedStrikePrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].knockedStrikeMultiple);
		fire.criticalMultiple 	= setting[mode].criticalMultiple + setting[mode].knockedStrikeCriMultipleBonus;
		// Strikes always crit.
		fire.criticalRate = 100;
		// Extends the prefab's own knockback by the mode's bonus.
		fire.knockbackRange = fire.knockbackRange + setting[mode].knockedStrikeKnockbackRangeBonus;
		fire.launch(direction, 0);

		knockedStrikeDelayTime = aliveTime + setting[mode].knockedStrikeDelay;
		actionDelayTime = aliveTime + setting[mode].knockedStrikeActionDelay;
		isActiveSkill = false;
	}

	protected virtual void BlinkStrike () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (isDelayed(blinkStrikeDelayTime)) return;
		StartCoroutine(BlinkStrikeCompleted());
	}

	protected virtual IEnumerator BlinkStrikeCompleted () {
		isActiveSkill = true;
		chState(states.BLINK, true);
		stopEffect(setting[mode].escapeEffect);
		playSound(blinkSound);
		yield return new WaitForSeconds(0.15f);
		transform.position = target.position + new Vector3(attackRange, 0, 0);
		yield return new WaitForSeconds(0.15f);

		chState(states.STRIKE, true);
		playSound(strikeSound);
		yield return new WaitForSeconds(setting[mode].blinkStrikeAnime);
		
		Fire fire	= setting[mode].blinkStrikePrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].blinkStrikeMultiple);
		fire.criticalMultiple 	= setting[mode].criticalMultiple + setting[mode].blinkStrikeCriMultipleBonus;
		fire.criticalRate = 100;
		fire.knockbackRange = fire.knockbackRange + setting[mode].blinkStrikeKnockbackRangeBonus;
		fire.launch(direction, 0);

		blinkStrikeDelayTime = aliveTime + setting[mode].blinkStrikeDelay;
		actionDelayTime = aliveTime + setting[mode].blinkStrikeActionDelay;
		isActiveSkill = false;
	}

	// ==>--==>--==>--==>--==>--<-- ENUM -->--<==--<==--<==--<==--<==--

	// ==== MELEE ==== 

	protected virtual void MeleeSkill1 () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("MeleeSkill1Completed")) return;
		if (isDelayed(meleeSkill1DelayTime)) return;
		
		chState(states.MELEE_SKILL1, true);
		playEffect(setting[mode].meleeSkill1Effect);
		playSound(setting[mode].meleeSkill1Sound);
		Invoke("MeleeSkill1Completed", setting[mode].meleeSkill1Anime);
	}

	protected virtual void MeleeSkill1Completed () {
		Fire fire	= setting[mode].meleeSkill1Prefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].meleeSkill1Multiple);
		// Skills never crit. criticalMultiple is left as the prefab's value.
		fire.criticalRate = 0;
		fire.launch(direction, 0);
		playSound(setting[mode].meleeSKill1CSound);

		meleeSkill1DelayTime = aliveTime + setting[mode].meleeSkill1Delay;
		actionDelayTime = aliveTime + setting[mode].meleeSkill1ActionDelay;
	}

	protected virtual void MeleeSkill2 () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("MeleeSkill2Completed")) return;
		if (isDelayed(meleeSkill2DelayTime)) return;
		
		chState(states.MELEE_SKILL2, true);
		playEffect(setting[mode].meleeSkill2Effect);
		playSound(setting[mode].meleeSkill2Sound);
		Invoke("MeleeSkill2Completed", setting[mode].meleeSkill2Anime);
	}

	protected virtual void MeleeSkill2Completed () {
		Fire fire	= setting[mode].meleeSkill2Prefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].meleeSkill2Multiple);
		fire.criticalRate = 0;
		fire.launch(direction, 0);
		playSound(setting[mode].meleeSkill2CSound);

		meleeSkill2DelayTime = aliveTime + setting[mode].meleeSkill2Delay;
		actionDelayTime = aliveTime + setting[mode].meleeSkill2ActionDelay;
	}

	protected virtual void MeleeUltimate () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("MeleeUltimateCompleted")) return;
		if (isDelayed(meleeUltimateDelayTime)) return;
		
		chState(states.MELEE_ULTIMATE, true);
		playEffect(setting[mode].meleeUltimateEffect);
		playSound(setting[mode].meleeUltimateSound);
		Invoke("MeleeUltimateCompleted", setting[mode].meleeUltimateAnime);
	}

	protected virtual void MeleeUltimateCompleted () {
		Fire fire	= setting[mode].meleeUltimatePrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].meleeUltimateMultiple);
		fire.criticalRate = 0;
		fire.launch(direction, 0);
		playSound(setting[mode].meleeUltimateCSound);

		meleeUltimateDelayTime = aliveTime + setting[mode].meleeUltimateDelay;
		actionDelayTime = aliveTime + setting[mode].meleeUltimateActionDelay;
	}

	// ==== RANGED ==== 

	protected virtual void RangedSkill1 () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("RangedSkill1Completed")) return;
		if (isDelayed(rangedSkill1DelayTime)) return;
		
		chState(states.RANGED_SKILL1, true);
		playEffect(setting[mode].rangedSkill1Effect);
		playSound(setting[mode].rangedSkill1Sound);
		Invoke("RangedSkill1Completed", setting[mode].rangedSkill1Anime);
	}

	protected virtual void RangedSkill1Completed () {
		Fire fire	= setting[mode].rangedSkill1Prefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].rangedSkill1Multiple);
		fire.criticalRate = 0;
		fire.launch(direction, 0);
		playSound(setting[mode].rangedSkill1CSound);

		rangedSkill1DelayTime = aliveTime + setting[mode].rangedSkill1Delay;
		actionDelayTime = aliveTime + setting[mode].rangedSkill1ActionDelay;
	}

	protected virtual void RangedSkill2 () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("RangedSkill2Completed")) return;
		if (isDelayed(rangedSkill2DelayTime)) return;
		
		chState(states.RANGED_SKILL2, true);
		playEffect(setting[mode].rangedSkill2Effect);
		playSound(setting[mode].rangedSkill2Sound);
		Invoke("RangedSkill2Completed", setting[mode].rangedSkill2Anime);
	}

	protected virtual void RangedSkill2Completed () {
		Fire fire	= setting[mode].rangedSkill2Prefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].rangedSkill2Multiple);
		fire.criticalRate = 0;
		fire.launch(direction, 0);
		playSound(setting[mode].rangedSkill2CSound);

		rangedSkill2DelayTime = aliveTime + setting[mode].rangedSkill2Delay;
		actionDelayTime = aliveTime + setting[mode].rangedSkill2ActionDelay;
	}

	protected virtual void RangedUltimate () {
		if(!Player.IsAlive) return; // exit if player has died.
		if (IsInvoking("RangedUltimateCompleted")) return;
		if (isDelayed(rangedUltimateDelayTime)) return;
		
		chState(states.RANGED_ULTIMATE, true);
		playEffect(setting[mode].rangedUltimateEffect);
		playSound(setting[mode].rangedUltimateSound);
		Invoke("RangedUltimateCompleted", setting[mode].rangedUltimateAnime);
	}

	protected virtual void RangedUltimateCompleted () {
		Fire fire	= setting[mode].rangedUltimatePrefab.Spawn(Level.FireParent, attackPoint.position, attackPoint.rotation);
		fire.damage = Mathf.CeilToInt(atk * setting[mode].rangedUltimateMultiple);
		fire.criticalRate = 0;
		fire.launch(direction, 0);
		playSound(setting[mode].rangedUltimateCSound);

		rangedUltimateDelayTime = aliveTime + setting[mode].rangedUltimateDelay;
		actionDelayTime = aliveTime + setting[mode].rangedUltimateActionDelay;
	}

	// ==>--==>--==>--==>--==>--<-- MODE -->--<==--<==--<==--<==--<==--

	protected virtual void TransformMode () {
		// With one setting, or at the last one, nothing happens.
		if(isMaxTransform()) return; // exit if max transform already.
		if (isDelayed(transformModeDelayTime)) return;
		StartCoroutine(TransformModeCompleted());
	}

	protected virtual IEnumerator TransformModeCompleted () {
		isActiveSkill = true;
		// Kept so the delays below come from the mode being left.
		int oldmode = mode;

		// Cancels a pending return, so an older timer cannot undo this transform.
		CancelInvoke("TransformBack");
		chState(states.TRANSFORM, true);
		// Effect and sound come from the old mode, before mode is raised.
		playEffect(setting[mode].transformEffect);
		playSound(setting[mode].transformSound);

		hideEffect(setting[mode].effect);
		mode ++;
		// The new library is applied at once, while the transform animation plays.
		animator.Library = setting[mode].animLib;

		showEffect(setting[mode].effect);
		// Polls until AnimationCompleted clears animationWait at the end of the transform clip.
		while (animationWait) {
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}

		// Cooldowns use the old mode's values.
		transformModeDelayTime = aliveTime + setting[oldmode].transformDelay;
		actionDelayTime = aliveTime + setting[oldmode].transformActionDelay;
		isActiveSkill = false;

		// start to wait until automatic back to the previos mode.
		if(setting[mode].duration > 0) {
			// Uses the new mode's duration. A duration of 0 keeps the new mode until another
			// change.
			Invoke("TransformBack",  setting[mode].duration);
		}
	}

	protected virtual void TransformBack () {
		// Mode 0 is the floor.
		if(mode == 0) return; // exit if we in the first mode / reset mode.
		hideEffect(setting[mode].effect);
		mode --;
		animator.Library = setting[mode].animLib;

		// Not forced, and TRANSFORM_BACK only plays idle, so a running one-shot animation is not
		// cut.
		chState(states.TRANSFORM_BACK , false);
		playEffect(setting[mode].transformBackEffect);
		showEffect(setting[mode].effect);

		// start to wait until automatic back to the previos mode.
		if(setting[mode].duration > 0) {
			// Chains downward one mode at a time. Mode 2 drops to 1 after setting[2].duration,
			// then to 0 after setting[1].duration if that is above 0.
			Invoke("TransformBack",  setting[mode].duration);
		}
	}

	// to activate TransformMode() method automaticly.
	protected void AutoTransformMode () {
		if(animationWait) return;
		if (isDelayed(actionDelayTime)) return;
		if (IsInvoking("TransformMode")) return; // one transform at a time.
		// Clears the cooldown so TransformMode's own delay check passes. The max-mode check still
		// applies.
		transformModeDelayTime = 0; // reset assuring no delay occur.
		// Started 0.1 s later by name. IsInvoking above keeps it to one pending call.
		Invoke("TransformMode", 0.1f);
	}

	// ==>--==>--==>--==>--==>--<-- EXTERNAL CALL -->--<==--<==--<==--<==--<==--
	protected void Block () {
		if (isGuard) return; // exit if this enemy do a guard after fire blocked.
		if (animationWait) return; // force to wait.
		chState(states.BLOCK, true);
		playSound(blockSound);
		// A short camera shake through Level.Shake on each block.
		Level.Shake(0.25f , 5);
	}

	protected void Dodge () {
		if (isGuard) return; // exit if this enemy do a guard after fire blocked.
		if (animationWait) return; // force to wait.
		chState(states.DODGE, true);
		playSound(dodgeSound);
	}

	protected void Damage (bool forced = false) {
		// The damage animation only interrupts others when forced, which OnHitFire does for
		// super-critical or guard-ignoring fire.
		chState(states.DAMAGE, forced);
	}

	// called from player.
	protected void Die (float n = 0) {
		if (!isAlive) return; // exit if this enemy already has die.
		isAlive = false;

		// Stops further hits and taps.
		collider2D.enabled = false;
		controller.OnClick -= Focus;
		controller.gameObject.SetActive(false);

		PointTarget();
		// High gravity, an upward force and a horizontal push of 750 in the hit direction throw
		// the body up and away.
		rigidbody2D.gravityScale = 100;
		rigidbody2D.velocity = new Vector2(750 * n , 0);
		rigidbody2D.AddForce(Vector3.up * 15000); // jump die :-D

		// Forced. The DIE case also swaps the completion handler to DieCompleted.
		chState(states.DIE , true);
		playSound(dieSound);
		hideEffect(setting[mode].effect);
		stopEffect(setting[mode].dashEffect);
		stopEffect(setting[mode].escapeEffect);
		stopEffect(setting[mode].transformEffect);

		// Cancels every pending Invoke on this component, including TransformBack,
		// activeController and the pending Completed calls, then every coroutine it started.
		CancelInvoke();
		StopAllCoroutines(); // cancel all running coroutine.

		// reset / hide boss panel.
		if (isShowHealthbar) {
			LevelUI.SetBossHealthBar(0);
			LevelUI.SetBossHealthText(0);
			LevelUI.HideBossPanel();
		}
		stopMusic();
		// Items drop at the position of death, before the body flies off.
		DropItems();

		Level.Shake(0.5f, 5);
		// Level.EnemyDie is called on every death.
		Level.EnemyDie();
	}

	/// <summary>
	/// Runs when the die clip ends. Stops the body, then hands the GameObject to Recycle.
	/// </summary>
	protected void DieCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		rigidbody2D.gravityScale = 0;
		rigidbody2D.velocity = new Vector2(0 , 0);
        gameObject.Recycle();
	}

	// ==>--==>--==>--==>--==>--<--  STATE MACHINE -->--<==--<==--<==--<==--<==--
	protected void chState (states newstate , bool forced = false) {
		// Repeating the current state does nothing, even when forced, so its animation is not
		// restarted.
		if (state == newstate) return;
		// Forcing clears the wait so the new state can cut a one-shot animation.
		if (forced) 
			animationWait = false;
		// Unforced changes wait until the one-shot animation finishes.
		if (animationWait) return;

		states prevstate = state;
		state = newstate;

		switch (state) {

			// ==> IDLE <==
			case states.IDLE :
				animator.Play("idle");
			break;

			// ==> MOVE <==
			case states.MOVE :
				// The move animation depends on isBackward.
				animator.Play((!isBackward)? "move" : "move_back");
			break;

			// ==> GUARD <==
			case states.GUARD :
				animator.Play("guard");
			break;

		// ==>--==>--==>--==>--==>--<-- ENUM -->--<==--<==--<==--<==--<==--
			
			// ==> CHARGE <==
			case states.CHARGE :
				animator.Play("charge");
			break;

			// ==> ATK <==
			case states.ATK :
				// Random.Range with ints excludes 8, so one of "atk1" to "atk7" is chosen.
				animator.Play("atk"+ Random.Range(1,8));
				// Every one-shot state sets the wait, so only a forced change can interrupt it
				// before AnimationCompleted.
				animationWait = true;
			break;

			// ==> FIRE <==
			case states.FIRE :
				animator.Play("fire");
				animationWait = true;
			break;

			// ==> STRIKE <==
			case states.STRIKE :
				animator.Play("strike");
				animationWait = true;
			break;

		// ==>--==>--==>--==>--==>--<-- ENUM -->--<==--<==--<==--<==--<==--

			// ==> MELEE_SKILL1 <==
			case states.MELEE_SKILL1 :
				animator.Play("melee1");
				animationWait = true;
			break;

			// ==> MELEE_SKILL2 <==
			case states.MELEE_SKILL2 :
				animator.Play("melee2");
				animationWait = true;
			break;

			// ==> MELEE_ULTIMATE <==
			case states.MELEE_ULTIMATE :
				animator.Play("melee_ultimate");
				animationWait = true;
			break;

			// ==> RANGED_SKILL1 <==
			case states.RANGED_SKILL1 :
				animator.Play("ranged1");
				animationWait = true;
			break;

			// ==> RANGED_SKILL2 <==
			case states.RANGED_SKILL2 :
				animator.Play("ranged2");
				animationWait = true;
			break;

			// ==> RANGED_ULTIMATE <==
			case states.RANGED_ULTIMATE :
				animator.Play("ranged_ultimate");
				animationWait = true;
			break;

		// ==>--==>--==>--==>--==>--<-- ENUM -->--<==--<==--<==--<==--<==--

			// ==> TRANSFORM <==
			case states.TRANSFORM :
				animator.Play("transform");
				animationWait = true;
			break;

			// ==> TRANSFORM_BACK <==
			case states.TRANSFORM_BACK :
				// Plays idle without setting the wait.
				animator.Play("idle");
			break;

		// ==>--==>--==>--==>--==>--<-- ENUM -->--<==--<==--<==--<==--<==--

			// ==> BLINK <==
			case states.BLINK :
				animator.Play("blink");
				animationWait = true;
			break;

			// ==> BLOCK <==
			case states.BLOCK :
				animator.Play("block");
				animationWait = true;
			break;

			// ==> DODGE <==
			case states.DODGE :
				animator.Play("dodge");
				animationWait = true;
			break;

			// ==> DAMAGE <==
			case states.DAMAGE :
				animator.Play("damage");
				animationWait = true;
			break;

			// ==> DIE <==
			case states.DIE :
				animator.Play("die");
				animationWait = true;
				// From now on the end of any clip recycles the enemy.
				animator.AnimationCompleted = DieCompleted;
			break;

			// Reached only for a value outside the declared members. It undoes the assignment.
			default :
				state = prevstate;
			break;
		}
	}

	// ==>--==>--==>--==>--==>--<-- COLLIDER -->--<==--<==--<==--<==--<==--
	
	protected virtual void OnTriggerEnter2D (Collider2D obj) {
		if (!isAlive) return;

		// Only objects tagged "FirePlayer" are handled. They must carry a Fire component.
		if (obj.gameObject.tag == "FirePlayer") {
			Fire fire = obj.gameObject.GetComponent<Fire>();
			// A dodged fire is not removed and deals no hits. Fire with isIgnoreDodge always goes
			// through.
			if (Random.Range(0f, 100f) < setting[mode].dodgeRate && !fire.isIgnoreDodge) {
				Dodge();
			} else {
				// StartCoroutine runs OnHitFire up to its first yield before remove is called.
				StartCoroutine(OnHitFire(fire));
				fire.remove();
			}
		}
	}

	protected IEnumerator OnHitFire (Fire fire) {
		isDamage = true;
		// One pass per hit in fire.damageHit, each pass separated by fire.damageHitDelay.
		for (int hit = 1; hit <= fire.damageHit; hit++) {
			// Rolled per hit. A guard always blocks, but guard-ignoring fire falls through to
			// damage.
			if (Random.Range(0f, 100f) < setting[mode].blockRate || isGuard) {
				if (!fire.isIgnoreGuard) {
					Block();
					fire.showExplosion(transform);
					fire.showText(transform, "BLOCK");
					// A blocked hit still pushes the enemy at least 10 units.
					StartCoroutine(KnockedBack(
						(fire.knockbackRange > 0)? fire.knockbackRange : 10, fire.direction
					));
					Level.PlayerHitFail();
					yield return new WaitForSeconds(fire.damageHitDelay);
					continue;
				}
			}

			// enemy get hit.
			decreaseHp(fire.getFinalDamage());
			// Forced only for super-critical or guard-ignoring fire, so other hits don't cut a
			// one-shot animation.
			Damage(fire.isSuperCritical || fire.isIgnoreGuard);

			fire.showExplosion(transform);
			fire.showDamage(transform);
			StartCoroutine(KnockedBack(fire.knockbackRange, fire.direction));

			// The killing hit ends the loop and skips PlayerHitSuccess.
			if (hp <= 0) { // enemy deaded.
				Die(fire.direction);
				break; // break from loop.
			} else {
				Level.PlayerHitSuccess();
			}

			yield return new WaitForSeconds(fire.damageHitDelay);
		}
		// The stun is applied once after all hits, using the fire's stunDuration.
		StartCoroutine(Stun(fire.stunDuration));
		isDamage = false;
		// Level.PlayerHit is called once per fire, after all of its hits.
		Level.PlayerHit();
	}
}
