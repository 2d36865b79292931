/*
 * Drives lobby flows with TestScene.Do text commands. "click <component> <method>" calls that
 * handler on the first matching object, and "wait <seconds>" lets game time pass. Each test seeds
 * state through UserDataManager, clicks through the pages, and then checks the saved data, the
 * objects on screen and the text shown. Every test ends by asserting that Engine.Errors is empty.
 * The helper methods hold the navigation that several tests share, so a change to the menu order
 * changes them all.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world tour map, buying and upgrading characters, weapon upgrade, skill equip and lobby training,
/// run from a returning player's lobby.
/// </summary>
public class StartLobbyTests
{
    static UserDataManager User { get { return UserDataManager.instance; } }


    /// <summary>
    /// Takes the first T that Engine.Find returns, then the first child Text whose object has the
    /// given name. First throws if no child has that name.
    /// </summary>
    static string Text<T>(string name) where T : Component
    {
        return Engine.Find<T>()[0].GetComponentsInChildren<Text>().First(t => t.gameObject.name == name).text;
    }

    /// <summary>Character select with character 2 (1000 gold) in the middle.</summary>
    static void SelectCharacter2()
    {
        // One step right from the starting character in the scroll view selects character 2. The
        // one-second wait lets the scroll finish before anything reads the selection.
        TestScene.Do("click UILobbyRight OnGameModeBattle");
        TestScene.Do("click UIScrollView_Character OnSelectRight");
        TestScene.Do("wait 1");
    }

    /// <summary>The upgrade page for character 1, reached from character select.</summary>
    static void OpenUpgradePage()
    {
        // Upgrade is pressed from character select without scrolling, so the page opens for the
        // character selected at the start, character 1.
        TestScene.Do("click UILobbyRight OnGameModeBattle");
        TestScene.Do("click UICharacterSelect OnUpgrade");
    }

    /// <summary>Slot 0 training character 1 with 300 gold stored, and its harvest popup open.</summary>
    static void LobbyWithStoredGold()
    {
        TestScene.Lobby();
        // Character 1 is put into slot 0 first, and then 300 gold is added to that slot's store.
        // The 1000 is passed as given.
        User.SetLobbyTrainingCharacter(0, 1);
        User.AddLobbyTrainingSaveAmount(0, RewardType.gold, 300, 1000);
        TestScene.Do("click UIStageSlotInfo OnHarvest");
    }

    [Fact]
    public void WorldTourMapShowsTheRoundsRewardEnemiesAndPlace()
    {
        // Start(true) brings the session up to the lobby of a player who has finished the
        // tutorial.
        TestScene.Start(true);

        TestScene.Do("click UILobbyRight OnGameModeWorldTour");
        // Two steps right move the round list two places, to the round whose place, reward and
        // three enemies the asserts expect.
        TestScene.Do("click UIScrollView_WorldTourRound OnSelectRight");
        TestScene.Do("click UIScrollView_WorldTourRound OnSelectRight");
        TestScene.Do("wait 1");

        Assert.Equal("Castle Town", Text<UILeftWorldTour>("SelectLocationText"));
        Assert.Equal("10", Text<UILeftWorldTour>("RewardAmount"));
        Assert.Equal(3, Engine.Find<UIWorldTourCharacter>().Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ClearThatChangesCityShowsTheCityClearBanner()
    {
        TestScene.Start(true);
        // With the current round set to 2, the second item (#1) in the round list is the round
        // that is played.
        User.SetCurrentWorldTourRoundNo(2);
        TestScene.Do("click UILobbyRight OnGameModeWorldTour");
        TestScene.Do("wait 1");
        TestScene.Do("click UIScrollItem_WorldTourRound#1 OnSelectRound");
        TestScene.Do("click UICharacterSelect OnSelectCharacter");
        TestScene.Do("click UILobbyLeft OnStartPlay");
        TestScene.Do("wait 5");
        // Round 2 is won by attacking; round 3 is in the next city.
        for (int i = 0; i < 150 && !TestScene.IsOpen<UIPopup_GameResult>(); ++i)
        {
            TestScene.Do("click UIPlay OnAttack 0");
            TestScene.Do("wait 0.4");
        }
        // These three seconds let the result popup finish before Exit is clicked.
        TestScene.Do("wait 3");

        TestScene.Do("click UIPopup_GameResult OnExit");

        // A win on round 2 moves the saved round to 3.
        Assert.Equal(3, User.GetCurrentWorldTourRoundNo());
        Assert.True(Engine.Find<UILobbyRight>()[0].transform.Find("CityClear").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PastTheLastRoundTheEnemySlotsAreHidden()
    {
        TestScene.Start(true);
        // Round 4 is set directly, so the map opens with no round left to fight.
        User.SetCurrentWorldTourRoundNo(4);

        TestScene.Do("click UILobbyRight OnGameModeWorldTour");
        TestScene.Do("wait 1");

        Assert.True(TestScene.IsOpen<UILeftWorldTour>());
        Assert.Empty(Engine.Find<UIWorldTourCharacter>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyingACharacterWithGoldUnlocksIt()
    {
        TestScene.Start(true);
        // Exactly the price of character 2 (1000), so the purchase leaves 0 gold.
        User.AddGold(1000);
        SelectCharacter2();
        GameObject buy = Engine.Find<UICharacterSelect>()[0].transform.Find("ButtonBuy").gameObject;
        Assert.True(buy.activeSelf);
        Assert.Equal("1000", Text<UICharacterSelect>("Text_Price"));

        TestScene.Do("click UICharacterSelect OnBuy");

        Assert.False(buy.activeSelf);
        Assert.True(User.IsCharacterUnlock(2));
        Assert.Equal(0, User.GetGold());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooLittleGoldForACharacterOpensTheShop()
    {
        TestScene.Start(true);
        // No gold is added, so the 0 gold balance is below the 1000 price.
        SelectCharacter2();

        TestScene.Do("click UICharacterSelect OnBuy");

        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        Assert.False(User.IsCharacterUnlock(2));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradingACharacterSpendsCardsAndGold()
    {
        TestScene.Start(true);
        // Cards and gold are given as the sum of two steps: 2 cards and 100 gold for level 2, 5
        // cards and 300 gold for level 3. Two upgrades of character 1 use all of them and end at
        // level 3 with 0 cards and 0 gold.
        User.AddCharacterAmount(1, 2 + 5);
        User.AddGold(100 + 300);
        OpenUpgradePage();
        // Character 2 is not owned: its upgrade page spends no gold.
        TestScene.Do("click UILobbyLeft OnBack");
        TestScene.Do("click UIScrollView_Character OnSelectRight");
        TestScene.Do("wait 1");
        TestScene.Do("click UICharacterSelect OnUpgrade");
        TestScene.Do("click UICharacterUpgradeInfo OnUpgrade");
        // The gold is still 400 (100 + 300), so the upgrade click on character 2 spent nothing.
        Assert.Equal(400, User.GetGold());
        TestScene.Do("click UILobbyLeft OnBack");
        // One step left returns the selection to character 1.
        TestScene.Do("click UIScrollView_Character OnSelectLeft");
        TestScene.Do("wait 1");
        TestScene.Do("click UICharacterSelect OnUpgrade");

        TestScene.Do("click UICharacterUpgradeInfo OnUpgrade");
        TestScene.Do("click UICharacterUpgradeInfo OnUpgrade");

        Assert.Equal(3, User.GetCharacterInfo(1).lv);
        Assert.Equal(0, User.GetCharacterInfo(1).amount);
        Assert.Equal(0, User.GetGold());
        Assert.True(TestScene.IsOpen<UIPopup_Upgrade>());
        // Ninja01's prefab: 100 HP at 120 % for level 3, on the page and in the upgrade popup.
        Assert.Contains("CharacterHP=HP : 120", TestScene.Shown("UICharacterInfo"));
        Assert.Contains("characterHP=HP : 120", TestScene.Shown("UIPopup_Upgrade"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooLittleGoldForACharacterUpgradeOpensTheShop()
    {
        TestScene.Start(true);
        // The 2 cards are enough for level 2, but no gold is given, so the click opens the shop
        // instead.
        User.AddCharacterAmount(1, 2);
        OpenUpgradePage();

        TestScene.Do("click UICharacterUpgradeInfo OnUpgrade");

        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        Assert.Equal(1, User.GetCharacterInfo(1).lv);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradingAWeaponSpendsCardsAndGold()
    {
        TestScene.Start(true);
        // Each item gets the cards for level 2, and the gold is 100 for the character plus 100 for
        // the weapon. So the weapon ends at level 2 with 0 cards and 0 gold.
        User.AddWeaponAmount(1, 2);
        User.AddCharacterAmount(1, 2);
        User.AddGold(100 + 100);
        OpenUpgradePage();
        TestScene.Do("click UICharacterUpgradeInfo OnUpgrade");
        // The character's upgrade popup is closed first, so the weapon's upgrade button can be
        // clicked.
        TestScene.Do("click UIPopup_Upgrade OnFinish");

        TestScene.Do("click UIWeaponUpgradePart OnUpgrade");

        Assert.Equal(2, User.GetCharacterInfo(1).weaponLv);
        Assert.Equal(0, User.GetCharacterInfo(1).weaponAmount);
        Assert.Equal(0, User.GetGold());
        Assert.True(TestScene.IsOpen<UIPopup_Upgrade>());
        // Too few cards for level 3: the count shows without the price, and one star for level 2.
        string shown = TestScene.Shown("UIWeaponUpgradePart");
        Assert.Contains("CurrentCount=0/", shown);
        Assert.DoesNotContain("UpgradePrice", shown);
        Assert.Single(Engine.Find<UIWeaponUpgradePart>()[0].GetComponentsInChildren<Image>(), star => star.name.StartsWith("Star"));
        // After the character's popup the weapon's is finished too: the fighter went back to the pool once.
        TestScene.Do("click UIPopup_Upgrade OnFinish");
        Assert.NotSame(NinjaList.instance.GetNinja(1), NinjaList.instance.GetNinja(1));
        // The last level, 3, lights two stars.
        User.AddWeaponAmount(1, 5);
        User.AddGold(300);
        TestScene.Do("click UILobbyLeft OnBack");
        // Back from the upgrade page lands on character select, and Upgrade there reopens the page
        // for character 1.
        TestScene.Do("click UICharacterSelect OnUpgrade");
        TestScene.Do("click UIWeaponUpgradePart OnUpgrade");
        Assert.Equal(3, User.GetCharacterInfo(1).weaponLv);
        Assert.Equal(2, Engine.Find<UIWeaponUpgradePart>()[0].GetComponentsInChildren<Image>().Count(star => star.name.StartsWith("Star")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooLittleGoldForAWeaponUpgradeOpensTheShop()
    {
        TestScene.Start(true);
        // There are weapon cards but no gold, so the weapon upgrade opens the shop and the weapon
        // stays at level 1.
        User.AddWeaponAmount(1, 2);
        OpenUpgradePage();

        TestScene.Do("click UIWeaponUpgradePart OnUpgrade");

        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        Assert.Equal(1, User.GetCharacterInfo(1).weaponLv);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EquippingASkillIsSaved()
    {
        TestScene.Start(true);
        // One card of skill 2 is added, and one step right in the skill list selects it.
        User.AddSkillAmount(2, 1);
        OpenUpgradePage();
        TestScene.Do("click UIScrollView_Skill OnSelectRight");
        TestScene.Do("wait 1");

        TestScene.Do("click UISkillPart OnSelectSkill");
        // The data is reloaded from storage, so the assert checks what was saved and not the copy
        // in memory.
        User.Load();

        Assert.Equal(2, User.GetCharacterInfo(1).skill01);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AssigningACharacterToATrainingSlot()
    {
        TestScene.Lobby();
        // This call gives character 2 an amount of 0 before its weapon is upgraded.
        User.AddCharacterAmount(2, 0);
        // Its weapon at level 3, the last.
        User.UpgradeWeaponLv(2, 0);
        User.UpgradeWeaponLv(2, 0);
        // A visit to character select leaves its character list behind, hidden.
        TestScene.Do("click UILobbyRight OnGameModeBattle");
        TestScene.Do("wait 1");
        TestScene.Do("click UILobbyLeft OnBack");
        // Equip on the slot opens the training character popup, and one step right there selects
        // character 2.
        TestScene.Do("click UIStageSlotInfo OnEquip");
        TestScene.Do("click UIScrollView_Character OnSelectRight");
        TestScene.Do("wait 1");

        TestScene.Do("click UIPopup_TrainingCharacterSelect OnSelect");

        Assert.Equal(2, User.GetLobbyTrainingCharacterInfo(0).characterNo);
        Assert.False(TestScene.IsOpen<UIPopup_TrainingCharacterSelect>());
        // The slot shows two weapon stars for level 3.
        Assert.Equal(2, Engine.Find<UIWeaponInfo>()[0].GetComponentsInChildren<Image>().Count(star => star.name.StartsWith("Star")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyingACharacterWithGemsInTheTrainingPopup()
    {
        TestScene.Lobby();
        // The 100 gems match what the asserts expect the third character to cost, so the purchase
        // leaves 0.
        User.AddGem(100);
        TestScene.Do("click UIStageSlotInfo OnEquip");
        // Two steps right in the training popup select character 3.
        TestScene.Do("click UIScrollView_Character OnSelectRight");
        TestScene.Do("wait 1");
        TestScene.Do("click UIScrollView_Character OnSelectRight");
        TestScene.Do("wait 1");

        TestScene.Do("click UIPopup_TrainingCharacterSelect OnBuy");

        Assert.True(User.IsCharacterUnlock(3));
        Assert.Equal(0, User.GetGem());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HarvestingPaysTheStoredGold()
    {
        LobbyWithStoredGold();

        // The store of 300 gold moves to the balance, and the slot's stored gold returns to 0.
        TestScene.Do("click UIPopup_IdleRewardInfo OnGetReward");
        TestScene.Do("wait 3");

        Assert.Equal(300, User.GetGold());
        Assert.Equal(0, User.GetLobbyTrainingCharacterInfo(0).saveGoldAmount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HarvestingAfterAnAdPaysDouble()
    {
        LobbyWithStoredGold();

        TestScene.Do("click UIPopup_IdleRewardInfo OnGetRewardDouble");
        TestScene.Do("wait 3");

        // The double reward pays 2 × 300 = 600 from the same store.
        Assert.Equal(600, User.GetGold());
        Assert.Empty(Engine.Errors);
    }
}
