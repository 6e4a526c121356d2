// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: empty; only named by tk2dRuntime.ISpriteCollectionForceBuild.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour {
}
