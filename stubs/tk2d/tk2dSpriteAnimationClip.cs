// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named clip with a duration and a loop flag (no frames).
using System;

[Serializable]
public class tk2dSpriteAnimationClip {
	
	public string name;
	public float duration = 0.2f;
	public bool loop;
}
