// Stand-in for 2D Toolkit's tk2dUICamera: the UI camera, kept as the layer mask its touches reach.
using UnityEngine;

public class tk2dUICamera : MonoBehaviour {
	
	public LayerMask raycastLayerMask;
	
	public void AssignRaycastLayerMask (LayerMask mask) {
		raycastLayerMask = mask;
	}
}
