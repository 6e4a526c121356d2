// Stand-in for 2D Toolkit's tk2dSprite: a sprite, kept as its color.
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	
	public Color color = Color.white;
}
