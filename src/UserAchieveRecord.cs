/*
 * Serializable counters of player activity for achievements, one int per tracked action.
 */
using UnityEngine;

[System.Serializable]
public class UserAchieveRecord
{
    public int openChestCount;
    public int doBattleCount;
    public int upgradeCount;
    public int hitEnemyCount;
    public int battleWinCount;
    public int getHPItemCount;

}
