/*
 * Drives player data and game tables through the UI scripts a player would use, then checks the
 * stored values. The constructor builds a scene holding the managers those scripts reach and loads
 * the saved data. It then loads the tables, and only in their callback checks the day's missions
 * and initializes the data. Helpers add a component to a new object, find a child by a
 * slash-separated path and read what a chest reward card shows. The tests upgrade, open and buy
 * chests, roll the day over, restart and load a bad cloud save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Player data and game tables, changed through the scripts that use them.
/// </summary>
public class DataTests
{
    static UserDataManager Data { get { return UserDataManager.instance; } }

    public DataTests()
    {
        TestScene.Reset();
        // The managers these jobs reach; GameManager is there to be found, but does not start the game.
        Type[] roots = { typeof(TimeManager), typeof(GameConfig), typeof(TableManager), typeof(UIConfig), typeof(UIGoodsList),
            typeof(SoundManager), typeof(UIManager), typeof(GooglePlayGame), typeof(FireBaseHighscore), typeof(GameManager) };
        GameObject[] objects = roots.Select(t => new GameObject(t.Name)).ToArray();
        for (int i = 0; i < roots.Length; i++)
        {
            // Under Unity's rules a component added to an inactive object does not run Awake, so
            // no manager wakes while the others are still being added.
            objects[i].SetActive(false);
            ((Behaviour)objects[i].AddComponent(roots[i])).enabled = roots[i] != typeof(GameManager);
        }
        Engine.LoadScene(objects);
        // As GameManager.StartInit does: the data loads, then the tables, then the day's missions.
        Data.Load();
        TableManager.instance.LoadGameTable(() => { Data.CheckNewDailyMission(); Data.Init(); });
    }

    static T Make<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// Walks the path one segment at a time with Transform.Find. For example,
    /// "UpgradeDisable/NeedAmount" finds UpgradeDisable, then NeedAmount under it. A missing
    /// segment leaves t null, so the next Find throws and the test fails.
    /// </summary>
    static GameObject Child(Component c, string path)
    {
        Transform t = c.transform;
        foreach (string name in path.Split('/'))
            t = t.Find(name);
        return t.gameObject;
    }

    /// <summary>
    /// Gives a shop entry built from row productNo of ChestShopProductList, as the shop list itself
    /// would build it.
    /// </summary>
    static UIScrollItem_ChestShopItem ChestShopItem(int productNo)
    {
        UIScrollItem_ChestShopItem item = Make<UIScrollItem_ChestShopItem>();
        item.InitItem(TableManager.instance.ChestShopProductList[productNo]);
        return item;
    }

    [Fact]
    public void UpgradeThatLacksCardsDoesNothing()
    {
        // Gold is plentiful, but only one card is held against the two the panel shows as needed.
        // The upgrade must therefore refuse without spending gold or cards.
        Data.AddGold(1000);
        Data.AddCharacterAmount(1, 1);
        UICharacterUpgradeInfo panel = Make<UICharacterUpgradeInfo>();

        panel.SetInfo(1);
        panel.OnUpgrade();

        UserCharacterInfo ninja = Data.GetCharacterInfo(1);
        Assert.Equal("1 / 2", Child(panel, "UpgradeDisable/NeedAmount").GetComponent<Text>().text);
        Assert.Equal(1, ninja.lv);
        Assert.Equal(1, ninja.amount);
        Assert.Equal(1000, Data.GetGold());
    }

    /// <summary>
    /// What a chest reward card shows: Gold, Gem, Character, Weapon or Skill, and how many.
    /// </summary>
    static string Shown(UIItem_ChestReward card, out int amount)
    {
        // The first active section among the four decides the kind. Gold and Gem share the GoldGem
        // section and are told apart by the name of the first child under Goods.
        string kind = new[] { "GoldGem", "Character", "Weapon", "Skill" }.First(k => Child(card, "roullettItem/" + k).activeSelf);
        // The amount text is read from its second character on, so "x5" yields 5. A rest that is
        // not a number makes int.Parse throw.
        amount = int.Parse(Child(card, "roullettItem/" + kind + "/" + kind + "Amount").GetComponent<Text>().text.Substring(1));
        if (kind == "GoldGem")
            return Child(card, "roullettItem/GoldGem/Goods").transform.GetChild(0).name.StartsWith("Gold") ? "Gold" : "Gem";
        return kind;
    }

    [Fact]
    public void ChestRollFollowsTheWeightsAndGrantsWhatItShows()
    {
        // With 250 chests, each kind's share must fall within 0.04 of its weight. For example,
        // gold must fall between 0.26 and 0.34 of all cards shown.
        const int chests = 250;
        Data.AddChestAmount(2, chests);
        UIScrollItem_ChestShopItem ninjaChest = ChestShopItem(2);
        Dictionary<string, int> shown = new Dictionary<string, int>();
        Dictionary<string, int> picked = new Dictionary<string, int>();
        int cards = 0, amount;

        for (int i = 0; i < chests; i++)
        {
            // Each open lays out a set of reward cards that the scene search then finds, and every
            // card is tallied by what it shows.
            ninjaChest.OnOpenChest();
            List<UIItem_ChestReward> rewards = Engine.Find<UIItem_ChestReward>();
            foreach (UIItem_ChestReward reward in rewards)
            {
                string kind = Shown(reward, out amount);
                shown[kind] = shown.GetValueOrDefault(kind) + 1;
                cards++;
            }
            // One card is picked each time; what it shows is what is granted.
            string pick = Shown(rewards[0], out amount);
            // Amounts are summed per kind and later compared directly with the player's totals,
            // with no starting balance added.
            picked[pick] = picked.GetValueOrDefault(pick) + amount;
            // Only the first card is selected, so the granted totals come from rewards[0] alone.
            rewards[0].OnSelect();
        }

        // Every chest is spent, and each open showed selectCount cards. For example, 250 opens
        // with a selectCount of 3 give 750 cards.
        Assert.Equal(0, Data.GetUserChestInfo(2).amount);
        Assert.Equal(chests * TableManager.instance.GetChestInfo(2).selectCount, cards);
        // Chest 2's weights out of 100: gold 30, gem 10, character cards 20, weapon cards 15, skill cards 25.
        foreach (var weight in new Dictionary<string, double> { { "Gold", .30 }, { "Gem", .10 }, { "Character", .20 }, { "Weapon", .15 }, { "Skill", .25 } })
            Assert.InRange(shown.GetValueOrDefault(weight.Key) / (double)cards, weight.Value - .04, weight.Value + .04);
        // Characters 1 to 3 are fetched and null entries are dropped before their card and weapon
        // amounts are summed.
        List<UserCharacterInfo> ninjas = Enumerable.Range(1, 3).Select(Data.GetCharacterInfo).Where(c => c != null).ToList();
        Assert.Equal(picked.GetValueOrDefault("Gold"), Data.GetGold());
        Assert.Equal(picked.GetValueOrDefault("Gem"), Data.GetGem());
        Assert.Equal(picked.GetValueOrDefault("Character"), ninjas.Sum(c => c.amount));
        Assert.Equal(picked.GetValueOrDefault("Weapon"), ninjas.Sum(c => c.weaponAmount));
        // Skill amounts are summed over skill numbers 1 to 10.
        Assert.Equal(picked.GetValueOrDefault("Skill"), Enumerable.Range(1, 10).Sum(Data.GetSkillAmount));
    }

    [Fact]
    public void NewDayReplacesTheMissions()
    {
        UIPopup_DailyMission popup = Make<UIPopup_DailyMission>();
        UserDailyMissionInfo missions = Data.GetDailyMissionInfo();
        // Every mission gets a record of 5 and step 0 is finished, so a reset must visibly clear
        // both records and states.
        foreach (UserMissionRecord mission in missions.missionInfo)
            Data.UpdateDailyMissionRecord(mission.MissionType, 5);
        Data.finishStepMission(0);
        int today = missions.day;
        // Dating the missions one day back lets SetInfo see the stored day differ from today.
        missions.day = today - 1;

        popup.SetInfo();

        missions = Data.GetDailyMissionInfo();
        Assert.Equal(today, missions.day);
        Assert.Equal(3, missions.missionInfo.Select(m => m.MissionType).Distinct().Count());
        // Each new mission's record plus state must be 0, and the popup's progress reads 0 of 3.
        Assert.All(missions.missionInfo, m => Assert.Equal(0, m.MissionRecord + m.State));
        Assert.Equal("0/3", Child(popup, "Progress/ProgressText").GetComponent<Text>().text);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Data.AddGold(1000);
        // Buying one chest from 1000 gold leaves 200 after the restart, so the 800 spent and the
        // chest must both have been saved.
        ChestShopItem(2).OnBuyChest(1);
        // The sound toggle is saved as sound_off, which is checked after the reload.
        Make<UIPopup_Setting>().OnSound();

        // Restart: the data object goes and PlayerPrefs is read back from its file.
        UnityEngine.Object.Destroy(Data.gameObject);
        // Unity destroys objects at the end of a frame, so a frame is run before the data is
        // loaded again.
        Engine.RunFrame();
        // Assigning the same folder is the step that rereads it. Without it the values still held
        // in memory would be checked instead of the saved ones.
        PlayerPrefs.Folder = PlayerPrefs.Folder;
        Data.Load();

        Assert.Equal(200, Data.GetGold());
        Assert.Equal(1, Data.GetUserChestInfo(2).amount);
        Assert.Equal((int)SoundState.sound_off, Data.GetSoundState());
        Assert.Equal(3, Data.GetDailyMissionInfo().missionInfo.Length);
    }

    [Fact]
    public void BadCloudSaveLeavesTheDataAsItWas()
    {
        Data.AddGold(123);
        // The serialized save string is captured with 123 gold so it can be compared after the
        // failed load.
        string before = Data.GetUserInfoSaveData();
        UIPopup_Setting setting = Make<UIPopup_Setting>();
        setting.OnGooglePlay();
        // The cloud slot is filled with text that is not a save.
        GooglePlayGame.instance.SaveGameData("not a save", result => { });

        setting.OnLoad();
        // Exactly one notice must be open and is confirmed. A single notice then shows language
        // word 475 in English, and the data is unchanged.
        Engine.Find<UIPopup_Notice>().Single().OnOK();

        Assert.Equal(before, Data.GetUserInfoSaveData());
        Assert.Equal(123, Data.GetGold());
        Assert.Equal(TableManager.instance.GetLanguageWord(475, LanguageType.English).Text,
            Child(Engine.Find<UIPopup_Notice>().Single(), "notice").GetComponent<Text>().text);
    }
}
