// Stand-in for 2D Toolkit's tk2dUIProgressBar: a bar kept as its fill value.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour {
	
	public float Value;
}
