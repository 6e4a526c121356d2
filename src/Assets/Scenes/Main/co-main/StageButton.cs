/*
 * Selects an unlocked stage, where stage ≤ Data.PlayerStage, at wave 0 and fires "SelectStage"; a
 * locked stage does nothing.
 */
using UnityEngine;

public class StageButton : MonoBehaviour {

    public int stage;

    public void Select()
    {
        if (stage <= Data.PlayerStage)
        {
            Data.StageSelect = stage;
            Data.WaveSelect = 0;
            Scene.TriggerEvent("SelectStage");
        }
    }
}
