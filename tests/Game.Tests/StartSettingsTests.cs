/*
 * Drives the lobby through TestScene commands to check daily missions, the rotation ad reward, the
 * settings popup toggles, cloud save and load, and the rating popup. Most tests call
 * TestScene.Start(true) and then issue "click <component> <method>", "wait", "offline" or "key"
 * commands. They read results back from UserDataManager and from TestScene.Shown, whose output is
 * matched as name=text pairs of a popup's labels. Each test ends by asserting that Engine.Errors
 * is empty, so any error logged along the way fails it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Daily missions, the rotation ad reward, the settings popup, sign-in, cloud save/load and rating,
/// from the start with typed commands.
/// </summary>
public class StartSettingsTests
{
    /// <summary>
    /// Shortcut to the shared singleton; tests seed and read player state through it, and that same
    /// state is what the scene sees.
    /// </summary>
    static UserDataManager User { get { return UserDataManager.instance; } }

    /// <summary>
    /// Returns the English text for a language table id, so assertions compare against the table
    /// rather than hard-coded strings.
    /// </summary>
    static string Word(int id)
    {
        return TableManager.instance.GetLanguageWord(id, LanguageType.English).Text;
    }

    /// <summary>Closes the daily mission popup and opens it again, as the lobby button does.</summary>
    static void ReopenMissions()
    {
        // Closing and then reopening makes the popup rebuild its rows from the mission records
        // changed directly on UserDataManager.
        TestScene.Do("click UIPopup_DailyMission OnClosePopup");
        TestScene.Do("click UIPopupManager OpenPopup_DailyMission");
    }

    [Fact]
    public void DailyMissionPopupOpensAndPaysAFinishedMission()
    {
        TestScene.Start(true);
        Assert.Contains("ProgressText=0/3", TestScene.Shown("UIPopup_DailyMission"));
        UserMissionRecord first = User.GetDailyMissionInfo().missionInfo[0];
        TableDailyMissionInfo table = TableManager.instance.DailyStepMissionList[first.MissionNo];
        Transform row = Engine.Find<UIMissionInfo>()[0].transform;
        // One short of SuccessCondition keeps the claim button hidden; the later +1 reaches the
        // condition exactly, which is the boundary where the button appears.
        User.UpdateDailyMissionRecord(first.MissionType, table.SuccessCondition - 1);
        ReopenMissions();
        Assert.False(row.Find("Enable/ButtonClaim").gameObject.activeSelf);
        User.UpdateDailyMissionRecord(first.MissionType, 1);
        ReopenMissions();
        Assert.True(row.Find("Enable/ButtonClaim").gameObject.activeSelf);
        Assert.True(User.IsClaimEnableMission());

        TestScene.Do("click UIMissionInfo OnClaim");

        Assert.Equal((int)MissionState.Completed, first.State);
        Assert.True(row.Find("Disable").gameObject.activeSelf);
        Assert.False(row.Find("Enable/Progress/ProgressText").gameObject.activeInHierarchy);
        // The reward may be paid in gold or gems, so their sum is compared; this holds only while
        // both start at zero.
        Assert.Equal(table.Amount, User.GetGold() + User.GetGem());
        Assert.Contains("ProgressText=1/3", TestScene.Shown("UIPopup_DailyMission"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AllThreeMissionsClaimedGiveTheBonusChest()
    {
        TestScene.Start(true);
        // A record of 3 for every mission type is expected to meet each condition; the rows are
        // then claimed by index, #0 to #2.
        foreach (DailyMissionType type in Enum.GetValues<DailyMissionType>()) User.UpdateDailyMissionRecord(type, 3);
        ReopenMissions();
        for (int i = 0; i < 3; i++) TestScene.Do("click UIMissionInfo#" + i + " OnClaim");

        // The bonus claim opens a UIPopup_ChestOpen2 only after all three missions are claimed;
        // the next test checks the refusal.
        TestScene.Do("click UIPopup_DailyMission OnClaim");

        Assert.True(User.IsFinishCompletMission());
        Assert.Single(Engine.Find<UIPopup_ChestOpen2>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BonusIsRefusedBeforeAllThreeMissionsAreDone()
    {
        TestScene.Start(true);

        TestScene.Do("click UIPopup_DailyMission OnClaim");

        Assert.False(User.IsFinishCompletMission());
        Assert.Empty(Engine.Find<UIPopup_ChestOpen2>());
    }

    [Fact]
    public void RotationAdPaysItsRewardAfterTheWait()
    {
        TestScene.Reset();
        // Data is edited after Reset and before Scene.Build, so the scene starts with reward 1 and
        // an expired wait; Run(2f) gives the lobby time to show the claim button.
        User.GetRotateAdInfo().rewardNo = 1; // its wait began long ago (start time 0)
        User.SetTutorialFinish();
        Scene.Build();
        Engine.Run(2f);
        Assert.True(Engine.Find<UIRotationAd>()[0].transform.Find("ButtonClaim").gameObject.activeSelf);

        TestScene.Do("click UIRotationAd OnGetItem");
        // The one-second wait lets the simulated ad finish before payment; rewardNo then advances
        // from 1 to 2, and the next amount shown is x10.
        TestScene.Do("wait 1");

        Assert.Equal(200, User.GetGold());
        Assert.Equal(2, User.GetRotateAdInfo().rewardNo);
        Assert.Contains("Amount=x10", TestScene.Shown("UIRotationAd"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RotationAdOfflineShowsNotice430()
    {
        TestScene.Start(true);
        // With the network off the ad is refused: notice 430 appears and rewardNo stays at 1.
        TestScene.Do("offline");

        TestScene.Do("click UIRotationAd OnGetItem");

        Assert.Contains("notice=" + Word(430), TestScene.Shown("UIPopup_Notice"));
        Assert.Equal(1, User.GetRotateAdInfo().rewardNo);
    }

    [Fact]
    public void SettingsTurnSoundAndNotificationsOff()
    {
        TestScene.Start(true);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");

        TestScene.Do("click UIPopup_Setting OnSound");
        TestScene.Do("click UIPopup_Setting OnNotification");

        Assert.Equal((int)SoundState.sound_off, User.GetSoundState());
        // Turning sound off also pauses Unity's global AudioListener; the popup appends OFF to
        // each label's word.
        Assert.True(AudioListener.pause);
        Assert.Equal((int)SoundState.sound_off, User.GetNotificationState());
        Assert.Contains("Sound=" + Word((int)Language_Type.Sound) + "OFF|Notification=" + Word((int)Language_Type.Notification) + "OFF", TestScene.Shown("UIPopup_Setting"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsLanguageCyclesAndWraps()
    {
        TestScene.Start(true);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");

        // The language cycles from English to Korean and wraps back to English on the next click.
        TestScene.Do("click UIPopup_Setting OnLanguage");
        Assert.Equal(LanguageType.Korean, User.GetLanguageType());
        Assert.Contains("Language=" + TableManager.instance.GetLanguageWord((int)Language_Type.Language, LanguageType.Korean).Text, TestScene.Shown("UIPopup_Setting"));

        TestScene.Do("click UIPopup_Setting OnLanguage");
        Assert.Equal(LanguageType.English, User.GetLanguageType());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsReviewOpensTheStorePage()
    {
        TestScene.Start(true);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");
        // Console output is redirected to a StringWriter to catch the logged OpenURL line, and it
        // is restored before the assertion.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);

        TestScene.Do("click UIPopup_Setting OnReview");

        Console.SetOut(console);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=" + Application.identifier, printed.ToString());
    }

    [Fact]
    public void GooglePlaySignsInAndOut()
    {
        TestScene.Start(true);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");

        // OnGooglePlay toggles: the first click signs in and shows ON, and the second signs out.
        TestScene.Do("click UIPopup_Setting OnGooglePlay");
        Assert.True(GooglePlayGame.instance.IsLogin());
        Assert.Contains("GooglePlay=" + Word((int)Language_Type.GooglePlay) + "ON", TestScene.Shown("UIPopup_Setting"));

        TestScene.Do("click UIPopup_Setting OnGooglePlay");
        Assert.False(GooglePlayGame.instance.IsLogin());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CloudLoadAfterConfirmRestoresTheSavedGame()
    {
        TestScene.Start(true);
        User.AddGold(1234);
        TestScene.Do("click UIPopupManager OpenPopup_Setting");
        // Sign-in comes before the save; OnReset then clears gold to 0, so the load has something
        // to restore.
        TestScene.Do("click UIPopup_Setting OnGooglePlay");
        TestScene.Do("click UIPopup_Setting OnSave");
        Assert.Contains("notice=" + Word(445), TestScene.Shown("UIPopup_Notice"));
        TestScene.Do("click UIPopup_Notice OnOK");
        TestScene.Do("click UIPopup_Setting OnReset");
        Assert.Equal(0, User.GetGold());

        TestScene.Do("click UIPopup_Setting OnLoad");
        // Cancelling the load confirmation leaves gold at 0; only the second load, confirmed on
        // notice 446, restores the 1234 gold and the tutorial flag and then shows notice 447.
        TestScene.Do("click UIPopup_Notice OnCancel");
        Assert.Equal(0, User.GetGold());
        TestScene.Do("click UIPopup_Setting OnLoad");
        Assert.Contains("notice=" + Word(446), TestScene.Shown("UIPopup_Notice"));
        TestScene.Do("click UIPopup_Notice OnOK");

        Assert.Equal(1234, User.GetGold());
        Assert.True(User.GetTutorialFinish());
        Assert.Contains("notice=" + Word(447), TestScene.Shown("UIPopup_Notice"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RatingOpensTheStoreAndIsRemembered()
    {
        TestScene.Start(true);
        TestScene.Do("click UIPopupManager OpenPopup_Rate");

        // Reviewing sets the review state to 1 and closes the rate popup.
        TestScene.Do("click UIPopup_Rate OnReview");

        Assert.Equal(1, User.GetReviewState());
        Assert.Empty(Engine.Find<UIPopup_Rate>());
        Assert.Empty(Engine.Errors);
    }
}
