using UnityEngine;

public class AI : Enemy {

	// default action behavior: idle while the player's solar flare blinds, wait out a skill or a queued transform,
	// finish a move under way, then transform when the hp require is met,
	// melee action when the player is in range, ranged action when not.
	protected override void UpdateAI () {
		if (Player.SolarFlare()) {
			Idle();
		} else if (isActiveSkill || IsInvoking("TransformMode")) {
			return;
		} else if (isForward) {
			Forward();
		} else if (isBackward) {
			Backward();
		} else if (isDash) {
			Dash();
		} else if (isEscape) {
			Escape();
		} else if (CheckAutoTransform()) {
			AutoTransformMode();
		} else if (CheckRange()) {
			if (meleeAction.Length > 0) {
				MeleeAction(meleeAction[Random.Range(0, meleeAction.Length)]);
			}
		} else if (rangedAction.Length > 0) {
			RangedAction(rangedAction[Random.Range(0, rangedAction.Length)]);
		}
	}
}
