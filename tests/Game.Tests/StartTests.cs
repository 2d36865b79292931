/*
 * Checks the scene a player first sees: the tutorial for a new player, and the lobby header and
 * rank for a player who has finished it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerStartsInTheTutorial()
    {
        TestScene.Start(false);

        Assert.Contains("DescText=Tap World Tour to start your journey.", TestScene.Shown("UITutorialManager"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReturningPlayerSeesTheLobbyWithGoldGemsAndRank()
    {
        TestScene.Reset();
        UserDataManager.instance.SetTutorialFinish();
        UserDataManager.instance.AddGold(1234);
        UserDataManager.instance.AddGem(56);
        UserDataManager.instance.SetUserKey("12345KR");
        Scene.Build();
        // The ranking server knows the player second of two this season.
        RankDataManager.instance.RequestSendScore("99999US_Rival", 50, r => { });
        RankDataManager.instance.RequestSendScore(UserDataManager.instance.GetFullUserKey(), 30, r => { });
        Engine.Run(2f);
        // The new-season and daily-mission popups closed, the lobby's header shows the rank points too.
        TestScene.Do("key Escape");
        TestScene.Do("key Escape");

        string bar = TestScene.Shown("UIGoldGem");
        Assert.Contains("1234", bar);
        Assert.Contains("56", bar);
        Assert.Contains("Text_RankPoint=30", bar);
        Assert.Contains("MyRankText=#2", TestScene.Shown("UILobbyLeft"));
        // No tutorial description is active, confirming that SetTutorialFinish skipped the
        // tutorial.
        Assert.DoesNotContain(Engine.Find<UITutorialManager>(), t => t.transform.Find("Description").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
