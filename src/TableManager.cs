/*
 * Loads every game table once from JSON text assets and serves lookups over them. LoadGameTable
 * must finish before any getter runs; it fills the public dictionaries keyed by each table's
 * number, groups per-level tables into ordered lists, and calls its callback last. Getters that
 * index directly throw on an unknown key, while the TryGetValue and Find ones return null.
 * OpenChest2 turns the chest and reward tables into a random card draw, consulting the player's
 * data to flag new items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Read-only game tables, loaded from the JSON files under Resources/Table.
/// Per-level lists are in level order: list[lv - 1] is the current level, list[lv] the next.
/// </summary>
public class TableManager : MonoBehaviourSingleton<TableManager>
{
    public Dictionary<int, TableCharacterInfo> CharacterList;
    public Dictionary<int, List<TableCharacterUpgradeInfo>> CharacterUpgradeList;
    public Dictionary<int, List<TableSkillInfo>> SkillList;
    public Dictionary<int, List<TableWeaponInfo>> WeaponList;
    public Dictionary<int, TableWorldTourInfo> WorldTourList;
    public Dictionary<int, TableTagMatchRewardInfo> TagMatchRewardList;
    public Dictionary<int, TableChestShopInfo> ChestShopProductList;
    public Dictionary<int, TableShopInfo> ShopProductList;
    public Dictionary<int, TableRotationAdRewardInfo> RotationAdRewardList;
    /// <summary>
    /// Holds the step missions (Category 1) and the complete-all rewards (Category 2).
    /// </summary>
    public Dictionary<int, TableDailyMissionInfo> DailyStepMissionList;
    public Dictionary<int, TableLobbyStageTrainingInfo> lobbyTrainingInfo;
    public TableChestShopInfo RemoveAdsProductInfo;

    Dictionary<int, TableChestInfo> chestList;
    List<TableChestRewardInfo> chestRewardList;
    List<TableCharacterEnemyInfo> enemyCharacterList;
    List<TableSkillEnemyInfo> enemySkillList;
    List<TableAllocEnemyLv> allocEnemyLvList;
    Dictionary<int, LanguageData> wordList;

    /// <summary>
    /// IncludeFields lets the table classes use public fields, which System.Text.Json skips by
    /// default.
    /// </summary>
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    List<T> Load<T>(string name)
    {
        // A missing asset leaves Resources.Load returning null, so a misnamed table throws here.
        return JsonSerializer.Deserialize<List<T>>(Resources.Load<TextAsset>("Table/" + name).text, options);
    }

    Dictionary<int, List<T>> LoadLevels<T>(string name, Func<T, int> key)
    {
        // GroupBy keeps file order inside each group, so rows must be listed in level order for
        // list[lv - 1] to be level lv.
        return Load<T>(name).GroupBy(key).ToDictionary(g => g.Key, g => g.ToList());
    }

    public void LoadGameTable(Action onLoaded)
    {
        // ToDictionary throws on a repeated number, so each table's key column must be unique.
        CharacterList = Load<TableCharacterInfo>("Character").ToDictionary(r => r.No);
        CharacterUpgradeList = LoadLevels<TableCharacterUpgradeInfo>("CharacterUpgrade", r => r.No);
        SkillList = LoadLevels<TableSkillInfo>("Skill", r => r.SkillNo);
        WeaponList = LoadLevels<TableWeaponInfo>("Weapon", r => r.WeaponNo);
        WorldTourList = Load<TableWorldTourInfo>("WorldTour").ToDictionary(r => r.RoundNo);
        TagMatchRewardList = Load<TableTagMatchRewardInfo>("TagMatchReward").ToDictionary(r => r.TagMatchType);
        ChestShopProductList = Load<TableChestShopInfo>("ChestShop").ToDictionary(r => r.ProductNo);
        ShopProductList = Load<TableShopInfo>("Shop").ToDictionary(r => r.ProductNo);
        RotationAdRewardList = Load<TableRotationAdRewardInfo>("RotationAdReward").ToDictionary(r => r.RewardNo);
        DailyStepMissionList = Load<TableDailyMissionInfo>("DailyMission").ToDictionary(r => r.MissionNo);
        lobbyTrainingInfo = Load<TableLobbyStageTrainingInfo>("LobbyStageTraining").ToDictionary(r => r.StageNo);
        // Looked up after ChestShop loads; null when no product is of the remove-ads kind.
        RemoveAdsProductInfo = ChestShopProductList.Values.FirstOrDefault(r => r.ItemType == GameObjectType.removeAds);
        chestList = Load<TableChestInfo>("Chest").ToDictionary(r => r.chestNo);
        chestRewardList = Load<TableChestRewardInfo>("ChestReward");
        enemyCharacterList = Load<TableCharacterEnemyInfo>("CharacterEnemy");
        enemySkillList = Load<TableSkillEnemyInfo>("SkillEnemy");
        allocEnemyLvList = Load<TableAllocEnemyLv>("AllocEnemyLv");
        wordList = Load<LanguageData>("Language").ToDictionary(r => r.ID);

        // Only reached when every table loaded; an exception above means the callback never runs.
        onLoaded();
    }

    public TableCharacterInfo GetCharacterInfo(int characterNo)
    {
        // Indexer lookup: an unknown number throws KeyNotFoundException.
        return CharacterList[characterNo];
    }

    public LanguageInfo GetCharacterName(int characterNo)
    {
        return GetLanguageWord(CharacterList[characterNo].Name, Immortal<UserDataManager>.instance.GetLanguageType());
    }

    public LanguageInfo GetSkillName(int skillNo)
    {
        // The name comes from the first row, level 1.
        return GetLanguageWord(SkillList[skillNo][0].Name, Immortal<UserDataManager>.instance.GetLanguageType());
    }

    public LanguageInfo GetWeaponName(int weaponNo)
    {
        return GetLanguageWord(WeaponList[weaponNo][0].Name, Immortal<UserDataManager>.instance.GetLanguageType());
    }

    public string GetCharacterUI(int characterNo)
    {
        return CharacterList[characterNo].UI;
    }

    public string GetSkillUI(int skillNo)
    {
        return SkillList[skillNo][0].UI;
    }

    public string GetWeaponUI(int weaponNo)
    {
        return WeaponList[weaponNo][0].UI;
    }

    public int GetCharacterNoByWeapon(int weaponNo)
    {
        // First throws when no character uses the weapon.
        return CharacterList.Values.First(r => r.WeaponNo == weaponNo).No;
    }

    /// <summary>
    /// Null when the word id is not in the table.
    /// </summary>
    public LanguageInfo GetLanguageWord(int wordId, LanguageType lang)
    {
        LanguageData word;
        // Data is indexed by the language's numeric value, so the enum order must match each
        // entry's list.
        return wordList.TryGetValue(wordId, out word) ? word.Data[(int)lang] : null;
    }

    public TableWorldTourInfo GetWorldTourInfo(int roundNo)
    {
        TableWorldTourInfo info;
        return WorldTourList.TryGetValue(roundNo, out info) ? info : null;
    }

    public int GetMaxWorldTourRoundNo()
    {
        // Max throws when the world tour table is empty.
        return WorldTourList.Keys.Max();
    }

    public TableAllocEnemyLv GetAllocEnemyLv(int lvSum)
    {
        // Find returns null when no row has that level sum.
        return allocEnemyLvList.Find(r => r.Lv == lvSum);
    }

    public TableCharacterEnemyInfo GetEnemyCharacterInfo(int characterNo, int aiLv)
    {
        return enemyCharacterList.Find(r => r.No == characterNo && r.AILv == aiLv);
    }

    public TableSkillEnemyInfo GetEnemySkillInfo(int skillNo, int aiLv)
    {
        return enemySkillList.Find(r => r.No == skillNo && r.AILv == aiLv);
    }

    /// <summary>
    /// slotIndex is 0-based; the table's StageNo starts at 1.
    /// </summary>
    public TableLobbyStageTrainingInfo GetLobbyStageTrainingInfo(int slotIndex)
    {
        TableLobbyStageTrainingInfo info;
        // Slot 0 reads StageNo 1.
        return lobbyTrainingInfo.TryGetValue(slotIndex + 1, out info) ? info : null;
    }

    public TableChestInfo GetChestInfo(int chestNo)
    {
        TableChestInfo info;
        return chestList.TryGetValue(chestNo, out info) ? info : null;
    }

    public string ChestGoodsInfo(int chestNo)
    {
        return chestList[chestNo].goods;
    }

    /// <summary>
    /// Rolls the chest's selectCount cards, each drawn from the chest's reward rows by their Prob
    /// weights. The second argument is unused (callers pass 0).
    /// </summary>
    public List<FindChestInfo> OpenChest2(int chestNo, int x)
    {
        // Weights come from these rows; the chest needs at least one with positive Prob, or First
        // below finds no row.
        List<TableChestRewardInfo> rows = chestRewardList.FindAll(r => r.ChestNo == chestNo);
        int total = rows.Sum(r => r.Prob);
        int probSum = 0;
        List<FindChestInfo> result = new List<FindChestInfo>();
        for (int i = 0; i < chestList[chestNo].selectCount; i++)
        {
            // Each draw is independent, so the same row can come up more than once.
            int roll = UnityEngine.Random.Range(0, total);
            // The lambda subtracts each weight from roll until it goes negative. With weights 70,
            // 20, 10 and a roll of 85: 85 - 70 = 15, then 15 - 20 = -5, so the second row is
            // drawn.
            TableChestRewardInfo row = rows.First(r => (roll -= r.Prob) < 0);
            // probSum is the running total of the drawn weights, stored with each card.
            probSum += row.Prob;

            FindChestInfo info = new FindChestInfo();
            info.ItemType = row.ItemType;
            info.Item = row.Item;
            info.Amount = row.Amount;
            info.prob = row.Prob;
            info.probSum = probSum;
            info.goods = row.Goods;
            // Ownership is checked before anything is granted, so two draws of one unowned skill
            // are both flagged new; other item kinds stay false.
            if (row.ItemType == GameObjectType.skill)
                info.isNewAcquire = Immortal<UserDataManager>.instance.GetSkillInfo(row.Item) == null;
            else if (row.ItemType == GameObjectType.character)
                info.isNewAcquire = Immortal<UserDataManager>.instance.GetCharacterInfo(row.Item) == null;
            result.Add(info);
        }
        return result;
    }

    public TableDailyMissionInfo GetCompleteMissionInfo(int completeMissionNo)
    {
        // Throws for a number not in the mission table.
        return DailyStepMissionList[completeMissionNo];
    }
}
