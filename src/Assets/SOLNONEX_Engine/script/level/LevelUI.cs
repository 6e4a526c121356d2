/*
 * Drives the in-level HUD. Awake stores the component in a static field, and every static method
 * reaches the scene's widgets through it, so none of them may run before Awake. Gameplay code
 * calls these methods to push health, power, boss, combo, ultimate, currency and message values
 * into tk2d text meshes, progress bars and sprites. The start, complete, fail and pause dialogs
 * slide in with GEAnim and each brings in the shared frame and an ad banner. Hiding the start or
 * pause dialog starts a coroutine that retracts the frame and deactivates the dialogs half a
 * second later. Context buttons are reparented onto a world point while shown and returned under
 * the player's transform when hidden.
 */
using UnityEngine;
using System.Collections;

public class LevelUI : MonoBehaviour {

	/// <summary>
	/// Set in InitLevelUI. If several LevelUI components exist, the one whose Awake runs last is
	/// the one all static calls use.
	/// </summary>
	private static LevelUI instance;
	
	[Header("Title")]
	public tk2dTextMesh titleText;
	
	[Header("Animation")]
	public GEAnim frame;
	public GEAnim panel;
	public GEAnim startDialog;
	public GEAnim completeDialog;
	public GEAnim failDialog;
	public GEAnim pauseDialog;
	public GEAnim optionDialog;

	[Header("Special Control")]
	public GameObject spiritBombButton;
	public GameObject strikeButton;
	
	[Header("Custom Control")]
	public GameObject healButton;
	public GameObject superChargeButton;
	public GameObject superFireButton;
	public GameObject dashStrikeButton;
	public GameObject solarFlareButton;
	private GameObject customButton;
	
	[Header("Health Panel")]
	public tk2dUIProgressBar healthBar;
	public tk2dSpriteAnimator healthBarAnimator;
	public tk2dTextMesh healthBarText;
	
	[Header("Power Panel")]
	public tk2dUIProgressBar powerBar;
	public tk2dUIProgressBar powerBarSub;
	public tk2dSpriteAnimator powerBarAnimator;
	public tk2dSprite powerIconPower;
	public tk2dSprite powerIconPowerLock;
	public tk2dSprite powerIconSS;
	public tk2dSprite powerIconSSLock;
	public tk2dSprite powerIconSS3;
	public tk2dSprite powerIconSS3Lock;

	[Header("Boss Panel")]
	public GEAnim bossPanel;
	public tk2dUIProgressBar bossHealthBar;
	public tk2dTextMesh bossHealthBarText;
	/// <summary>
	/// Records whether bossPanel is moved in, so ShowBossPanel and HideBossPanel only animate when
	/// the state actually changes.
	/// </summary>
	private bool isBoosPanelActive;
	
	[Header("Combo Panel")]
	public tk2dTextMesh comboText;
	
	[Header("Damage Panel")]
	public GEAnim damagePanel;
	public tk2dTextMesh damageText;
	public tk2dTextMesh untiCdText;
	public tk2dUIProgressBar untiCdBar;
	public ParticleSystem untiCdEffect;
	public ParticleSystem untiReady1;
	public ParticleSystem untiReady2;
	public ParticleSystem untiReady3;
	public tk2dSprite untiLock;
	
	[Header("Message Panel")]
	public GEAnim messagePanel;
	public tk2dTextMesh messageTitle;
	public tk2dTextMesh messageSubTitle;
	public tk2dTextMesh messageText;
	
	[Header("Boost Panel")]
	public tk2dSprite hpBoostIcon;
	public tk2dSprite powerBoostIcon;
	public tk2dSprite dodgeBoostIcon;
	public tk2dSprite reviveIcon;
	
	[Header("HealPotion Panel")]
	public Transform healPotionIcon;
	public tk2dTextMesh healPotionText;
	
	[Header("Coin Panel")]
	public Transform coinIcon;
	public tk2dTextMesh coinText;
	
	[Header("Diamond Panel")]
	public Transform diamondIcon;
	public tk2dTextMesh diamondText;
	
	[Header("Score Panel")]
	public tk2dTextMesh scoreText;

	[Header("Info Panel")]
	public tk2dTextMesh infoText;

	[Header("Info Panel2")]
	public tk2dTextMesh infoText2;

	void Awake () {
		InitLevelUI();
	}

	/// <summary>
	/// Activates the panel and four dialogs at startup; HideFrame later deactivates the four
	/// dialogs again. startDialog is not touched here.
	/// </summary>
	private void InitLevelUI () {
		instance = this;
		panel.gameObject.SetActive(true);
		completeDialog.gameObject.SetActive(true);
		failDialog.gameObject.SetActive(true);
		pauseDialog.gameObject.SetActive(true);
		optionDialog.gameObject.SetActive(true);
	}

	public static void SetTitle (string title)
	{
		instance.titleText.text = title;
	}
	
	void FixedUpdate () {
	}
	
	private static void ShowFrame()
	{
		instance.frame.gameObject.SetActive(true);
		instance.frame.MoveIn(eGUIMove.Children);
		UM_AdManager.ShowBanner(Data.AdsBannerId);
	}
	
	/// <summary>
	/// Must run through StartCoroutine on instance. It deactivates the frame and all four dialogs
	/// 0.5 seconds after MoveOut begins, whichever dialog was showing.
	/// </summary>
	private static IEnumerator HideFrame()
	{
		instance.frame.MoveOut(eGUIMove.Children);
		UM_AdManager.HideBanner(Data.AdsBannerId);
		yield return new WaitForSeconds(0.5f);
		instance.frame.gameObject.SetActive(false);
		instance.completeDialog.gameObject.SetActive(false);
		instance.failDialog.gameObject.SetActive(false);
		instance.pauseDialog.gameObject.SetActive(false);
		instance.optionDialog.gameObject.SetActive(false);
	}
	
	public static void ShowPanel()
	{
		instance.panel.gameObject.SetActive(true);
		instance.panel.MoveIn(eGUIMove.Self);
	}
	
	public static void HidePanel()
	{
		instance.panel.MoveOut(eGUIMove.Self);
		instance.panel.gameObject.SetActive(false);
	}
	
	public static void ShowStartDialog()
	{
		instance.startDialog.gameObject.SetActive(true);
		instance.startDialog.MoveIn(eGUIMove.Self);
		ShowFrame();
	}
	
	/// <summary>
	/// The start dialog is switched off at once with no move-out, while the frame leaves through
	/// the delayed coroutine.
	/// </summary>
	public static void HideStartDialog()
	{
		instance.startDialog.gameObject.SetActive(false);
		instance.StartCoroutine(HideFrame());
	}
	
	public static void ShowCompleteDialog()
	{
		instance.completeDialog.gameObject.SetActive(true);
		instance.completeDialog.MoveIn(eGUIMove.SelfAndChildren);
		ShowFrame();
	}
	
	public static void ShowFailDialog()
	{
		instance.failDialog.gameObject.SetActive(true);
		instance.failDialog.MoveIn(eGUIMove.SelfAndChildren);
		ShowFrame();
	}
	
	public static void ShowPasueDialog()
	{
		instance.pauseDialog.gameObject.SetActive(true);
		instance.pauseDialog.MoveIn(eGUIMove.Self);
		ShowFrame();
	}
	
	public static void HidePasueDialog()
	{
		instance.pauseDialog.MoveOut(eGUIMove.Self);
		instance.StartCoroutine(HideFrame());
	}
	
	/// <summary>
	/// Unlike most members, these two are instance methods. They swap between the pause dialog and
	/// the options dialog.
	/// </summary>
	public void ShowOptionDialog()
	{
		HidePasueDialog();
		optionDialog.gameObject.SetActive(true);
		optionDialog.MoveIn(eGUIMove.Self);
	}
	
	public void HideOptionDialog()
	{
		// Brings the pause dialog and frame back in, then moves the options dialog out.
		ShowPasueDialog();
		optionDialog.MoveOut(eGUIMove.Self);
	}
	
	/// <summary>
	/// Parents the button to the point and zeroes its local position, so it sits exactly on the
	/// point and follows it. If no button is assigned, the call does nothing.
	/// </summary>
	public static void ShowStrikeButton(Transform point)
	{
		if (instance.strikeButton == null) return;
		instance.strikeButton.transform.parent = point;
		instance.strikeButton.transform.localPosition = Vector3.zero;

		instance.strikeButton.SetActive(true);
	}
	
	/// <summary>
	/// Deactivates the button and parks it at the origin of the player's transform.
	/// </summary>
	public static void HideStrikeButton()
	{
		if (instance.strikeButton == null) return;
		instance.strikeButton.SetActive(false);
		instance.strikeButton.transform.parent = Player.GetTransform();
		instance.strikeButton.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// customButton only holds the looked-up button for the length of the call and is cleared
	/// afterwards. A type with no button maps to null, and nothing happens.
	/// </summary>
	public static void ShowCustomButton(CustomControlTypes type, Transform point)
	{
		instance.customButton = instance.getCustomButton(type);
		if (instance.customButton != null)
		{
			instance.customButton.transform.parent = point;
			instance.customButton.transform.localPosition = Vector3.zero;

			instance.customButton.SetActive(true);
			instance.customButton = null;
		}
	}
	
	public static void HideCustomButton(CustomControlTypes type)
	{
		instance.customButton = instance.getCustomButton(type);
		if (instance.customButton != null)
		{
			instance.customButton.SetActive(false);
			instance.customButton.transform.parent = Player.GetTransform();
			instance.customButton.transform.localPosition = Vector3.zero;

			instance.customButton = null;
		}
	}
	
	/// <summary>
	/// Maps each of five control types to its button. Any other value returns null.
	/// </summary>
	private GameObject getCustomButton(CustomControlTypes type)
	{
		if (type == CustomControlTypes.Heal) 		return instance.healButton;
		if (type == CustomControlTypes.SuperCharge)	return instance.superChargeButton;
		if (type == CustomControlTypes.SuperFire) 	return instance.superFireButton;
		if (type == CustomControlTypes.DashStrike) 	return instance.dashStrikeButton;
		if (type == CustomControlTypes.SolarFlare) 	return instance.solarFlareButton;
		return null;
	}
	
	public static void SetHealthBar (float value)
	{
		instance.healthBar.Value = value;
	}
	
	public static void SetHealthText (int health)
	{
		// "n0" formats with group separators and no decimals, for example 12345 becomes "12,345"
		// under an English culture.
		instance.healthBarText.text = health.ToString("n0");
	}
	
	public static void SetHealthBarAnimator(bool play)
	{
		if (play)
		{
			instance.healthBarAnimator.Play("HealthBar");
		} else
		{
			instance.healthBarAnimator.StopAndResetFrame();
			instance.healthBarAnimator.Play("HealthBarDefault");
		}
	}
	
	public static void SetPowerBar (float value)
	{
		instance.powerBar.Value = value;
	}
	
	/// <summary>
	/// Mode 4 returns early because UpdatePowerPanel manages the sub bar for that mode. When play
	/// is true, the sub bar is set up only if it was inactive, so repeated calls keep its value and
	/// animation running. Stopping hides it and resets the animation to its default.
	/// </summary>
	public static void SetPowerBarAnimator (int mode, bool play, float value = 0)
	{
		if (mode == 4) return;
		
		if (play)
		{
			if (!instance.powerBarSub.gameObject.activeSelf)
			{
				instance.powerBarSub.gameObject.SetActive(true);
				instance.powerBarSub.Value = value;
				instance.powerBarAnimator.Play("PowerBar");
			}

		} else
		{
			instance.powerBarSub.gameObject.SetActive(false);
			instance.powerBarAnimator.StopAndResetFrame();
			instance.powerBarAnimator.Play("PowerBarDefault");
		}
		
	}
	
	/// <summary>
	/// Hides the lock icon for each mode whose Data.PlayerMode entry (indices 1, 2 and 4) is
	/// positive. Locks are never shown again here.
	/// </summary>
	public static void UnlockMode()
	{
		if (Data.PlayerMode[1] > 0) instance.powerIconPowerLock.gameObject.SetActive(false);
		if (Data.PlayerMode[2] > 0) instance.powerIconSSLock.gameObject.SetActive(false);
		if (Data.PlayerMode[4] > 0) instance.powerIconSS3Lock.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns true only on the call that actually moves the panel in, so a caller can tell the
	/// first show apart from repeats.
	/// </summary>
	public static bool ShowBossPanel()
	{
		if (!instance.isBoosPanelActive) 
		{
			instance.isBoosPanelActive = true;
			instance.bossPanel.MoveIn(eGUIMove.Self);
			return true;
		}
		return false;
	}
	
	public static void HideBossPanel()
	{
		if (instance.isBoosPanelActive) 
		{
			instance.isBoosPanelActive = false;
			instance.bossPanel.MoveOut(eGUIMove.Self);
		}
	}
	
	public static void SetBossHealthBar (float value)
	{
		instance.bossHealthBar.Value = value;
	}
	
	public static void SetBossHealthText (int health)
	{
		instance.bossHealthBarText.text = health.ToString("n0");
	}
	
	/// <summary>
	/// The text is always updated but shown only from 5 upward: a combo of 4 stays hidden, 5
	/// appears.
	/// </summary>
	public static void SetCombo (int combo)
	{
		instance.comboText.text = string.Empty + combo;
		instance.comboText.gameObject.SetActive((combo > 4)? true : false);
	}
	
	/// <summary>
	/// After 0.25 seconds, shows "x" followed by the multiplier for mode, indexed by the level
	/// stored in Data.PlayerMode[mode].
	/// </summary>
	public static IEnumerator SetDamageMultiple(int mode)
	{
		yield return new WaitForSeconds(0.25f);
		instance.damageText.text = "x" + GameSettings.PlayerMode[mode].multiple[Data.PlayerMode[mode]];
	}
	
	/// <summary>
	/// With ready at 0, only the lock shows. Each higher count lights one more ready effect. At 3
	/// or more, all three effects and the spirit bomb button show.
	/// </summary>
	public static void SetUltimateReady (int ready)
	{
		instance.untiLock.gameObject.SetActive((ready > 0)? false : true);
		instance.untiReady1.gameObject.SetActive((ready > 0)? true : false);
		instance.untiReady2.gameObject.SetActive((ready > 1)? true : false);
		instance.untiReady3.gameObject.SetActive((ready > 2)? true : false);
		instance.spiritBombButton.SetActive((ready > 2)? true : false);
	}
	
	/// <summary>
	/// A duration of 0 clears the display. Any other value starts a new countdown coroutine.
	/// </summary>
	public static void SetUltimateCountdown(float duration)
	{
		if (duration == 0)
		{
			instance.untiCdText.text = string.Empty;
			instance.untiCdBar.Value = 0;
		} else
		{
			instance.StartCoroutine (UltimateCountdown(duration));
		}
	}
	
	/// <summary>
	/// Counts down in physics steps. With duration 3 and fixedDeltaTime 0.02, the first frame shows
	/// "3" with the bar at 1, and about 50 steps later the text reads "2". A duration of 0 or less
	/// skips the loop and plays the effect at once.
	/// </summary>
	private static IEnumerator UltimateCountdown(float duration)
	{
		float cd = duration;
		while (cd > 0)
		{
			instance.untiCdText.text = Mathf.CeilToInt (cd) + string.Empty;
			instance.untiCdBar.Value = cd/duration;
			cd -= Time.fixedDeltaTime;
			yield return new WaitForFixedUpdate ();
		}
		
		instance.untiCdText.text = string.Empty;
		instance.untiCdBar.Value = 0;
		instance.untiCdEffect.Play ();
	}

	/// <summary>
	/// Hides the boss panel first so it and the message panel are not on screen together.
	/// </summary>
	public static void ShowMessagePanel()
	{
		HideBossPanel();
		instance.messagePanel.MoveIn(eGUIMove.Self);
	}
	
	public static void HideMessagePanel()
	{
		instance.messagePanel.MoveOut(eGUIMove.Self);
	}
	
	public static void SetMessageText(string text)
	{
		instance.messageText.text = text;
	}
	
	public static void SetMessageTitle(string text)
	{
		instance.messageTitle.text = text;
	}
	
	public static void SetMessageSubTitle(string text)
	{
		instance.messageSubTitle.text = text;
	}
	
	/// <summary>
	/// Stacks the active boost icons 60 units apart going down, in the order hp, power, dodge,
	/// revive, with a counting the icons placed so far. With only power and revive active, power
	/// sits at 0 and revive at -60. Icons for inactive boosts are left as they are.
	/// </summary>
	public static void SetBoostIcon()
	{
		int a = 0;
		if (Data.PlayerBoosts[0])
		{
			instance.hpBoostIcon.gameObject.SetActive(true);
			instance.hpBoostIcon.transform.localPosition = Vector3.down * (a * 60);
			a++;
		}
		if (Data.PlayerBoosts[1])
		{
			instance.powerBoostIcon.gameObject.SetActive(true);
			instance.powerBoostIcon.transform.localPosition = Vector3.down * (a * 60);
			a++;
		}
		if (Data.PlayerBoosts[2])
		{
			instance.dodgeBoostIcon.gameObject.SetActive(true);
			instance.dodgeBoostIcon.transform.localPosition = Vector3.down * (a * 60);
			a++;
		}
		if (Data.PlayerBoosts[3])
		{
			instance.reviveIcon.gameObject.SetActive(true);
			instance.reviveIcon.transform.localPosition = Vector3.down * (a * 60);
			a++;
		}
	}
	
	/// <summary>
	/// Toggles only visibility and keeps the position set by SetBoostIcon.
	/// </summary>
	public static void SetReviveIcon()
	{
		instance.reviveIcon.gameObject.SetActive(Data.PlayerBoosts[3]);
	}
	
	public static void SetHealPotion(int amount)
	{
		instance.healPotionText.text = "x" + amount;
	}
	
	public static Transform GetHealPotionTransform()
	{
		return instance.healPotionIcon;
	}
	
	public static void SetCoin (int coin)
	{
		instance.coinText.text = Data.ConvertNumber(coin);
	}
	
	public static Transform GetCoinTransform()
	{
		return instance.coinIcon;
	}
	
	public static void SetDiamond (int diamond)
	{
		instance.diamondText.text = Data.ConvertNumber(diamond);
	}
	
	public static Transform GetDiamondTransform()
	{
		return instance.diamondIcon;
	}
	
	public static void SetScore (int score)
	{
		instance.scoreText.text = Data.ConvertNumber(score);
	}

	public static void SetInfo (string text)
	{
		instance.infoText.text = text;
	}

	public static void SetInfo2 (string text)
	{
		instance.infoText2.text = text;
	}
	
	/// <summary>
	/// Each tier icon is fully opaque when unlocked and half transparent otherwise: power when mode
	/// is above 0, SS when above 1, SS3 only at 4. For mode 2, power and SS are opaque and SS3 is
	/// faded.
	/// </summary>
	public static void UpdatePowerPanel(int mode)
	{
		instance.powerIconPower.color = new Color(1, 1, 1, (mode > 0)? 1 : 0.5f);
		instance.powerIconSS.color = new Color(1, 1, 1, (mode > 1)? 1 : 0.5f);
		instance.powerIconSS3.color = new Color(1, 1, 1, (mode == 4)? 1 : 0.5f);

		// Mode 4 shows the sub bar at half and plays the charged animation. Every other mode hides
		// it and resets the animation.
		if (mode == 4)
		{
			instance.powerBarSub.gameObject.SetActive(true);
			instance.powerBarSub.Value = 0.5f;
			instance.powerBarAnimator.Play("PowerBar");
		} else
		{
			instance.powerBarSub.gameObject.SetActive(false);
			instance.powerBarAnimator.StopAndResetFrame();
			instance.powerBarAnimator.Play("PowerBarDefault");
		}
	}
	
	public static void UpdateDamagePanel(int mode)
	{
		instance.StartCoroutine(SetDamageMultiple(mode));
	}
	
	/// <summary>
	/// Moves the damage panel out and back in with GEAnim's default arguments, then refreshes the
	/// ready indicators.
	/// </summary>
	public static void UpdateUltimatePanel(int ready)
	{
		instance.damagePanel.MoveOut();
		instance.damagePanel.MoveIn();
		SetUltimateReady(ready);
	}
	
	/// <summary>
	/// Power icons update immediately, while the damage multiplier updates after the 0.25 second
	/// delay in SetDamageMultiple.
	/// </summary>
	public static void UpdatePlayerMode(int mode)
	{
		UpdatePowerPanel(mode);
		UpdateDamagePanel(mode);
	}
}
