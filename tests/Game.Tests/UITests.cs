/*
 * Builds single UI components on bare GameObjects, without the full scene, and calls their methods
 * directly to check skill equipping, ranking paging, the tag-match line-up, training selection and
 * World Tour round choice. Each test loads user data and the managers the component needs through
 * Make, subscribes handlers to UIMessageProcess where messages must reach them, then runs engine
 * frames. Get reads private fields by reflection to reach child objects.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests
{
    /// <summary>
    /// xUnit constructs a new instance for every test, so Reset runs before each one.
    /// </summary>
    public UITests() { TestScene.Reset(); }

    [Fact]
    public void EquippingASkillMovesItOffItsFormerCharacter()
    {
        UserDataManager.instance.Load();
        Make<TableManager>().LoadGameTable(() => { });
        Make<SoundManager>();
        UserDataManager.instance.AddCharacterAmount(2, 0);
        UserDataManager.instance.AddSkillAmount(1, 1);
        // Skill 1 is attached to character 1 first, so equipping it on character 2 must clear
        // character 1's skill01 slot.
        UserDataManager.instance.GetCharacterInfo(1).skill01 = 1;
        UISkillPart part = Make<UISkillPart>();
        part.Init();
        part.SetCurrentCharacter(2);
        UIMessageProcess.instance.AddListener(part.OnMessage);
        // A frame has to run before the equip button is active.
        Engine.RunFrame();
        Assert.True(Get<GameObject>(part, "buttonEquip").activeSelf);

        part.OnSelectSkill();

        Assert.Equal(2, UserDataManager.instance.GetSkillAttachCharacter(1));
        Assert.Equal(0, UserDataManager.instance.GetCharacterInfo(1).skill01);
    }

    [Fact]
    public void RankingPopupAppendsTheNextPageAtTheEndOfTheList()
    {
        UserDataManager.instance.Load();
        Make<GameConfig>();
        RankDataManager server = Make<RankDataManager>();
        for (int i = 0; i < 25; ++i)
            server.RequestSendScore("USER" + i + "KR", 100 - i, r => { });
        UIPopup_Ranking popup = Make<UIPopup_Ranking>();
        UIScrollView_Rank list = Get<UIScrollView_Rank>(popup, "scrollViewRank");
        // Only vertical scrolling is enabled, so paging reacts to the content's y position.
        list.GetComponent<ScrollRect>().horizontal = false;
        list.GetComponent<ScrollRect>().vertical = true;
        popup.InitList();
        popup.ShowRankData();
        Engine.RunFrame();
        Transform rows = list.transform.Find("contentsParent");
        Assert.Equal(20, rows.childCount);

        // The player scrolls the 20th row to the middle.
        rows.localPosition = new Vector3(0f, 19 * 2f, 0f);
        Engine.RunFrame();

        Assert.Equal(25, rows.childCount);
    }

    [Fact]
    public void TagMatchLineUpNeedsTwoPicks()
    {
        UserDataManager.instance.Load();
        UserDataManager.instance.AddCharacterAmount(2, 0);
        Make<TableManager>().LoadGameTable(() => { });
        // GameManager is disabled so its updates don't run; only its game mode is needed.
        Make<GameManager>().enabled = false;
        GameManager.instance.SetGameMode(GameManager.GameMode.Mode_TagMatch);
        Make<TimeManager>();
        Make<GameConfig>();
        Make<UIConfig>();
        Make<UIGoodsList>();
        Make<SoundManager>();
        Make<UIManager>();
        UILobbyLeft lobby = Make<UILobbyLeft>();
        UICharacterSelect select = Make<UICharacterSelect>();
        UIScrollView_Character list = Get<UIScrollView_Character>(select, "CharacterScrollView");
        select.Init();
        UIMessageProcess.instance.AddListener(lobby.OnMessage);
        UIMessageProcess.instance.AddListener(select.OnMessage);
        lobby.ChangePage(UIMain.UIPage.page_CharacterSelect);
        Engine.RunFrame();
        GameObject play = Get<GameObject>(lobby, "Button_StartPlayAvailable");

        select.OnSelectCharacter();
        Assert.False(play.activeSelf);
        list.OnSelectRight();
        // After moving to the next character, one second of frames passes before the second pick.
        Engine.Run(1f);
        select.OnSelectCharacter();

        Assert.True(play.activeSelf);
        Assert.Equal(2, Get<UIScrollView_CharacterReady>(lobby, "CharacterReadyList").GetSelectItemCount());
    }

    [Fact]
    public void TrainingPopupWontPickACharacterAlreadyTraining()
    {
        UserDataManager.instance.Load();
        // Character 1 sits in training slot 0, so the popup's select button must stay hidden for
        // it.
        UserDataManager.instance.SetLobbyTrainingCharacter(0, 1);
        Make<TableManager>().LoadGameTable(() => { });
        UIPopup_TrainingCharacterSelect popup = Make<UIPopup_TrainingCharacterSelect>();
        popup.InitList();
        UIMessageProcess.instance.AddListener(popup.OnMessage);

        Engine.RunFrame();

        Assert.False(Get<GameObject>(popup, "ButtonSelect").activeSelf);
    }

    [Fact]
    public void ChoosingAnOpenWorldTourRoundMovesToItsCharacterSelect()
    {
        UserDataManager.instance.Load();
        Make<TableManager>().LoadGameTable(() => { });
        Make<GameManager>().enabled = false;
        Make<SoundManager>();
        UIManager ui = Make<UIManager>();
        UIScrollView_WorldTourRound list = Make<UIScrollView_WorldTourRound>();
        list.InitList();
        UIScrollItem_WorldTourRound[] rounds = list.GetComponentsInChildren<UIScrollItem_WorldTourRound>();

        // Selecting round 1 leaves the page on page_Main, while round 0 moves to its character
        // select.
        rounds[1].OnSelectRound();
        Assert.Equal(UIMain.UIPage.page_Main, ui.GetCurrentPage);
        rounds[0].OnSelectRound();

        Assert.Equal(UIMain.UIPage.page_WorldTourCharacterSelect, ui.GetCurrentPage);
    }

    static T Make<T>() where T : Component
    {
        // Creates a new GameObject named after the type and adds T to it.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static T Get<T>(object target, string field)
    {
        // Reads a non-public instance field; GetField returns null for an unknown name, so a
        // misspelt field throws a NullReferenceException.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
