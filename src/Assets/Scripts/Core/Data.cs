/*
 * Keeps the player's progress, currency, inventory, audio options and daily-event settings in
 * static fields and mirrors them to Unity PlayerPrefs under one key per field or array slot, such
 * as "PlayerSkill_2". InitData must run first: it sizes every array from GameSettings, writes a
 * fresh default save if the stored one is missing or from another version, and then loads each
 * group. Gameplay code changes the fields in memory through the Update and money helpers, and each
 * Save method writes one group back and flushes it. The stat methods turn stored levels and
 * equipped item ids into combat numbers and display strings.
 */
using System;
using UnityEngine;

/// <summary>
/// Static state shared by every caller, with no locking; all reads and writes are expected from
/// Unity's main thread.
/// </summary>
public static class Data {
    /// <summary>
    /// Its presence as a PlayerPrefs key marks that a save exists; only presence is checked, not
    /// the stored value.
    /// </summary>
    public const string DataKey = "SAIYANTAP";
    /// <summary>
    /// Stored as the float "DataVersion"; CheckData compares it exactly, so any change here resets
    /// every save to defaults on the next InitData.
    /// </summary>
    public const float DataVersion = 1.0f;

    /// <summary>
    /// Set only at the end of InitData, after every group has loaded.
    /// </summary>
    public static bool IsInit;

    public static int AdsBannerId;

    /// <summary>
    /// Selects where UpdatePlayerScore and UpdatePlayerWave write, and gates the stage and quest
    /// updates to story mode.
    /// </summary>
    public static GameMode ModeSelect;

    /// <summary>
    /// Used directly as an index into PlayerScore and PlayerWave, so it must stay between 0 and
    /// GameSettings.MaxStage.
    /// </summary>
    public static int StageSelect;

    public static int WaveSelect;

    /// <summary>
    /// The initializer of 1 is what SetDefaultData writes for a new save; after loading it holds
    /// the stored value.
    /// </summary>
    public static int PlayerStage = 1;

    public static int PlayerCoin;
    public static int PlayerDiamond;
    public static int PlayerKill;
    public static int PlayerTap;
    public static int PlayerDeath;
    public static int PlayerUltimate;
    public static int PlayerUpgrade;
    public static int PlayerGuide;
    public static int PlayerBattleQuest;
    public static int PlayerSavePoint;
    public static bool PlayerTutorial;

    /// <summary>
    /// Every array below is null until LoadGameSettings allocates it, and its length decides how
    /// many PlayerPrefs keys are read and written.
    /// </summary>
    public static int[] PlayerMode;
    public static int[] PlayerStatus;
    public static int[] PlayerSkill;
    public static bool[] PlayerBoosts;
    /// <summary>
    /// One slot per EquipmentTypes value; each slot holds an index into GameSettings.Equipments,
    /// and the stat methods sum bonuses over all slots.
    /// </summary>
    public static int[] PlayerEquipped;

    /// <summary>
    /// Sized MaxStage + 1: slot 0 holds the infinity-mode best and slots 1..MaxStage hold story
    /// stages by number.
    /// </summary>
    public static int[] PlayerScore;
    public static int[] PlayerWave;
    public static bool[] PlayerReward;
    public static bool[] PlayerAchievement;

    public static int[] InventoryItems;
    public static bool[] InventoryEquipments; // TRUE = UNLOCK | FALSE = LOCK

    /// <summary>
    /// These initializers hold only until LoadOption replaces them with the stored values.
    /// </summary>
    public static float VolumeMusic = 0.5f;
    public static float VolumeSound = 1f;
    public static bool VibrateEnabled;

    // Setting
    public static int DailyReward;
    public static int DailyBattle;
    /// <summary>
    /// Like the other counters here, SetDefaultData saves the current field value, so these
    /// initializers become the defaults of a new save.
    /// </summary>
    public static int DailyBattlePowerLv = 2000;
    public static int DailyBattleRewardLv = 2;

    #region InitData
    /// <summary>
    /// The order matters: arrays must exist before SetDefaultData loops over their lengths, and
    /// defaults must be written before the loads read them back. Otherwise PlayerPrefs.GetInt would
    /// return 0 for the absent keys.
    /// </summary>
    public static void InitData() {
        LoadGameSettings();
        if (!CheckData())
            SetDefaultData();
        LoadPlayer();
        LoadInventory();
        LoadOption();
        LoadSetting();
        IsInit = true;
    }

    static void LoadGameSettings() {
        // Lengths come from GameSettings tables, so growing a table grows the save. Keys past the
        // old length were never written and load as 0.
        PlayerMode = new int[GameSettings.PlayerMode.Length];
        PlayerStatus = new int[GameSettings.PlayerStatus.Length];
        PlayerSkill = new int[GameSettings.PlayerSkill.Length];
        PlayerBoosts = new bool[GameSettings.Boosts.Length];
        PlayerEquipped = new int[Enum.GetValues(typeof(EquipmentTypes)).Length];

        PlayerScore = new int[GameSettings.MaxStage + 1];
        PlayerWave = new int[GameSettings.MaxStage + 1];
        PlayerReward = new bool[GameSettings.Rewards.Length];
        PlayerAchievement = new bool[GameSettings.Achievements.Length];

        InventoryItems = new int[GameSettings.Items.Length];
        InventoryEquipments = new bool[GameSettings.Equipments.Length];
    }

    /// <summary>
    /// Returns false when the marker key is absent or the stored version differs, and either case
    /// leads InitData to overwrite the whole save.
    /// </summary>
    static bool CheckData() {
        if (!PlayerPrefs.HasKey(DataKey)) {
            Debug.Log("DATA : No GAME DATA"); return false;
        }
        if (PlayerPrefs.GetFloat("DataVersion") != DataVersion) {
            Debug.Log("DATA : No Data Version v" + DataVersion); return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the starting save. Counters take the current static values, which are still the field
    /// initializers when InitData calls this. Status and skill levels start at 1, everything else
    /// at 0, and only equipment 0 starts unlocked.
    /// </summary>
    static void SetDefaultData() {
        Debug.Log("DATA : INIT DATA");
        PlayerPrefs.SetString(DataKey, "on"); // Trigger
        // Recorded for reference only; nothing in this class reads "DataDate" back.
        PlayerPrefs.SetString("DataDate", DateTime.UtcNow.ToString());
        PlayerPrefs.SetFloat("DataVersion", DataVersion);

        PlayerPrefs.SetInt("PlayerCoin", GameSettings.CoinStart);
        PlayerPrefs.SetInt("PlayerDiamond", GameSettings.DiamondStart);
        PlayerPrefs.SetInt("PlayerKill", PlayerKill);
        PlayerPrefs.SetInt("PlayerTap", PlayerTap);
        PlayerPrefs.SetInt("PlayerDeath", PlayerDeath);
        PlayerPrefs.SetInt("PlayerUltimate", PlayerUltimate);
        PlayerPrefs.SetInt("PlayerUpgrade", PlayerUpgrade);
        PlayerPrefs.SetInt("PlayerStage", PlayerStage);
        PlayerPrefs.SetInt("PlayerGuide", PlayerGuide);
        PlayerPrefs.SetInt("PlayerBattleQuest", PlayerBattleQuest);
        PlayerPrefs.SetInt("PlayerSavePoint", PlayerSavePoint);
        PlayerPrefs.SetInt("PlayerTutorial", PlayerTutorial ? 1 : 0);

        for (int i = 0; i < PlayerMode.Length; i++) {
            PlayerPrefs.SetInt("PlayerMode_" + i, 0);
        }
        for (int i = 0; i < PlayerStatus.Length; i++) {
            PlayerPrefs.SetInt("PlayerStatus_" + i, 1);
        }
        for (int i = 0; i < PlayerSkill.Length; i++) {
            PlayerPrefs.SetInt("PlayerSkill_" + i, 1);
        }
        for (int i = 0; i < PlayerBoosts.Length; i++) {
            PlayerPrefs.SetInt("PlayerBoosts_" + i, 0);
        }
        for (int i = 0; i < PlayerEquipped.Length; i++) {
            PlayerPrefs.SetInt("PlayerEquipped_" + i, 0);
        }

        for (int i = 0; i < PlayerScore.Length; i++) {
            PlayerPrefs.SetInt("PlayerScore_" + i, 0);
        }
        for (int i = 0; i < PlayerWave.Length; i++) {
            PlayerPrefs.SetInt("PlayerWave_" + i, 0);
        }
        for (int i = 0; i < PlayerReward.Length; i++) {
            PlayerPrefs.SetInt("PlayerReward_" + i, 0);
        }
        for (int i = 0; i < PlayerAchievement.Length; i++) {
            PlayerPrefs.SetInt("PlayerAchievement_" + i, 0);
        }

        for (int i = 0; i < InventoryItems.Length; i++) {
            PlayerPrefs.SetInt("InventoryItems_" + i, 0);
        }
        for (int i = 0; i < InventoryEquipments.Length; i++) {
            // Unlocks only the first equipment entry, which matches the zeroed PlayerEquipped
            // slots pointing at equipment 0.
            PlayerPrefs.SetInt("InventoryEquipments_" + i, i == 0 ? 1 : 0);
        }

        PlayerPrefs.SetFloat("VolumeMusic", 0.5f);
        PlayerPrefs.SetFloat("VolumeSound", 1f);
        PlayerPrefs.SetInt("VibrateEnabled", 1);

        PlayerPrefs.SetInt("DailyReward", DailyReward);
        PlayerPrefs.SetInt("DailyBattle", DailyBattle);
        PlayerPrefs.SetInt("DailyBattlePowerLv", DailyBattlePowerLv);
        PlayerPrefs.SetInt("DailyBattleRewardLv", DailyBattleRewardLv);

        // Timestamps are stored as DateTime.ToBinary strings so LoadTime can rebuild them exactly.
        // Most are set to now, so those timers count as already due.
        PlayerPrefs.SetString("VideoRewardTime", UnbiasedTime.Instance.Now().ToBinary().ToString());
        PlayerPrefs.SetString("DailyRewardTime", UnbiasedTime.Instance.Now().ToBinary().ToString());
        PlayerPrefs.SetString("DailyBattleTime", UnbiasedTime.Instance.Now().ToBinary().ToString());
        PlayerPrefs.SetString("DailyBattleSettingTime", UnbiasedTime.Instance.Now().ToBinary().ToString());
        // The tournament timer starts two days after first launch instead of now.
        PlayerPrefs.SetString("TournamentTime", UnbiasedTime.Instance.Now().AddDays(2).ToBinary().ToString());
        PlayerPrefs.SetString("SavePointResetTime", UnbiasedTime.Instance.Now().ToBinary().ToString());
        // Flushes everything written above to disk in one call.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Overwrites every field and array slot from PlayerPrefs, so any change made in memory and not
    /// yet passed to SavePlayer is lost. Any integer greater than 0 becomes true for the bool
    /// arrays.
    /// </summary>
    public static void LoadPlayer() {
        PlayerCoin = PlayerPrefs.GetInt("PlayerCoin");
        PlayerDiamond = PlayerPrefs.GetInt("PlayerDiamond");
        PlayerKill = PlayerPrefs.GetInt("PlayerKill");
        PlayerTap = PlayerPrefs.GetInt("PlayerTap");
        PlayerDeath = PlayerPrefs.GetInt("PlayerDeath");
        PlayerUltimate = PlayerPrefs.GetInt("PlayerUltimate");
        PlayerUpgrade = PlayerPrefs.GetInt("PlayerUpgrade");
        PlayerStage = PlayerPrefs.GetInt("PlayerStage");
        PlayerGuide = PlayerPrefs.GetInt("PlayerGuide");
        PlayerBattleQuest = PlayerPrefs.GetInt("PlayerBattleQuest");
        PlayerSavePoint = PlayerPrefs.GetInt("PlayerSavePoint");
        PlayerTutorial = PlayerPrefs.GetInt("PlayerTutorial") > 0 ? true : false;

        for (int i = 0; i < PlayerMode.Length; i++) {
            PlayerMode[i] =  PlayerPrefs.GetInt("PlayerMode_" + i) ;
        }
        for (int i = 0; i < PlayerStatus.Length; i++) {
            PlayerStatus[i] = PlayerPrefs.GetInt("PlayerStatus_" + i);
        }
        for (int i = 0; i < PlayerSkill.Length; i++) {
            PlayerSkill[i] = PlayerPrefs.GetInt("PlayerSkill_" + i) ;
        }
        for (int i = 0; i < PlayerBoosts.Length; i++) {
            PlayerBoosts[i] = PlayerPrefs.GetInt("PlayerBoosts_" + i) > 0 ? true : false;
        }
        for (int i = 0; i < PlayerEquipped.Length; i++) {
            PlayerEquipped[i] = PlayerPrefs.GetInt("PlayerEquipped_" + i) ;
        }

        for (int i = 0; i < PlayerScore.Length; i++) {
            PlayerScore[i] = PlayerPrefs.GetInt("PlayerScore_" + i) ;
        }
        for (int i = 0; i < PlayerWave.Length; i++) {
            PlayerWave[i] = PlayerPrefs.GetInt("PlayerWave_" + i) ;
        }
        for (int i = 0; i < PlayerReward.Length; i++) {
            PlayerReward[i] = PlayerPrefs.GetInt("PlayerReward_" + i) > 0 ? true : false;
        }
        for (int i = 0; i < PlayerAchievement.Length; i++) {
            PlayerAchievement[i] = PlayerPrefs.GetInt("PlayerAchievement_" + i) > 0 ? true : false;
        }
    }

    /// <summary>
    /// Writes back the same keys LoadPlayer reads, in the same layout. The Update and money helpers
    /// below change memory only, so this is what makes their results persist.
    /// </summary>
    public static void SavePlayer() {
        PlayerPrefs.SetInt("PlayerCoin", PlayerCoin);
        PlayerPrefs.SetInt("PlayerDiamond", PlayerDiamond);
        PlayerPrefs.SetInt("PlayerKill", PlayerKill);
        PlayerPrefs.SetInt("PlayerTap", PlayerTap);
        PlayerPrefs.SetInt("PlayerDeath", PlayerDeath);
        PlayerPrefs.SetInt("PlayerUltimate", PlayerUltimate);
        PlayerPrefs.SetInt("PlayerUpgrade", PlayerUpgrade);
        PlayerPrefs.SetInt("PlayerStage", PlayerStage);
        PlayerPrefs.SetInt("PlayerGuide", PlayerGuide);
        PlayerPrefs.SetInt("PlayerBattleQuest", PlayerBattleQuest);
        PlayerPrefs.SetInt("PlayerSavePoint", PlayerSavePoint);
        PlayerPrefs.SetInt("PlayerTutorial", PlayerTutorial ? 1 : 0);

        for (int i = 0; i < PlayerMode.Length; i++) {
            PlayerPrefs.SetInt("PlayerMode_" + i, PlayerMode[i]);
        }
        for (int i = 0; i < PlayerStatus.Length; i++) {
            PlayerPrefs.SetInt("PlayerStatus_" + i, PlayerStatus[i]);
        }
        for (int i = 0; i < PlayerSkill.Length; i++) {
            PlayerPrefs.SetInt("PlayerSkill_" + i, PlayerSkill[i]);
        }
        for (int i = 0; i < PlayerBoosts.Length; i++) {
            PlayerPrefs.SetInt("PlayerBoosts_" + i, PlayerBoosts[i] ? 1 : 0);
        }
        for (int i = 0; i < PlayerEquipped.Length; i++) {
            PlayerPrefs.SetInt("PlayerEquipped_" + i, PlayerEquipped[i]);
        }

        for (int i = 0; i < PlayerScore.Length; i++) {
            PlayerPrefs.SetInt("PlayerScore_" + i, PlayerScore[i]);
        }
        for (int i = 0; i < PlayerWave.Length; i++) {
            PlayerPrefs.SetInt("PlayerWave_" + i, PlayerWave[i]);
        }
        for (int i = 0; i < PlayerReward.Length; i++) {
            PlayerPrefs.SetInt("PlayerReward_" + i, PlayerReward[i] ? 1 : 0);
        }
        for (int i = 0; i < PlayerAchievement.Length; i++) {
            PlayerPrefs.SetInt("PlayerAchievement_" + i, PlayerAchievement[i] ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Inventory is loaded and saved separately from player data, so it needs its own SaveInventory
    /// call after changes.
    /// </summary>
    public static void LoadInventory() {
        for (int i = 0; i < InventoryItems.Length; i++) {
            InventoryItems[i] = PlayerPrefs.GetInt("InventoryItems_" + i);
        }
        for (int i = 0; i < InventoryEquipments.Length; i++) {
            InventoryEquipments[i] = PlayerPrefs.GetInt("InventoryEquipments_" + i) > 0 ? true : false;
        }
    }

    public static void SaveInventory() {
        for (int i = 0; i < InventoryItems.Length; i++) {
            PlayerPrefs.SetInt("InventoryItems_" + i, InventoryItems[i]);
        }
        for (int i = 0; i < InventoryEquipments.Length; i++) {
            PlayerPrefs.SetInt("InventoryEquipments_" + i, InventoryEquipments[i] ? 1 : 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key makes PlayerPrefs.GetFloat return 0, not the field initializer, so volumes
    /// load as 0 if the defaults were never written.
    /// </summary>
    public static void LoadOption() {
        VolumeMusic = PlayerPrefs.GetFloat("VolumeMusic");
        VolumeSound = PlayerPrefs.GetFloat("VolumeSound");
        VibrateEnabled = PlayerPrefs.GetInt("VibrateEnabled") > 0 ? true : false;
    }

    public static void SaveOption() {
        PlayerPrefs.SetFloat("VolumeMusic", VolumeMusic);
        PlayerPrefs.SetFloat("VolumeSound", VolumeSound);
        PlayerPrefs.SetInt("VibrateEnabled", VibrateEnabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads the four daily counters, which hold 0, 0, 2000 and 2 right after SetDefaultData.
    /// </summary>
    public static void LoadSetting() {
        DailyReward = PlayerPrefs.GetInt("DailyReward");
        DailyBattle = PlayerPrefs.GetInt("DailyBattle");
        DailyBattlePowerLv = PlayerPrefs.GetInt("DailyBattlePowerLv");
        DailyBattleRewardLv = PlayerPrefs.GetInt("DailyBattleRewardLv");
    }

    public static void SaveSetting() {
        PlayerPrefs.SetInt("DailyReward", DailyReward);
        PlayerPrefs.SetInt("DailyBattle", DailyBattle);
        PlayerPrefs.SetInt("DailyBattlePowerLv", DailyBattlePowerLv);
        PlayerPrefs.SetInt("DailyBattleRewardLv", DailyBattleRewardLv);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads a timestamp written by SetDefaultData or SaveTime. A missing key falls back to "0",
    /// which returns the current unbiased time instead of a stored one. The string must parse as a
    /// long, or Convert.ToInt64 throws.
    /// </summary>
    public static DateTime LoadTime(string key) {
        long temp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
        if (temp == 0)
            return UnbiasedTime.Instance.Now();
        return DateTime.FromBinary(temp);
    }

    /// <summary>
    /// Stores the time in the same binary-string form LoadTime expects and flushes immediately.
    /// </summary>
    public static void SaveTime(string key, DateTime time) {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True once the current unbiased time has reached or passed the stored time for this key, as
    /// used for cooldowns such as "DailyRewardTime".
    /// </summary>
    public static bool IsReadyTime(string key) {
        return (DateTime.Compare(UnbiasedTime.Instance.Now(), LoadTime(key)) >= 0) ? true : false;
    }
    #endregion

    /// <summary>
    /// Unlocks the next stage only when the cleared stage is the highest unlocked one. For example,
    /// PlayerStage 5 with StageSelect 5 becomes 6, while replaying stage 3 leaves it at 5.
    /// </summary>
    public static void UpdatePlayerStage() {
        if (ModeSelect == GameMode.StoryMode) {
            if (PlayerStage == StageSelect) {
                PlayerStage = StageSelect + 1;
            }
        }
    }

    /// <summary>
    /// Keeps the maximum quest number reached in story mode; a lower value is ignored.
    /// </summary>
    public static void UpdateBattleQuest(int newquest) {
        if (ModeSelect == GameMode.StoryMode) {
            if (PlayerBattleQuest < newquest) {
                PlayerBattleQuest = newquest;
            }
        }
    }

    /// <summary>
    /// Keeps the best score: story mode per selected stage, infinity mode in slot 0, and other
    /// modes are not recorded.
    /// </summary>
    public static void UpdatePlayerScore(int newscore) {
        if (ModeSelect == GameMode.StoryMode) {
            if (PlayerScore[StageSelect] < newscore) {
                PlayerScore[StageSelect] = newscore;
            }
        } else if (ModeSelect == GameMode.InfinityMode) {
            if (PlayerScore[0] < newscore) {
                PlayerScore[0] = newscore;
            }
        }
    }

    /// <summary>
    /// Same best-only rule as UpdatePlayerScore, applied to the furthest wave reached.
    /// </summary>
    public static void UpdatePlayerWave(int newwave) {
        if (ModeSelect == GameMode.StoryMode) {
            if (PlayerWave[StageSelect] < newwave) {
                PlayerWave[StageSelect] = newwave;
            }
        } else if (ModeSelect == GameMode.InfinityMode) {
            if (PlayerWave[0] < newwave) {
                PlayerWave[0] = newwave;
            }
        }
    }

    /// <summary>
    /// Returns 0 for any MoneyTypes value other than Coin and Diamond.
    /// </summary>
    public static int GetMoney(MoneyTypes type) {
        switch (type) {
            case MoneyTypes.Coin: return PlayerCoin;
            case MoneyTypes.Diamond: return PlayerDiamond;
        }
        return 0;
    }

    /// <summary>
    /// Changes memory only; SavePlayer persists the new balance.
    /// </summary>
    public static void AddMoney(MoneyTypes type, int value) {
        switch (type) {
            case MoneyTypes.Coin: PlayerCoin += value; break;
            case MoneyTypes.Diamond: PlayerDiamond += value; break;
        }
    }

    /// <summary>
    /// Subtracts without checking the balance, so callers compare against GetMoney first.
    /// </summary>
    public static void DeleteMoney(MoneyTypes type, int value) {
        switch (type) {
            case MoneyTypes.Coin: PlayerCoin -= value; break;
            case MoneyTypes.Diamond: PlayerDiamond -= value; break;
        }
    }

    /// <summary>
    /// Maps a slot type to a fixed number and returns 0 for any type not listed.
    /// </summary>
    public static int GetEquippedId(EquipmentTypes type) {
        switch (type) {
            case EquipmentTypes.Aura: return 1;
            case EquipmentTypes.Armor: return 2;
            case EquipmentTypes.Accessory: return 3;
        }
        return 0;
    }

    /// <summary>
    /// Counts unlocked modes in a row, starting at index 1 and stopping at the first zero. For
    /// example, PlayerMode {0, 2, 1, 0, 3} gives 2, because index 3 breaks the run. Index 0 is
    /// never checked.
    /// </summary>
    public static int CalcultateMaxMode() {
        int index = 0;
        for (int i = 1; i < Data.PlayerMode.Length; i++)
        {
            if (Data.PlayerMode[i] > 0) {
                index++;
            } else {
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Uses the highest mode in that run and its stored level to pick an entry from that mode's
    /// multiple table. With the example above, this reads GameSettings.PlayerMode[2].multiple[1].
    /// </summary>
    public static float CalcultateMaxModeMultiple() {
        int index = CalcultateMaxMode();
        return GameSettings.PlayerMode[index].multiple[Data.PlayerMode[index]];
    }

    #region Calculate Stat
    /// <summary>
    /// Passing lv lets callers preview any level; 0 means the stored attack level in
    /// PlayerStatus[0]. Each level adds 1% of the running total, rounded up, so every level adds at
    /// least 1 to a positive base. A base of 100 becomes 101 at level 1. Levels 10, 25, 50, 100,
    /// 200 and 400 then add a further compounding bonus.
    /// </summary>
    public static int CalculateAttack(bool equipment = true, int lv = 0) {
        int num = lv == 0 ? PlayerStatus[0] : lv;

        int atk = GameSettings.PlayerBaseAtk;
        for (int i = 1; i <= num; i++) {
            atk += Mathf.CeilToInt(atk * 0.01f);
            if (i == 10) {
                atk += Mathf.CeilToInt(atk * 0.10f);
            } else if (i == 25) {
                atk += Mathf.CeilToInt(atk * 0.15f);
            } else if (i == 50) {
                atk += Mathf.CeilToInt(atk * 0.25f);
            } else if (i == 100) {
                atk += Mathf.CeilToInt(atk * 0.25f);
            } else if (i == 200) {
                atk += Mathf.CeilToInt(atk * 0.50f);
            } else if (i == 400) {
                atk += Mathf.CeilToInt(atk * 0.75f);
            }
        }

        // Equipment bonuses are summed as percentages and applied once to the levelled value. For
        // example, 100 attack with bonuses totalling 20 gives 120.
        if (equipment) {
            float value = 0;
            foreach (int id in PlayerEquipped) {
                value += GameSettings.Equipments[id].bonusAtk;
            }
            atk += Mathf.CeilToInt(atk * (value / 100f));
        }

        return atk;
    }

    /// <summary>
    /// Works like CalculateAttack on PlayerStatus[1], but with larger milestone bonuses, up to
    /// +350% at level 400.
    /// </summary>
    public static int CalculateMaxHp(bool equipment = true, int lv = 0) {
        int num = lv == 0 ? PlayerStatus[1] : lv;

        int hp = GameSettings.PlayerBaseHp;
        for (int i = 1; i <= num; i++) {
            hp += Mathf.CeilToInt(hp * 0.01f);
            if (i == 10) {
                hp += Mathf.CeilToInt(hp * 0.25f);
            } else if (i == 25) {
                hp += Mathf.CeilToInt(hp * 0.50f);
            } else if (i == 50) {
                hp += Mathf.CeilToInt(hp * 0.75f);
            } else if (i == 100) {
                hp += Mathf.CeilToInt(hp * 1.00f);
            } else if (i == 200) {
                hp += Mathf.CeilToInt(hp * 1.50f);
            } else if (i == 400) {
                hp += Mathf.CeilToInt(hp * 3.50f);
            }
        }

        if (equipment) {
            float value = 0;
            foreach (int id in PlayerEquipped) {
                value += GameSettings.Equipments[id].bonusHp;
            }
            hp += Mathf.CeilToInt(hp * (value / 100f));
        }

        return hp;
    }

    /// <summary>
    /// Each crit-rate level adds half a percentage point. Equipment bonuses are added directly as
    /// percentage points, not as a percentage of the total.
    /// </summary>
    public static float CalculateCriRate(bool equipment = true, int lv = 0) {
        int num = lv == 0 ? PlayerStatus[2] : lv;
        float cri = GameSettings.PlayerBaseCriRate + (num * 0.5f);

        if (equipment) {
            float value = 0;
            foreach (int id in PlayerEquipped) {
                value += GameSettings.Equipments[id].bonusCriRate;
            }
            cri += value;
        }
        return cri;
    }

    /// <summary>
    /// Each level adds 0.1 to a damage multiplier. Equipment bonuses are percentages divided by
    /// 100, so a bonus of 50 adds 0.5.
    /// </summary>
    public static float CalculateCriDmg(bool equipment = true, int lv = 0) {
        int num = lv == 0 ? PlayerStatus[3] : lv;
        float critDamage = GameSettings.PlayerBaseCriDmg + (num * 0.1f);

        if (equipment)
        {
            float value = 0;
            foreach (int id in PlayerEquipped)
            {
                value += GameSettings.Equipments[id].bonusCriDmg;
            }
            critDamage += value / 100;
        }
        return critDamage;
    }

    /// <summary>
    /// Same shape as the crit-rate formula: half a point per level plus flat equipment points.
    /// </summary>
    public static float CalculateBlockRate(bool equipment = true, int lv = 0) {
        int num = lv == 0 ? PlayerStatus[4] : lv;
        float block = GameSettings.PlayerBaseBlockRate + (num * 0.5f);

        if (equipment) {
            float value = 0;
            foreach (int id in PlayerEquipped) {
                value += GameSettings.Equipments[id].bonusBlockRate;
            }
            block += value;
        }
        return block;
    }

    public static float CalculateDodgeRate(bool equipment = true, int lv = 0) {
        int num = lv == 0 ? PlayerStatus[5] : lv;
        float dodge = GameSettings.PlayerBaseDodgeRate + (num * 0.5f);

        if (equipment) {
            float value = 0;
            foreach (int id in PlayerEquipped) {
                value += GameSettings.Equipments[id].bonusDodgeRate;
            }
            dodge += value;
        }
        return dodge;
    }
    #endregion

    #region Calculate Battle
    /// <summary>
    /// Counts only levelled attack and HP without equipment, scaled by crit-rate and crit-damage
    /// levels. For example, 500 power with levels 10 and 20 gives ceil(500 × 1.30) = 650.
    /// </summary>
    public static int CalculatePowerLevel() {
        int power = CalculateAttack(false) + CalculateMaxHp(false);
        float multiple = 1f + (PlayerStatus[2] + PlayerStatus[3]) / 100f;
        return Mathf.CeilToInt(power * multiple);
    }

    /// <summary>
    /// Averages the attack and HP levels, rounding up, so levels 3 and 4 give 4.
    /// </summary>
    public static int CalculateStatusLevel() {
        return Mathf.CeilToInt((PlayerStatus[0] + PlayerStatus[1]) / 2f);
    }

    /// <summary>
    /// Estimates average damage per tap over 100 simulated taps. Those numbered at or below the
    /// crit rate deal crit damage, and 90% of attack is used as the hit. For example, hit 100, crit
    /// rate 10 and multiplier 1.5 give (10×150 + 90×100)/100 = 105. The final division is integer
    /// division, so any remainder is dropped.
    /// </summary>
    public static int CalculateDPT() {
        int total = 0;
        int dpt = Mathf.CeilToInt(CalculateAttack() * 0.9f);
        float cri = CalculateCriRate();
        float cridmg = CalculateCriDmg();
        for (int i = 1; i <= 100; i++) {
            total += i <= cri ? Mathf.CeilToInt(dpt * cridmg) : dpt;
        }
        return total / 100;
    }

    /// <summary>
    /// Indexes 0–5 match the PlayerStatus order used by the stat methods, and any other value shows
    /// "???". Crit damage shows only the extra over 1×, so a multiplier of 1.5 displays as "50%".
    /// </summary>
    public static string ConvertStatus(int status) {
        switch (status) {
            case 0: return ConvertNumber(CalculateAttack());
            case 1: return ConvertNumber(CalculateMaxHp());
            case 2: return CalculateCriRate().ToString("n1") + "%";
            case 3: return ((CalculateCriDmg() - 1) * 100).ToString("n0") + "%";
            case 4: return CalculateBlockRate().ToString("n1") + "%";
            case 5: return CalculateDodgeRate().ToString("n1") + "%";
        }
        return "???";
    }

    /// <summary>
    /// Turns a skill level into the percentage shown for that skill. For example, skill 0 at level
    /// 1 gives (13+1)×10 = "140%". Formatting with "n0" adds the current culture's group
    /// separators.
    /// </summary>
    public static string ConvertSkill(int skill) {
        switch (skill) {
            case 0: return ((13 + PlayerSkill[0]) * 10).ToString("n0") + "%";
            case 1: return ((15 + PlayerSkill[1]) * 100).ToString("n0") + "%";
            case 2: return ((25 + (PlayerSkill[2] * 2)) * 100).ToString("n0") + "%";
            case 3: return ((31 + PlayerSkill[3]) * 10).ToString("n0") + "%";
        }
        return "???";
    }

    /// <summary>
    /// Shortens numbers of 1000 or more to k, m or b. For example, 1,234,567 becomes "1.23m", or
    /// "1m" without decimals. The "#" formats also round, so 1,500 without decimals shows "2k".
    /// Values below 1000, including negatives, are printed in full.
    /// </summary>
    public static string ConvertNumber(int num, bool showDecimal = true) {
        string val = string.Empty;
        if (num >= 1000000000) {
            float cal = (float)num / 1000000000;
            val = cal.ToString(showDecimal ? "#.##" : "#") + "b";
        } else if (num >= 1000000) {
            float cal = (float)num / 1000000;
            val = cal.ToString(showDecimal ? "#.##" : "#") + "m";
        }else if(num >= 1000) {
            float cal = (float)num / 1000;
            val = cal.ToString(showDecimal ? "#.##" : "#") + "k";
        } else {
            val = num.ToString();
        }
        return val;
    }
    #endregion
}
