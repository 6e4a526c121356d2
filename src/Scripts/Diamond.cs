/*
 * Flies a diamond to the UI diamond counter, then adds its value to the level's diamond total and
 * updates the display once the base flight ends.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Diamond : Item {
	
	[SerializeField]
	protected int value;
	
	protected override void InitItem () {
		target = LevelUI.GetDiamondTransform();
		
		if(target == null) {
			Debug.Log("No Target");
			Destroy(gameObject);
		}
	}
	
	public void launchDiamond (int diamond) {
		value = Mathf.RoundToInt(diamond * GameSettings.DiamondMultiple);
		
		startPosition = transform.position;
		endPosition = target.position;
		// The bend here is only horizontal, from 50 to 149 units at the arc's midpoint, unlike the
		// two-axis bend in the base launch.
		bending = new Vector3(Random.Range(50, 150), 0, 0);
		
		playSound();
		
		StartCoroutine(launchComplete());
	}
	
	protected override IEnumerator launchComplete () {
		yield return StartCoroutine(base.launchComplete());
		Level.diamond += value;
		LevelUI.SetDiamond(Level.diamond);
		value = 0;
		
		showExplosion();
		remove();
	}
}
