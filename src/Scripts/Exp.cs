/*
 * On each enable, replays the animation from frame zero and schedules Recycle after duration
 * seconds; disabling cancels the pending call.
 */
using UnityEngine;

public class Exp : MonoBehaviour {
	
	public float duration = 0.5f;
	public tk2dSpriteAnimator animator;
	
	void OnEnable () {
		PlayAnimation();
		Invoke("remove", duration);
	}
	
	void OnDisable () {
		CancelInvoke("remove");
	}
	
	void PlayAnimation () {
		if(animator != null) {
			animator.StopAndResetFrame();
			animator.Play();
		}
	}
	
	void remove () {
		gameObject.Recycle();
	}
}
