using UnityEngine;

public class AI : Enemy {

	// default action behavior: transform when the hp require is met,
	// melee action when the player is in range, ranged action when not.
	protected override void UpdateAI () {
		if (CheckAutoTransform()) {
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
