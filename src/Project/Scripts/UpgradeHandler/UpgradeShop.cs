/*
 * Base class for upgrade entries whose price grows with each level. While enabled it listens to
 * the event for its price currency and runs SetShop. SetShop calls the subclass's SetData to load
 * level, cap and text, then SetPrice to compound the price from that level, then SetButton to pick
 * the locked, disabled, unlock or upgrade state. Upgrade checks the cap, stage and
 * prerequisite-upgrade locks, a positive price and funds before calling the subclass's
 * UpgradeComplete. DisplayUpgradeList only logs a per-level table of prices and stats.
 */
using UnityEngine;

public class UpgradeShop : MonoBehaviour
{
	[Header ("Upgrade Shop Setting")]
	public int upgradeId;
	/// <summary>
	/// Set by the subclass's SetData; it stays 0 until then.
	/// </summary>
	protected int upgradeLv;
	public MoneyTypes upgradePriceType;
	protected int upgradePrice;
	protected int maxUpgradeLv;
	public bool requestStageClear;
	public int requestStageLv;
	public bool requestUpgrade;
	public int requestUpgradeId;

	[Header ("Text")]
	public tk2dTextMesh titleText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;

	[Header ("Button")]
	public GameObject upgradeButton;
	public GameObject disableButton;
	public GameObject lockButton;
	public GameObject unlockButton;

	public int baseUpgradePrice = 100;
	public float multipleUpgradePrice = 1f;
	public string descFormat = "Lv.{0} - {1}";

	public int requestUpgradeLv = 1;

	void OnEnable ()
	{
		if (upgradePriceType == MoneyTypes.Coin) {
			Scene.StartListening ("UpdateCoin", SetShop);
		} else if (upgradePriceType == MoneyTypes.Diamond) {
			Scene.StartListening ("UpdateDiamond", SetShop);
		}

		SetShop ();
	}

	void OnDisable ()
	{
		if (upgradePriceType == MoneyTypes.Coin) {
			Scene.StopListening ("UpdateCoin", SetShop);
		} else if (upgradePriceType == MoneyTypes.Diamond) {
			Scene.StopListening ("UpdateDiamond", SetShop);
		}
	}

	protected bool isMaxLv ()
	{
		return upgradeLv >= maxUpgradeLv;
	}

	protected bool isRequestStage ()
	{
		if (requestStageClear) {
			if (Data.PlayerStage < requestStageLv) {
				return true;
			}
		}
		return false;
	}

	protected bool isRequestUpgrade ()
	{
		if (requestUpgrade) {
			// The prerequisite is looked up in skill levels for UpgradeSkill entries and in mode
			// levels for every other subclass.
			if ((this is UpgradeSkill ? Data.PlayerSkill : Data.PlayerMode) [requestUpgradeId] < requestUpgradeLv) {
				return true;
			}
		}
		return false;
	}

	protected void SetShop ()
	{
		// SetPrice needs the level that SetData loads, and SetButton needs the price, so this
		// order must stay.
		SetData ();
		SetPrice ();
		SetButton ();
	}

	protected virtual void SetData ()
	{
		
	}

	protected virtual void SetPrice ()
	{
		upgradePrice = baseUpgradePrice;
		// With the defaults 100 and 1.0, level 1 adds 100 for 200 and level 2 adds 200 for 400, so
		// each level doubles the price.
		for (int i = 1; i <= upgradeLv; i++) {
			upgradePrice += Mathf.CeilToInt (upgradePrice * multipleUpgradePrice);
		}
		// At the cap the text reads "Lv Max", but upgradePrice keeps its computed value.
		priceText.text = isMaxLv () ? "Lv Max" : Data.ConvertNumber (upgradePrice, true);
	}

	protected virtual void SetButton ()
	{
		if (isRequestStage () || isRequestUpgrade ()) {
			// Request Stage Clear (DISABLE UPGRADE BUTTON)
			priceText.gameObject.SetActive (false);
			upgradeButton.SetActive (false);
			disableButton.SetActive (false);
			lockButton.SetActive (true);
			unlockButton.SetActive (false);
		} else {
			// We dont have enough money to upgrade
			if (Data.GetMoney (upgradePriceType) < upgradePrice || isMaxLv ()) {
				priceText.gameObject.SetActive (true);
				upgradeButton.SetActive (false);
				disableButton.SetActive (true);
				lockButton.SetActive (false);
				unlockButton.SetActive (false);
			} else {
				// Level 0 means not yet unlocked, so the unlock button is shown instead of the
				// upgrade button.
				if (upgradeLv == 0) {
					priceText.gameObject.SetActive (true);
					upgradeButton.SetActive (false);
					disableButton.SetActive (false);
					lockButton.SetActive (false);
					unlockButton.SetActive (true);
				} else {
					priceText.gameObject.SetActive (true);
					upgradeButton.SetActive (true);
					disableButton.SetActive (false);
					lockButton.SetActive (false);
					unlockButton.SetActive (false);
				}
			}
		}
	}

	public virtual void Upgrade ()
	{
		// Already max level
		if (isMaxLv ()) {
			return;
		}

		// Still request stage
		if (isRequestStage ()) {
			return;
		}

		if (isRequestUpgrade ()) {
			return;
		}

		// Free to upgrade
		if (upgradePrice <= 0) {
			return;
		}

		// We dont have enough money to upgrade
		if (Data.GetMoney (upgradePriceType) < upgradePrice) {
			return;
		}

		UpgradeComplete ();
	}

	protected virtual void UpgradeComplete ()
	{
		
	}

	public virtual void DisplayUpgradeList ()
	{
		// Walks levels 1 to maxUpgradeLv with the same compounding as SetPrice. It also grows
		// fixed starting reward figures by 2.5% or 3% per level, rounded up, and logs one line per
		// level. It changes no state and needs maxUpgradeLv set beforehand, which each subclass
		// override does.
		int price = baseUpgradePrice;
		int sumPrice = 0;
		int lastAtk = GameSettings.PlayerBaseAtk;
		int baseAtk = lastAtk;
		int lastHp = GameSettings.PlayerBaseHp;
		int baseHp = lastHp;
		int vdoReward = 118;
		int battleReward = 234;
		int tournamentReward = 470;

		for (int i = 1; i <= maxUpgradeLv; i++) {	
			baseAtk = Data.CalculateAttack (false, i);
			baseHp = Data.CalculateMaxHp (false, i);
			price += Mathf.CeilToInt (price * multipleUpgradePrice);
			vdoReward += Mathf.CeilToInt (vdoReward * 0.025f);
			battleReward += Mathf.CeilToInt (battleReward * 0.03f);
			tournamentReward += Mathf.CeilToInt (tournamentReward * 0.03f);
			// Running total of the prices for levels 1 to i; with the defaults it is 200, then
			// 600.
			sumPrice += price;
			Debug.Log ("Lv." + i + " / Price = " + price.ToString ("n0") +
			" / All Price = " + sumPrice.ToString ("n0") +
			" / MHP +" + (baseHp - lastHp).ToString ("n0") + " = " + baseHp.ToString ("n0") +
			" / Atk +" + (baseAtk - lastAtk).ToString ("n0") + " = " + baseAtk.ToString ("n0") + 
			" / Rate " + ((float)baseAtk / baseHp * 100).ToString ("n2") + "%" +
			" / Vdo Reward " + vdoReward.ToString("n0") + 
			" / Battle Reward " + battleReward.ToString("n0") +
			" / Tournament Reward " + tournamentReward.ToString("n0"));
			lastAtk = baseAtk;
			lastHp = baseHp;
		}
	}
}
