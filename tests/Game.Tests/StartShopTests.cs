/*
 * Opens the chest shop from a returning player's lobby and checks chest purchases and openings,
 * the free and ad chests, card purchases and refreshes, the gold shop, remove-ads and restore.
 * OpenChestShop starts the lobby and seeds UnityEngine.Random with 3, so the offered cards and
 * rewards repeat from run to run. It then switches to the requested tab, after which tests seed
 * currency through UserDataManager and click items by index. A shortfall in gold or gems is
 * expected to open UIPopup_Shop without charging anything, and offline ad or purchase attempts
 * show the network notice.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The chest and card shop, the gold/gem shop, remove ads and restore, run from a returning player's lobby.
/// </summary>
public class StartShopTests
{
    static UserDataManager User { get { return UserDataManager.instance; } }


    /// <summary>
    /// Reads the label of the first notice popup, so the English text can be compared directly.
    /// </summary>
    static string Notice() { return Engine.Find<UIPopup_Notice>()[0].transform.Find("notice").GetComponent<Text>().text; }

    /// <summary>
    /// Counts the reward tiles whose selectComplete marker is active, which is how a pick shows on
    /// a tile.
    /// </summary>
    static int Picked() { return Engine.Find<UIItem_ChestReward>().Count(r => r.transform.Find("selectComplete").gameObject.activeSelf); }

    /// <summary>
    /// Joins name=text for every label under tile n, in hierarchy order, for an exact string
    /// comparison.
    /// </summary>
    static string Tile(int n) { return string.Join("|", Engine.Find<UIItem_ChestReward>()[n].GetComponentsInChildren<Text>().Select(t => t.name + "=" + t.text)); }

    /// <summary>The returning player's lobby with the chest shop open on its chest tab, or its card tab if asked; the dice seeded.</summary>
    static void OpenChestShop(bool cards = false)
    {
        TestScene.Start(true);
        // Seeding after Start and before the shop opens fixes which rewards and cards appear;
        // tests that reseed do so right before the roll they check.
        Random.InitState(3);
        TestScene.Do("click UILobbyLeft OpenChestShop");
        TestScene.Do(cards ? "click UIPopup_ChestShop OnCard" : "click UIPopup_ChestShop OnChest");
    }

    [Fact]
    public void BuyingChestsWithGemsAddsThemToStock()
    {
        OpenChestShop();
        User.AddGem(100);

        // Starting from 100 gems, the purchase leaves 40, so 60 are spent, and chest 2's stock
        // reads 3.
        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnBuyChest 2");

        Assert.Equal(3, User.GetUserChestInfo(2).amount);
        Assert.Equal(40, User.GetGem());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooLittleGoldForAChestOpensTheShop()
    {
        OpenChestShop();
        // 799 is one below the chest's price of 800: the click opens the gold shop, creates no
        // chest record and charges nothing.
        User.AddGold(799);

        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnBuyChest 1");

        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        Assert.Null(User.GetUserChestInfo(2));
        Assert.Equal(799, User.GetGold());
        // At exactly its price of 800 the chest is bought.
        User.AddGold(1);
        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnBuyChest 1");
        Assert.Equal(1, User.GetUserChestInfo(2).amount);
        Assert.Equal(0, User.GetGold());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OwnedChestOpensForItsPicksAndOneMoreByAd()
    {
        OpenChestShop();
        User.AddChestAmount(2, 2);
        // Character 1 at its top level, 3, with 4 cards.
        User.AddCharacterAmount(1, 2 + 5 + 4);
        User.UpgradeCharacterLv(1, 2);
        User.UpgradeCharacterLv(1, 5);
        TestScene.Do("click UIPopup_ChestShop OnChest");

        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnOpenChest");
        Assert.Equal("CharacterAmount=x3|currentAmount=4/MAX", Tile(7));
        TestScene.Do("click UIItem_ChestReward#0 OnSelect");
        TestScene.Do("click UIItem_ChestReward#1 OnSelect");
        TestScene.Do("click UIItem_ChestReward#2 OnSelect");
        // Three selects yield only two picks; the ad then grants one more, bringing the total to
        // three.
        Assert.Equal(2, Picked());
        // The save string is captured before the ad, so the later NotEqual shows that the saved
        // state changed.
        string before = User.GetUserInfoSaveData();
        TestScene.Do("click UIPopup_ChestOpen2 OnShowAds");
        TestScene.Do("wait 1");
        TestScene.Do("click UIItem_ChestReward#2 OnSelect");
        TestScene.Do("click UIItem_ChestReward#3 OnSelect");

        Assert.Equal(3, Picked());
        Assert.NotEqual(before, User.GetUserInfoSaveData());
        // Opening spent one of the two owned chests; after two more seconds the result popup
        // closes by itself, back to the chest shop.
        Assert.Equal(1, User.GetUserChestInfo(2).amount);
        TestScene.Do("wait 2");
        Assert.False(TestScene.IsOpen<UIPopup_ChestOpen2>());
        Assert.True(TestScene.IsOpen<UIPopup_ChestShop>());
        // The next chest, its dice set to put a new skill on that tile, shows it below MAX and counted from 0.
        Random.InitState(7);
        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnOpenChest");
        Assert.Equal("SkillAmount=x1|currentAmount=0 / 0", Tile(7));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FreeChestOpensOnceThenTheAdChestWhileItsTimerRuns()
    {
        OpenChestShop();
        int now = TimeManager.instance.GetCurrentTime();

        TestScene.Do("click UIScrollItem_ChestShopItem#0 OnOpenFreeChest");
        Assert.True(TestScene.IsOpen<UIPopup_ChestOpen2>());
        // Opening the free chest sets ShopChestRefreshTime to a time between the readings taken
        // before and after the click.
        Assert.InRange(User.ShopChestRefreshTime, now, TimeManager.instance.GetCurrentTime());
        TestScene.Do("click UIPopup_ChestOpen2 OnClose");
        // While that timer runs, a second free opening is refused; the ad variant opens once after
        // its one-second ad and is then refused too.
        TestScene.Do("click UIScrollItem_ChestShopItem#0 OnOpenFreeChest");
        Assert.False(TestScene.IsOpen<UIPopup_ChestOpen2>());
        TestScene.Do("click UIScrollItem_ChestShopItem#0 OnOpenFreeChestAds");
        TestScene.Do("wait 1");

        Assert.True(TestScene.IsOpen<UIPopup_ChestOpen2>());
        // One ad chest while the timer runs.
        TestScene.Do("click UIPopup_ChestOpen2 OnClose");
        TestScene.Do("click UIScrollItem_ChestShopItem#0 OnOpenFreeChestAds");
        TestScene.Do("wait 1");
        Assert.False(TestScene.IsOpen<UIPopup_ChestOpen2>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AdChestOfflineShowsNotice430()
    {
        OpenChestShop();
        TestScene.Do("offline");

        TestScene.Do("click UIScrollItem_ChestShopItem#0 OnOpenFreeChestAds");

        Assert.Equal("No network connection.", Notice());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyingACardPaysItsPriceAndMarksItBought()
    {
        OpenChestShop(true);
        User.AddGold(1000);
        User.AddGem(100);
        // The product number is read from the second card tile, so the price comes from the table
        // rather than a constant.
        int product = Engine.Find<UIScrollItem_ChestShopItem>()[1].GetProductNo();
        TableChestShopInfo card = TableManager.instance.ChestShopProductList[product];

        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnBuyCard");

        Assert.Equal(1, User.GetShopCardState(product));
        // 1000 gold plus 100 gems make 1100; the sum is compared so the check holds whichever
        // currency Price1 is charged in.
        Assert.Equal(1100 - card.Price1, User.GetGold() + User.GetGem());
        Assert.True(TestScene.IsOpen<UIPopup_BuyCardItem>());
        // The dice offer a skill that no character holds: once its cards fly, the count shown is the saved one.
        Assert.True(card.ItemType == GameObjectType.skill && User.GetSkillAttachCharacter(card.Item) == -1);
        TestScene.Do("wait 3");
        Assert.Contains("onlySkillUpgradeAmount=" + User.GetSkillAmount(card.Item) + "/", TestScene.Shown("UIPopup_BuyCardItem"));
        // The bought card shows no price.
        TestScene.Do("click UIPopup_BuyCardItem OnFinish");
        // After OnFinish the tile has no label whose name starts with inventoryBuyPrice, which is
        // how a bought card shows.
        Assert.DoesNotContain(Engine.Find<UIScrollItem_ChestShopItem>()[1].GetComponentsInChildren<Text>(), text => text.name.StartsWith("inventoryBuyPrice"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooLittleCurrencyForACardOpensTheShop()
    {
        OpenChestShop(true);
        int product = Engine.Find<UIScrollItem_ChestShopItem>()[1].GetProductNo();

        // With no gold or gems, the click opens the shop and the card state stays 0.
        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnBuyCard");

        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        Assert.Equal(0, User.GetShopCardState(product));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FreeCardComesAfterAnAd()
    {
        OpenChestShop(true);
        int product = Engine.Find<UIScrollItem_ChestShopItem>()[0].GetProductNo();

        // Tile 0 is the free card; its ad completes within the one-second wait, and its state then
        // becomes 1.
        TestScene.Do("click UIScrollItem_ChestShopItem#0 OnOpenFreeChestAds");
        TestScene.Do("wait 1");

        Assert.Equal(1, User.GetShopCardState(product));
        Assert.True(TestScene.IsOpen<UIPopup_BuyCardItem>());
        // The free weapon card shows its fighter, the next card (a skill no one holds) none: the fighter goes back to the pool once.
        User.AddGem(100);
        TestScene.Do("click UIPopup_BuyCardItem OnFinish");
        TestScene.Do("click UIScrollItem_ChestShopItem#1 OnBuyCard");
        TestScene.Do("click UIPopup_BuyCardItem OnFinish");
        // Two consecutive GetNinja(1) calls returning different objects is how this test observes
        // the pool after both cards close.
        Assert.NotSame(NinjaList.instance.GetNinja(1), NinjaList.instance.GetNinja(1));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CardRefreshSpendsGemsForANewOffer()
    {
        OpenChestShop(true);
        User.AddGem(100);
        // One card is marked bought first, so the refresh can be seen resetting every state to 0.
        User.SetShopCardState(User.GetShopCardList()[1].cardNo, 1);

        TestScene.Do("click UIPopup_ChestShop OnRefershCard");
        TestScene.Do("click UIPopup_CardRefresh OnRefreshNow");

        Assert.Equal(100 - GameConfig.instance.GetCardRefershGemAmount, User.GetGem());
        Assert.All(User.GetShopCardList(), c => Assert.Equal(0, c.state));
        Assert.False(TestScene.IsOpen<UIPopup_CardRefresh>());
        // One countdown runs: ten seconds later about six hours less ten seconds are left.
        TestScene.Do("wait 10");
        // Six hours is 21600 seconds; ten seconds later 21590 remain, which is 05:59:50, and 48 or
        // 49 are allowed for frame timing.
        Assert.Matches("cardRefreshRemainTime=Refresh in 05:59:(48|49|50)", TestScene.Shown("UIPopup_ChestShop"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooFewGemsForACardRefreshOpensTheShop()
    {
        OpenChestShop(true);

        TestScene.Do("click UIPopup_ChestShop OnRefershCard");
        TestScene.Do("click UIPopup_CardRefresh OnRefreshNow");

        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        // When gems are short, the shop opens on top while the refresh popup stays open.
        Assert.True(TestScene.IsOpen<UIPopup_CardRefresh>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ProbabilitiesPopupOpensAndTheBackKeyClosesIt()
    {
        TestScene.Start(true);
        // The popup is a child of UIPopupManager, fetched before it opens, so its activeSelf can
        // be checked directly.
        GameObject popup = Engine.Find<UIPopupManager>()[0].transform.Find("Pop_Probabilities").gameObject;

        TestScene.Do("click UIPopupManager OpenPopup_Probabilities");
        Assert.True(popup.activeSelf);
        TestScene.Do("key Escape");

        Assert.False(popup.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GoldShopFromTheHeaderSellsGoldForGems()
    {
        TestScene.Start(true);
        User.AddGem(100);
        // The two Escapes close the popups shown on entering the lobby before the header button is
        // used.
        TestScene.Do("key Escape");
        TestScene.Do("key Escape");

        TestScene.Do("click UIGoldGem OnOpenGoldPopup");
        Assert.Equal(2, Engine.Find<UIScrollItem_ShopItem>().Count);
        TestScene.Do("click UIScrollItem_ShopItem#0 OnBuy");

        // The first gold offer spends 20 of the 100 gems for 1000 gold.
        Assert.Equal(1000, User.GetGold());
        Assert.Equal(80, User.GetGem());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RemoveAdsAnsweredUnpaidChangesNothing()
    {
        OpenChestShop();

        TestScene.Do("click UIScrollItem_ChestShopItem#2 OnBuyNonConsume");
        // Opening the remove-ads popup and answering OnBuy unpaid leaves the state at 0 and both
        // currencies at 0.
        TestScene.Do("click UIPopupManager OpenPopup_NoAds");
        TestScene.Do("click UIPopup_NoAds OnBuy");

        Assert.Equal(0, User.GetBuyRemoveAdsState());
        Assert.Equal(0, User.GetGem());
        Assert.Equal(0, User.GetGold());
        Assert.True(TestScene.IsOpen<UIScrollItem_ChestShopItem>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RemoveAdsOfflineShowsNotice430()
    {
        OpenChestShop();
        TestScene.Do("offline");

        TestScene.Do("click UIScrollItem_ChestShopItem#2 OnBuyNonConsume");

        Assert.Equal("No network connection.", Notice());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RestoreShowsNotice51()
    {
        TestScene.Start(true);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");

        // Restore shows its notice without granting remove-ads.
        TestScene.Do("click UIPopup_Setting OnInAppRestore");

        Assert.Equal("Purchases restored.", Notice());
        Assert.Equal(0, User.GetBuyRemoveAdsState());
        Assert.Empty(Engine.Errors);
    }
}
