/*
 * Shows a damage value or message in a color chosen by hit severity, with super critical taking
 * precedence over critical. It raises the text at speed units per second for duration seconds,
 * then calls Recycle on its object.
 */
using System.Collections;

using UnityEngine;

public class DamagePopup : MonoBehaviour {
	
	public tk2dTextMesh text;
	public float duration = 0.75f;
	public float speed = 100f;
	
	[Header("Color")]
	public Color normalColor = Color.white;
	public Color criticalColor = new Color(1f, 0.85f, 0f, 1f);
	public Color superCriticalColor = Color.red;
	
	public void launch (string damage, bool isCritical, bool isSuperCritical) {
		if(isSuperCritical) {
			show(damage + "!!", superCriticalColor);
		} else if(isCritical) {
			show(damage + "!", criticalColor);
		} else {
			show(damage, normalColor);
		}
	}
	
	public void launchText (string message) {
		show(message, normalColor);
	}
	
	void show (string message, Color color) {
		text.text = message;
		text.color = color;
		
		// Relaunching a reused popup restarts its rise instead of running two rises at once.
		StopAllCoroutines();
		StartCoroutine(launchComplete());
	}
	
	IEnumerator launchComplete () {
		float timeStamp = Time.time;
		
		while(Time.time < timeStamp + duration) {
			transform.position += Vector3.up * speed * Time.deltaTime;
			yield return null;
		}
		
		gameObject.Recycle();
	}
}
