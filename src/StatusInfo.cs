/*
 * Plain data holders, one class per kind of table row, with public fields and no behavior. Prices
 * pair an ItemPriceType with a Price. Several classes carry an Lv beside an id, so one instance
 * covers one level. Nothing here checks ranges, so limits such as a Min not exceeding its Max rest
 * on whatever fills these objects.
 */
using UnityEngine;

public class TableCharacterInfo {
    public int No;
    public int Name;
    public int WeaponNo;
    public string UI;
    public string Sound;
    public string Desc;
    public ItemPriceType PriceType;
    public int Price;
}

/// <summary>
/// Holds upgrade amount, price and description key for one No and Lv pair.
/// </summary>
public class TableCharacterUpgradeInfo {
    public int No;
    public int Lv;
    public int UpgradeAmount;
    public ItemPriceType PriceType;
    public int Price;
    public int UpgradeDesc;
}

public class TableSkillInfo {
    public int SkillNo;
    public int Lv;
    public int Name;
    public string UI;
    public int UpgradeAmount;
    public ItemPriceType PriceType;
    public int Price;
    public int Desc;
    public int UpgradeDesc;
}

/// <summary>
/// Pairs WeaponNo with Lv, so each instance carries Damage, price and upgrade values for that
/// single pair.
/// </summary>
public class TableWeaponInfo {
    public int WeaponNo;
    public int Lv;
    public int Name;
    public int Damage;
    public string UI;
    public int UpgradeAmount;
    public ItemPriceType PriceType;
    public int Price;
    public int Desc;
    public int UpgradeDesc;
}

public class TableShopInfo {
    public int ProductNo;
    public int ProductCategory;
    public string ProductCodeGoogle;
    public string ProductCodeApple;
    public int Price;
    /// <summary>
    /// Stored as an int, unlike the GameObjectType fields of the other classes, so comparing it
    /// with that enum needs a cast.
    /// </summary>
    public int ItemType;            //GameObjectType
    public int Amount;
    public int BonusAmount;
    public string Goods;
    public int Name;                //TextKey
    public int Desc;                //TextKey
}

public class TableChestShopInfo
{
    public int ProductNo;
    public int Category;
    public GameObjectType ItemType;
    public int Item;
    /// <summary>
    /// Two separate purchase options, each with its own price type, price and amount.
    /// </summary>
    public ItemPriceType PriceType1;
    public int Price1;
    public int Amount1;
    public ItemPriceType PriceType2;
    public int Price2;
    public int Amount2;
    public string Goods;
    public int Name;                //TextKey
    public int Desc;                //TextKey
}

public class TableTagMatchRewardInfo
{
    public int TagMatchType;
    public int Name;
    public string Goods;
    public int RewardGold;
    public int RewardChestNo;
    public int RewardChestAmount;
}

public class TableChestInfo
{
    public int chestNo;
    public int selectCount;
    public int pickCount;
    public int adsPickCount;
    public string goods;
}

public class TableChestRewardInfo
{
    public int ChestNo;
    public GameObjectType ItemType;
    public int Item;
    public int Amount;
    public int Prob;
    public string Goods;
    public int Desc;
}

public class TableDailyMissionInfo
{
    public int MissionNo;
    public int Category;
    public int Desc;
    public DailyMissionType MissionType;
    public int MissionTarget;
    public int SuccessCondition;
    public GameObjectType ItemType;
    public int Item;
    public int Amount;
    public string Goods;
}

public class TableRotationAdRewardInfo
{
    public int RewardNo;
    public GameObjectType ItemType;
    public int Item;
    public int Amount;
    public int WaitTime;
    public string Goods;
}

public class TableCharacterEnemyInfo
{
    public int No;
    public int AILv;
    /// <summary>
    /// The attack range is an X band and a Y band, each given by a Min and a Max field.
    /// </summary>
    public float ActionCheckTerm;
    public float AttackDistanceMinX;
    public float AttackDistanceMaxX;
    public float AttackDistanceMinY;
    public float AttackDistanceMaxY;
    public int DirectionCheck;
    public int DistanceCheck;
}

/// <summary>
/// Same layout as TableCharacterEnemyInfo but for skills; the direction field is named Direction
/// rather than DirectionCheck.
/// </summary>
public class TableSkillEnemyInfo
{
    public int No;
    public int AILv;
    public float ActionCheckTerm;
    public float SkillDistanceMinX;
    public float SkillDistanceMaxX;
    public float SkillDistanceMinY;
    public float SkillDistanceMaxY;
    public int Direction;
    public int DistanceCheck;
}

public class TableAchievement
{
    public AchieveType AchieveType;
    public int Record;
    public string GoogleKey;
    public string AppleKey;
}

public class TableAllocEnemyLv
{
    public int Lv;
    public int CharacterLv;
    public int WeaponLv;
}

public class TableWorldTourEnemyInfo
{
    public int CharacterNo;
    public int CharacterLv;
    public int CharacterWeaponLv;
    public int CharacterSkillType;
    public int CharacterSkillLv;
    public int CharacterAILv;
}

public class TableWorldTourInfo
{
    public int RoundNo;
    public int RoundName;
    public int Location;
    public int LocationName;
    public int RoundType;
    public GameObjectType RewardType;
    public int RewardAmount;
    public int RewardChestNo;
    public int RewardChestAmount;
    public int RewardCardType;
    public int RewardCardNo;
    public int RewardCardAmount;
    /// <summary>
    /// A second set of card reward fields, marked Retry, kept apart from the first set.
    /// </summary>
    public int RewardCardTypeRetry;
    public int RewardCardNoRetry;
    public int RewardCardAmountRetry;

    public string RewardGoods;
    public int StageNo;

    /// <summary>
    /// One element per opponent, giving character, weapon, skill and AI levels.
    /// </summary>
    public TableWorldTourEnemyInfo[] EnemyInfo;
}

public class TableLobbyStageTrainingInfo
{
    public int StageNo;
    public int Lv;
    public int WorldBattleLvCondition;
    public float EnemyHP;
    /// <summary>
    /// Gold and gem rewards are Min and Max pairs, with GemProb as a float.
    /// </summary>
    public int RewardGoldMin;
    public int RewardGoldMax;
    public float GemProb;
    public int RewardGemMin;
    public int RewardGemMax;
    /// <summary>
    /// Per-second float rates, beside the integer caps MaxSaveGoldAmount and MaxSaveGemAmount.
    /// </summary>
    public float IdleGoldPerSec;
    public float IdleGemPerSec;
    public int MaxSaveGoldAmount;
    public int MaxSaveGemAmount;
}
