/*
 * Upgrade entry for a game mode. It reads the mode's level from Data.PlayerMode and takes the cap
 * as the length of the mode's multiple table minus one. Its description is a stage lock, a
 * required upgrade, an unlock prompt or the current level. Completing an upgrade raises the level,
 * pays, saves, and raises both the currency event and a per-mode event such as "UpdateMode2".
 */
using UnityEngine;

public class UpgradeMode : UpgradeShop
{
	protected override void SetData ()
	{
		upgradeLv = Data.PlayerMode [upgradeId];
		// Level 0 means locked, so a table of 4 multiples allows levels 0 to 3 and a cap of 3.
		maxUpgradeLv = GameSettings.PlayerMode [upgradeId].multiple.Length - 1;
		titleText.text = GameSettings.PlayerMode [upgradeId].name;

		if (isRequestStage ()) {
			// The stage shown is one less than the stored requirement; for example, requestStageLv
			// 5 reads "Clear Stage 4".
			descText.text = "Clear Stage " + (requestStageLv - 1) + " to Unlock";
		} else if (isRequestUpgrade ()) {
			descText.text = "Request " + GameSettings.PlayerMode [requestUpgradeId].name + " Lv" + requestUpgradeLv;
		} else if (upgradeLv == 0) {
			descText.text = "Unlock This Mode";
		} else {
			// The level text uses the multiple stored at the current level's index.
			descText.text = string.Format (descFormat, upgradeLv, GameSettings.PlayerMode [upgradeId].multiple [upgradeLv]);
		}
	}

	protected override void UpgradeComplete ()
	{
		Data.PlayerMode [upgradeId]++;
		Data.DeleteMoney (upgradePriceType, upgradePrice);
		Data.SavePlayer ();

		if (upgradePriceType == MoneyTypes.Coin) {
			Scene.TriggerEvent ("UpdateCoin");
		} else if (upgradePriceType == MoneyTypes.Diamond) {
			Scene.TriggerEvent ("UpdateDiamond");
		}

		Scene.TriggerEvent ("UpdateMode" + upgradeId);
	}

	public override void DisplayUpgradeList ()
	{
		maxUpgradeLv = GameSettings.PlayerMode [upgradeId].multiple.Length - 1;
		base.DisplayUpgradeList ();
	}
}
