/*
 * Upgrade entry for a player skill. It reads the level from Data.PlayerSkill and the cap from the
 * skill's maxlv, and describes the skill as stage-locked, waiting on a required upgrade, ready to
 * unlock, or at its current level. On completion it raises the level, pays, saves and raises the
 * currency event. It also makes the base class check prerequisite upgrades against skill levels.
 */
using UnityEngine;

public class UpgradeSkill : UpgradeShop
{
	protected override void SetData ()
	{
		upgradeLv = Data.PlayerSkill [upgradeId];
		maxUpgradeLv = GameSettings.PlayerSkill [upgradeId].maxlv;
		titleText.text = GameSettings.PlayerSkill [upgradeId].name;

		if (isRequestStage ()) {
			descText.text = "Clear Stage " + (requestStageLv - 1) + " to Unlock";
		} else if (isRequestUpgrade ()) {
			descText.text = "Request " + GameSettings.PlayerSkill [requestUpgradeId].name + " Lv" + requestUpgradeLv;
		} else if (upgradeLv == 0) {
			descText.text = "Unlock This Skill";
		} else {
			// Fills descFormat with the level and the value from Data.ConvertSkill for this skill;
			// with the default format this reads "Lv.3 - " followed by that value.
			descText.text = string.Format (descFormat, upgradeLv, Data.ConvertSkill (upgradeId));
		}
	}

	protected override void UpgradeComplete ()
	{
		Data.PlayerSkill [upgradeId]++;
		Data.DeleteMoney (upgradePriceType, upgradePrice);
		Data.SavePlayer ();

		if (upgradePriceType == MoneyTypes.Coin) {
			Scene.TriggerEvent ("UpdateCoin");
		} else if (upgradePriceType == MoneyTypes.Diamond) {
			Scene.TriggerEvent ("UpdateDiamond");
		}
	}

	public override void DisplayUpgradeList ()
	{
		maxUpgradeLv = GameSettings.PlayerSkill [upgradeId].maxlv;
		base.DisplayUpgradeList ();
	}
}
