/*
 * Drives the main menu scene. It switches between the mode menu, the story and infinity mode
 * screens, and the shop, free coin, battle quest, achievement, preview, option and credit dialogs,
 * sliding each in or out with its GEAnim and setting the title text. Other components reach it
 * through named scene events registered in StartScene; these open dialogs, toggle the frame and
 * submenu, start a game mode or report progress. A tutorial guide indexed by Data.PlayerGuide
 * advances on those progress events: SetGuide picks the current step and UpdateScene moves the
 * pointer to it every frame.
 */
using UnityEngine;
using System;

public class Scene_Main : Scene {

    [Header("UI")]
    public tk2dUICamera uiControl;

    [Header("Title")]
    public tk2dTextMesh titleText;

    [Header("Animation")]
    public GEAnim frame;
    public GEAnim mainMenu;
    public GEAnim subMenu;
    public GEAnim stageSelectDialog;
    public GEAnim infinityDialog;
    public GEAnim dailyRewardDialog;
    public GEAnim shopDialog;
    public GEAnim freeCoinDialog;
    public GEAnim battleQuestDialog; 
    public GEAnim achievementDialog;
    public GEAnim previewDialog;
    public GEAnim optionDialog;
    public GEAnim creditDialog;

    [Header("Animator")]
    public tk2dSpriteAnimator topFrame;
    public tk2dSpriteAnimator bottomFrame;

    [Serializable]
    public class Guides
    {
        [Header("Require")]
        public int requireStage = 1;
        public MoneyTypes requireMoneyType;
        public int requireMoney;
        [Header("Dialog")]
        public GuideDialog guideDialog;
        /// <summary>
        /// Where the pointer goes while the step's dialog is still closed.
        /// </summary>
        public Transform guideDiglogPosition;
        [Header("Tab")]
        public TabControl guideTabControl;
        /// <summary>
        /// Tab the step needs; while the tab control shows another index, the pointer goes to
        /// guideTabPosition instead of the button.
        /// </summary>
        public int guideTabIndex;
        public Transform guideTabPosition;
        [Header("ScrollableArea")]
        public tk2dUIScrollableArea guideScrollableArea;
        [Range(0,1)]
        public float guideScrollableAreaValue;
        [Header("Button")]
        public GuideAction guideAction;
        public Transform guideButtonPosition;
    }

    public enum GuideDialog
    {
        Shop,
        FreeCoin,
        BattleQuest,
        Achievement
    }

    public enum GuideAction
    {
        UpgradeStatus,
        UnlockMode1,
        UnlockMode2,
        UnlockMode3,
        UnlockMode4
    }

    public enum FrameStyle
    {
        FrameBlue,
        FrameRed
    }
    
    [Header("Guide")]
    public GuidePointer guidePointer;
    /// <summary>
    /// Ordered steps; Data.PlayerGuide is the index of the current one, and any index at or past
    /// the end means the guide is finished.
    /// </summary>
    public Guides[] guides;

    /// <summary>
    /// True while the mode menu is shown; StoryMode and InfinityMode hide it only then.
    /// </summary>
    bool mainActive;

    /// <summary>
    /// Open-state flags for the four guide dialogs, read by UpdateScene to pick the pointer target;
    /// the preview flag also blocks a second open.
    /// </summary>
    bool shopActive;
    bool freecoinActive;
    bool battleQuestActive;
    bool achievementActive;
    bool previewActive;

    bool guideActive;
    int guideIndex;
    /// <summary>
    /// Title restored whenever a dialog closes; set by StoryMode, InfinityMode and MainMenu.
    /// </summary>
    string sceneTitle = "SELECT MODE";
       
    /// <summary>
    /// Activates every dialog object so their animations can run later, then lets raycasts hit both
    /// the Default and UI layers; with Unity's built-in layers 0 and 5 the mask is 1 | 32 = 33.
    /// </summary>
    protected override void InitScene()
    {
        base.InitScene();

        frame.gameObject.SetActive(true);
        mainMenu.gameObject.SetActive(true);
        subMenu.gameObject.SetActive(true);

        shopDialog.gameObject.SetActive(true);
        freeCoinDialog.gameObject.SetActive(true);
        battleQuestDialog.gameObject.SetActive(true);
        achievementDialog.gameObject.SetActive(true);
        previewDialog.gameObject.SetActive(true);
        optionDialog.gameObject.SetActive(true);
        creditDialog.gameObject.SetActive(true);

        uiControl.AssignRaycastLayerMask((1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("UI")));

        // Invoke looks SetGuide up by name, so renaming the method breaks this call without a
        // compile error.
        Invoke("SetGuide",0.1f);

        // The banner stays hidden until ShowFrame shows it.
        UM_AdManager.HideBanner(Data.AdsBannerId);
    }
    
    /// <summary>
    /// Registers the event handlers, then chooses one opening view: a due daily reward takes
    /// precedence over restoring the last story or infinity mode, and otherwise the mode menu
    /// appears.
    /// </summary>
    protected override void StartScene()
    {
        base.StartScene();

        StartListening("ShowPreview", PreviewDialogOpen);
        StartListening("ShowFrame", ShowFrame);
        StartListening("HideFrame", HideFrame);
        StartListening("ShowSubMenu", ShowSubMenu);
        StartListening("HideSubMenu", HideSubMenu);
        StartListening("SelectStage", OnStageSelect);
        StartListening("InfinityStage", OnInfinityMode);
        StartListening("BattleQuest", OnBattleQuestMode);    
        // Money changes re-run SetGuide because a step's money requirement may now be met.
        StartListening("UpdateCoin", SetGuide);  
        StartListening("UpdateDiamond", SetGuide);      
        StartListening("UpdateStatus", OnUpgradeStatus); 
        StartListening("UpdateMode1", OnUnlockMode1); 
        StartListening("UpdateMode2", OnUnlockMode2); 
        StartListening("UpdateMode3", OnUnlockMode3); 
        StartListening("UpdateMode4", OnUnlockMode4);

        if (Data.IsReadyTime("DailyRewardTime"))
        {
            // The reward dialog is activated only here, so it stays inactive when no reward is
            // due.
            dailyRewardDialog.gameObject.SetActive(true);
            Invoke("DailyRewardOpen", 0.1f);
        }
        else if (Data.ModeSelect == GameMode.StoryMode)
        {
            Invoke("StoryMode", 0.1f);
        }
        else if (Data.ModeSelect == GameMode.InfinityMode)
        {
            Invoke("InfinityMode", 0.1f);
        }
        else 
        {
            Invoke("ShowMainMenu",0.1f);
        }
    }
    
    /// <summary>
    /// Each frame while a step is active, the pointer sits on the dialog's opening position until
    /// that dialog is open, then on the required tab if one is set and not selected, else on the
    /// button. Example: a Shop step with guideTabIndex 2 and the shop open on tab 0 points at
    /// guideTabPosition.
    /// </summary>
    protected override void UpdateScene()
    {
        base.UpdateScene();

        if (guideActive)
        {
            if(((guides[guideIndex].guideDialog == GuideDialog.Shop && shopActive) || 
                (guides[guideIndex].guideDialog == GuideDialog.FreeCoin && freecoinActive) ||
                (guides[guideIndex].guideDialog == GuideDialog.BattleQuest && battleQuestActive) ||
                (guides[guideIndex].guideDialog == GuideDialog.Achievement && achievementActive)))
            {
                if (guides[guideIndex].guideTabControl != null)
                {
                    if (guides[guideIndex].guideTabControl.tabIndex != guides[guideIndex].guideTabIndex)
                    {
                        guidePointer.transform.position = guides[guideIndex].guideTabPosition.position;
                    }
                    else
                    {
                        guidePointer.transform.position = guides[guideIndex].guideButtonPosition.position;
                    }
                }
                else
                {
                    guidePointer.transform.position = guides[guideIndex].guideButtonPosition.position;
                }
            }
            else
            {
                guidePointer.transform.position = guides[guideIndex].guideDiglogPosition.position;
            }

            // Re-applied every frame without raising scroll events, so the area stays at the
            // target position while the step is shown.
            guides[guideIndex].guideScrollableArea.SetScrollPercentWithoutEvent(guides[guideIndex].guideScrollableAreaValue);
        }
    }
    
    /// <summary>
    /// Loads the step at Data.PlayerGuide. Unlock steps whose mode is already unlocked (non-zero
    /// Data.PlayerMode entry) are skipped, each skip saved and followed by a recursive call;
    /// recursion stops at the first unfinished step or past the end of guides, which hides the
    /// pointer.
    /// </summary>
    public void SetGuide()
    {
        guideIndex = Data.PlayerGuide;

        if (guideIndex >= guides.Length)
        {
            guideActive = false;
            guidePointer.gameObject.SetActive(guideActive);
        }
        else
        {
            if((guides[guideIndex].guideAction == GuideAction.UnlockMode1 && Data.PlayerMode[1] != 0) ||
               (guides[guideIndex].guideAction == GuideAction.UnlockMode2 && Data.PlayerMode[2] != 0) ||
               (guides[guideIndex].guideAction == GuideAction.UnlockMode3 && Data.PlayerMode[3] != 0) ||
               (guides[guideIndex].guideAction == GuideAction.UnlockMode4 && Data.PlayerMode[4] != 0))
            {
                Data.PlayerGuide++;
                Data.SavePlayer();
                SetGuide();
            }
            else
            {
                // Example: requireStage 3 with Data.PlayerStage 2 keeps the pointer hidden
                // whatever the money; a later SetGuide call shows it once both conditions hold.
                guideActive = guides[guideIndex].requireStage <= Data.PlayerStage && guides[guideIndex].requireMoney <= Data.GetMoney(guides[guideIndex].requireMoneyType) ;
                guidePointer.transform.position = guides[0].guideDiglogPosition.position;
                guidePointer.gameObject.SetActive(guideActive);
            }
        }
    }
    
    public void RateApps()
    {
        AndroidRateUsPopUp.Create("Like this game", "Please rate to support future updates!", "https://play.google.com/store/apps/details?id=" + GameSettings.BundleIdentifier);
    }

    /// <summary>
    /// Stores story mode in Data.ModeSelect, replaces the mode menu with the blue frame and
    /// submenu, and shows the stage select dialog 0.5 s later.
    /// </summary>
    public void StoryMode()
    {
        sceneTitle = "STORY MODE";

        Data.ModeSelect = GameMode.StoryMode;
        if (mainActive)
        {            
            HideMainMenu();
        }

        SetFrame(FrameStyle.FrameBlue);
        ShowFrame();
        ShowSubMenu();
        Invoke("ShowStageSelectDialog", 0.5f);

        titleText.text = sceneTitle;
    }

    /// <summary>
    /// Same flow as StoryMode, with the red frame and the infinity dialog.
    /// </summary>
    public void InfinityMode()
    {
        sceneTitle = "INFINITY MODE";

        Data.ModeSelect = GameMode.InfinityMode;
        if (mainActive)
        {
            HideMainMenu();
        }

        SetFrame(FrameStyle.FrameRed);
        ShowFrame();
        ShowSubMenu();
        Invoke("ShowInfinityDialog", 0.5f);

        titleText.text = sceneTitle;
    }    

    /// <summary>
    /// Returns to mode selection, deactivating both mode dialogs and resetting the remembered
    /// title.
    /// </summary>
    public void MainMenu()
    {
        ShowMainMenu();
        HideFrame();
        HideSubMenu();
        HideStageSelectDialog();
        HideInfinityDialog();

        titleText.text = sceneTitle = "SELECT MODE";
    }
    
    public void DailyRewardOpen()
    {
        dailyRewardDialog.MoveIn(eGUIMove.Self);
    }

    /// <summary>
    /// Closing the reward always leads to the mode menu, even when a mode had been chosen before.
    /// </summary>
    public void DailyRewardClose()
    {
        dailyRewardDialog.MoveOut(eGUIMove.Self);
        ShowMainMenu();

        titleText.text = "SELECT MODE";
    }

    /// <summary>
    /// Opening any of the four full-screen dialogs clears the frame, submenu and mode dialog. The
    /// IsAnimating guard ignores taps while the dialog slides, keeping the active flag in step with
    /// the animation.
    /// </summary>
    public void ShopDialogOpen()
    {
        if (shopDialog.IsAnimating())
            return;

        shopActive = true;
        shopDialog.MoveIn(eGUIMove.SelfAndChildren);
        HideFrame();
        HideSubMenu();
        HideMainDialog();

        titleText.text = "SHOP";
    }

    /// <summary>
    /// Reverses ShopDialogOpen; the mode dialog returns 0.5 s later through ShowMainDialog, and the
    /// title goes back to sceneTitle.
    /// </summary>
    public void ShopDialogClose()
    {
        if (shopDialog.IsAnimating())
            return;

        shopActive = false;
        shopDialog.MoveOut(eGUIMove.SelfAndChildren);
        ShowFrame();
        ShowSubMenu();
        Invoke("ShowMainDialog",0.5f);

        titleText.text = sceneTitle;
    }
    
    public void FreeCoinDialogOpen()
    {
        if (freeCoinDialog.IsAnimating())
            return;

        freecoinActive = true;
        freeCoinDialog.MoveIn(eGUIMove.SelfAndChildren);
        HideFrame();
        HideSubMenu();
        HideMainDialog();

        titleText.text = "FREE COIN";
    }

    public void FreeCoinDialogClose()
    {
        if (freeCoinDialog.IsAnimating())
            return;

        freecoinActive = false;
        freeCoinDialog.MoveOut(eGUIMove.SelfAndChildren);
        ShowFrame();
        ShowSubMenu();
        Invoke("ShowMainDialog", 0.5f);

        titleText.text = sceneTitle;
    }

    /// <summary>
    /// Moves to the free coin dialog from the shop or achievement dialog. The close's 0.5 s
    /// ShowMainDialog runs before this 0.6 s open, which then hides the mode dialog again.
    /// </summary>
    public void FreeCoinDialogSwitch()
    {
        if(shopActive)
            ShopDialogClose();

        if(achievementActive)
            AchievementDialogClose();

        Invoke("FreeCoinDialogOpen",0.6f);
    }

    public void BattleQuestDialogOpen()
    {
        if (battleQuestDialog.IsAnimating())
            return;

        battleQuestActive = true;
        battleQuestDialog.MoveIn(eGUIMove.SelfAndChildren);
        HideFrame();
        HideSubMenu();
        HideMainDialog();

        titleText.text = "BATTLE QUEST";
    }

    public void BattleQuestDialogClose()
    {
        if (battleQuestDialog.IsAnimating())
            return;

        battleQuestActive = false;
        battleQuestDialog.MoveOut(eGUIMove.SelfAndChildren);
        ShowFrame();
        ShowSubMenu();
        Invoke("ShowMainDialog", 0.5f);

        titleText.text = sceneTitle;
    }

    public void AchievementDialogOpen()
    {
        if (achievementDialog.IsAnimating())
            return;

        achievementActive = true;
        achievementDialog.MoveIn(eGUIMove.SelfAndChildren);
        HideFrame();
        HideSubMenu();
        HideMainDialog();

        titleText.text = "ACHIEVEMENT";
    }

    public void AchievementDialogClose()
    {
        if (achievementDialog.IsAnimating())
            return;

        achievementActive = false;
        achievementDialog.MoveOut(eGUIMove.SelfAndChildren);
        ShowFrame();
        ShowSubMenu();
        Invoke("ShowMainDialog", 0.5f);

        titleText.text = sceneTitle;
    }

    /// <summary>
    /// While the preview is open only the UI layer receives raycasts, so Default-layer objects stop
    /// reacting until PreviewDialogClose restores both layers.
    /// </summary>
    public void PreviewDialogOpen()
    {
        if (previewActive)
            return;

        if (previewDialog.IsAnimating())
            return;

        previewActive = true;
        previewDialog.MoveIn(eGUIMove.Self);
        uiControl.AssignRaycastLayerMask((1 << LayerMask.NameToLayer("UI")));
    }

    public void PreviewDialogClose()
    {
        if (previewDialog.IsAnimating())
            return;

        previewActive = false;
        previewDialog.MoveOut(eGUIMove.Self);
        uiControl.AssignRaycastLayerMask((1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("UI")));
    }

    public void CreditDialogOpen()
    {
        if (creditDialog.IsAnimating())
            return;

        // The RestartScroll event goes out before the credit dialog slides in.
        TriggerEvent("RestartScroll");
        creditDialog.MoveIn(eGUIMove.SelfAndChildren);
        HideMainMenu();

        titleText.text = "CREDIT";
    }

    public void CreditDialogClose()
    {
        if (creditDialog.IsAnimating())
            return;

        creditDialog.MoveOut(eGUIMove.SelfAndChildren);
        ShowMainMenu();

        titleText.text = sceneTitle;
    }

    /// <summary>
    /// Option and credit dialogs swap only with the mode menu; the frame and submenu are left as
    /// they are.
    /// </summary>
    public void OptionDialogOpen()
    {
        if (optionDialog.IsAnimating())
            return;

        optionDialog.MoveIn(eGUIMove.SelfAndChildren);
        HideMainMenu();

        titleText.text = "OPTION";
    }

    public void OptionDialogClose()
    {
        if (optionDialog.IsAnimating())
            return;

        optionDialog.MoveOut(eGUIMove.SelfAndChildren);
        ShowMainMenu();

        titleText.text = sceneTitle;
    }

    /******************** Local Function ********************/
    void ShowStageSelectDialog()
    {
        stageSelectDialog.gameObject.SetActive(true);
        stageSelectDialog.MoveIn(eGUIMove.Self);
    }

    /// <summary>
    /// Deactivates at once with no slide-out; ShowStageSelectDialog reactivates the object before
    /// animating it in.
    /// </summary>
    void HideStageSelectDialog()
    {
        stageSelectDialog.gameObject.SetActive(false);
    }
    
    void ShowInfinityDialog()
    {
        infinityDialog.gameObject.SetActive(true);
        infinityDialog.MoveIn(eGUIMove.Self);
    }

    void HideInfinityDialog()
    {
        infinityDialog.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The ad banner follows the frame: it is shown here and hidden in HideFrame.
    /// </summary>
    void ShowFrame()
    {
        frame.MoveIn(eGUIMove.Children);
        UM_AdManager.ShowBanner(Data.AdsBannerId);
    }

    void HideFrame()
    {
        frame.MoveOut(eGUIMove.Children);
        UM_AdManager.HideBanner(Data.AdsBannerId);
    }
    
    /// <summary>
    /// Plays the clip named after the enum member, for example "FrameBlue", on both frame bars.
    /// </summary>
    void SetFrame(FrameStyle color)
    {
        topFrame.Play(color.ToString());
        bottomFrame.Play(color.ToString());
    }

    void ShowSubMenu()
    {
        subMenu.MoveIn(eGUIMove.Self);
    }

    void HideSubMenu()
    {
        subMenu.MoveOut(eGUIMove.Self);
    }

    void ShowMainMenu()
    {
        mainActive = true;
        mainMenu.MoveIn(eGUIMove.Children);
    }

    void HideMainMenu()
    {
        mainActive = false;
        mainMenu.MoveOut(eGUIMove.Children);
    }

    /// <summary>
    /// Shows the dialog of the current mode; any mode other than story or infinity does nothing
    /// here and in HideMainDialog.
    /// </summary>
    void ShowMainDialog()
    {
        if (Data.ModeSelect == GameMode.StoryMode)
        {
            ShowStageSelectDialog();
        }
        else if (Data.ModeSelect == GameMode.InfinityMode)
        {
            ShowInfinityDialog();
        }
    }

    void HideMainDialog()
    {
        if (Data.ModeSelect == GameMode.StoryMode)
        {
            HideStageSelectDialog();
        }
        else if (Data.ModeSelect == GameMode.InfinityMode)
        {
            HideInfinityDialog();
        }
    }
    
    /// <summary>
    /// Acts on the SelectStage event only in story mode, then loads the Load scene after 0.5 s
    /// through the base LoadScene.
    /// </summary>
    public void OnStageSelect()
    {
        if (Data.ModeSelect != GameMode.StoryMode)
            return;

        HideStageSelectDialog();

        loadSceneName = "Load";
        Invoke("LoadScene", 0.5f);
    }

    /// <summary>
    /// Handles the InfinityStage event raised by InfinityDialog; it is ignored unless infinity mode
    /// is selected.
    /// </summary>
    public void OnInfinityMode()
    {
        if (Data.ModeSelect != GameMode.InfinityMode)
            return;

        HideInfinityDialog();

        loadSceneName = "Load";
        Invoke("LoadScene", 0.5f);
    }

    /// <summary>
    /// Unlike the story and infinity handlers, this one sets the mode itself and has no mode check.
    /// </summary>
    public void OnBattleQuestMode()
    {
        Data.ModeSelect = GameMode.BattleQuestMode;

        battleQuestDialog.MoveOut(eGUIMove.SelfAndChildren);

        loadSceneName = "Load";
        Invoke("LoadScene", 0.5f);
    }
    
    /// <summary>
    /// Starts the daily battle only when its stored time is ready; StageSelect is reset to 0 before
    /// loading.
    /// </summary>
    public void OnDailyBattleMode()
    {
        Debug.Log("Daily BattleTime : "+Data.LoadTime("DailyBattleTime"));

        if (Data.IsReadyTime("DailyBattleTime") == false)
            return;

        Data.StageSelect = 0;
        Data.ModeSelect = GameMode.DailyBattleMode;

        freeCoinDialog.MoveOut(eGUIMove.SelfAndChildren);

        loadSceneName = "Load";
        Invoke("LoadScene", 0.5f);
    }

    /// <summary>
    /// Same gate and flow as OnDailyBattleMode, using the TournamentTime key.
    /// </summary>
    public void OnTournamentMode()
    {
        Debug.Log("TournamentTime : " + Data.LoadTime("TournamentTime"));

        if (Data.IsReadyTime("TournamentTime") == false)
            return;

        Data.StageSelect = 0;
        Data.ModeSelect = GameMode.TournamentMode;

        freeCoinDialog.MoveOut(eGUIMove.SelfAndChildren);

        loadSceneName = "Load";
        Invoke("LoadScene", 0.5f);
    }

    /// <summary>
    /// Starts the tutorial with no gate and a shorter 0.25 s delay.
    /// </summary>
    public void OnTutorial()
    {
        Data.StageSelect = 0;
        Data.ModeSelect = GameMode.Tutorial;

        loadSceneName = "Load";
        Invoke("LoadScene", 0.25f);
    }

    /// <summary>
    /// Advances the guide only while it is active and the current step expects a status upgrade;
    /// the OnUnlockMode handlers below do the same for their modes. The new index is saved before
    /// SetGuide re-evaluates it.
    /// </summary>
    void OnUpgradeStatus()
    {
        if (guideActive)
        {
            if (guides[guideIndex].guideAction == GuideAction.UpgradeStatus)
            {
                Data.PlayerGuide++;
                Data.SavePlayer();
                SetGuide();
            }
        }
    }

    void OnUnlockMode1()
    {
        if (guideActive)
        {
            if (guides[guideIndex].guideAction == GuideAction.UnlockMode1)
            {
                Data.PlayerGuide++;
                Data.SavePlayer();
                SetGuide();
            }
        }
    }

    void OnUnlockMode2()
    {
        if (guideActive)
        {
            if (guides[guideIndex].guideAction == GuideAction.UnlockMode2)
            {
                Data.PlayerGuide++;
                Data.SavePlayer();
                SetGuide();
            }
        }
    }    

    void OnUnlockMode3()
    {
        if (guideActive)
        {
            if (guides[guideIndex].guideAction == GuideAction.UnlockMode3)
            {
                Data.PlayerGuide++;
                Data.SavePlayer();
                SetGuide();
            }
        }
    }

    void OnUnlockMode4()
    {
        if (guideActive)
        {
            if (guides[guideIndex].guideAction == GuideAction.UnlockMode4)
            {
                Data.PlayerGuide++;
                Data.SavePlayer();
                SetGuide();
            }
        }
    }
}
