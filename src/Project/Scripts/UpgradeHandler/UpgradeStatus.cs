/*
 * Upgrade entry for a player stat, with no lock texts. It reads the level and cap from the status
 * tables. On completion it bumps both the total upgrade counter and the stat level, pays, saves,
 * and raises the currency event and "UpdateStatus", which ActionVideo listens to in order to
 * recompute its reward.
 */
using UnityEngine;

public class UpgradeStatus : UpgradeShop
{
	protected override void SetData ()
	{
		upgradeLv = Data.PlayerStatus [upgradeId];
		maxUpgradeLv = GameSettings.PlayerStatus [upgradeId].maxlv;
		titleText.text = GameSettings.PlayerStatus [upgradeId].name;
		descText.text = string.Format (descFormat, upgradeLv, Data.ConvertStatus (upgradeId));
	}

	protected override void UpgradeComplete ()
	{
		Data.PlayerUpgrade++;
		Data.PlayerStatus [upgradeId]++;
		Data.DeleteMoney (upgradePriceType, upgradePrice);
		Data.SavePlayer ();

		if (upgradePriceType == MoneyTypes.Coin) {
			Scene.TriggerEvent ("UpdateCoin");
		} else if (upgradePriceType == MoneyTypes.Diamond) {
			Scene.TriggerEvent ("UpdateDiamond");
		}

		Scene.TriggerEvent ("UpdateStatus");
	}

	public override void DisplayUpgradeList ()
	{
		maxUpgradeLv = GameSettings.PlayerStatus [upgradeId].maxlv;
		base.DisplayUpgradeList ();
	}
}
