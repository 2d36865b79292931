/*
 * Keeps the player's progress and settings in two records loaded from PlayerPrefs when the
 * component wakes. Each setter edits a record and calls Save, which rewrites both JSON strings,
 * while getters return the stored objects themselves, so a caller's in-place edits persist on the
 * next Save, pause or quit. Gold and gem amounts are masked, per-item records are created on first
 * use, and several methods read TableManager, GameConfig and TimeManager, so the tables must be
 * loaded before Init, ResetData, CheckNewDailyMission or the upgrade and shop checks run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Owns the player record (UserData) and the settings (UserEtcInfo). Getters hand out the live
/// records; every change is saved at once as JSON in PlayerPrefs.
/// </summary>
public class UserDataManager : Immortal<UserDataManager>
{
    /// <summary>
    /// Changing either key leaves existing saves unread: Load then finds nothing and starts a new
    /// player.
    /// </summary>
    const string userDataKey = "UserData";
    const string etcInfoKey = "UserEtcInfo";

    UserData data;
    UserEtcInfo etcInfo;

    #region Lifecycle
    // Scene objects read the data in their OnEnable, before GameManager calls Load.
    void Awake()
    {
        Load();
    }

    /// <summary>
    /// Reads the saved records, or starts a new player. Runs before the tables load.
    /// </summary>
    public void Load()
    {
        string json = PlayerPrefs.GetString(userDataKey, "");
        // A missing key returns the default, so a first run gets NewData rather than a parse.
        data = json == "" ? NewData() : JsonUtility.FromJson<UserData>(json);
        // An absent settings record parses from an empty JSON object, giving every setting its
        // field default.
        etcInfo = JsonUtility.FromJson<UserEtcInfo>(PlayerPrefs.GetString(etcInfoKey, "{}"));
    }

    /// <summary>
    /// Runs once the tables are loaded: a new player's rotating ad reward starts at 1.
    /// </summary>
    public void Init()
    {
        // Only a record whose rewardNo is still 0 is started, so later calls keep the current
        // reward and its start time.
        if (data.rotateAdInfo.rewardNo == 0)
            SetRotateAdInfo(1);
    }

    /// <summary>
    /// Back to a new player's progress; the settings are kept.
    /// </summary>
    public void ResetData()
    {
        // Only data is replaced, so settings such as the rename count survive.
        // CheckNewDailyMission then fills the empty mission list unless the new record's day
        // already equals today, and Init restarts the rotating reward.
        data = NewData();
        CheckNewDailyMission();
        Init();
    }

    public string GetUserInfoSaveData()
    {
        return JsonUtility.ToJson(data);
    }

    /// <summary>
    /// Throws on a string that is not a save; the data then stays as it was.
    /// </summary>
    public void SetUserInfoSaveData(string saveData)
    {
        data = JsonUtility.FromJson<UserData>(saveData);
        Save();
    }

    UserData NewData()
    {
        UserData newData = new UserData();
        newData.rotateAdInfo = new UserRotateAdInfo();
        // Starts with no missions; CheckNewDailyMission fills three.
        newData.dailyMissionInfo = new UserDailyMissionInfo { missionInfo = new UserMissionRecord[0] };
        newData.achieveRecord = new UserAchieveRecord();
        // This gives GetMaxUnlockCharacterNo a character to take the maximum of from the first
        // run.
        newData.characterList.Add(new UserCharacterInfo { characterNo = 1, lv = 1, weaponLv = 1 });
        return newData;
    }

    public void Save()
    {
        // Both records are rewritten on every call, whichever one changed.
        PlayerPrefs.SetString(userDataKey, JsonUtility.ToJson(data));
        PlayerPrefs.SetString(etcInfoKey, JsonUtility.ToJson(etcInfo));
    }

    // Records edited in place through the getters are kept when the app pauses or quits.
    void OnApplicationPause(bool pause)
    {
        // Runs on both pause and resume; the null check covers a call before Load has run.
        if (data != null)
            Save();
    }

    void OnApplicationQuit()
    {
        if (data != null)
            Save();
    }

    int Now
    {
        // The shop card stamp, the rotating reward start and the free chest check all read this
        // clock.
        get { return MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime(); }
    }
    #endregion

    #region Identity
    public string GetUserKey() { return data.UserKey; }
    public void SetUserKey(string userKey) { data.UserKey = userKey; Save(); }

    /// <summary>
    /// The ranking id: the user key, "_", then the nickname.
    /// </summary>
    public string GetFullUserKey() { return data.UserKey + "_" + data.nickName; }

    /// <summary>
    /// The two-letter country code the user key ends with.
    /// </summary>
    public string GetCountryCode() { return data.UserKey.Length < 2 ? "" : data.UserKey.Substring(data.UserKey.Length - 2); }

    public string GetNickName() { return data.nickName; }
    public void SetNickName(string nickName) { data.nickName = nickName; Save(); }

    /// <summary>
    /// One rename is allowed.
    /// </summary>
    public bool ChangeNickNameEnable() { return etcInfo.changeNickNameCount < 1; }
    /// <summary>
    /// The count is in the settings record, so ResetData keeps it.
    /// </summary>
    public void UpdateChangeNickName() { etcInfo.changeNickNameCount++; Save(); }
    #endregion

    #region Currency
    // Each amount is kept as one pair whose value is masked by randValue.
    int GetAmount(List<UserDataInt> list)
    {
        // XOR with the stored mask recovers the amount; only the first pair is read, and an empty
        // list reads as 0.
        return list.Count > 0 ? list[0].value ^ list[0].randValue : 0;
    }

    void SetAmount(List<UserDataInt> list, int amount)
    {
        // A fresh mask on every write, from 1 up to int.MaxValue - 1. Amount 100 with mask 5
        // stores 97, and 97 ^ 5 gives back 100.
        int mask = Random.Range(1, int.MaxValue);
        // Clearing first keeps exactly one pair in the list.
        list.Clear();
        list.Add(new UserDataInt { value = amount ^ mask, randValue = mask });
        Save();
    }

    public int GetGold() { return GetAmount(data.goldList); }
    public int GetGem() { return GetAmount(data.gemList); }
    public void AddGold(int amount) { SetAmount(data.goldList, GetGold() + amount); }
    public void AddGem(int amount) { SetAmount(data.gemList, GetGem() + amount); }
    public void UseGold(int amount) { AddGold(-amount); }
    public void UseGem(int amount) { AddGem(-amount); }
    #endregion

    #region Characters and weapons
    public UserCharacterInfo GetCharacterInfo(int characterNo)
    {
        return data.characterList.Find(c => c.characterNo == characterNo);
    }

    UserCharacterInfo GetOrAddCharacter(int characterNo)
    {
        UserCharacterInfo info = GetCharacterInfo(characterNo);
        if (info == null)
        {
            // New characters start at level 1 with weapon level 1, the same as in NewData.
            info = new UserCharacterInfo { characterNo = characterNo, lv = 1, weaponLv = 1 };
            data.characterList.Add(info);
        }
        return info;
    }

    /// <summary>
    /// Unlocks the character if needed (amount 0 only unlocks).
    /// </summary>
    public void AddCharacterAmount(int characterNo, int amount) { GetOrAddCharacter(characterNo).amount += amount; Save(); }
    /// <summary>
    /// Weapon cards also unlock their character, since both counts live on the character record.
    /// </summary>
    public void AddWeaponAmount(int characterNo, int amount) { GetOrAddCharacter(characterNo).weaponAmount += amount; Save(); }

    /// <summary>
    /// Spends needAmount cards for one level; false, with nothing spent, when cards are short.
    /// </summary>
    public bool UpgradeCharacterLv(int characterNo, int needAmount)
    {
        UserCharacterInfo info = GetCharacterInfo(characterNo);
        // A locked character can't be upgraded; the check runs before any card is taken.
        if (info == null || info.amount < needAmount)
            return false;
        info.amount -= needAmount;
        info.lv++;
        Save();
        return true;
    }

    /// <summary>
    /// Same rule for the weapon level and weapon cards.
    /// </summary>
    public bool UpgradeWeaponLv(int characterNo, int needAmount)
    {
        UserCharacterInfo info = GetCharacterInfo(characterNo);
        if (info == null || info.weaponAmount < needAmount)
            return false;
        info.weaponAmount -= needAmount;
        info.weaponLv++;
        Save();
        return true;
    }

    public bool IsCharacterUnlock(int characterNo) { return GetCharacterInfo(characterNo) != null; }

    /// <summary>
    /// True when the character or its weapon has the cards for the next level.
    /// </summary>
    public bool IsEnableUpgrade(int characterNo)
    {
        UserCharacterInfo info = GetCharacterInfo(characterNo);
        if (info == null)
            return false;
        TableManager table = MonoBehaviourSingleton<TableManager>.instance;
        // Both lists and the character's row must exist in the tables, or the lookups throw.
        List<TableCharacterUpgradeInfo> upgrade = table.CharacterUpgradeList[characterNo];
        List<TableWeaponInfo> weapon = table.WeaponList[table.CharacterList[characterNo].WeaponNo];
        // By TableManager's level rule, list[lv] is the next level's row, and lv < Count means one
        // exists. At lv 3 with five rows it checks row 3, level 4's cost; at lv 5 there is none.
        return (info.lv < upgrade.Count && info.amount >= upgrade[info.lv].UpgradeAmount)
            || (info.weaponLv < weapon.Count && info.weaponAmount >= weapon[info.weaponLv].UpgradeAmount);
    }

    public int GetCharacterCount() { return data.characterList.Count; }
    public int GetMaxUnlockCharacterNo() { return data.characterList.Max(c => c.characterNo); }
    #endregion

    #region Skills
    public UserSkillInfo GetSkillInfo(int skillNo) { return data.skillList.Find(s => s.skillNo == skillNo); }

    public int GetSkillAmount(int skillNo)
    {
        UserSkillInfo info = GetSkillInfo(skillNo);
        return info == null ? 0 : info.amount;
    }

    public void AddSkillAmount(int skillNo, int amount)
    {
        UserSkillInfo info = GetSkillInfo(skillNo);
        if (info == null)
        {
            // A new skill starts at level 1 and is added before the amount, so amount 0 only
            // unlocks it.
            info = new UserSkillInfo { skillNo = skillNo, lv = 1 };
            data.skillList.Add(info);
        }
        info.amount += amount;
        Save();
    }

    public int GetSkillCount() { return data.skillList.Count; }

    /// <summary>
    /// The character that has the skill equipped, or -1.
    /// </summary>
    public int GetSkillAttachCharacter(int skillNo)
    {
        // Only the skill01 slot is checked, and the first matching character is returned.
        UserCharacterInfo info = data.characterList.Find(c => c.skill01 == skillNo);
        return info == null ? -1 : info.characterNo;
    }
    #endregion

    #region Chests
    public UserChestInfo GetUserChestInfo(int chestNo) { return data.chestList.Find(c => c.chestNo == chestNo); }

    /// <summary>
    /// Returns the count after the change: 2 chests plus 1 returns 3.
    /// </summary>
    public int AddChestAmount(int chestNo, int amount)
    {
        UserChestInfo info = GetUserChestInfo(chestNo);
        if (info == null)
        {
            info = new UserChestInfo { chestNo = chestNo };
            data.chestList.Add(info);
        }
        info.amount += amount;
        Save();
        return info.amount;
    }

    /// <summary>
    /// Takes one chest from stock and returns what is left; -1 when there was none.
    /// </summary>
    public int OpenChest(int chestNo)
    {
        UserChestInfo info = GetUserChestInfo(chestNo);
        // A record with amount 0 or less also returns -1, and nothing is saved.
        if (info == null || info.amount <= 0)
            return -1;
        info.amount--;
        Save();
        return info.amount;
    }

    /// <summary>
    /// 0 when the free chest is ready, else the number of a chest in stock, else -1.
    /// </summary>
    public int IsEnableOpenChest()
    {
        // The free chest is ready once the refresh time has passed since the stamp: a stamp of
        // 1000 with the 14400 default is ready from 15400.
        if (data.shopChestRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetChestRefreshTime <= Now)
            return 0;
        // Otherwise the first chest record with stock, in the order chests were added.
        UserChestInfo info = data.chestList.Find(c => c.amount > 0);
        return info == null ? -1 : info.chestNo;
    }

    public int ShopChestRefreshTime
    {
        get { return data.shopChestRefreshTime; }
        set { data.shopChestRefreshTime = value; Save(); }
    }

    public int IsOpenFreeChestState { get { return data.openFreeChestState; } }
    public void SetOpenFreeChest() { data.openFreeChestState = 1; Save(); }
    public void ResetOpenFreeChest() { data.openFreeChestState = 0; Save(); }
    #endregion

    #region Shop cards
    public int GetShopCardRefreshTime { get { return data.shopCardRefreshTime; } }

    /// <summary>
    /// Draws up to GetCardSlotAmount different cards: skill cards, and character or weapon cards of
    /// owned characters. Stamps the refresh time to now.
    /// </summary>
    public void SetShopCardList()
    {
        List<int> cards = new List<int>();
        foreach (TableChestShopInfo info in MonoBehaviourSingleton<TableManager>.instance.ChestShopProductList.Values)
        {
            // Only Category 2 products are cards; a non-skill card's Item must be a character the
            // player owns.
            if (info.Category == 2 && (info.ItemType == GameObjectType.skill || IsCharacterUnlock(info.Item)))
                cards.Add(info.ProductNo);
        }
        data.shopCardList.Clear();
        // Drawing without replacement keeps the cards different; with fewer candidates than slots,
        // the list comes out shorter.
        while (cards.Count > 0 && data.shopCardList.Count < MonoBehaviourSingleton<GameConfig>.instance.GetCardSlotAmount)
        {
            int index = Random.Range(0, cards.Count);
            // New entries start with the default state, so states from the previous list are
            // dropped.
            data.shopCardList.Add(new UserShopCardInfo { cardNo = cards[index] });
            cards.RemoveAt(index);
        }
        // Stamped even when no card was drawn.
        data.shopCardRefreshTime = Now;
        Save();
    }

    public List<UserShopCardInfo> GetShopCardList() { return data.shopCardList; }

    public int GetShopCardState(int productNo)
    {
        UserShopCardInfo info = data.shopCardList.Find(c => c.cardNo == productNo);
        // A product not in the current list reads as state 0.
        return info == null ? 0 : info.state;
    }

    public void SetShopCardState(int productNo, int state)
    {
        // productNo must be in the current list; Find returns null otherwise and the assignment
        // throws.
        data.shopCardList.Find(c => c.cardNo == productNo).state = state;
        Save();
    }
    #endregion

    #region Tag match, world tour, tutorial
    public int TagMatchRefreshTime
    {
        get { return data.tagMatchRefreshTime; }
        set { data.tagMatchRefreshTime = value; Save(); }
    }

    public int GetCurrentWorldTourRoundNo() { return data.currentWorldTourRoundNo; }
    public void SetCurrentWorldTourRoundNo(int roundNo) { data.currentWorldTourRoundNo = roundNo; Save(); }
    public bool GetTutorialFinish() { return data.tutorialFinish; }
    public void SetTutorialFinish() { data.tutorialFinish = true; Save(); }
    #endregion

    #region Daily missions and achievements
    /// <summary>
    /// On a new day, draws 3 different step missions and resets the complete-all reward.
    /// </summary>
    public bool CheckNewDailyMission()
    {
        UserDailyMissionInfo info = data.dailyMissionInfo;
        int today = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentDay();
        // Same day: nothing changes and progress is kept.
        if (info.day == today)
            return false;

        Dictionary<int, TableDailyMissionInfo> table = MonoBehaviourSingleton<TableManager>.instance.DailyStepMissionList;
        // At least three Category 1 missions and one Category 2 mission must exist, or the draw or
        // First throws.
        List<TableDailyMissionInfo> steps = table.Values.Where(m => m.Category == 1).ToList();
        info.day = today;
        info.completeMissionNo = table.Values.First(m => m.Category == 2).MissionNo;
        info.completeMissionState = 0;
        // A new array discards yesterday's progress and claimed states.
        info.missionInfo = new UserMissionRecord[3];
        for (int i = 0; i < info.missionInfo.Length; i++)
        {
            TableDailyMissionInfo mission = steps[Random.Range(0, steps.Count)];
            // Removing each drawn mission keeps the three different.
            steps.Remove(mission);
            info.missionInfo[i] = new UserMissionRecord { MissionNo = mission.MissionNo, MissionType = mission.MissionType, MissionTarget = mission.MissionTarget };
        }
        Save();
        return true;
    }

    public UserDailyMissionInfo GetDailyMissionInfo() { return data.dailyMissionInfo; }
    /// <summary>
    /// slotIndex is 0 to 2, the slots CheckNewDailyMission fills.
    /// </summary>
    public void finishStepMission(int slotIndex) { data.dailyMissionInfo.missionInfo[slotIndex].State = (int)MissionState.Completed; Save(); }
    public void finishCompletMission() { data.dailyMissionInfo.completeMissionState = 1; Save(); }
    public bool IsFinishCompletMission() { return data.dailyMissionInfo.completeMissionState == 1; }

    /// <summary>
    /// True when a step mission or the complete-all reward can be claimed.
    /// </summary>
    public bool IsClaimEnableMission()
    {
        UserDailyMissionInfo info = data.dailyMissionInfo;
        int completed = 0;
        foreach (UserMissionRecord record in info.missionInfo)
        {
            // Claimed slots are counted; an unclaimed slot whose progress has reached its
            // SuccessCondition ends the check at once. Progress 5 against a condition of 5 returns
            // true.
            if (record.State == (int)MissionState.Completed)
                completed++;
            else if (record.MissionRecord >= MonoBehaviourSingleton<TableManager>.instance.DailyStepMissionList[record.MissionNo].SuccessCondition)
                return true;
        }
        // With all three claimed, only the complete-all reward remains, and it can be claimed
        // until its state is 1.
        return completed == info.missionInfo.Length && info.completeMissionState == 0;
    }

    public void UpdateDailyMissionRecord(DailyMissionType type, int add)
    {
        foreach (UserMissionRecord record in data.dailyMissionInfo.missionInfo)
        {
            // Every slot of the type gains progress, claimed slots included.
            if (record.MissionType == type)
                record.MissionRecord += add;
        }
        Save();
    }

    /// <summary>
    /// Returns a reference into the stored achievement record, so += through it changes the saved
    /// counter. Upgrade and any other value share upgradeCount.
    /// </summary>
    ref int AchieveRecord(AchieveType type)
    {
        UserAchieveRecord record = data.achieveRecord;
        switch (type)
        {
            case AchieveType.BattleWin: return ref record.battleWinCount;
            case AchieveType.DoBattle: return ref record.doBattleCount;
            case AchieveType.OpenChest: return ref record.openChestCount;
            default: return ref record.upgradeCount;
        }
    }

    public void UpdateAchievementRecord(AchieveType type, int add) { AchieveRecord(type) += add; Save(); }
    public int GetAchieveRecord(AchieveType type) { return AchieveRecord(type); }
    #endregion

    #region Rotating ad reward
    public UserRotateAdInfo GetRotateAdInfo() { return data.rotateAdInfo; }
    /// <summary>
    /// Stamping now restarts the reward's timing.
    /// </summary>
    public void SetRotateAdInfo(int rewardNo) { data.rotateAdInfo.rewardNo = rewardNo; data.rotateAdInfo.startTime = Now; Save(); }
    #endregion

    #region Lobby training
    /// <summary>
    /// The live record of a 0-based slot, or null when no character was ever put there.
    /// </summary>
    public UserLobbyTrainingInfo GetLobbyTrainingCharacterInfo(int slotIndex)
    {
        // slotNo is 0-based, matching GetLobbyStageTrainingInfo's slotIndex, which adds 1 for the
        // table.
        return data.lobbyTrainingInfo.Find(t => t.slotNo == slotIndex);
    }

    public void SetLobbyTrainingCharacter(int slotIndex, int characterNo)
    {
        UserLobbyTrainingInfo info = GetLobbyTrainingCharacterInfo(slotIndex);
        if (info == null)
        {
            info = new UserLobbyTrainingInfo { slotNo = slotIndex };
            data.lobbyTrainingInfo.Add(info);
        }
        // Replacing a slot's character keeps its saved gold and gem amounts.
        info.characterNo = characterNo;
        Save();
    }

    public bool IsLobbyCharacterTraining(int characterNo) { return data.lobbyTrainingInfo.Exists(t => t.characterNo == characterNo); }

    public void AddLobbyTrainingSaveAmount(int slotIndex, RewardType type, int amount, int max)
    {
        // The slot must already have a record from SetLobbyTrainingCharacter.
        UserLobbyTrainingInfo info = GetLobbyTrainingCharacterInfo(slotIndex);
        // Anything other than gold goes to gem, and amounts are capped at max: 90 saved plus 20
        // with max 100 leaves 100.
        if (type == RewardType.gold)
            info.saveGoldAmount = Mathf.Min(info.saveGoldAmount + amount, max);
        else
            info.saveGemAmount = Mathf.Min(info.saveGemAmount + amount, max);
        Save();
    }

    public void ResetLobbyTrainingAmount(int slotIndex)
    {
        UserLobbyTrainingInfo info = GetLobbyTrainingCharacterInfo(slotIndex);
        info.saveGoldAmount = 0;
        info.saveGemAmount = 0;
        Save();
    }

    public int GetLogoutTime() { return data.loginoutTime; }
    public void SetLogoutTime(int time) { data.loginoutTime = time; Save(); }
    #endregion

    #region Settings
    public int GetSoundState() { return etcInfo.soundState; }
    public void SetSoundState(int state) { etcInfo.soundState = state; Save(); }
    public int GetNotificationState() { return etcInfo.notificationState; }
    public void SetNotificationState(int state) { etcInfo.notificationState = state; Save(); }
    /// <summary>
    /// Stored as its int value; the enum's numbers must stay stable for old settings to read back.
    /// </summary>
    public LanguageType GetLanguageType() { return (LanguageType)etcInfo.languageType; }
    public void SetLanguageState(LanguageType type) { etcInfo.languageType = (int)type; Save(); }
    public int GetReviewState() { return etcInfo.reviewState; }
    public void SetReviewState(int state) { etcInfo.reviewState = state; Save(); }
    public int GetBuyRemoveAdsState() { return etcInfo.buyRemoveAds; }
    public void SetBuyRemoveAdsState(int state) { etcInfo.buyRemoveAds = state; Save(); }
    #endregion
}
