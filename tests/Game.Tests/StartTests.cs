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
        Scene.Build();
        Engine.Run(2f);

        string bar = TestScene.Shown("UIGoldGem");
        Assert.Contains("1234", bar);
        Assert.Contains("56", bar);
        Assert.DoesNotContain(Engine.Find<UITutorialManager>(), t => t.transform.Find("Description").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
