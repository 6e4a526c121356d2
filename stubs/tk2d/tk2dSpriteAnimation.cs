// Stand-in for 2D Toolkit's tk2dSpriteAnimation: the animation library, a list of clips looked up by name.
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour {
	
	public tk2dSpriteAnimationClip[] clips;
	
	public tk2dSpriteAnimationClip GetClipByName (string name) {
		if(clips == null) return null;
		
		for(int i = 0; i < clips.Length; i++) {
			if(clips[i] != null && clips[i].name == name) return clips[i];
		}
		return null;
	}
}
