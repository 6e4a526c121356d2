// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays a library clip on scaled time and reports when a one-shot clip ends.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour {
	
	public tk2dSpriteAnimation Library;
	
	[System.NonSerialized]
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	
	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public bool Playing { get; private set; }
	
	private float clipTime;
	
	public void Play (string name) {
		tk2dSpriteAnimationClip clip = (Library != null) ? Library.GetClipByName(name) : null;
		
		if(clip == null) {
			Debug.LogError("tk2dSpriteAnimator (" + gameObject.name + "): no clip named '" + name + "' in the library");
			Playing = false;
			return;
		}
		Play(clip);
	}
	
	public void Play () {
		if(CurrentClip == null && Library != null && Library.clips != null && Library.clips.Length > 0) {
			CurrentClip = Library.clips[0];
		}
		if(CurrentClip != null) {
			Play(CurrentClip);
		}
	}
	
	public void StopAndResetFrame () {
		Playing = false;
		clipTime = 0;
	}
	
	void Play (tk2dSpriteAnimationClip clip) {
		CurrentClip = clip;
		clipTime = 0;
		Playing = true;
	}
	
	void Update () {
		if(!Playing) return;
		
		clipTime += Time.deltaTime;
		
		// A one-shot clip here ends once its duration has passed in scaled time; 2D Toolkit
		// instead steps through the clip's frames at its frame rate.
		if(!CurrentClip.loop && clipTime >= CurrentClip.duration) {
			tk2dSpriteAnimationClip clip = CurrentClip;
			Playing = false;
			if(AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}
}
