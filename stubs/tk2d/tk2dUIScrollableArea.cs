// Stand-in for 2D Toolkit's tk2dUIScrollableArea: a scroll view, kept as its scroll position from 0 to 1.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour {
	
	public float Value;
	
	public void SetScrollPercentWithoutEvent (float percent) {
		Value = Mathf.Clamp01(percent);
	}
}
