/*
 * Grants one randomly chosen special control when the pickup lands. InitItem copies the four
 * inspector chances into buffChance and sums them. After the base flight, randomBuff makes a
 * weighted pick that shows the matching custom button for its duration, then the item is removed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SpecialBuff : Item {
	
	[Header("Random Chance %")]
	[Range(0, 100)]
	public int superChargeChance;
	[Range(0, 100)]
	public int superFireChance;
	
	[Range(0, 100)]
	public int dashStrikeChance;
	[Range(0, 100)]
	public int solarFlareChance;

	[Header("Active Duration")]
	public float superChargeDuration;
	public float superFireDuration;
	
	public float dashStrikeDuration;
	public float solarFlareDuration;
	
	/// <summary>
	/// The order must match the branches in launchComplete.
	/// </summary>
	private int[] buffChance = new int[4];
	private int buffChanceRange;
	
	protected override void InitItem () {
		base.InitItem();
		
		buffChance[0] = superChargeChance;
		buffChance[1] = superFireChance;
		buffChance[2] = dashStrikeChance;
		buffChance[3] = solarFlareChance;
		buffChanceRange = 0;
		
		for(int i = 0; i < buffChance.Length; i++) {
			buffChanceRange += buffChance[i];
		}
	}
	
	protected override IEnumerator launchComplete () {
		yield return StartCoroutine(base.launchComplete());
		
		int buff = randomBuff();
		
		if(buff == 0) {
			Level.Player.showCustomButton(CustomControlTypes.SuperCharge, superChargeDuration, true);
		} else if(buff == 1) {
			Level.Player.showCustomButton(CustomControlTypes.SuperFire, superFireDuration, true);
		} else if(buff == 2) {
			Level.Player.showCustomButton(CustomControlTypes.DashStrike, dashStrikeDuration, true);
		} else if(buff == 3) {
			Level.Player.showCustomButton(CustomControlTypes.SolarFlare, solarFlareDuration, true);
		}
		
		remove();
	}
	
	private int randomBuff () {
		// With chances 25, 30, 25, 20 the roll is 0 to 99; a roll of 60 passes 25 and 55 and lands
		// below 80, giving index 2, dash strike. If every chance is 0, index 0 is returned.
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
