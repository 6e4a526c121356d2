/*
 * Drives a player character in a level. Each fixed step it updates spirit power (sp), derives a
 * power mode from sp, switches between per-mode settings and pushes health and power to LevelUI.
 * Input arrives through Action or the on-screen custom button, which call SendMessage with a
 * PlayerActions name so that the action method of that name runs. Each skill checks its own
 * cooldown time and sp cost, plays a state through chState, then spawns a pooled Fire after a
 * delay set by Invoke or a coroutine. Enemy projectiles entering the trigger roll for dodge and
 * block, deal damage per hit, and can lead to Die and an optional Revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in InitSelf during Awake. Every static accessor below reads through it, so those
    /// accessors need a Player that has already awoken.
    /// </summary>
    private static Player instance;

    // Self
    [SerializeField]
    private tk2dSpriteAnimator animator;
    [SerializeField]
    protected tk2dUIItem controller;

    /// <summary>
    /// True while a one-shot animation started by chState is playing, and cleared by
    /// AnimationCompleted. While it is set, non-forced state changes and non-forced actions are
    /// ignored.
    /// </summary>
    [SerializeField]
    private bool animationWait = false;
    [SerializeField]
    private bool isAlive;
    [SerializeField]
    private bool isLock = false;
    [SerializeField]
    private bool isStop = false;
    [SerializeField]
    private bool isDamage = false;
    [SerializeField]
    private bool isGuard = false;
    [SerializeField]
    private bool isCharge = false;
    [SerializeField]
    private bool isUltimate = false;
    [SerializeField]
    private bool isActiveSkill = false;
    [SerializeField]
    private bool isKnockedBack = false;
    [SerializeField]
    private bool isStun = false;
    [SerializeField]
    private bool isDetect = false;
    [SerializeField]
    private bool isBarrier = false;

    [Header("Player Setting")]
    public Transform attackPoint;
    public Transform touchPoint;
    public LayerMask touchLayer;
    /// <summary>
    /// Spirit power, kept between 0 and MaxSp by increaseSp and decreaseSp. getMode turns it into
    /// the power mode.
    /// </summary>
    public float sp = 0;
    public int atkBonus = 0;
    public int hpBonus = 0;
    /// <summary>
    /// Added to the sp gained per step while charging. A charge boost adds 0.5.
    /// </summary>
    public float chargeBonus = 0;
    public float dodgeBonus = 0;
    public bool reviveBonus = false;

    [Header("Effect Setting")]
    public GameObject auraEffect;
    public GameObject attackBuffEffect;
    public GameObject barrierBuffEffect;
    public ParticleSystem reviveEffect;
    public ParticleSystem healEffect;
    public ParticleSystem solarFlareEffect;
    public ParticleSystem[] knockedBackEffect;

    [Header("Sound Setting")]
    public AudioClip attackSound;
    public AudioClip fireSound;
    public AudioClip blinkSound;
    public AudioClip blockSound;
    public AudioClip chargeSound;
    public AudioClip dodgeSound;
    public AudioClip dieSound;
    public AudioClip healSound;
    public AudioClip reviveSound;
    public AudioClip spiritbombChargeSound;
    public AudioClip spiritbombSound;
    public AudioClip ultimateChargeSound;
    public AudioClip ultimateSound;
    public AudioClip superFireChargeSound;
    public AudioClip superFireSound;
    public AudioClip dashStrikeChargeSound;
    public AudioClip dashStrikeSound;
    public AudioClip solarFlareSound;
    public AudioClip transformSound;

    // Mode Setting
    [SerializeField]
    private int mode = 0;
    /// <summary>
    /// Highest mode UpdateTransform may switch to. It is read from Data once in InitSelf.
    /// </summary>
    private int maxmode;
    /// <summary>
    /// The mode that the current sp calls for. UpdateSelf writes it before UpdateTransform and
    /// UpdateUltimate read it in the same step.
    /// </summary>
    private int newmode;

    // Ultimate Setting
    private int ultimate = 0;

    // Control Setting
    private int combo;
    /// <summary>
    /// Button type currently shown. None means no custom button is active.
    /// </summary>
    private CustomControlTypes customControl;
    private PlayerActions customAction;
    /// <summary>
    /// Lets the custom action run through animationWait and the action delay. Only the heal button
    /// sets it.
    /// </summary>
    private bool customActionForced = false;

    // Times
    private float aliveTime = 0;
    private float solarFlareTime = 0;
    private float actionDelayTime = 0;
    private float moveDelayTime = 0;
    private float attackDelayTime = 0;
    private float fireDelayTime = 0;
    private float spiritbombDelayTime = 0;
    private float ultimateDelayTime = 0;
    private float blinkStrikeDelayTime = 0;
    private float superFireDelayTime = 0;
    private float dashStrikeDelayTime = 0;
    private float solarFlareDelayTime = 0;

    // State
    private states state;
    private enum states
    {
        IDLE,
        MOVE,
        GUARD,
        CHARGE,
        ATK,
        FIRE,
        STRIKE,
        SPIRITBOMB,
        ULTIMATE,
        ULTIMATE_CHARGE,
        SUPERFIRE,
        DASHSTRIKE,
        SOLARFLARE,
        TRANSFORM,
        TRANSFORM_BACK,
        BLINK,
        BLOCK,
        DODGE,
        DAMAGE,
        DIE
    }

    [System.Serializable]
    public class Setting
    {
        public tk2dSpriteAnimation animLib;
        public GameObject effect;
        public ParticleSystem chargeEffect;
        public ParticleSystem transformEffect;
        public ParticleSystem transformBackEffect;

        // Attack Setting
        [Header("Attack")]
        public Fire attackPrefab;
        public float attackAnime = 0.1f;
        public float attackDelay = 0.1f;
        public float attackActionDelay = 0.1f;

        // Fire Setting
        [Header("Enegry Bullet")]
        public Fire firePrefab;
        public float fireAnime = 0.1f;
        public float fireDelay = 0.1f;
        public float fireActionDelay = 0.1f;
        public float fireSp = 1f;

        // Spirit Bomb Setting
        [Header("Spirit Bomb")]
        public Fire spiritbombPrefab;
        public float spiritbombAnime = 0.1f;
        public float spiritbombDelay = 0.5f;
        public float spiritbombActionDelay = 5f;
        public float spiritbombSp = 1f;

        // Ultimate Setting
        [Header("Ultimate")]
        public Fire ultimatePrefab;
        public float ultimateAnime = 0.1f;
        public float ultimateDelay = 0.5f;
        public float ultimateActionDelay = 2.5f;
        public float ultimateSp = 1f;
        public ParticleSystem ultimateEffect;
        public ParticleSystem ultimateChartEffect;

        // Blink Strike Setting
        [Header("Blink Strike")]
        public Fire blinkStrikePrefab;
        public float blinkStrikeAnime = 0.1f;
        public float blinkStrikeDelay = 0.5f;
        public float blinkStrikeActionDelay = 2.5f;
        public float blinkStrikeSp = 1f;

        // Super Fire Setting
        [Header("Super Fire")]
        public Fire superFirePrefab;
        public float superFireAnime = 0.1f;
        public float superFireDelay = 0.1f;
        public float superFireActionDelay = 0.1f;
        public ParticleSystem superFireEffect;

        // Dash Strike Setting
        [Header("Dash Strike")]
        public Fire dashStrikePrefab;
        public float dashStrikeAnime = 0.1f;
        public float dashStrikeDelay = 0.5f;
        public float dashStrikeActionDelay = 2.5f;
        /// <summary>
        /// Distance the dash covers before stopping, and the horizontal body velocity used to cover
        /// it.
        /// </summary>
        public float dashStrikeRange = 500f;
        public float dashStrikeSpeed = 750f;
        public ParticleSystem dashStrikeEffect;

        // Solar Flare Setting
        [Header("Solar Flare")]
        public float solarFlareDuration = 2.5f;
        public float solarFlareAnime = 0.1f;
        public float solarFlareDelay = 0.5f;
        public float solarFlareActionDelay = 0.5f;
    }

    // Status
    [Header("Status")]
    public int MaxHp = 100;
    public int hp = 100;
    public float MaxSp = 100.0f;
    public int atk = 1;
    public float criRate = 5f;
    public float criDmg = 1.5f;
    public float blockRate = 1f;
    public float dodgeRate = 1f;

    [Header("Mode Setting")]
    public List<Setting> setting = new List<Setting>(1);
    #region __Initialize

    void Awake()
    {
        InitSelf();
        InitPanel();
    }

    void InitSelf()
    {
        instance = this;
        // Stats are recalculated from saved data on each Awake. This overwrites the serialized
        // defaults above.
        maxmode = Data.CalcultateMaxMode();
        MaxHp = Data.CalculateMaxHp(true);
        atk = Data.CalculateAttack(true);
        criRate = Data.CalculateCriRate(true);
        criDmg = Data.CalculateCriDmg(true);
        blockRate = Data.CalculateBlockRate(true);
        dodgeRate = Data.CalculateDodgeRate(true);

        // Looks up the equipped aura's prefab. When one exists, the field is replaced by a pooled
        // instance parented to the player.
        auraEffect = GameSettings.Equipments[Data.PlayerEquipped[Data.GetEquippedId(EquipmentTypes.Aura)]].effectPrefab;
        if (auraEffect != null)
            auraEffect = PoolExtensions.Spawn(auraEffect, transform, auraEffect.transform.localPosition, Quaternion.identity);

        // aliveTime is still 0 here, so the player stays idle for the first quarter second.
        moveDelayTime = aliveTime + 0.25f;
    }

    void InitPanel()
    {
        LevelUI.UnlockMode();
    }

    void OnEnable()
    {
        EnableSelf();
        EnablePanel();
    }

    void EnableSelf()
    {
        // Also run by ReviveCompleted. It restores full hp and starts sp from zero.
        isAlive = true;
        aliveTime = 0f;

        hp = MaxHp;
        sp = 0.0f;

        collider2D.enabled = true;
        controller.gameObject.SetActive(false);
        // Die swaps this handler for DieCompleted, so reassigning it here restores normal
        // animation handling after a revive.
        animator.AnimationCompleted = AnimationCompleted;

        showEffect(auraEffect);
        showEffect(setting[mode].effect);
    }

    void EnablePanel()
    {
        LevelUI.SetHealPotion(Data.InventoryItems[0]);
        LevelUI.SetUltimateReady(0);
        LevelUI.SetUltimateCountdown(0);
        LevelUI.UpdateUltimatePanel(0);
        LevelUI.UpdatePlayerMode(0);
    }

    void DisableSelf()
    {
        // Called from Die. It returns flags, mode, animation library, attack bonus and every timer
        // to their starting values. isAlive and hp are left to Die and EnableSelf.
        animationWait = false;
        isDamage = false;
        isGuard = false;
        isCharge = false;
        isUltimate = false;
        isActiveSkill = false;
        isKnockedBack = false;
        isStun = false;
        isBarrier = false;
        mode = 0;
        animator.Library = setting[mode].animLib;
        atkBonus = 0;
        actionDelayTime = 0f;
        moveDelayTime = 0f;
        solarFlareTime = 0f;
        attackDelayTime = 0f;
        fireDelayTime = 0f;
        spiritbombDelayTime = 0f;
        ultimateDelayTime = 0f;
        blinkStrikeDelayTime = 0f;
        superFireDelayTime = 0f;
        dashStrikeDelayTime = 0f;
        solarFlareDelayTime = 0f;
    }

    void Start()
    {
        // Plays a short opening charge: charging starts after 0.1 s and is cancelled at 1 s.
        Invoke("Charge", 0.1f);
        Invoke("ChargeCancel", 1f);
    }
    #endregion

    #region __Update
    void FixedUpdate()
    {
        // Nothing runs while dead, including the aliveTime clock, so every timer freezes until
        // EnableSelf resets it.
        if (!isAlive) return;

        // UpdateSelf must run first because it computes newmode and isDetect for the later steps.
        UpdateSelf();
        UpdatePanel();
        UpdateTimeData();
        UpdateTransform();
        UpdateUltimate();
    }

    void UpdateSelf()
    {
        // Checks for any collider on touchLayer within 70 units of touchPoint.
        isDetect = Physics2D.OverlapCircle(touchPoint.position, 70f, touchLayer);
        newmode = getMode();

        // During an ultimate charge or while hits are being applied, sp neither changes nor drives
        // movement.
        if (isUltimate || isDamage) return;

        if (isGuard)
        {
            // Guarding costs 0.5 sp per fixed step.
            decreaseSp(0.5f);
        }
        else if (isCharge)
        {
            // Gain per step is 1 - 0.1 × mode + chargeBonus. In mode 2 with no bonus that is 0.8;
            // mode 4 gains nothing.
            increaseSp(mode == 4 ? 0f : 1 - mode * 0.1f + chargeBonus);
        }
        else
        {
            // Outside guard and charge, mode 4 drains 0.5 sp per step, which eventually brings the
            // player back down.
            decreaseSp(mode == 4 ? 0.5f : 0f);
            Move();
        }
    }

    void UpdatePanel()
    {
        LevelUI.SetPowerBar(getSpRatio());
        LevelUI.SetHealthBar(getHpRatio());
        LevelUI.SetHealthText(hp);
    }

    void UpdateTimeData()
    {
        aliveTime += Time.fixedDeltaTime;

        // Anything detected near touchPoint keeps the move delay 0.25 s ahead, holding the player
        // idle.
        if (isDetect)
            moveDelayTime = aliveTime + 0.25f;
    }

    void UpdateTransform()
    {
        // The guards skip the switch when the target mode is locked, already active, or a spirit
        // bomb or ultimate is playing. From mode 4 the player only drops back when sp falls to
        // mode 0 or 1.
        if (maxmode < newmode) return;
        if (mode == newmode) return;
        if (mode == 4 && newmode > 1) return;
        if (state == states.SPIRITBOMB) return;
        if (state == states.ULTIMATE) return;

        // Stops the outgoing mode's charge effect before the library and mode change.
        setting[mode].chargeEffect.Stop();

        // Going up: the old mode's transform effect plays and its effects are hidden. The new mode
        // effect returns after 1 s and the aura after 1.5 s.
        if (mode < newmode)
        {
            chState(states.TRANSFORM, false);
            playEffect(setting[mode].transformEffect);
            playSound(transformSound);
            hideEffect(auraEffect);
            hideEffect(setting[mode].effect);

            mode = newmode;
            animator.Library = setting[mode].animLib;

            Invoke("showAura", 1.5f);
            Invoke("showModeEffect", 1f);
            // Shake grows with the new mode. Reaching mode 3 shakes for 0.75 with strength 15.
            Level.Shake(mode * 0.25f, mode * 5);
        }
        else
        {
            // Going down: no sound and no delay. The new mode's effect is shown at once.
            hideEffect(setting[mode].effect);

            mode = newmode;
            animator.Library = setting[mode].animLib;

            chState(states.TRANSFORM_BACK, false);
            playEffect(setting[mode].transformBackEffect);
            showEffect(setting[mode].effect);
        }

        // Dodge chance rises 5 per mode. In mode 2 it is the base rate + 10.
        dodgeRate = GameSettings.PlayerBaseDodgeRate + mode * 5;
        LevelUI.UpdatePlayerMode(mode);
    }

    void UpdateUltimate()
    {
        // Skipped during the ultimate state, so the panel keeps the mode the release started with.
        if (ultimate == newmode) return;
        if (state == states.ULTIMATE) return;

        ultimate = newmode;
        LevelUI.UpdateUltimatePanel(ultimate);
    }
    #endregion

    #region __Self
    /// <summary>
    /// Fires when any clip ends. It frees chState and holds the player idle for 0.25 s before
    /// moving again.
    /// </summary>
    void AnimationCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        animationWait = false;
        moveDelayTime = aliveTime + 0.25f;
    }
    #endregion

    #region __Action
    public void Unlock()
    {
        isLock = false;
    }

    public void Lock()
    {
        isLock = true;
    }

    public void Play()
    {
        isStop = false;
    }

    public void Stop()
    {
        isStop = true;
    }

    /// <summary>
    /// Lock and an active skill always block. forced only bypasses animationWait and the global
    /// action delay.
    /// </summary>
    public void Action(PlayerActions action, bool forced = false)
    {
        if (isLock) return;
        if (isActiveSkill) return;
        if (animationWait && !forced) return;
        if (isDelayed(actionDelayTime) && !forced) return;

        // The enum name is used as a method name. SendMessage calls the method of that name on
        // this GameObject's components, for example Attack or SkillFire.
        SendMessage(action.ToString());
    }

    public void CustomAction()
    {
        if (isLock) return;
        if (isActiveSkill) return;
        if (animationWait && !customActionForced) return;
        if (isDelayed(actionDelayTime) && !customActionForced) return;

        // Charge and guard are cancelled first, so the button action starts from a neutral stance.
        // The button is then removed after one use.
        SendMessage(PlayerActions.ChargeCancel.ToString());
        SendMessage(PlayerActions.GuardCancel.ToString());
        SendMessage(customAction.ToString());
        hideCustomButton();
    }
    #endregion

    #region __Buff/Debuff
    public void activeBoostItem()
    {
        if (isLock) return;

        // A health boost doubles MaxHp, for example 100 becomes 200, and hp is refilled to it.
        // Boosts 0 to 2 are used once and cleared; the revive boost stays until Revive uses it.
        MaxHp += Data.PlayerBoosts[0] ? MaxHp : 0;
        chargeBonus += Data.PlayerBoosts[1] ? .5f : 0;
        dodgeBonus += Data.PlayerBoosts[2] ? 25 : 0;
        reviveBonus = Data.PlayerBoosts[3];
        hp = MaxHp;
        LevelUI.SetBoostIcon();

        Data.PlayerBoosts[0] = false;
        Data.PlayerBoosts[1] = false;
        Data.PlayerBoosts[2] = false;
        Data.SavePlayer();
    }

    public void activeAttackBuff(float duration = 10)
    {
        if (isLock) return;

        // Adds a quarter of atk, rounded up. With atk 10 this is ceil(2.5) = 3.
        atkBonus = Mathf.CeilToInt(atk * 0.25f);
        Debug.Log("Active Attack Buff!! - Atk Bonus +" + atkBonus);
        showEffect(attackBuffEffect);

        // Cancelling the pending end first means a repeated buff restarts its timer instead of
        // stacking bonuses.
        CancelInvoke("deactiveAttackBuff");
        Invoke("deactiveAttackBuff", duration);
    }

    public void deactiveAttackBuff()
    {
        atkBonus = 0;
        Debug.Log("Deactive Attack Buff!!");
        hideEffect(attackBuffEffect);
    }

    public void activeBarrierBuff(float duration = 10)
    {
        if (isLock) return;

        // While set, hits that can be guarded are blocked, and Block skips its animation.
        isBarrier = true;
        Debug.Log("Active Barrier Buff!!");
        showEffect(barrierBuffEffect);

        CancelInvoke("deactiveBarrierBuff");
        Invoke("deactiveBarrierBuff", duration);
    }

    public void deactiveBarrierBuff()
    {
        isBarrier = false;
        Debug.Log("Deactive Barrier Buff!!");
        hideEffect(barrierBuffEffect);
    }
    #endregion

    public static Transform GetTransform()
    {
        return instance.transform;
    }

    public static int GetHp()
    {
        return instance.hp;
    }

    public static float GetSP()
    {
        return instance.sp;
    }

    public static bool CanStrike()
    {
        // Uses the same cooldown and sp checks as SkillBlinkStrike, letting other code ask before
        // sending the action.
        return (!instance.isDelayed(instance.blinkStrikeDelayTime) && instance.sp >= instance.setting[instance.mode].blinkStrikeSp) ? true : false;
    }

    public static bool IsAlive
    {
        get { return instance.isAlive; }
    }

    public static bool SolarFlare()
    {
        // True from the flare landing until solarFlareTime, 2.5 s by default.
        return instance.solarFlareTime >= instance.aliveTime ? true : false;
    }

    #region __Other
    public float getHpRatio()
    {
        return (float)hp / MaxHp;
    }

    public float getSpRatio()
    {
        return sp / MaxSp;
    }

    public int getCombo()
    {
        return combo;
    }

    /// <summary>
    /// Thresholds are fixed at 250, 500 and 750 sp. For example, sp 600 gives mode 2. Mode 4 needs
    /// sp of at least 750 and also at least MaxSp.
    /// </summary>
    public int getMode()
    {
        if (sp < 250)
            return 0;
        else if (sp < 500)
            return 1;
        else if (sp < 750)
            return 2;
        else if (sp < MaxSp)
            return 3;
        else
            return 4;
    }

    public void increaseHpRate(float rate)
    {
        // Heals a percentage of MaxHp, rounded up. 50 on MaxHp 150 gives ceil(75) = 75, capped at
        // MaxHp.
        increaseHp(Mathf.CeilToInt(MaxHp * (rate / 100)));
    }

    public void increaseHp(int value)
    {
        hp += value;
        if (hp > MaxHp) hp = MaxHp;
    }

    public void decreaseHp(int value)
    {
        hp -= value;
        if (hp < 0) hp = 0;
    }

    public void increaseSpRate(float rate)
    {
        increaseSp(MaxSp * (rate / 100));
    }

    public void increaseSp(float value)
    {
        sp += value;
        if (sp > MaxSp) sp = MaxSp;
    }

    public void decreaseSp(float value)
    {
        sp -= value;
        if (sp < 0) sp = 0;
    }

    public void increasePower()
    {
        // Lower modes gain more sp. Mode 0 gains 10 and mode 3 gains 7; mode 4 gains none.
        increaseSp(mode == 4 ? 0 : 10 - mode);
    }

    public void increaseCombo()
    {
        combo++;
        LevelUI.SetCombo(combo);
    }

    void resetCombo()
    {
        combo = 0;
        LevelUI.SetCombo(combo);
    }

    void playSound(AudioClip sound)
    {
        if (sound != null)
            audio.PlayOneShot(sound, Data.VolumeSound);
    }

    /// <summary>
    /// Unlike playSound, this puts the clip on the source itself, so fadeAudioSound and
    /// stopAudioSound can fade or stop it later. The volume argument replaces the sound setting and
    /// is muted only when that setting is 0.
    /// </summary>
    void playAudioSound(AudioClip sound, float volume = 1)
    {
        if (sound != null)
        {
            audio.clip = sound;
            audio.volume = Data.VolumeSound > 0 ? volume : 0;
            audio.Play();
        }
    }

    void stopAudioSound()
    {
        audio.Stop();
        audio.clip = null;
        // Restores the source volume that playAudioSound or a fade changed.
        audio.volume = Data.VolumeSound;
    }

    /// <summary>
    /// Fades volume linearly over duration. With duration 1 it is at half after 0.5 s. If charging
    /// resumes, the fade halts and the clip keeps playing.
    /// </summary>
    IEnumerator fadeAudioSound(float duration)
    {
        if (!audio.isPlaying) yield break;

        float cd = duration;
        float volume = audio.volume;

        while (cd > 0f && !isCharge)
        {
            audio.volume = volume * (cd / duration);
            cd -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        if (!isCharge)
            stopAudioSound();
    }

    void playEffect(ParticleSystem effect)
    {
        if (effect != null)
            effect.Play();
    }

    void stopEffect(ParticleSystem effect)
    {
        if (effect != null)
            effect.Stop();
    }

    void showEffect(GameObject effect)
    {
        if (effect != null)
            effect.SetActive(true);
    }

    void hideEffect(GameObject effect)
    {
        if (effect != null)
            effect.SetActive(false);
    }

    void showAura()
    {
        if (auraEffect != null)
            auraEffect.SetActive(true);
    }

    void showModeEffect()
    {
        if (setting[mode].effect != null)
            setting[mode].effect.SetActive(true);
    }

    /// <summary>
    /// Only offered at 25% health or below, and only while at least one heal potion is owned.
    /// </summary>
    void showHealButton()
    {
        if (!isCrisis()) return;
        if (Data.InventoryItems[0] < 1) return;

        showCustomButton(CustomControlTypes.Heal);
    }

    public void showCustomButton(CustomControlTypes type, bool forced = false)
    {
        showCustomButton(type, 0, forced);
    }

    public void showCustomButton(CustomControlTypes type, float duration, bool forced = false)
    {
        // An existing button is kept unless forced.
        if (isCustomButtomActive() && !forced) return;

        // Hiding first removes the earlier CustomAction subscription, so OnClick never holds two
        // handlers.
        CancelInvoke("hideCustomButton");
        hideCustomButton();

        if (type == CustomControlTypes.Heal)
        {
            customActionForced = true;
            customAction = PlayerActions.UseHealPotion;
        }
        else if (type == CustomControlTypes.SuperCharge)
        { customAction = PlayerActions.SuperCharge; }
        else if (type == CustomControlTypes.SuperFire)
        { customAction = PlayerActions.SkillSuperFire; }
        else if (type == CustomControlTypes.DashStrike)
        { customAction = PlayerActions.SkillDashStrike; }
        else if (type == CustomControlTypes.SolarFlare)
        { customAction = PlayerActions.SkillSolarFlare; }
        else
        { customAction = PlayerActions.Idle; }

        customControl = type;
        controller.OnClick += CustomAction;
        controller.gameObject.SetActive(true);
        LevelUI.ShowCustomButton(customControl, transform);

        // A duration of 0 leaves the button up until it is used or replaced.
        if (duration > 0)
        {
            Invoke("hideCustomButton", duration);
        }
    }

    void hideCustomButton()
    {
        LevelUI.HideCustomButton(customControl);
        controller.OnClick -= CustomAction;
        controller.gameObject.SetActive(false);

        customControl = CustomControlTypes.None;
        customAction = PlayerActions.Idle;
        customActionForced = false;
    }

    /// <summary>
    /// The boundary counts as delayed: an action is allowed only once aliveTime has moved past
    /// delayTime.
    /// </summary>
    bool isDelayed(float delayTime)
    {
        return (delayTime >= aliveTime) ? true : false;
    }

    bool isCrisis()
    {
        return (getHpRatio() <= 0.25f) ? true : false;
    }

    bool isCustomButtomActive()
    {
        return (customControl == CustomControlTypes.None) ? false : true;
    }

    void Flip(float n = 0)
    {
        // 1 or -1 sets the facing directly; any other value toggles the current facing.
        if (n == 1 || n == -1)
            transform.localScale = new Vector3(n, 1, 1);
        else
            transform.localScale = new Vector3(transform.localScale.x == 1 ? -1 : 1, 1, 1);
    }

    /// <summary>
    /// Clears any charge or pending ultimate charge, so a knocked-back SkillUltimate does nothing.
    /// Range 200 sets Level.direction to 2 × direction for 0.4 s.
    /// </summary>
    IEnumerator KnockedBack(float range, float direction)
    {
        if (range <= 0) yield break;

        isKnockedBack = true;
        isUltimate = false;
        isCharge = false;
        LevelUI.SetPowerBarAnimator(mode, false, 0);

        // A direction of 1 or more uses the second effect, anything else the first.
        knockedBackEffect[direction >= 1f ? 1 : 0].Play();
        Level.direction = direction * (range * 0.01f);

        yield return new WaitForSeconds(range * 0.002f);

        Level.direction = 0;
        isKnockedBack = false;
        moveDelayTime = aliveTime + 0.25f;
    }

    IEnumerator Stun(float duration)
    {
        if (duration <= 0) yield break;
        // Guarding at the moment the stun would start avoids it entirely.
        if (isGuard) yield break;

        isStun = true;
        // Blocks every non-forced action for the stun's length.
        actionDelayTime = aliveTime + duration;

        yield return new WaitForSeconds(duration);
        isStun = false;
    }
    #endregion

    #region __Animation
    void Idle()
    {
    }

    void Move()
    {
        if (isKnockedBack) return;

        // Any of a pending move delay, a stun or a stop holds IDLE. Because chState is not forced,
        // a playing one-shot animation is not interrupted.
        if (isDelayed(moveDelayTime) || isStun || isStop)
        {
            chState(states.IDLE, false);
        }
        else
        {
            chState(states.MOVE, false);
        }
    }

    void Guard()
    {
        chState(states.GUARD, false);
        isGuard = true;
        // Guard stays on until GuardCancel; UpdateSelf drains sp meanwhile.
        Level.PlayerAction(PlayerActions.Guard);
    }

    void GuardCancel()
    {
        moveDelayTime = aliveTime + 0.25f;
        isGuard = false;
    }

    void Charge()
    {
        chState(states.CHARGE, false);

        // The charge loop and aura hide happen only on the first call, so repeated Charge calls
        // don't restart the sound.
        if (!isCharge)
        {
            playAudioSound(chargeSound, 0.5f);
            hideEffect(auraEffect);
        }

        if (!setting[mode].chargeEffect.isPlaying)
            setting[mode].chargeEffect.Play();

        isCharge = true;
        Level.PlayerAction(PlayerActions.Charge);
        LevelUI.SetPowerBarAnimator(mode, true, getSpRatio());
    }

    void ChargeCancel()
    {
        // Attack and movement both wait 0.25 s after the charge ends.
        attackDelayTime = aliveTime + 0.25f;
        moveDelayTime = aliveTime + 0.25f;
        isCharge = false;

        showEffect(auraEffect);
        setting[mode].chargeEffect.Stop();
        StartCoroutine(fadeAudioSound(1f));
        LevelUI.SetPowerBarAnimator(mode, false, 0);
    }

    void SuperCharge()
    {
        chState(states.TRANSFORM, true);
        // Fills sp to MaxSp. The following steps' getMode then drives the transform.
        increaseSpRate(100);
        Level.PlayerAction(PlayerActions.SuperCharge);
        LevelUI.SetPowerBarAnimator(mode, true, getSpRatio());
    }

    void Attack()
    {
        // A pending spawn blocks a second Attack, so one swing never queues two projectiles.
        if (IsInvoking("AttackCompleted")) return;
        if (isDelayed(attackDelayTime)) return;

        chState(states.ATK, true);
        playSound(attackSound);
        Invoke("AttackCompleted", setting[mode].attackAnime);
        Level.PlayerAction(PlayerActions.Attack);
    }

    void AttackCompleted()
    {
        var fire = PoolExtensions.Spawn(setting[mode].attackPrefab, Level.FireParent, attackPoint.position, attackPoint.rotation);
        // Damage is (atk + atkBonus) × the mode multiplier for the player's level in that mode,
        // rounded up. atk 10, bonus 3 and multiplier 1.5 give ceil(19.5) = 20.
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        fire.criticalRate = criRate;
        fire.criticalMultiple = criDmg;
        fire.launch(transform.localScale.x);

        // Sets the attack's own cooldown and the global action delay from this mode's settings.
        attackDelayTime = aliveTime + setting[mode].attackDelay;
        actionDelayTime = aliveTime + setting[mode].attackActionDelay;
    }

    void SkillFire()
    {
        if (IsInvoking("SkillFireCompleted")) return;
        if (isDelayed(fireDelayTime)) return;
        // The cost is checked before it is subtracted, so sp cannot go negative here.
        if (sp < setting[mode].fireSp) return;

        sp -= setting[mode].fireSp;
        chState(states.FIRE, true);
        playSound(fireSound);
        Invoke("SkillFireCompleted", setting[mode].fireAnime);
        Level.PlayerAction(PlayerActions.SkillFire);
    }

    void SkillFireCompleted()
    {
        var fire = PoolExtensions.Spawn(setting[mode].firePrefab, Level.FireParent, attackPoint.position, attackPoint.rotation);
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        // Rate grows 10 per level of skill slot 0. Level 2 gives (13 + 2) × 10 = 150.
        fire.damageRate = (13 + Data.PlayerSkill[0]) * 10;
        fire.criticalRate = 0;
        fire.launch(transform.localScale.x);

        fireDelayTime = aliveTime + setting[mode].fireDelay;
        actionDelayTime = aliveTime + setting[mode].fireActionDelay;
    }

    void SkillSpiritBomb()
    {
        if (IsInvoking("SkillSpiritBombCompleted")) return;
        if (isDelayed(spiritbombDelayTime)) return;
        if (sp < setting[mode].spiritbombSp) return;

        // Sp is paid when the cast starts, even if Blink Strike later cancels the pending release.
        sp -= setting[mode].spiritbombSp;
        chState(states.SPIRITBOMB, true);
        playSound(spiritbombChargeSound);
        hideEffect(auraEffect);
        Invoke("SkillSpiritBombCompleted", setting[mode].spiritbombAnime);
        Level.PlayerAction(PlayerActions.SkillSpiritBomb);
        LevelUI.SetPowerBarAnimator(0, false, 0);
    }

    void SkillSpiritBombCompleted()
    {
        var fire = PoolExtensions.Spawn(setting[mode].spiritbombPrefab, Level.FireParent, attackPoint.position, attackPoint.rotation);
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        // Skill slot 2 at level 5 gives (25 + 10) / 50 × 100 = 70.
        fire.damageRate = ((25 + Data.PlayerSkill[2] * 2) / 50f) * 100;
        fire.criticalRate = 0;
        fire.launch(transform.localScale.x);

        playSound(spiritbombSound);
        showEffect(auraEffect);

        spiritbombDelayTime = aliveTime + setting[mode].spiritbombDelay;
        actionDelayTime = aliveTime + setting[mode].spiritbombActionDelay;
    }

    /// <summary>
    /// Only arms the ultimate; sp is checked but not yet paid. SkillUltimate later releases it.
    /// </summary>
    void SkillUltimateCharge()
    {
        if (IsInvoking("SkillUltimateCompleted")) return;
        if (isDelayed(ultimateDelayTime)) return;
        if (sp < setting[mode].ultimateSp) return;

        chState(states.ULTIMATE_CHARGE, true);

        if (!setting[mode].ultimateChartEffect.isPlaying)
            playEffect(setting[mode].ultimateChartEffect);

        if (!isUltimate)
            playSound(ultimateChargeSound);

        isUltimate = true;
        Level.PlayerAction(PlayerActions.SkillUltimateCharge);
        // The bar previews sp after paying the cost. For example, sp 600 with cost 250 and MaxSp
        // 1000 shows 0.35.
        LevelUI.SetPowerBarAnimator(mode, true, ((sp - setting[mode].ultimateSp) / MaxSp));
    }

    void SkillUltimate()
    {
        // Releases only after a charge that was not cleared by knockback or completion, and only
        // while alive.
        if (!isUltimate) return;
        if (!isAlive) return;

        sp -= setting[mode].ultimateSp;
        chState(states.ULTIMATE, true);
        playEffect(setting[mode].ultimateEffect);
        Invoke("SkillUltimateCompleted", setting[mode].ultimateAnime);
        Level.PlayerAction(PlayerActions.SkillUltimate);
    }

    void SkillUltimateCompleted()
    {
        var fire = PoolExtensions.Spawn(setting[mode].ultimatePrefab, Level.FireParent, attackPoint.position, attackPoint.rotation);
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        // Skill slot 1 at level 5 gives (15 + 5) / 20 × 100 = 100.
        fire.damageRate = ((15 + Data.PlayerSkill[1]) / 20f) * 100;
        fire.criticalRate = 0;
        fire.launch(transform.localScale.x);

        playSound(ultimateSound);

        ultimateDelayTime = aliveTime + setting[mode].ultimateDelay;
        actionDelayTime = aliveTime + setting[mode].ultimateActionDelay;

        isUltimate = false;
        LevelUI.SetUltimateCountdown(setting[mode].ultimateDelay);
        LevelUI.SetPowerBarAnimator(getMode(), false, 0);
        LevelUI.SetUltimateReady(getMode());
    }

    void SkillBlinkStrike()
    {
        // Not guarded by IsInvoking. isActiveSkill, set in the coroutine, blocks repeats through
        // Action instead.
        if (isDelayed(blinkStrikeDelayTime)) return;
        if (sp < setting[mode].blinkStrikeSp) return;

        sp -= setting[mode].blinkStrikeSp;
        // Cancels a pending spirit bomb release, dropping its projectile.
        CancelInvoke("SkillSpiritBombCompleted");
        StartCoroutine(SkillBlinkStrikeCompleted());
        Level.PlayerAction(PlayerActions.SkillBlinkStrike);
    }

    /// <summary>
    /// Sequence: blink out, appear 100 units left of Level.PlayerTarget, strike, blink back to
    /// (-250, 0, 0). Cooldowns start only at the end.
    /// </summary>
    IEnumerator SkillBlinkStrikeCompleted()
    {
        isActiveSkill = true;
        chState(states.BLINK, true);
        playSound(blinkSound);
        hideEffect(auraEffect);
        yield return new WaitForSeconds(0.15f);

        transform.position = Level.PlayerTarget.position - new Vector3(100, 0, 0);
        yield return new WaitForSeconds(0.15f);

        chState(states.STRIKE, true);
        playSound(attackSound);
        showEffect(auraEffect);
        yield return new WaitForSeconds(setting[mode].blinkStrikeAnime);

        var fire = PoolExtensions.Spawn(setting[mode].blinkStrikePrefab, Level.FireParent, attackPoint.position, attackPoint.rotation);
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        // Skill slot 3 at level 4 gives (31 + 4) × 10 = 350.
        fire.damageRate = (31 + Data.PlayerSkill[3]) * 10;
        fire.criticalRate = 0;
        fire.launch(transform.localScale.x);

        yield return new WaitForSeconds(0.25f);
        chState(states.BLINK, true);
        playSound(blinkSound);
        yield return new WaitForSeconds(0.15f);

        transform.position = new Vector3(-250, 0, 0);
        yield return new WaitForSeconds(0.15f);

        blinkStrikeDelayTime = aliveTime + setting[mode].blinkStrikeDelay;
        actionDelayTime = aliveTime + setting[mode].blinkStrikeActionDelay;
        isActiveSkill = false;
    }

    /// <summary>
    /// Has no sp cost, unlike the other skills with a projectile.
    /// </summary>
    void SkillSuperFire()
    {
        if (IsInvoking("SkillSuperFireCompleted")) return;
        if (isDelayed(superFireDelayTime)) return;

        chState(states.SUPERFIRE, true);
        playEffect(setting[mode].superFireEffect);
        playSound(superFireChargeSound);
        Invoke("SkillSuperFireCompleted", setting[mode].superFireAnime);
        Level.PlayerAction(PlayerActions.SkillSuperFire);
    }

    void SkillSuperFireCompleted()
    {
        var fire = PoolExtensions.Spawn(setting[mode].superFirePrefab, Level.FireParent, attackPoint.position, attackPoint.rotation);
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        // Skill slot 0 at level 2 gives (125 + 2) × 10 = 1270.
        fire.damageRate = (125 + Data.PlayerSkill[0]) * 10;
        fire.criticalRate = 0;
        fire.launch(transform.localScale.x);

        playSound(superFireSound);

        superFireDelayTime = aliveTime + setting[mode].superFireDelay;
        actionDelayTime = aliveTime + setting[mode].superFireActionDelay;
    }

    void SkillDashStrike()
    {
        if (isDelayed(dashStrikeDelayTime)) return;

        StartCoroutine(SkillDashStrikeCompleted());
        Level.PlayerAction(PlayerActions.SkillDashStrike);
    }

    IEnumerator SkillDashStrikeCompleted()
    {
        isActiveSkill = true;
        chState(states.DASHSTRIKE, true);
        playEffect(setting[mode].chargeEffect);
        playSound(dashStrikeChargeSound);
        hideEffect(auraEffect);
        hideEffect(setting[mode].effect);
        yield return new WaitForSeconds(setting[mode].dashStrikeAnime);

        // Parented to the player, so the hit travels along with the dash.
        var fire = PoolExtensions.Spawn(setting[mode].dashStrikePrefab, transform, transform.position, transform.rotation);
        fire.damage = Mathf.CeilToInt((atk + atkBonus) * GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]]);
        fire.damageRate = (50 + Data.PlayerSkill[3]) * 10;
        fire.criticalRate = 0;
        fire.launch(transform.localScale.x);

        playEffect(setting[mode].dashStrikeEffect);
        playSound(dashStrikeSound);
        stopEffect(setting[mode].chargeEffect);

        Vector3 startPoint = transform.position;
        float distance = 0;
        rigidbody2D.velocity = new Vector2(setting[mode].dashStrikeSpeed, rigidbody2D.velocity.y);

        // Polls every physics step until the distance from the start reaches the range. At a
        // steady 750 with range 500 that is about 0.67 s.
        while (distance < setting[mode].dashStrikeRange)
        {
            distance = Vector3.Distance(transform.position, startPoint);
            yield return new WaitForFixedUpdate();
        }

        rigidbody2D.velocity = new Vector2(0, rigidbody2D.velocity.y);
        showEffect(auraEffect);
        showEffect(setting[mode].effect);
        yield return new WaitForSeconds(0.25f);

        chState(states.BLINK, true);
        playSound(blinkSound);
        yield return new WaitForSeconds(0.15f);

        // Returns to the same resting point as Blink Strike.
        transform.position = new Vector3(-250, 0, 0);
        yield return new WaitForSeconds(0.15f);

        dashStrikeDelayTime = aliveTime + setting[mode].dashStrikeDelay;
        actionDelayTime = aliveTime + setting[mode].dashStrikeActionDelay;
        isActiveSkill = false;
    }

    void SkillSolarFlare()
    {
        if (IsInvoking("SkillSolarFlareCompleted")) return;
        if (isDelayed(solarFlareDelayTime)) return;

        chState(states.SOLARFLARE, true);
        playEffect(solarFlareEffect);
        playSound(solarFlareSound);
        Invoke("SkillSolarFlareCompleted", setting[mode].solarFlareAnime);
        Level.PlayerAction(PlayerActions.SkillSolarFlare);
    }

    void SkillSolarFlareCompleted()
    {
        // Starts the flare window read by SolarFlare(), plus the flare's cooldown and the action
        // delay.
        solarFlareTime = aliveTime + setting[mode].solarFlareDuration;
        solarFlareDelayTime = aliveTime + setting[mode].solarFlareDelay;
        actionDelayTime = aliveTime + setting[mode].solarFlareActionDelay;
    }

    protected void Block()
    {
        // Guard and barrier already stop the damage in OnHitFire; this only skips the animation,
        // sound and shake. It also keeps a pending spirit bomb animation from being replaced.
        if (isGuard) return;
        if (isBarrier) return;
        if (IsInvoking("SkillSpiritBombCompleted")) return;

        chState(states.BLOCK, true);
        playSound(blockSound);
        Level.Shake(0.25f, 5f);
    }

    protected void Dodge()
    {
        if (isGuard) return;
        if (IsInvoking("SkillSpiritBombCompleted")) return;

        // Forced, so it interrupts any playing one-shot animation except a pending spirit bomb.
        chState(states.DODGE, true);
        playSound(dodgeSound);
    }

    protected void Damage()
    {
        // Not forced, so the hit animation is skipped while another one-shot animation plays.
        chState(states.DAMAGE, false);
    }

    /// <summary>
    /// n is the killing hit's direction. It sets the facing and the corpse slide.
    /// </summary>
    void Die(float n = 0)
    {
        if (!isAlive) return;

        isAlive = false;
        collider2D.enabled = false;
        controller.gameObject.SetActive(false);

        chState(states.DIE, true);
        playSound(dieSound);
        hideEffect(auraEffect);
        hideEffect(attackBuffEffect);
        hideEffect(barrierBuffEffect);
        hideEffect(setting[mode].effect);
        stopEffect(setting[mode].chargeEffect);
        stopEffect(setting[mode].transformEffect);
        hideCustomButton();
        // Pending invokes and coroutines are cleared before Revive, so the ReviveCompleted
        // scheduled there survives.
        CancelInvoke();
        StopAllCoroutines();
        DisableSelf();

        LevelUI.SetHealthText(0);
        LevelUI.SetHealthBar(0);
        LevelUI.SetHealthBarAnimator(false);
        LevelUI.SetPowerBar(0);
        LevelUI.UpdatePlayerMode(0);

        Flip(n == 1 ? -1 : 1);
        // Slides the body at twice the hit direction until the die clip ends in DieCompleted.
        Level.direction = n * 2f;

        if (reviveBonus)
            Revive();
        else
            Level.PlayerDie();
    }

    void DieCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        Level.direction = 0;
    }

    void Revive()
    {
        if (isAlive) return;
        // The revive boost is consumed and saved at once, so it can only be used once.
        if (!reviveBonus) return;

        playEffect(reviveEffect);
        playSound(reviveSound);
        // Lock stays on until ReviveCompleted, which after 5 s runs EnableSelf to restore hp,
        // collider and the animation handler.
        Lock();

        Data.PlayerBoosts[3] = false;
        Data.SavePlayer();
        Invoke("ReviveCompleted", 5f);
    }

    void ReviveCompleted()
    {
        chState(states.IDLE, true);
        playSound(reviveSound);
        EnableSelf();
        Unlock();

        reviveBonus = false;
        LevelUI.SetReviveIcon();
    }

    void UseHealPotion()
    {
        // Heals 50% of MaxHp and spends one potion from inventory slot 0.
        if (Data.InventoryItems[0] < 1) return;

        increaseHpRate(50);
        playEffect(healEffect);
        playSound(healSound);

        Data.InventoryItems[0]--;
        Data.SaveInventory();
        LevelUI.HideCustomButton(CustomControlTypes.Heal);
        LevelUI.SetHealPotion(Data.InventoryItems[0]);
        LevelUI.SetHealthBarAnimator(true);
    }

    void chState(states newstate, bool forced = false)
    {
        // Re-entering the current state does nothing, even when forced, so a running clip is not
        // restarted.
        if (state == newstate)
            return;

        // A forced change clears the wait and so interrupts a one-shot clip.
        if (forced)
            animationWait = false;

        if (animationWait)
            return;

        var prevState = state;
        state = newstate;
        // Movement is reset on every change; only MOVE sets a speed.
        Level.direction = 0;

        switch (state)
        {
            case states.IDLE:              animator.Play("idle");           break;
            case states.MOVE:              animator.Play("move");
                                           // Speed rises a quarter per mode. Mode 2 gives 2.0.
                                           Level.direction = 1.5f + (mode * 0.25f); break;
            case states.GUARD:             animator.Play("guard");          break;
            case states.CHARGE:            animator.Play("charge");         break;
            // Random.Range with int arguments excludes the maximum, so one of atk1 to atk8 plays.
            case states.ATK:               animator.Play("atk" + Random.Range(1, 9)); animationWait = true; break;
            case states.FIRE:              animator.Play("fire");           animationWait = true; break;
            case states.STRIKE:            animator.Play("strike");         animationWait = true; break;
            case states.SPIRITBOMB:        animator.Play("spiritbomb");     animationWait = true; break;
            case states.ULTIMATE:          animator.Play("ultimate");       animationWait = true; break;
            case states.ULTIMATE_CHARGE:   animator.Play("ultimate_charge");animationWait = true; break;
            case states.SUPERFIRE:         animator.Play("superfire");      animationWait = true; break;
            case states.DASHSTRIKE:        animator.Play("dashstrike");     animationWait = true; break;
            case states.SOLARFLARE:        animator.Play("solarflare");     animationWait = true; break;
            case states.TRANSFORM:         animator.Play("transform");      animationWait = true; break;
            // Plays idle without setting animationWait, so movement resumes at once after going
            // down a mode.
            case states.TRANSFORM_BACK:    animator.Play("idle");           break;
            case states.BLINK:             animator.Play("blink");          animationWait = true; break;
            case states.BLOCK:             animator.Play("block");          animationWait = true; break;
            case states.DODGE:             animator.Play("dodge");          animationWait = true; break;
            case states.DAMAGE:            animator.Play("damage");         animationWait = true; break;
            case states.DIE:               animator.Play("die");            animationWait = true;
                                           // The die clip's end stops the slide instead of freeing
                                           // chState.
                                           animator.AnimationCompleted = DieCompleted; break;
            // Restores the previous state for any value outside the listed cases.
            default: state = prevState; break;
        }
    }
    #endregion

    #region __Collider
    void OnTriggerEnter2D(Collider2D obj)
    {
        if (!isAlive) return;

        if (obj.gameObject.tag == "FireEnemy")
        {
            var fire = obj.gameObject.GetComponent<Fire>();

            // The roll succeeds with chance (dodgeRate + dodgeBonus)%. At 10 + 25 that is 35%.
            // Projectiles flagged isIgnoreDodge always hit.
            if ((Random.Range(0f, 100f) < (dodgeRate + dodgeBonus)) && !fire.isIgnoreDodge)
            {
                Dodge();
            }
            else
            {
                // The hit coroutine keeps its own reference to fire after fire.remove is called.
                StartCoroutine(OnHitFire(fire));
                fire.remove();
            }
        }
    }

    /// <summary>
    /// Applies fire.damageHit hits with fire.damageHitDelay between them. isDamage pauses sp
    /// changes and movement throughout.
    /// </summary>
    IEnumerator OnHitFire(Fire fire)
    {
        isDamage = true;

        for (var hit = 1; hit <= fire.damageHit; hit++)
        {
            // Each hit is blocked on a blockRate% roll, while guarding, or with the barrier,
            // unless the projectile ignores guard.
            if ((Random.Range(0f, 100f) < blockRate || isGuard || isBarrier) && !fire.isIgnoreGuard)
            {
                Block();
                fire.showExplosion(transform);
                fire.showText(transform, "BLOCK");
            }
            else
            {
                // An unblocked hit costs hp and 1 sp, resets the combo and may offer the heal
                // button.
                decreaseHp(fire.getFinalDamage());
                decreaseSp(1);
                Damage();
                resetCombo();
                showHealButton();
                fire.showExplosion(transform);
                fire.showDamage(transform);

                if (hp <= 0)
                {
                    // Die resets isDamage through DisableSelf before this coroutine ends.
                    Die(fire.direction);
                    yield break;
                }
                else
                {
                    LevelUI.SetHealthBarAnimator(true);
                }
            }
            
            // Knockback runs for every hit, blocked or not. Range 0 skips it.
            StartCoroutine(KnockedBack(fire.knockbackRange, fire.direction));
            yield return new WaitForSeconds(fire.damageHitDelay);
        }

        // The stun is applied once, after all hits have landed.
        StartCoroutine(Stun(fire.stunDuration));
        isDamage = false;
    }
    #endregion
}
