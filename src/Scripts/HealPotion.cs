/*
 * Flies a potion to the UI potion slot, then increments inventory slot 0, saves the inventory and
 * shows the new count before the hit effect and removal.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HealPotion : Item {

	protected override void InitItem () {
		target = LevelUI.GetHealPotionTransform();
		
		if(target == null) {
			Debug.Log("No Target");
			Destroy(gameObject);
		}
	}
	
	protected override IEnumerator launchComplete () {
		yield return StartCoroutine(base.launchComplete());
		Data.InventoryItems[0]++;
		Data.SaveInventory();
		LevelUI.SetHealPotion(Data.InventoryItems[0]);
		
		showExplosion();
		remove();
	}
}
