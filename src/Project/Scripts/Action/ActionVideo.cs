/*
 * Shows a timed video-ad reward button. Each frame it shows the get button if the saved
 * "VideoRewardTime" has passed, or the wait button and a countdown if not. The reward size is
 * recomputed from the status level on wake and whenever "UpdateStatus" fires. Pressing get plays
 * an ad; when the ad finishes, the handler pays the reward, saves, moves the ready time forward by
 * the cooldown and raises the event for the reward's currency.
 */
using UnityEngine;
using System;

public class ActionVideo : MonoBehaviour
{
	public string zoneID;
	public MoneyTypes rewardType;
	/// <summary>
	/// The moment the next reward unlocks. It is loaded on wake and replaced after each paid
	/// reward, and the countdown subtracts the current unbiased time from it.
	/// </summary>
	DateTime rewardVideoTime;

	public tk2dTextMesh rewardText;
	public tk2dTextMesh cooldownText;
	public GameObject getButton;
	public GameObject waitButton;
	public GameObject freeCoinIcon;

	int rewardLv;
	int rewardAmount;

	public int baseRewardAmount = 49;
	/// <summary>
	/// Growth rate applied once per status level when SetReward compounds the reward.
	/// </summary>
	public float multipleRewrardAmount = 0.02f;
	public float rewardCooldown = 300f; // 5 Mins

	void Awake ()
	{
		// Load Video RewardTime
		rewardVideoTime = Data.LoadTime ("VideoRewardTime");
		Debug.Log ("Video RewardTime : " + rewardVideoTime);

		SetReward ();
	}

	void OnEnable ()
	{
		Scene.StartListening ("UpdateStatus", SetReward);
	}

	void OnDisable ()
	{
		Scene.StopListening ("UpdateStatus", SetReward);
	}

	void Update ()
	{
		if (IsReady ()) {
			freeCoinIcon.SetActive (true);
			getButton.SetActive (true);
			waitButton.SetActive (false);
		} else {
			freeCoinIcon.SetActive (false);
			getButton.SetActive (false);
			waitButton.SetActive (true);
			UpdateCooldown ();
		}
	}

	void UpdateCooldown ()
	{
		if (!Data.IsReadyTime ("VideoRewardTime")) {
			// Only the minutes and seconds parts of the span are shown. For example, 125 seconds
			// left formats as 02:05.
			TimeSpan ts = rewardVideoTime.Subtract (UnbiasedTime.Instance.Now ());
			cooldownText.text = string.Format ("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
		}
	}

	bool IsReady ()
	{
		if (Data.IsReadyTime ("VideoRewardTime")) {
			return true;
		} else {
			return false;
		}
	}

	protected virtual void SetReward ()
	{
		rewardLv = Data.CalculateStatusLevel ();
		rewardAmount = baseRewardAmount;
		// Compounds the amount once per level, rounding up each step. With base 49 and rate 0.02,
		// level 1 adds ceil(0.98)=1 for 50, and level 2 adds ceil(1.0)=1 for 51. A level of 0 or
		// below leaves 49.
		for (int i = 1; i <= rewardLv; i++) {
			rewardAmount += Mathf.CeilToInt (rewardAmount * multipleRewrardAmount);
		}
		rewardText.text = Data.ConvertNumber (rewardAmount, true);

		Debug.Log ("Video RewardLv : " + rewardLv + " / RewardAmount : " + rewardAmount.ToString ("n0"));
	}

	public void GetReward ()
	{
		if (!IsReady ()) {
			return;
		}

		if (!UnityAdsHelper.IsReady (zoneID)) {
			return;
		}

		// The callback is set before the ad is shown, so the reward is paid only when the ad
		// helper reports it finished. The checks above block another ad while the cooldown runs.
		UnityAdsHelper.onFinished = GetRewardAndUpdateCooldownTime;
		UnityAdsHelper.ShowAd (zoneID);
	}

	void GetRewardAndUpdateCooldownTime ()
	{
		Data.AddMoney (rewardType, rewardAmount);
		Data.SavePlayer ();

		// The stored time and the countdown both use UnbiasedTime, so they are measured on the
		// same clock.
		rewardVideoTime = UnbiasedTime.Instance.Now ().AddSeconds (rewardCooldown);
		Data.SaveTime ("VideoRewardTime", rewardVideoTime);
		Debug.Log (string.Format ("Next Video RewardTime : {0} - Available in {1} seconds.", rewardVideoTime, rewardCooldown));

		if (rewardType == MoneyTypes.Coin) {
			Scene.TriggerEvent ("UpdateCoin");
		} else if (rewardType == MoneyTypes.Diamond) {
			Scene.TriggerEvent ("UpdateDiamond");
		}
	}
}
