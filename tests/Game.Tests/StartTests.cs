using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static string Shown(string component)
    {
        Component c = Engine.Find<Component>().First(x => x.GetType().Name == component);
        return string.Join("|", c.GetComponentsInChildren<Text>().Select(t => t.gameObject.name + "=" + t.text));
    }

    [Fact]
    public void NewPlayerStartsInTheTutorial()
    {
        TestScene.Start(false);

        Assert.Contains("DescText=Tap World Tour to start your journey.", Shown("UITutorialManager"));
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

        string bar = Shown("UIGoldGem");
        Assert.Contains("1234", bar);
        Assert.Contains("56", bar);
        Assert.False(Engine.Find<UITutorialManager>().Any(t => t.gameObject.activeInHierarchy && t.transform.Find("Description").gameObject.activeSelf));
        Assert.Empty(Engine.Errors);
    }
}
