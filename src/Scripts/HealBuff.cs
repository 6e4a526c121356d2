/*
 * After the base flight, passes healRate (0 to 100) to increaseHpRate, flashes the health bar,
 * shows the hit effect and removes itself.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HealBuff : Item {
	
	[Range(0, 100)]
	public int healRate;
	
	protected override IEnumerator launchComplete () {
		yield return StartCoroutine(base.launchComplete());
		Level.Player.increaseHpRate(healRate);
		LevelUI.SetHealthBarAnimator(true);
		
		showExplosion();
		remove();
	}
}
