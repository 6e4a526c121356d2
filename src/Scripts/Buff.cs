/*
 * Grants one randomly chosen player buff when a flying pickup lands. InitItem copies the six
 * inspector chances into buffChance and sums them. launchComplete waits for the base flight, then
 * randomBuff makes a weighted pick whose index selects the heal, power, attack or barrier effect
 * and its explosion before the item is removed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Buff : Item {
	
	[Header("Random Chance %")]
	[Range(0, 100)]
	public int healChance;
	[Range(0, 100)]
	public int superHealChance;
	
	[Range(0, 100)]
	public int powerChance;
	[Range(0, 100)]
	public int superPowerChance;
	
	[Range(0, 100)]
	public int attackBonuChance;
	[Range(0, 100)]
	public int barrierChance;
	
	[Header("Exp")]
	public Exp healExp;
	public Exp superHealExp;
	public Exp powerExp;
	public Exp superPowerExp;
	public Exp attackBuffExp;
	public Exp barrierBuffExp;
	
	/// <summary>
	/// The weights must stay in the same order as the branches in launchComplete: index 0 is heal
	/// and index 5 is barrier.
	/// </summary>
	private int[] buffChance = new int[6];
	private int buffChanceRange;
	
	protected override void InitItem() {
		base.InitItem();
		
		buffChance[0] = healChance;
		buffChance[1] = superHealChance;
		buffChance[2] = powerChance;
		buffChance[3] = superPowerChance;
		buffChance[4] = attackBonuChance;
		buffChance[5] = barrierChance;

		buffChanceRange = 0;
		
		for(int i = 0; i < buffChance.Length; i++) {
			buffChanceRange += buffChance[i];
		}
	}
	
	protected override IEnumerator launchComplete () {
		yield return StartCoroutine(base.launchComplete());
		
		int buff = randomBuff();
		
		if(buff == 0) {
			hitExp = healExp;
			Level.Player.increaseHpRate(5f);
			LevelUI.SetHealthBarAnimator(true);
		} else if(buff == 1) {
			hitExp = superHealExp;
			Level.Player.increaseHpRate(25f);
			LevelUI.SetHealthBarAnimator(true);
		} else if(buff == 2) {
			hitExp = powerExp;
			Level.Player.increaseSpRate(2f);
		} else if(buff == 3) {
			hitExp = superPowerExp;
			Level.Player.increaseSpRate(10f);
		} else if(buff == 4) {
			hitExp = attackBuffExp;
			Level.Player.activeAttackBuff(15f);
		} else if(buff == 5) {
			hitExp = barrierBuffExp;
			Level.Player.activeBarrierBuff(15f);
		}
		
		showExplosion();
		remove();
	}
	
	private int randomBuff () {
		// This is a weighted pick. With chances 40, 10, 30, 5, 10, 5 the range is 100 and the roll
		// is 0 to 99; a roll of 45 passes 40 and stops below 50, giving index 1. If every chance
		// is 0, index 0 is returned.
		int random = Random.Range(0, buffChanceRange);
		int rangeTTL = 0;
		int result = 0;
		
		for(int i = 0; i < buffChance.Length; i++) {
			rangeTTL += buffChance[i];
			if(random < rangeTTL) {
				result = i;
				break;
			}
		}
		
		return result;
	}
}
