/*
 * Covers session events from start to quit, using TestScene commands such as key, pause, resume,
 * answer and offline. Some tests send Console output to a StringWriter so they can count the
 * notification lines. Dispose puts the original writer back after every test, so later tests write
 * to the real console again. Two tests reset the scene, set state by hand and then rebuild with
 * Scene.Build and Engine.Run, to check what a fresh startup does.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Session jobs from the start, by typed commands: ranking identity, new season, pause and exit,
/// reminders, back key, ranking, nickname, reset.
/// </summary>
public class StartSessionTests : IDisposable
{
    static UserDataManager Data { get { return UserDataManager.instance; } }

    /// <summary>
    /// Captured when the instance is built, before any test changes it, so Dispose can restore it.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public void Dispose() { Console.SetOut(console); }

    [Fact]
    public void ReturningPlayerWithoutAKeyIsRegisteredAndNamed()
    {
        TestScene.Start(true);

        // At startup the returning player is registered with a key that is not empty and is given
        // the name Player1.
        Assert.NotEqual("", Data.GetUserKey());
        Assert.Equal("Player1", Data.GetNickName());
        Assert.Contains("NickNameText=Player1", TestScene.Shown("UILobbyLeft"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OfflinePlayerGetsAKeyButNoName()
    {
        TestScene.Reset();
        // Offline is set after Reset and before Scene.Build, so the whole startup runs without the
        // server.
        Engine.Offline = true;
        Data.SetTutorialFinish();
        Scene.Build();
        Engine.Run(2f);

        Assert.EndsWith("HS", Data.GetUserKey());
        // A freshly built UserData holds the default name, so the asserts show that no name was
        // given.
        Assert.Equal(new UserData().nickName, Data.GetNickName());
    }

    [Fact]
    public void NewSeasonNoticeShowsOncePerSeason()
    {
        TestScene.Start(true);
        // The first Escape closes the daily mission popup, leaving the new-season notice on top.
        // Its rank shows "-".
        TestScene.Do("key Escape");
        Assert.Equal("TxtRank=-", TestScene.Shown("UIPopup_NewSeason"));
        TestScene.Do("click UIPopup_NewSeason OnOK");
        Assert.Empty(Engine.Find<UIPopup_NewSeason>());

        // The saved season number is kept through Reset, so the rebuilt session sees that this
        // season's notice was already shown.
        int season = PlayerPrefs.GetInt("CurrentRankSeasonNo");
        TestScene.Reset();
        PlayerPrefs.SetInt("CurrentRankSeasonNo", season);
        Data.SetTutorialFinish();
        Scene.Build();
        Engine.Run(2f);

        Assert.Empty(Engine.Find<UIPopup_NewSeason>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseKeepsTheTimeAndResumePaysTheTrainingSlots()
    {
        TestScene.Lobby();
        Data.SetLobbyTrainingCharacter(0, 1);
        TestScene.Do("pause");
        // Pause writes the logout time, and the assert allows a gap of 0 to 2 seconds.
        Assert.InRange(TimeManager.instance.GetCurrentTime() - Data.GetLogoutTime(), 0, 2);

        // An hour away: 0.05 gold and 0.001 gems a second in slot 1.
        Data.SetLogoutTime(TimeManager.instance.GetCurrentTime() - 3600);
        TestScene.Do("resume");

        // For 3600 seconds away, 3600 × 0.05 = 180 gold, and 3600 × 0.001 = 3.6 gems, which is
        // stored as 3. Resume also sets the logout time back to 0.
        Assert.Equal(new[] { 180, 3, 0 }, new[] { Data.GetLobbyTrainingCharacterInfo(0).saveGoldAmount, Data.GetLobbyTrainingCharacterInfo(0).saveGemAmount, Data.GetLogoutTime() });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseSchedulesRemindersAndResumeCancelsThem()
    {
        TestScene.Lobby();
        StringWriter log = new StringWriter();
        Console.SetOut(log);

        TestScene.Do("pause");
        TestScene.Do("resume");

        string[] lines = log.ToString().Split('\n');
        // Pause schedules 5 challenge reminders and 2 weekend reminders. Resume then reports 7
        // cancelled, one for each.
        Assert.Equal(5, lines.Count(l => l.Contains("Challenge time! Come back and win a battle.")));
        Assert.Equal(2, lines.Count(l => l.Contains("The weekend reward ends soon.")));
        Assert.Contains(lines, l => l.StartsWith("Notifications cancelled: 7"));
    }

    [Fact]
    public void NoRemindersWhenNotificationsAreOff()
    {
        TestScene.Lobby();
        TestScene.Do("click UIPopupManager OpenPopup_Setting");
        // The settings toggle turns notifications off before the pause, so no scheduling line
        // should be logged.
        TestScene.Do("click UIPopup_Setting OnNotification");
        StringWriter log = new StringWriter();
        Console.SetOut(log);

        TestScene.Do("pause");

        Assert.DoesNotContain("Notification in", log.ToString());
    }

    [Fact]
    public void BackKeyClosesTheTopPopupThenStepsBackAPage()
    {
        TestScene.Start(true);

        TestScene.Do("key Escape");
        Assert.Empty(Engine.Find<UIPopup_DailyMission>());
        Assert.Single(Engine.Find<UIPopup_NewSeason>());

        // The second Escape closes the season notice. The world tour page is then opened, and the
        // third Escape returns to the main page.
        TestScene.Do("key Escape");
        TestScene.Do("click UILobbyRight OnGameModeWorldTour");
        TestScene.Do("key Escape");

        Assert.Empty(Engine.Find<UIPopup_NewSeason>());
        Assert.Equal(UIMain.UIPage.page_Main, UIManager.instance.GetCurrentPage);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeyWithNothingToCloseAsksAndYesQuitsHalfASecondLater()
    {
        TestScene.Lobby();
        // With no popup open, Escape asks whether to quit. The "no" answer keeps the game running,
        // and the second Escape asks again.
        TestScene.Do("key Escape");
        TestScene.Do("answer no");
        TestScene.Do("key Escape");
        TestScene.Do("answer yes");

        // The quit is requested between 0.4 and 0.6 seconds after "yes", and the logout time has
        // been saved by then.
        TestScene.Do("wait 0.4");
        Assert.False(Engine.QuitRequested);
        TestScene.Do("wait 0.2");
        Assert.True(Engine.QuitRequested);
        Assert.NotEqual(0, Data.GetLogoutTime());
    }

    [Fact]
    public void RankingShowsMyRowAndTheList()
    {
        TestScene.Lobby();
        // A score of 30 is sent first, so the player has a row in the ranking. The callback does
        // nothing.
        RankDataManager.instance.RequestSendScore(Data.GetFullUserKey(), 30, r => { });

        TestScene.Do("click UILobbyLeft OpenRanking");

        // My row, then the list's first row.
        Assert.Equal(3, TestScene.Shown("UIPopup_Ranking").Split("RankText=#1|NameText=Player1|").Length);
        // The rank points each mode gives, a tag match row a team size.
        Assert.Contains("BattleModeScore=+10|WorldBattleModeScore=+20|Score=+20|Score=+30", TestScene.Shown("UIPopup_Ranking"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RankingOfflineShowsNotice430()
    {
        TestScene.Lobby();
        TestScene.Do("offline");

        TestScene.Do("click UILobbyLeft OpenRanking");

        // The notice text is language word 430 in English, and no ranking popup opens.
        Assert.Equal("notice=" + TableManager.instance.GetLanguageWord(430, LanguageType.English).Text, TestScene.Shown("UIPopup_Notice"));
        Assert.Empty(Engine.Find<UIPopup_Ranking>());
    }

    [Fact]
    public void NicknameChangesOnceAndSymbolsAreNotTyped()
    {
        TestScene.Lobby();
        TestScene.Do("click UILobbyLeft OpenChangeNickName");
        // The "!" is not typed into the field, so the field holds "New" and the saved name becomes
        // Player1New.
        TestScene.Do("click InputField Type N!ew");

        TestScene.Do("click UIPopup_ChangeNickName OnOK");

        Assert.Equal("Player1New", Data.GetNickName());
        Assert.Contains("NickNameText=Player1New", TestScene.Shown("UILobbyLeft"));
        // After one change, ChangeNickNameEnable returns false.
        Assert.False(Data.ChangeNickNameEnable());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooLongNicknameIsRefusedAndThePopupStaysOpen()
    {
        TestScene.Lobby();
        TestScene.Do("click UILobbyLeft OpenChangeNickName");
        TestScene.Do("click InputField Type ABCDEFGH");

        // The name is refused, so the popup stays open and the saved name is still Player1.
        TestScene.Do("click UIPopup_ChangeNickName OnOK");

        Assert.Single(Engine.Find<UIPopup_ChangeNickName>());
        Assert.Equal("Player1", Data.GetNickName());
    }

    [Fact]
    public void ResetDataStartsOverAsANewPlayer()
    {
        TestScene.Lobby();
        Data.AddGold(500);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");

        TestScene.Do("click UIPopup_Setting OnReset");
        // The data is reloaded from storage, so the asserts check the saved reset. Gold is 0, the
        // tutorial is not finished and the key is cleared.
        Data.Load();

        Assert.Equal(0, Data.GetGold());
        Assert.False(Data.GetTutorialFinish());
        Assert.Equal("", Data.GetUserKey());
        Assert.Empty(Engine.Errors);
    }
}
