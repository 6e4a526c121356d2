/*
 * Shows one achievement row. Awake copies the entry at achievementId from
 * GameSettings.Achievements and sets the title, reward text and reward icon. SetAchievement
 * compares the player's progress counter for that achievement type against the requirement and
 * shows the claim, disabled or completed button. Claim records the achievement, pays the reward,
 * saves, and raises the coin or diamond update event.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class Achievement : MonoBehaviour {
       
    string achievementName;
    AchievementTypes achievementType;
       
    /// <summary>
    /// Result of the last SetAchievement; Claim trusts it instead of re-checking progress.
    /// </summary>
    bool achievementUnlock;
    int requestUnlock;

    MoneyTypes rewardType;
    int rewardAmount;

    [Header("Achievement Setting")]
    public int achievementId;

    [Header("Text")]
    public tk2dTextMesh titleText;
    public tk2dTextMesh descText;
    public tk2dTextMesh rewardText;

    [Header("Button")]
    public GameObject claimButton;
    public GameObject disableButton;
    public GameObject completeButton;
    [Header("Icon")]
    public GameObject coinIcon;
    public GameObject diamondIcon;

    void Awake()
    {
        achievementName = GameSettings.Achievements[achievementId].name;
        achievementType = GameSettings.Achievements[achievementId].achievenmentType;        
        requestUnlock = GameSettings.Achievements[achievementId].requestUnlock;
        rewardType = GameSettings.Achievements[achievementId].rewardType;
        rewardAmount = GameSettings.Achievements[achievementId].rewardAmount;
        
        titleText.text = achievementName;
        rewardText.text = Data.ConvertNumber(rewardAmount, true);

        // For any other reward type, both icons keep their scene state.
        if(rewardType == MoneyTypes.Coin)
        {
            coinIcon.SetActive(true);
            diamondIcon.SetActive(false);
        }
        else if(rewardType == MoneyTypes.Diamond )
        {
            coinIcon.SetActive(false);
            diamondIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Only Upgrade achievements follow the UpdateStatus event while shown; other types are
    /// re-evaluated when the row is enabled or claimed. OnDisable removes the same listener.
    /// </summary>
    void OnEnable()
    {
        if (achievementType == AchievementTypes.Upgrade)
            Scene.StartListening("UpdateStatus", SetAchievement);

        SetAchievement();
    }

    void OnDisable()
    {
        if (achievementType == AchievementTypes.Upgrade)
            Scene.StopListening("UpdateStatus",SetAchievement);
    }

    /// <summary>
    /// Example: a Kill achievement with requestUnlock 100 and Data.PlayerKill 120 shows the claim
    /// button; once Data.PlayerAchievement is set, only the completed button shows.
    /// </summary>
    void SetAchievement()
    {
        if (!Data.PlayerAchievement[achievementId])
        {
            if (achievementType == AchievementTypes.WaveClear)
            {
                // Wave progress is read from the first PlayerWave entry.
                achievementUnlock = Data.PlayerWave[0] >= requestUnlock;
            }
            else if (achievementType == AchievementTypes.Kill)
            {
                achievementUnlock = Data.PlayerKill >= requestUnlock;
            }
            else if (achievementType == AchievementTypes.Tap)
            {
                achievementUnlock = Data.PlayerTap >= requestUnlock;
            }
            else if (achievementType == AchievementTypes.Ultimate)
            {
                achievementUnlock = Data.PlayerUltimate >= requestUnlock;
            }
            else if (achievementType == AchievementTypes.Upgrade)
            {
                achievementUnlock = Data.PlayerUpgrade >= requestUnlock;
            }
            else if (achievementType == AchievementTypes.Death)
            {
                achievementUnlock = Data.PlayerDeath >= requestUnlock;
            }
            
            claimButton.SetActive(achievementUnlock);
            disableButton.SetActive(!achievementUnlock);
            completeButton.SetActive(false);
        }
        else
        {
            claimButton.SetActive(false);
            disableButton.SetActive(false);
            completeButton.SetActive(true);
        }
    }

    public void Claim()
    {
        if (!achievementUnlock)
            return;

        // Set before SetAchievement so the refresh shows the row as completed.
        Data.PlayerAchievement[achievementId] = true;

        Data.AddMoney(rewardType, rewardAmount);
        Data.SavePlayer();

        SetAchievement();
        if(rewardType == MoneyTypes.Coin)
        {
            Scene.TriggerEvent("UpdateCoin");
        }
        else if(rewardType == MoneyTypes.Diamond)
        {
            Scene.TriggerEvent("UpdateDiamond");
        }
    }
}
