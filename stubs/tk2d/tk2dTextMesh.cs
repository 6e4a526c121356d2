// Stand-in for 2D Toolkit's tk2dTextMesh: a text label, kept as its text and color.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	
	public string text = "";
	public Color color = Color.white;
}
