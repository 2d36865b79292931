/*
 * Plays whole matches through the same text commands the host accepts, advancing game time, and
 * checks the data and screens that result. Lobby starts a returning player and seeds Random, and
 * the mode helpers click from the lobby into a started match. PlayOn then repeats a command every
 * half second until a result or revive popup appears. Tests cover the tutorial, each mode's
 * rewards, world tour progress, revives, the result screen, idle training pay, a play-test scene,
 * single hits, skills and defeats. Because Random is seeded once the scene has started, rolls that
 * come from it repeat from run to run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches played through the host's scene as the typed commands do, in game time, to their result.
/// </summary>
public class MatchTests
{
    static UserDataManager Data { get { return UserDataManager.instance; } }

    static void Do(params string[] commands)
    {
        foreach (string command in commands) TestScene.Do(command);
    }

    /// <summary>A returning player in the lobby, the new-season and daily-mission popups closed; the dice seeded.</summary>
    static void Lobby()
    {
        TestScene.Lobby();
        // Seeding once the lobby is open fixes the rolls of the match that follows. The tag match
        // tests reseed with 2 to get a blue win.
        Random.InitState(1);
    }

    /// <summary>From the lobby into round 1 of the world tour; the match has started.</summary>
    static void WorldTour()
    {
        // A wait follows each click so the next screen is ready before it is clicked. The last
        // four seconds let the match begin.
        Do("click UILobbyRight OnGameModeWorldTour", "wait 1", "click UIScrollItem_WorldTourRound OnSelectRound", "wait 1",
            "click UICharacterSelect OnSelectCharacter", "wait 1", "click UILobbyLeft OnStartPlay", "wait 4");
    }

    /// <summary>From the lobby into a Battle with the first character; the match has started.</summary>
    static void Battle()
    {
        Do("click UILobbyRight OnGameModeBattle", "wait 1", "click UICharacterSelect OnSelectCharacter", "wait 1", "click UILobbyLeft OnStartPlay", "wait 4");
    }

    /// <summary>Runs the match, with the given command every half second, until the result or a revive offer shows.</summary>
    static void PlayOn(string command = null)
    {
        // 400 half-second steps cap a match at 200 seconds of game time. If neither popup shows by
        // then, the loop ends and the test's own assertions fail.
        for (int i = 0; i < 400 && !TestScene.IsOpen<UIPopup_GameResult>() && !TestScene.IsOpen<UIPopup_Revive>(); ++i)
        {
            // The command is sent before every half-second step, so an attack command is repeated
            // twice a second.
            if (command != null) TestScene.Do(command);
            Engine.Run(0.5f);
        }
    }

    static PlayCharacter Fighter(string team)
    {
        // Fighters are told apart by tag, and First throws if no fighter carries that tag.
        return Engine.Find<PlayCharacter>().First(c => c.tag == team);
    }

    [Fact]
    public void TheTutorialPlaysToItsEnd()
    {
        // A new player, so the tutorial runs. Each click is paired with a press of a named button
        // object, and the waits give each step time to appear.
        TestScene.Start(false);
        Random.InitState(1);
        Do("click UILobbyRight OnGameModeWorldTour", "press ButtonBattle", "wait 2", "press item(Clone)(Clone)", "wait 2",
            "click UICharacterSelect OnSelectCharacter", "press ButtonCharacterSelect", "wait 2",
            "click UILobbyLeft OnStartPlay", "press ButtonPlay", "wait 7", "press ButtonAttack");
        PlayOn("click UIPlay OnAttack 0");
        // The result's clips move the tutorial on: claim the card, then open the chest.
        Do("wait 2", "click UIPopup_GameResult OnClaimChest", "press ButtonOpenChest(Clone)", "wait 2", "click UIPopup_BuyCardItem OnFinish", "wait 2",
            "click UIPopup_GameResult OnOpenChest", "press ButtonOpenChest2(Clone)", "wait 2", "click UIItem_ChestReward OnSelect", "press item(Clone)", "wait 3", "press item(Clone)(Clone)", "wait 2",
            "click UICharacterSelect OnUpgrade", "press ButtonUpgrade", "wait 2", "click UISkillPart OnSelectSkill", "press ButtonSkillEquip", "wait 2",
            "click UILobbyLeft OnBack", "press ButtonBack", "wait 4");
        // A finished tutorial leaves the world tour at round 2 and a skill equipped in the first
        // character's first slot.
        Assert.True(Data.GetTutorialFinish());
        Assert.Equal(2, Data.GetCurrentWorldTourRoundNo());
        Assert.NotNull(Data.GetSkillInfo(Data.GetCharacterInfo(1).skill01));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABattleWonPaysGoldAndRankScore()
    {
        Lobby();
        Battle();
        PlayOn("click UIPlay OnAttack 0");
        Do("wait 2");
        // The first win shows a chest reward of one, pays 100 gold and 10 rank score.
        Assert.Contains("rewardChestAmount=x1", TestScene.Shown("UIPopup_GameResult"));
        Assert.Equal(100, Data.GetGold());
        Assert.Equal(10, RankDataManager.instance.GetMyScore);
        Do("click UIPopup_GameResult OnExit", "wait 4");
        // After leaving the result screen, the gold and gem bar shows the same rank points and
        // gold.
        Assert.Contains("Text_RankPoint=10|Text_Gold=100", TestScene.Shown("UIGoldGem"));
        // Offline, a second win still pays gold, 200 in all, while the rank score stays at 10.
        Do("offline");
        Battle();
        PlayOn("click UIPlay OnAttack 0");
        Assert.Equal(200, Data.GetGold());
        Assert.Equal(10, RankDataManager.instance.GetMyScore);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OneOnOneIsPlayedByBothSidesToTwoRounds()
    {
        Lobby();
        // P1 takes the first character and P2 the one to its right.
        Do("click UILobbyRight OnGameMode1on1", "wait 1", "click UICharacterSelect OnSelectCharacterP1", "click UIScrollView_Character OnSelectRight", "wait 1",
            "click UICharacterSelect OnSelectCharacterP2", "wait 1", "click UILobbyLeft OnStartPlay", "wait 4");
        PlayOn("click UIPlay OnAttack 1");
        Assert.True(TestScene.IsOpen<UIPopup_GameResult>());
        // Red's score of 2 ends the match, and the match pays 10 gold.
        Assert.Equal("2", UIManager.instance.GetPlayUI.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "RedScore").text);
        Assert.Equal(10, Data.GetGold());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATagMatchWonPaysGoldAndAChest()
    {
        Lobby();
        // Dice under which blue wins.
        Random.InitState(2);
        // Character 2 is added with an amount of 0 before the second tag slot is chosen with
        // OnSelectRight.
        Data.AddCharacterAmount(2, 0);
        Do("click UILobbyRight OnGameModeTagMatch", "wait 1", "click UICharacterSelect OnSelectCharacter", "click UIScrollView_Character OnSelectRight", "wait 1",
            "click UICharacterSelect OnSelectCharacter", "wait 1", "click UILobbyLeft OnStartPlay", "wait 4");
        PlayOn("click UIPlay OnAttack 0");
        Assert.True(TestScene.IsOpen<UIPopup_GameResult>());
        // The gold and chest count must equal reward row 2 exactly, with nothing added before.
        TableTagMatchRewardInfo reward = TableManager.instance.TagMatchRewardList[2];
        Assert.Equal(reward.RewardGold, Data.GetGold());
        Assert.Equal(reward.RewardChestAmount, Data.GetUserChestInfo(reward.RewardChestNo).amount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATagMatchWonWithoutAChestIsClaimedAndLeft()
    {
        Lobby();
        Random.InitState(2);
        Data.AddCharacterAmount(2, 0);
        // With the reward's chest number set to 0, claiming must still close the result screen.
        TableManager.instance.TagMatchRewardList[2].RewardChestNo = 0;
        Do("click UILobbyRight OnGameModeTagMatch", "wait 1", "click UICharacterSelect OnSelectCharacter", "click UIScrollView_Character OnSelectRight", "wait 1",
            "click UICharacterSelect OnSelectCharacter", "wait 1", "click UILobbyLeft OnStartPlay", "wait 4");
        PlayOn("click UIPlay OnAttack 0");
        Do("wait 2", "click UIPopup_GameResult OnClaimChest", "wait 2");
        Assert.False(TestScene.IsOpen<UIPopup_GameResult>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFirstWorldTourClearUnlocksTheNextRoundAndItsCardIsClaimed()
    {
        Lobby();
        WorldTour();
        // Round 1 names stage 1, the first stage.
        Assert.True(SC_StageManager.instance.Stage[0].activeSelf);
        PlayOn("click UIPlay OnAttack 0");
        // A first clear of round 1 moves the current round on to 2.
        Assert.Equal(2, Data.GetCurrentWorldTourRoundNo());
        Do("click UIPopup_GameResult OnClaimChest", "wait 3");
        // The reveal's clip flies the cards into the ninja's count.
        Assert.Contains("characterUpgradeAmount=" + TableManager.instance.GetWorldTourInfo(1).RewardCardAmount + "/", TestScene.Shown("UIPopup_BuyCardItem"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWorldTourRetryKeepsTheRound()
    {
        Lobby();
        // Round 2 is already current, so clearing round 1 again is a retry. It pays round 1's
        // RewardAmount as gold but leaves the current round at 2.
        Data.SetCurrentWorldTourRoundNo(2);
        WorldTour();
        PlayOn("click UIPlay OnAttack 0");
        Assert.True(Engine.Find<UIPopup_GameResult>()[0].transform.Find("win").gameObject.activeSelf);
        Assert.Equal(TableManager.instance.GetWorldTourInfo(1).RewardAmount, Data.GetGold());
        Assert.Equal(2, Data.GetCurrentWorldTourRoundNo());
    }

    [Fact]
    public void ARevivalByAdRestores75PercentHP()
    {
        Lobby();
        WorldTour();
        // No command is sent, so blue never attacks and the loop stops at the revive offer.
        PlayOn();
        Do("click UIPopup_Revive OnRevive", "wait 1");
        PlayCharacter blue = Fighter("PlayerBlue");
        // The HP is checked to two decimal places; for example, an InitHP of 100 must become 75.
        Assert.Equal(blue.InitHP * 0.75f, blue.CurrentHP, 2);
        Assert.Equal(GamePlayManager.GameState.play, GamePlayManager.instance.GetCurrentGameState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSecondRevivalCostsGems()
    {
        Lobby();
        int need = GameConfig.instance.GetReviveNeedGem;
        // Gems for three revives are given. Two times need left after the second revive means the
        // first, by ad, cost none and the second cost one need.
        Data.AddGem(3 * need);
        WorldTour();
        PlayOn();
        Do("click UIPopup_Revive OnRevive", "wait 1");
        PlayOn();
        Do("click UIPopup_Revive OnRevive");
        Assert.Equal(2 * need, Data.GetGem());
        Assert.Equal(GamePlayManager.GameState.play, GamePlayManager.instance.GetCurrentGameState);
        PlayOn();
        // After the next defeat, four seconds pass with no revive chosen. The result screen must
        // then be open, with the bar still showing two times need gems.
        Do("wait 4");
        Assert.True(TestScene.IsOpen<UIPopup_GameResult>());
        Assert.Contains("Text_Gem=" + 2 * need, TestScene.Shown("UIGoldGem"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooFewGemsToReviveOpenTheShop()
    {
        Lobby();
        WorldTour();
        PlayOn();
        Do("click UIPopup_Revive OnRevive", "wait 1");
        PlayOn();
        Do("click UIPopup_Revive OnRevive");
        // With no gems, the second revive opens the shop while the revive offer stays open under
        // it.
        Assert.True(TestScene.IsOpen<UIPopup_Shop>());
        Assert.True(TestScene.IsOpen<UIPopup_Revive>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheResultScreenSharesTheGifAndOpensAChestByAd()
    {
        Lobby();
        Battle();
        PlayOn("click UIPlay OnAttack 0");
        StringWriter output = new StringWriter();
        // Console output is captured while the result buttons are clicked, then pointed back at
        // standard output. The share is detected by the line it writes there.
        System.Console.SetOut(output);
        Do("click UIPopup_GameResult OnShareGIF", "click UIPopup_GameResult OnOpenChest", "wait 1");
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("Megacool Share", output.ToString());
        Assert.True(TestScene.IsOpen<UIPopup_ChestOpen2>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALobbyTrainingFightEarnsIdlePay()
    {
        Lobby();
        // A training character is equipped into slot 0 and 30 seconds pass.
        Do("click UIStageSlotInfo OnEquip", "wait 1", "click UIPopup_TrainingCharacterSelect OnSelect", "wait 30");
        UserLobbyTrainingInfo info = Data.GetLobbyTrainingCharacterInfo(0);
        Assert.True(info.saveGoldAmount + info.saveGemAmount > 0);
        // Half an hour on, emptied as a harvest would, the slot still earns.
        Engine.Run(1800f);
        // Both amounts are zeroed so that any amount seen after the next minute is new pay.
        info.saveGoldAmount = info.saveGemAmount = 0;
        Do("wait 60");
        Assert.True(info.saveGoldAmount + info.saveGemAmount > 0);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePlayTestPlaysAMultiBattleToItsResult()
    {
        TestScene.Reset();
        // The scene is built from a play-test setting instead of the lobby. The JSON gives each
        // side's level, weapon level and tag list, and the second side's AI level.
        Scene.Build("{\"testGameMode\":4,\"player01Lv\":1,\"player01WeaponLv\":1,\"player02Lv\":1,\"player02WeaponLv\":1,\"player02AILv\":2,\"player01TagList\":[1,2],\"player02TagList\":[2,3]}");
        Random.InitState(1);
        // Two seconds are run first so the match can begin before PlayOn runs it on.
        Engine.Run(2f);
        PlayOn();
        Assert.True(TestScene.IsOpen<UIPopup_GameResult>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASwingHitsOnce()
    {
        Lobby();
        WorldTour();
        PlayCharacter blue = Fighter("PlayerBlue"), red = Fighter("PlayerRed");
        // Both bodies are frozen so the hit cannot push red away. Red is then put one unit away on
        // the side blue faces.
        blue.GetComponent<Rigidbody2D>().constraints = red.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        red.transform.position = blue.transform.position + new Vector3(blue.GetDirection >= 0 ? 1f : -1f, 0f, 0f);
        Do("click UIPlay OnAttack 0", "wait 0.1");
        // Red's collider is switched off and on again between short waits, so red leaves and
        // re-enters the swing's reach.
        red.GetComponent<Collider2D>().enabled = false;
        Do("wait 0.1");
        red.GetComponent<Collider2D>().enabled = true;
        Do("wait 0.1");
        // Only one deduction of 14 may show, even though red re-entered the swing.
        Assert.Equal(red.InitHP - 14f, red.CurrentHP);
    }

    [Fact]
    public void AChainHookCastAgainPointsAtItsTarget()
    {
        Lobby();
        WorldTour();
        PlayCharacter blue = Fighter("PlayerBlue"), red = Fighter("PlayerRed");
        // Red casts at blue, on its left, twice: the second cast reuses the pooled chain, turned by the first.
        for (int i = 0; i < 2; ++i)
        {
            // Red stands 3 units to blue's right, so the chain must point left. A rotated right
            // vector with x below -0.99 is within about 8 degrees of straight left.
            red.transform.position = blue.transform.position + new Vector3(3f, 0f, 0f);
            GameObject chain = SkillManager.instance.CreateSkillItem(SkillType.CHAINHOOK);
            chain.GetComponent<SkillChainHook>().RunSkill(1, red, blue);
            Do("wait 0.1");
            Assert.True((chain.transform.rotation * Vector3.right).x < -0.99f);
            // Without this the second cast would get a fresh, unturned chain and prove nothing.
            SkillManager.instance.FreeAllocList();
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADefeatEndsTheRound()
    {
        Lobby();
        Battle();
        PlayCharacter red = Fighter("PlayerRed");
        // Damage equal to InitHP defeats red outright, and the seven-second wait lets the next
        // round begin.
        red.Attacked(null, red.InitHP, new PlayHitInfo());
        Do("wait 7");
        // Blue has scored 1, red is back at full HP, and play has resumed.
        Assert.Equal("1", UIManager.instance.GetPlayUI.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "BlueScore").text);
        Assert.Equal(red.InitHP, red.CurrentHP);
        Assert.Equal(GamePlayManager.GameState.play, GamePlayManager.instance.GetCurrentGameState);
        // Blue never attacks: the Red Ninja AI's swing, turned left, defeats it.
        Assert.Contains("RedCharacter=Red Ninja", TestScene.Shown("UIPlay"));
        PlayOn();
        // A revive offer means blue lost the next round.
        Assert.True(TestScene.IsOpen<UIPopup_Revive>());
    }

    [Fact]
    public void ATagSideMovesOnToItsNextFighter()
    {
        Lobby();
        Data.AddCharacterAmount(2, 0);
        Do("click UILobbyRight OnGameModeTagMatch", "wait 1", "click UICharacterSelect OnSelectCharacter", "click UIScrollView_Character OnSelectRight", "wait 1",
            "click UICharacterSelect OnSelectCharacter", "wait 1", "click UILobbyLeft OnStartPlay", "wait 4");
        PlayCharacter red = Fighter("PlayerRed");
        // In a tag match, red's defeat moves it on to its next fighter. One character has been
        // used, HP is full again and play continues.
        red.Attacked(null, red.InitHP, new PlayHitInfo());
        Do("wait 7");
        Assert.Equal(1, red.GetUseCharacterCount());
        Assert.Equal(red.InitHP, red.CurrentHP);
        Assert.Equal(GamePlayManager.GameState.play, GamePlayManager.instance.GetCurrentGameState);
    }
}
