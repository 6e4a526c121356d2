/*
 * Runs the infinity mode start panel. Each time it is enabled, it returns to the start button,
 * plays the stage background, and shows the player's best wave, kills and save point. SelectStage
 * first applies the daily save point reset, then either starts from wave 0 at once or offers a
 * choice between the first wave and the save point. The start goes through the InfinityStage scene
 * event, which Scene_Main turns into loading the Load scene.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.Events;

public class InfinityDialog : MonoBehaviour {
    
    public GameObject startBtn;
    public GameObject firstWaveBtn;
    public GameObject savePointBtn;

    public GameObject achievementBtn;

    public GameObject infinityStat;
    public GameObject savePoint;
    public GameObject resetTime;

    [Header("Text")]
    public tk2dTextMesh highWaveText;
    public tk2dTextMesh killText;
    public tk2dTextMesh savePointText;    
    
    [Header("Animation")]
    public GEAnim animationInfinityStat;
    public GEAnim animationWave;
    public GEAnim animationSavePoint;
    public GEAnim animationResetTime;

    public GEAnim animationBackground;
    public GEAnim animationStage;

    [Header("Animator")]
    public tk2dSpriteAnimator animatorBackground;
    public tk2dSpriteAnimator animatorStage;

    /// <summary>
    /// displayWave is true while the first wave/save point choice is shown; displayInfinityStat
    /// stops the stat panel from sliding in twice.
    /// </summary>
    bool displayInfinityStat;
    bool displayWave;

    void OnEnable()
    {
        InfinityStage();
    }

    void InfinityStage()
    {
        if (displayWave)
        {
            displayWave = false;

            startBtn.SetActive(true);
            firstWaveBtn.SetActive(false);
            savePointBtn.SetActive(false);

            animationWave.MoveOut(eGUIMove.Children);
            animationSavePoint.MoveOut(eGUIMove.Self);
            animationResetTime.MoveOut(eGUIMove.Self);

            // The submenu was hidden when the choice appeared, so leaving the choice brings it
            // back.
            Scene.TriggerEvent("ShowSubMenu");
        }
        
        animationBackground.m_MoveIn.Enable = true;
        animatorStage.Play("stage14");
        animatorBackground.Play("bg14");

        animationBackground.MoveIn(eGUIMove.Self);
        animationStage.MoveIn(eGUIMove.Self);
       
        // Stored values are shown one higher: a PlayerWave[0] of 9 shows as 10.
        highWaveText.text = Data.ConvertNumber(Data.PlayerWave[0]+1, true);
        killText.text = Data.ConvertNumber(Data.PlayerKill,true);
        savePointText.text = Data.ConvertNumber(Data.PlayerSavePoint + 1, true);

        Invoke("ShowInfinityStat",0.5f);

        Data.StageSelect = 0;
    }

    void ShowInfinityStat()
    {
        if (!displayInfinityStat)
        {
            displayInfinityStat = true;
            infinityStat.SetActive(true);
            animationInfinityStat.MoveIn(eGUIMove.Self);
        }
    }
    
    public void SelectStage()
    {
        // Once the date reaches the stored reset day, the save point goes back to 0 and the next
        // reset is set to midnight of the following day.
        if(UnbiasedTime.Instance.Now().Date >= Data.LoadTime("SavePointResetTime").Date)
        {
            Data.PlayerSavePoint = 0;
            Data.SavePlayer();

            DateTime next = UnbiasedTime.Instance.Now().AddDays(1);
            DateTime nextDay = new DateTime(next.Year, next.Month, next.Day,0, 0, 0);

            Data.SaveTime("SavePointResetTime",nextDay);
            Debug.Log("Save Point Reset Time : "+nextDay);

        }

        // With no save point, the run starts immediately from wave 0.
        if (Data.PlayerSavePoint == 0)
        {
            Data.WaveSelect = 0;
            Scene.TriggerEvent("HideFrame");
            Scene.TriggerEvent("HideSubMenu");
            Scene.TriggerEvent("InfinityStage");
        }
        else
        {
            startBtn.SetActive(false);
            displayWave = true;
            firstWaveBtn.SetActive(true);
            savePointBtn.SetActive(true);

            savePoint.SetActive(true);
            resetTime.SetActive(true);

            animationWave.MoveIn(eGUIMove.Children);
            animationSavePoint.MoveIn(eGUIMove.Self);
            animationResetTime.MoveIn(eGUIMove.Self);

            // Cleared so the next ShowInfinityStat slides the panel back in.
            displayInfinityStat = false;
            animationInfinityStat.MoveOut(eGUIMove.Self);
            
            Scene.TriggerEvent("HideSubMenu");
        }
    }

    /// <summary>
    /// FirstWave and SavePoint differ only in the starting wave; SelectStage already hid the
    /// submenu, so only the frame is hidden here.
    /// </summary>
    public void FirstWave()
    {
        Data.WaveSelect = 0;
        animationWave.MoveOut(eGUIMove.Children);
        animationSavePoint.MoveOut(eGUIMove.Self);
        animationResetTime.MoveOut(eGUIMove.Self);
        Scene.TriggerEvent("HideFrame");
        Scene.TriggerEvent("InfinityStage");
    }

    public void SavePoint()
    {
        Data.WaveSelect = Data.PlayerSavePoint;
        animationWave.MoveOut(eGUIMove.Children);
        animationSavePoint.MoveOut(eGUIMove.Self);
        animationResetTime.MoveOut(eGUIMove.Self);
        Scene.TriggerEvent("HideFrame");
        Scene.TriggerEvent("InfinityStage");
    }
}
