// Stand-in for GUI Animator's GEAnim: a UI element shown by MoveIn and hidden by MoveOut; a move takes 0.3 s of unscaled time.
using System;
using UnityEngine;

public class GEAnim : MonoBehaviour {
	
	[Serializable]
	public class MoveSettings {
		public bool Enable = true;
	}
	
	const float moveTime = 0.3f;
	
	public MoveSettings m_MoveIn = new MoveSettings();
	
	// Host-facing: true after a MoveIn of this element until its MoveOut.
	public bool Shown;
	
	private float moveEndTime = -1f;
	
	public void MoveIn (eGUIMove move = eGUIMove.SelfAndChildren) {
		Move(move, true);
	}
	
	public void MoveOut (eGUIMove move = eGUIMove.SelfAndChildren) {
		Move(move, false);
	}
	
	public bool IsAnimating () {
		return Time.unscaledTime < moveEndTime;
	}
	
	/// <summary>
	/// Nothing moves here; GUI Animator itself animates the element.
	/// </summary>
	void Move (eGUIMove move, bool shown) {
		moveEndTime = Time.unscaledTime + moveTime;
		
		if(move != eGUIMove.Children) {
			Shown = shown;
		}
		if(move != eGUIMove.Self) {
			foreach(GEAnim child in GetComponentsInChildren<GEAnim>(true)) {
				if(child == this) continue;
				child.Shown = shown;
				child.moveEndTime = moveEndTime;
			}
		}
	}
}
