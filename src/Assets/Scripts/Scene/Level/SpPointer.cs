/*
 * Moves the pointer's local x to barWidth * sp / maxSp; for example, sp 50 of 100 on a 300 bar
 * gives 150.
 */
using UnityEngine;

public class SpPointer : MonoBehaviour
{
	#region Variable

	public Transform pointer;
	public float barWidth = 300f;

	private float maxSp = 100f;

	#endregion

	#region Pointer

	public void SetMaxSp(float max)
	{
		maxSp = max;
	}

	public void SetPointer(float sp)
	{
		Vector3 position = pointer.localPosition;
		position.x = barWidth * sp / maxSp;
		pointer.localPosition = position;
	}

	#endregion
}
