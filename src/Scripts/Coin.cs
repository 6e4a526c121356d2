/*
 * Flies a coin from its spawn point to the UI coin counter, then adds its value to the level's
 * coin total and refreshes the display.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Coin : Item {
	
	[SerializeField]
	protected int value;
	
	protected override void InitItem () {
		target = LevelUI.GetCoinTransform();
		
		if(target == null) {
			Debug.Log("No Target");
			Destroy(gameObject);
		}
	}
	
	public void launchCoin (int coin) {
		// The amount is scaled and rounded: 10 coins with a multiple of 1.5 becomes 15.
		value = Mathf.RoundToInt(coin * GameSettings.CoinMultiple);
		
		startPosition = transform.position;
		endPosition = target.position;
		bending = new Vector3(Random.Range(50, 150), 0, 0);
		
		playSound();
		
		StartCoroutine(launchComplete());
	}
	
	protected override IEnumerator launchComplete () {
		yield return StartCoroutine(base.launchComplete());
		Level.coin += value;
		LevelUI.SetCoin(Level.coin);
		value = 0;
		
		showExplosion();
		remove();
	}
}
