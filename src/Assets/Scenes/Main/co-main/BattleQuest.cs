/*
 * Fills one battle quest's card from GameSettings.BattleQuests[battleQuestId] each time it is
 * enabled. It shows the coin or diamond icon to match the reward, and the play or lock button by
 * whether Data.PlayerBattleQuest has reached requestUnlock. Select acts on the unlock state that
 * OnEnable computed.
 */
using UnityEngine;

public class BattleQuest : MonoBehaviour {

    /// <summary>
    /// False until OnEnable runs, so Select does nothing before then.
    /// </summary>
    bool battleQuestUnlock;

    [Header("Battle Quest Setting")]
    public int battleQuestId;

    [Header("Text")]
    public tk2dTextMesh titleText;
    public tk2dTextMesh descText;
    public tk2dTextMesh rewardText;

    [Header("Button")]
    public GameObject playButton;
    public GameObject lockButton;
    [Header("Icon")]
    public GameObject coinIcon;
    public GameObject diamondIcon;

    void OnEnable()
    {
        GameSettings.BattleQuest battleQuest = GameSettings.BattleQuests[battleQuestId];

        titleText.text = battleQuest.name;
        descText.text = battleQuest.description;
        rewardText.text = Data.ConvertNumber(battleQuest.rewardAmount, true);

        coinIcon.SetActive(battleQuest.rewardType == MoneyTypes.Coin);
        diamondIcon.SetActive(battleQuest.rewardType == MoneyTypes.Diamond);

        // With requestUnlock 2, a PlayerBattleQuest of 2 unlocks and 1 stays locked.
        battleQuestUnlock = Data.PlayerBattleQuest >= battleQuest.requestUnlock;
        playButton.SetActive(battleQuestUnlock);
        lockButton.SetActive(!battleQuestUnlock);
    }

    public void Select()
    {
        if (!battleQuestUnlock)
            return;

        Data.StageSelect = battleQuestId;
        Scene.TriggerEvent("BattleQuest");
    }
}
