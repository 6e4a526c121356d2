/*
 * Shows the daily login rewards, one row per day, and pays the current day's reward. InitReward
 * runs once in Awake: it reads the streak index and the stored DailyRewardTime, resets the streak
 * when a whole day was missed, and marks earlier rows completed, the current row claimable and
 * later rows disabled. Claim pays and saves, then stores the next index and 01:00 of the following
 * day as the next ready time.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.Events;

public class DailyRewardDialog : MonoBehaviour {
    
    public DailyReward[] dailyReward;
    public tk2dUIScrollableArea scrollableArea;

    int lastReward;
    DateTime lastRewardTime;

    [Serializable]
    public class DailyReward
    {
        public MoneyTypes rewardType;
        public int rewardAmount;
        public ParticleSystem rewardEffect;

        [Header("Text")]
        public tk2dTextMesh rewardText;
        public tk2dTextMesh dayText;

        [Header("Button")]
        public GameObject claimButton;
        public GameObject completeButton;
        public GameObject disableButton;
    }

    void Awake()
    {
        InitReward();
    }

    void InitReward()
    {
        lastReward = Data.DailyReward;
        lastRewardTime = Data.LoadTime("DailyRewardTime");

        Debug.Log("Daily RewardTime : " + lastRewardTime + " / Reward Combo : " + lastReward);

        // The stored time is the next-ready moment, so a claim on day D stores D+1 01:00. On D+1
        // the streak continues; on D+2 the dates differ and the streak restarts at 0.
        if (UnbiasedTime.Instance.Now().Date > lastRewardTime.Date)
        {
            lastReward = 0;
        }

        // From the sixth reward on, the list is scrolled to its end.
        scrollableArea.SetScrollPercentWithoutEvent(lastReward > 4 ? 1 : 0);

        for (int i = 0; i < dailyReward.Length; i++)
        {
            dailyReward[i].dayText.text = "DAY " + (i + 1);
            dailyReward[i].rewardText.text = "x" + dailyReward[i].rewardAmount;
            dailyReward[i].claimButton.SetActive(false);
            dailyReward[i].completeButton.SetActive(false);
            dailyReward[i].disableButton.SetActive(false);

            if (i == lastReward)
            {
                dailyReward[i].rewardEffect.Play();
                dailyReward[i].claimButton.SetActive(true);
            }
            else if (i > lastReward)
            {
                dailyReward[i].disableButton.SetActive(true);
            }
            else
            {
                dailyReward[i].completeButton.SetActive(true);
            }
        }
    }

    public void Claim()
    {
        if (Data.IsReadyTime("DailyRewardTime") == false)
            return;

        dailyReward[lastReward].completeButton.SetActive(true);
        dailyReward[lastReward].claimButton.SetActive(false);
        dailyReward[lastReward].disableButton.SetActive(false);

        Data.AddMoney(dailyReward[lastReward].rewardType, dailyReward[lastReward].rewardAmount);
        Data.SavePlayer();

        if(dailyReward[lastReward].rewardType == MoneyTypes.Coin)
        {
            Scene.TriggerEvent("UpdateCoin");
        }
        else if (dailyReward[lastReward].rewardType == MoneyTypes.Diamond)
        {
            Scene.TriggerEvent("UpdateDiamond");
        }

        lastReward++;
        // Wraps past the last row: with 7 rows, claiming index 6 stores 0.
        int nextReward = lastReward < dailyReward.Length ? lastReward : 0;            

        DateTime next = UnbiasedTime.Instance.Now().AddDays(1);
        DateTime nextDay = new DateTime(next.Year, next.Month, next.Day,1,0,0);

        Data.DailyReward = nextReward;
        // The streak index is saved through SaveSetting, the money through SavePlayer above.
        Data.SaveSetting();
        Data.SaveTime("DailyRewardTime", nextDay);

        Debug.Log("Next Daily RewardTime : "+nextDay+" / Reward Combo : "+nextReward);
    }    
}
