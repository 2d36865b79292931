/*
 * Holds tunable values edited on the component and maps a game mode to its reward and rank score;
 * the fields are plain values despite their Get prefix.
 */
using UnityEngine;

/// <summary>
/// Tunable game values with their defaults; times are in seconds.
/// </summary>
public class GameConfig : MonoBehaviourSingleton<GameConfig>
{
    [System.Serializable]
    public class GameRewardInfo
    {
        public int rewardGold;
        public GameObject chestGoods;
        public int chestNo;
        public int chestAmount;
    }

    public int GetTutorialRewardGold = 500;
    public int GetTutorialRewardGem = 20;
    public int GetEnemySkillSelectProb = 10;
    /// <summary>
    /// 14400 seconds is four hours; the card and tag match times are six hours and one hour.
    /// </summary>
    public int GetChestRefreshTime = 14400;
    public int GetCardRefreshTime = 21600;
    public int GetTagMatchRefreshTime = 3600;
    public int GetTrainingAdsRewardGold = 2;
    public int GetTrainingAdsRewardGem = 2;
    public int GetCardRefershGemAmount = 20;
    public int GetCardSlotAmount = 3;
    public int RankingMaxPage = 5;
    public int GetReviveNeedGem = 10;

    /// <summary>
    /// A won battle pays 100 gold plus one chest of table number 2; losing pays 30.
    /// </summary>
    public GameRewardInfo battleWinReward = new GameRewardInfo { rewardGold = 100, chestNo = 2, chestAmount = 1 };
    public GameRewardInfo battleLoseReward = new GameRewardInfo { rewardGold = 30 };
    public GameRewardInfo oneOnOneReward = new GameRewardInfo { rewardGold = 10 };

    /// <summary>
    /// Null for tag match and world tour, which pay from their own tables.
    /// </summary>
    public GameRewardInfo GetRewardInfo(GameManager.GameMode mode, bool win)
    {
        if (mode == GameManager.GameMode.Mode_Battle)
            return win ? battleWinReward : battleLoseReward;
        if (mode == GameManager.GameMode.Mode_1on1)
            return oneOnOneReward;
        return null;
    }

    /// <summary>
    /// Tag match scales with the team: three members give 30, while 1on1 and any other mode give 0.
    /// </summary>
    public int GetRankScore(GameManager.GameMode mode, int teamSize)
    {
        if (mode == GameManager.GameMode.Mode_Battle)
            return 10;
        if (mode == GameManager.GameMode.Mode_WorldTour)
            return 20;
        if (mode == GameManager.GameMode.Mode_TagMatch)
            return teamSize * 10;
        return 0;
    }
}
