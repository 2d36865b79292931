using UnityEngine;

/// <summary>
/// What a finished match gave. result: Battle/1on1 0 loss, 1 win; TagMatch/WorldTour 2 first win, 1 retry win, 3 loss.
/// </summary>
public struct GameResultInfo
{
    public int result;
    public RewardType rewardType;
    public int rewardAmount;
    public GameObject chestGoods;
    public int chestNo;
    public int chestAmount;
    public int cardType;
    public int cardNo;
    public int cardAmount;
    public int currentAmount;
    public bool newCardAcquire;
    public int characterNo;
    public bool rankData;
    public int rankScore;
    public bool recording;
}
