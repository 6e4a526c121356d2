/*
 * Holds the text mesh that SetText writes a tutorial pointer's label into.
 */
using UnityEngine;

public class GuidePointer : MonoBehaviour {

    public tk2dTextMesh text;

    public void SetText(string value)
    {
        text.text = value;
    }
}
