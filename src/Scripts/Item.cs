/*
 * Base class for pickups that fly along a curved path to a target and then act. Awake calls the
 * overridable InitItem, which picks the target (the player by default), and records the audio
 * volume. launch fixes the start, end and a random bend, plays the sound and runs launchComplete.
 * Subclasses wait on base.launchComplete, apply their effect, then call remove, which waits for
 * the sound to end before recycling.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Item : MonoBehaviour {
	
	protected Transform target;
	protected Vector3 startPosition;
	protected Vector3 endPosition;
	protected Vector3 bending;
	
	protected float volumeSound;
	
	public Exp hitExp;
	public float launchTime = 0.5f;
	
	void Awake () {
		InitItem();
		volumeSound = audio.volume;
	}
	
	protected virtual void InitItem () {
		target = Player.GetTransform();
		
		if(target == null) {
			Debug.Log("No Target");
			Destroy(gameObject);
		}
		
		volumeSound = audio.volume;
	}
	
	protected virtual void showExplosion () {
		if(hitExp != null) {
			hitExp.Spawn(target, target.position, target.rotation);
		}
	}
	
	protected virtual void playSound () {
  		if(audio.clip != null) {
			audio.volume = Data.VolumeSound > 0 ? volumeSound : 0;
    		audio.Play();
		}
	}
	
	public virtual void launch () {
		startPosition = transform.position;
		endPosition = target.position;
		bending = new Vector3(Random.Range(100, 300), Random.Range(-150, 150), 0);
		
		playSound();
		
		StartCoroutine(launchComplete());
	}
	
	protected virtual IEnumerator launchComplete () {
		float timeStamp = Time.time;
		
    	while(Time.time < timeStamp + launchTime) {
        	Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, (Time.time - timeStamp) / launchTime);
        	// The sine term is 0 at both ends and peaks at the midpoint, so bending is the largest
        	// sideways offset; at t = 0.5 the full bending.x is added.
        	currentPos.x += bending.x * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / launchTime) * Mathf.PI);
			currentPos.y += bending.y * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / launchTime) * Mathf.PI);
			currentPos.z += bending.z * Mathf.Sin(Mathf.Clamp01((Time.time - timeStamp) / launchTime) * Mathf.PI);
        	transform.position = currentPos;
        	
       		yield return null;
    	}
	}
	
	public void remove () {
		StartCoroutine(removeComplete());
	}
	
	protected IEnumerator removeComplete () {
		while(audio.isPlaying) {
			yield return new WaitForSeconds(0.1f);
		}
		
		gameObject.Recycle();
	}
}
