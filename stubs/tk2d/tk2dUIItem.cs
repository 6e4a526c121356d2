// Stand-in for 2D Toolkit's tk2dUIItem: a touch control; the host presses, releases or clicks it and it raises the matching event.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	
	public event System.Action OnDown;
	public event System.Action OnRelease;
	public event System.Action OnClick;
	
	public void Press () {
		if(OnDown != null) OnDown();
	}
	
	public void Release () {
		if(OnRelease != null) OnRelease();
	}
	
	public void Click () {
		if(OnClick != null) OnClick();
	}
}
