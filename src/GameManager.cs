/*
 * Coordinates the game's top level. On startup it sets up the services, loads user data and then
 * the game tables. When the tables finish loading it credits idle training rewards, applies the
 * language, and either starts the tutorial or shows the lobby popups. It builds a GameMatchInfo
 * for each game mode, hands it to GamePlayManager, and switches the lobby, character-select and
 * gameplay objects on and off. Around pause, resume and exit it saves the logout time, books local
 * notifications, and pays out gold and gems earned while the app was away.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

//-------------------------------------------------------------------------
// Game Manager
//-------------------------------------------------------------------------
public class GameManager : MonoBehaviourSingleton<GameManager>
{
    /// <summary>
    /// Root object of the in-match scene. It is active only between StartPlay and EndPlay.
    /// </summary>
    [SerializeField]
    protected GameObject GamePlay;
    /// <summary>
    /// Character-select scene object. It is shown for world tour and for lobby state 2, and hidden
    /// whenever the lobby stage is shown.
    /// </summary>
    [SerializeField]
    protected GameObject CharacterSelectStage;
    [SerializeField]
    protected LobbyCharacterStageList LobbyStage;
    /// <summary>
    /// Lobby display slots, indexed directly by SetLobbyCharacter and RemoveLobbyCharacter. A slot
    /// outside the array's bounds throws.
    /// </summary>
    [SerializeField]
    LobbyCharacter[] LobbyCharacter;

    /// <summary>
    /// Read by StartPlay to choose how the match roster is built, and by EndPlay to choose which
    /// lobby page to return to. Modes with no branch in StartPlay get a match with empty rosters.
    /// </summary>
    protected GameMode gameMode;
    public enum GameMode
    {
        Mode_Battle = 0,
        Mode_1on1,
        Mode_WorldTour,
        Mode_TagMatch,
        Mode_MultiBattle,
        Mode_TimeAttack,
    }

    public void SetGameMode(GameMode mode)
    {
        gameMode = mode;
    }
    public GameMode GetGameMode()
    {
        return gameMode;
    }


    /// <summary>
    /// Set to true only inside the table-load callback. It stays false while the tables are still
    /// loading.
    /// </summary>
    bool initReady;
    public bool InitReady
    {
        get { return initReady; }
    }

    /// <summary>
    /// True from StartTutorial until EndTutorial. While it is true, EndPlay skips the review and
    /// ad-removal popups.
    /// </summary>
    bool tutorial;
    public bool IsTutorialState
    {
        get {  return tutorial; }
    }

    public LanguageType GetLanguageType { get { return UserDataManager.instance.GetLanguageType(); } }

    /// <summary>
    /// Write-only flag. The match result sets it before EndPlay, which reads it once and then
    /// clears it, so each match must set it again.
    /// </summary>
    bool SetPlayWinFlag;
    public bool SetPlayWin
    {
        set{ SetPlayWinFlag = value; }
    }

    /// <summary>
    /// Cleared by EndPlay at the end of every match, together with the win flag.
    /// </summary>
    bool CheckClearWorldTour;
    public bool IsCheckClearWorldTour
    {
        get { return CheckClearWorldTour; }
        set { CheckClearWorldTour = value; }
    }

    int lastPlayWorldRound;
    public int LastPlayWorldRound
    {
        get { return lastPlayWorldRound; }
        set { lastPlayWorldRound = value; }
    }

    /// <summary>
    /// Time of the most recent launch or resume, taken from TimeManager. OnApplicationPause resets
    /// it on resume.
    /// </summary>
    int gameActiveStartTime;

    public LobbyCharacterStageList GetLobbyStageList
    {
        get { return LobbyStage;  ;}
    }

    /// <summary>
    /// Runs once when the object starts. It fixes the frame rate at 60 and keeps the screen awake.
    /// It clears any notifications booked before the last pause or exit, then starts
    /// initialisation.
    /// </summary>
    void Start()
    {
        Debug.Log("GameManager Start " + Time.realtimeSinceStartup);
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Ads Init
        UnityAds.instance.InitAds();

        NotificationManager.CancelAll();

        StartInit();
        AdManager.instance.Init();

        UnityInApp.InAppPurchase.instance.Init();
        // Highscore Setting
        MegacoolHighscore.instance.Setup();

        GameInfoCollector.instance.RequestGameState(2);

        // Logs UserDayLogin at most once per UTC day. It compares the stored day number with
        // today's, so the first launch ever (stored default 0) logs when today's number is not 0.
        int CurrentDay = PlayerPrefs.GetInt("CurrentDay", 0);
        int NewDay = TimeManager.instance.GetCurrentDayUTC();
        if (CurrentDay != NewDay)
        {
            FireBaseHighscore.instance.LogEvent("UserDayLogin");
            PlayerPrefs.SetInt("CurrentDay", NewDay);
        }

        // Starts the active-time clock, which OnApplicationPause resets on resume.
        gameActiveStartTime = TimeManager.instance.GetCurrentTime();
    }

    void Update()
    {

    }
    /// <summary>
    /// Loads user data and does the first UI setup before anything else. The rest of the setup
    /// waits for LoadGameTable's callback, because it reads from the tables.
    /// </summary>
    public void StartInit()
    {
        Debug.Log("StartInit End " + Time.realtimeSinceStartup);
        // Userdata Init
        UserDataManager.instance.Load();
        // UiInit
        UIManager.instance.FirstInit();

        EffectManager.instance.InitEffect();

        // Starts with only the lobby stage visible. Gameplay and character select stay hidden
        // until a match or a world tour screen opens.
        CharacterSelectStage.SetActive(false);
        LobbyStage.gameObject.SetActive(true);
        GamePlay.SetActive(false);

        // data Init
        if (UserDataManager.instance.GetTutorialFinish())
        {
            // The rank request is made only for players who have finished the tutorial. Its result
            // is announced with a MyRankLoad message rather than used here.
            RankDataManager.instance.RequestGetMyRank(UserDataManager.instance.GetFullUserKey(), (result) =>
            {
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.MyRankLoad;
                UIMessageProcess.instance.ProcessMessage(message);
            });           
        }
        
        Debug.Log("TableManager Start " + Time.realtimeSinceStartup);
        // Table Load

        TableManager.instance.LoadGameTable(() =>
        {
            // Everything below depends on the loaded tables, so it runs only once they are ready.
            Debug.Log("TableManager End " + Time.realtimeSinceStartup);
            // Marks the manager as ready before the rest of this callback runs.
            initReady = true;

            // Idle rewards are credited before the UI is initialised, so the training reward
            // values are already updated when the UI first reads them.
            CheckIdleReward();

            LocalizeManager.instance.ChangeLanguage(GetLanguageType);

            UserDataManager.instance.CheckNewDailyMission();

            UserDataManager.instance.Init();
            UIManager.instance.Init();

            // A new player goes straight into the tutorial. A returning player gets the season
            // popup and the daily-mission popup instead.
            if (!UserDataManager.instance.GetTutorialFinish())
            {
                StartTutorial();
            }
            else
            {
                StartCoroutine(ShowLobbyPopup(1f));
            }

            FireBaseHighscore.instance.SetUserProperty("WorldBattleRound", UserDataManager.instance.GetCurrentWorldTourRoundNo().ToString());
            FireBaseHighscore.instance.SetUserProperty("CharacterCount", UserDataManager.instance.GetCharacterCount().ToString());

            GameConfigDownloader.instance.StartLoadGameConfig();

            // A key is created only after the tutorial, and only when the stored key compares
            // equal to an empty string. A player who is still in the tutorial gets no key here.
            if (UserDataManager.instance.GetTutorialFinish() && string.Compare(UserDataManager.instance.GetUserKey(), "") == 0)
            {
                CreateUserKey();
            }

            // Records the world tour round at load time.
            lastPlayWorldRound = UserDataManager.instance.GetCurrentWorldTourRoundNo();

            LobbyStage.InitStage();

            // Hides the logo and loading bar only when a BannerManager instance exists.
            if(BannerManager.IsInstance())
            {
                BannerManager.instance.ShowLogo(false);
                BannerManager.instance.ShowLoadingBar(false);
            }

            SoundManager.instance.PlayGamePlay();
        });
    }

    /// <summary>
    /// Refreshes daily missions, returns to the main lobby page and redraws the gold and gem
    /// counters from saved data. It does not touch scene objects or tables.
    /// </summary>
    public void ReLoadGame()
    {
        UserDataManager.instance.CheckNewDailyMission();

        UIManager.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);
        UIManager.instance.GetGoldGem.SetGem(UserDataManager.instance.GetGem());
        UIManager.instance.GetGoldGem.SetGold(UserDataManager.instance.GetGold());
    }

    /// <summary>
    /// Switches the visible stage. State 0 shows the lobby with Show(false), state 1 shows it with
    /// Show(true), and state 2 shows character select and hides the lobby. Any other value changes
    /// nothing.
    /// </summary>
    public void SetLobbyStage(int state)
    {
        if (state == 0)
        {
            CharacterSelectStage.SetActive(false);
            LobbyStage.gameObject.SetActive(true);
            LobbyStage.Show(false);
        }
        else if (state == 1)
        {
            CharacterSelectStage.SetActive(false);
            LobbyStage.gameObject.SetActive(true);
            LobbyStage.Show(true);
        }
        else if (state == 2)
        {
            CharacterSelectStage.SetActive(true);
            LobbyStage.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The season request runs in the background. The daily-mission popup follows after the given
    /// delay whether or not the season reply has arrived.
    /// </summary>
    IEnumerator ShowLobbyPopup(float time)
    {
        RankDataManager.instance.RequestGetSeasonInfo((getSeasonNo) =>
        {
            // A negative season number is treated as no season, and nothing happens.
            if(getSeasonNo >= 0)
            {
                // The last season seen is stored in PlayerPrefs with a default of -1. Example:
                // stored 3 and server 4 means a new season, so 4 is saved and the previous-season
                // rank popup opens. A second launch in season 4 shows nothing.
                int CurrentSeasonNo = PlayerPrefs.GetInt("CurrentRankSeasonNo", -1);
                Debug.Log("CurrentSeason " + getSeasonNo + " " + CurrentSeasonNo);
                if (CurrentSeasonNo != getSeasonNo)
                {
                    PlayerPrefs.SetInt("CurrentRankSeasonNo", getSeasonNo);

                    RankDataManager.instance.RequestGetPrevSeason(UserDataManager.instance.GetFullUserKey(), (rank, score) =>
                    {
                        Debug.Log("RequestGetPrevSeason " + rank);
                        UIManager.instance.GetPopup.OpenPopup_NewSeason(rank);
                    });
                }
            }
        });

        // The wait uses WaitForSeconds, so it runs on scaled game time.
        yield return new WaitForSeconds(time);

        UIManager.instance.CheckShowDailyMissionPopup();
    }

    //-------------------------------------------------------
    /// <summary> 선택한 캐릭터 리스트 저장 </summary>
    public void SetGameCharacterInfo(List<int> selectList)
    {
        // The list is kept by reference, not copied. StartPlay reads it later, so the caller must
        // not change it before the match starts.
        this.selectList = selectList;
    }
    /// <summary>
    /// Character numbers chosen by the player. World tour uses entry 0, 1-on-1 uses entries 0 and
    /// 1, and battle and tag match use every entry.
    /// </summary>
    List<int> selectList;

    /// <summary> 선택한 월드모험 스테이지 No 저장 </summary>
    public void SetSelectRoundNo(int no)
    {
        selectRound = no;
    }
    /// <summary>
    /// Stage number used only by world tour matches, which look up their enemies and stage through
    /// it.
    /// </summary>
    int selectRound;

    //--------------------------------------------------------
    // play
    public void StartPlay()
    {
        // Builds a match from gameMode, selectList and selectRound. It then switches scenes and
        // starts play through InitPlay followed by PlayStart. It calls SetGameMode and
        // SetGameCharacterInfo first, and for world tour also SetSelectRoundNo.
        UIManager.instance.ChangeLobbyPage(UIMain.UIPage.page_Play);

        CharacterSelectStage.SetActive(false);
        LobbyStage.gameObject.SetActive(false);
        GamePlay.SetActive(true);

        // play Info Setting
        GameMatchInfo matchInfo = new GameMatchInfo();
        matchInfo.gameMode = gameMode;
        // Refills the skill pool from every skill table key at each match start.
        // GetEnemyCharacterInfo removes each skill it uses, so enemies in one match never share a
        // skill.
        selectSkillList.Clear();
        foreach(KeyValuePair<int, List<TableSkillInfo>> skill in TableManager.instance.SkillList)
        {
            selectSkillList.Add(skill.Key);
        }

        // Battle mode plays best of two wins against AI, with one blue and one red team list.
        if (gameMode == GameMode.Mode_Battle)
        {
            matchInfo.winCount = 2;
            matchInfo.AIEnemy = true;
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());
            var maxChar = UserDataManager.instance.GetMaxUnlockCharacterNo();
            
            // The enemy pool holds one character: number 2 during the tutorial, otherwise a random
            // pick. Random.Range excludes its upper bound, so 1 to Count+1 gives 1 through Count.
            selectEnemyList.Clear();
            if (!UserDataManager.instance.GetTutorialFinish())
            {
                selectEnemyList.Add(2);
            }
            else
            {
                int randomUnlockCharacter = UnityEngine.Random.Range(1, TableManager.instance.CharacterList.Count +1);
                selectEnemyList.Add(randomUnlockCharacter);
            }
            // The player's side uses the player's saved levels. Skill level stays at its default
            // unless a skill is equipped.
            for (int i = 0; i < selectList.Count; i++)
            {
                UserCharacterInfo myInfo = UserDataManager.instance.GetCharacterInfo(selectList[i]);

                GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
                playerInfo.characterNo = myInfo.characterNo;
                playerInfo.lv = myInfo.lv;
                playerInfo.weaponNo = myInfo.characterNo;
                playerInfo.weaponLv = myInfo.weaponLv;
                playerInfo.skillNo = myInfo.skill01;
                if (myInfo.skill01 > 0)
                {
                    UserSkillInfo userSkill = UserDataManager.instance.GetSkillInfo(myInfo.skill01);
                    playerInfo.skillLv = userSkill.lv;
                }
                matchInfo.characterListBlue[0].Add(playerInfo);

                // During the tutorial the enemy is fixed: character 2, level 1, weapon level 1, no
                // skill and AI level 0.
                if (!UserDataManager.instance.GetTutorialFinish())
                {
                    GamePlayCharacterInfo enemyInfo = new GamePlayCharacterInfo();
                    enemyInfo.characterNo = 2;
                    enemyInfo.lv = 1;
                    enemyInfo.weaponNo = 2;
                    enemyInfo.weaponLv = 1;
                    enemyInfo.skillNo = 0;
                    enemyInfo.skillLv = 0;
                    enemyInfo.aiLv = 0;
                    matchInfo.characterListRed[0].Add(enemyInfo);
                }
                else
                {
                    // Otherwise the enemy is scaled from this character's level, weapon level and
                    // skill level, and drawn from the enemy and skill pools.
                    var enemyInfo = GetEnemyCharacterInfo(myInfo.lv, myInfo.weaponLv, playerInfo.skillLv);

                    matchInfo.characterListRed[0].Add(enemyInfo);
                }
            }
        }
        else if (gameMode == GameMode.Mode_1on1)
        {
            // 1-on-1 is two human sides with no AI. It reads selectList entries 0 and 1, so the
            // list needs at least two entries.
            matchInfo.winCount = 2;
            matchInfo.AIEnemy = false;
            // Both sides are made equal, with every level set to 1. A missing saved character
            // falls back to the raw selected number with no skill.
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());

            // 내편 캐릭터
            UserCharacterInfo myInfo = UserDataManager.instance.GetCharacterInfo(selectList[0]);
            GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
            if (myInfo != null)
            {
                playerInfo.characterNo = myInfo.characterNo;
                playerInfo.lv = 1;
                playerInfo.weaponNo = myInfo.characterNo;
                playerInfo.weaponLv = 1;
                playerInfo.skillNo = myInfo.skill01;
                if (myInfo.skill01 > 0)
                {
                    UserSkillInfo userSkill = UserDataManager.instance.GetSkillInfo(myInfo.skill01);
                    playerInfo.skillLv = 1;
                }
            }
            else
            {
                playerInfo.characterNo = selectList[0];
                playerInfo.lv = 1;
                playerInfo.weaponNo = selectList[0];
                playerInfo.weaponLv = 1;
                playerInfo.skillNo = 0;
            }

            matchInfo.characterListBlue[0].Add(playerInfo);

            // The red side is built the same way from the second selection. It reuses myInfo,
            // which at this point holds the second character.
            myInfo = UserDataManager.instance.GetCharacterInfo(selectList[1]);
            GamePlayCharacterInfo enemyInfo = new GamePlayCharacterInfo();
            if (myInfo != null)
            {
                enemyInfo.characterNo = myInfo.characterNo;
                enemyInfo.lv = 1;
                enemyInfo.weaponNo = myInfo.characterNo;
                enemyInfo.weaponLv = 1;
                enemyInfo.skillNo = myInfo.skill01;
                if (myInfo.skill01 > 0)
                {
                    UserSkillInfo userSkill = UserDataManager.instance.GetSkillInfo(myInfo.skill01);
                    enemyInfo.skillLv = 1;
                }
            }
            else
            {
                enemyInfo.characterNo = selectList[1];
                enemyInfo.lv = 1;
                enemyInfo.weaponNo = selectList[1];
                enemyInfo.weaponLv = 1;
                enemyInfo.skillNo = 0;
            }

            matchInfo.characterListRed[0].Add(enemyInfo);
        }
        else if(gameMode == GameMode.Mode_TagMatch)
        {
            // Tag match puts every table character into the enemy pool, so each blue character
            // meets a distinct random opponent.
            matchInfo.AIEnemy = true;
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());
            var maxChar = UserDataManager.instance.GetMaxUnlockCharacterNo();

            selectEnemyList.Clear();

            foreach (KeyValuePair<int, TableCharacterInfo> cardInfo in TableManager.instance.CharacterList)
            {
                selectEnemyList.Add(cardInfo.Key);
            }

            // Builds the AI levels for all but the last enemy. The first half, rounded down, get 2
            // and the rest get 6. Example: 3 selected gives a midpoint of 1, so the list is [2,
            // 6]. 4 selected gives a midpoint of 2, so the list is [2, 2, 6].
            selectAILvList.Clear();
            var AIlvMid = (int)Math.Floor(selectList.Count / 2f);
            for (int i = 0; i < selectList.Count - 1; ++i)
            {
                if(i < AIlvMid)
                {
                    selectAILvList.Add(2);
                }
                else
                {
                    selectAILvList.Add(6);
                }
            }

            for (int i = 0; i < selectList.Count; i++)
            {
                UserCharacterInfo myInfo = UserDataManager.instance.GetCharacterInfo(selectList[i]);

                GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
                playerInfo.characterNo = myInfo.characterNo;
                playerInfo.lv = myInfo.lv;
                playerInfo.weaponNo = myInfo.characterNo;
                playerInfo.weaponLv = myInfo.weaponLv;
                playerInfo.skillNo = myInfo.skill01;
                if (myInfo.skill01 > 0)
                {
                    UserSkillInfo userSkill = UserDataManager.instance.GetSkillInfo(myInfo.skill01);
                    playerInfo.skillLv = userSkill.lv;
                }
                matchInfo.characterListBlue[0].Add(playerInfo);

                var enemyInfo = GetEnemyCharacterInfo(myInfo.lv, myInfo.weaponLv, playerInfo.skillLv);

                // Earlier enemies draw their AI level at random from that list without
                // replacement. The last enemy always gets AI level 6, replacing the value
                // GetEnemyCharacterInfo set.
                if(i < selectList.Count - 1)
                {
                    var RandomAILvIndex = UnityEngine.Random.Range(0, selectAILvList.Count);
                    enemyInfo.aiLv = selectAILvList[RandomAILvIndex];
                    selectAILvList.RemoveAt(RandomAILvIndex);
                }
                else
                {
                    enemyInfo.aiLv = 6;
                }

                matchInfo.characterListRed[0].Add(enemyInfo);
            }
        }
        else if (gameMode == GameMode.Mode_WorldTour)
        {
            // World tour fights one player character against the enemies defined by the selected
            // round's table row.
            matchInfo.AIEnemy = true;
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());

            matchInfo.selectRound = selectRound;

            UserCharacterInfo myInfo = UserDataManager.instance.GetCharacterInfo(selectList[0]);
            GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
            playerInfo.characterNo = myInfo.characterNo;
            playerInfo.lv = myInfo.lv;
            playerInfo.weaponNo = myInfo.characterNo;
            playerInfo.weaponLv = myInfo.weaponLv;
            playerInfo.skillNo = myInfo.skill01;
            if (myInfo.skill01 > 0)
            {
                UserSkillInfo userSkill = UserDataManager.instance.GetSkillInfo(myInfo.skill01);
                playerInfo.skillLv = userSkill.lv;
            }
            matchInfo.characterListBlue[0].Add(playerInfo);


            // If the round has no table row, stageNo is left unset and the red side stays empty.
            TableWorldTourInfo worldInfo = TableManager.instance.GetWorldTourInfo(selectRound);
            if(worldInfo != null)
            {
                matchInfo.stageNo = worldInfo.StageNo;

                // Reads three enemy entries from the row. An entry with character number 0 or less
                // is skipped, so a round can have one to three enemies.
                for (int i = 0; i < 3; i++)
                {
                    if (worldInfo.EnemyInfo[i].CharacterNo > 0)
                    {
                        TableWorldTourEnemyInfo enemyInfo = worldInfo.EnemyInfo[i];

                        GamePlayCharacterInfo enemyResult = new GamePlayCharacterInfo();
                        enemyResult.characterNo = enemyInfo.CharacterNo;
                        enemyResult.lv = enemyInfo.CharacterLv;
                        enemyResult.weaponNo = enemyInfo.CharacterNo;
                        enemyResult.weaponLv = enemyInfo.CharacterWeaponLv;
                        enemyResult.skillNo = enemyInfo.CharacterSkillType;
                        enemyResult.skillLv = enemyInfo.CharacterSkillLv;
                        enemyResult.aiLv = enemyInfo.CharacterAILv;

                        matchInfo.characterListRed[0].Add(enemyResult);
                    }
                }
            }
        }

        // The match info must be complete before InitPlay. PlayStart then begins the match, and a
        // message asks the UI to refresh mission notices.
        GamePlayManager.instance.InitPlay(matchInfo);
        GamePlayManager.instance.PlayStart();

        UIMessage msg = new UIMessage();
        msg.messageID = UIMessageDefine.UpdateMissionNotify;
        UIMessageProcess.instance.ProcessMessage(msg);
    }
    /// <summary>
    /// Pools shared between StartPlay and GetEnemyCharacterInfo. Each draw removes its entry, so a
    /// value is used at most once until StartPlay refills the pool.
    /// </summary>
    List<int> selectEnemyList = new List<int>();
    List<int> selectSkillList = new List<int>();
    List<int> selectAILvList = new List<int>();

    /// <summary>
    /// Tears down the match and returns to the world tour page with character select, or to the
    /// main page with the lobby. It then runs the post-win popups and clears the per-match flags.
    /// </summary>
    public void EndPlay()
    {
        GamePlayManager.instance.GameEndClear();

        GamePlay.SetActive(false);
        
        if (gameMode == GameMode.Mode_WorldTour)
        {
            UIManager.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTour);
            CharacterSelectStage.SetActive(true);
            LobbyStage.gameObject.SetActive(false);
        }
        else
        {
            UIManager.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);
            CharacterSelectStage.SetActive(false);
            LobbyStage.gameObject.SetActive(true);
        }

        // The popups need a win outside the tutorial, and they are based on the stored count of
        // battle wins.
        if(SetPlayWinFlag)
        {
            if (tutorial == false)
            {
                int winCount = UserDataManager.instance.GetAchieveRecord(AchieveType.BattleWin);
           
                bool showReview = false;

                // 리뷰
                if (UserDataManager.instance.GetReviewState() == 0)
                {
                    // The rating popup opens on every fifth win while the review state is 0.
                    // Example: 10 wins opens it, 12 does not.
                    if(winCount >= 5 && (winCount % 5) == 0)
                    {
                        UIManager.instance.GetPopup.OpenPopup_Rate();
                        showReview = true;
                    }
                }

                // At most one popup opens per win. The ad-removal popup, on every seventh win
                // while ads are not removed, is skipped whenever the rating popup was shown.
                // Example: 35 wins with review state 0 shows only the rating popup, and 14 wins
                // shows the ad-removal popup.
                if(showReview == false)
                {
                    // 광고제거
                    if (UserDataManager.instance.GetBuyRemoveAdsState() == 0)
                    {
                        if(winCount >= 7 && (winCount % 7) == 0)
                        {
                            UIManager.instance.GetPopup.OpenPopup_NoAds();
                        }
                    }
                }
            }
        }

        // Cleared after every match, so stale values cannot carry into the next one.
        SetPlayWinFlag = false;
        IsCheckClearWorldTour = false;
    }

    /// <summary>
    /// Passes the index to the lobby slot without checking it.
    /// </summary>
    public void SetLobbyCharacter(int slot, int ninjaIndex)
    {
        LobbyCharacter[slot].SetNinja(ninjaIndex);
    }

    /// <summary>
    /// Hides the slot's object rather than destroying it.
    /// </summary>
    public void RemoveLobbyCharacter(int slot)
    {
        LobbyCharacter[slot].gameObject.SetActive(false);
    }

    // 첫 튜토리얼
    public void StartTutorial()
    {
        // Forces world tour round 1, then hands control to the tutorial UI.
        tutorial = true;
        UserDataManager.instance.SetCurrentWorldTourRoundNo(1);
        UIManager.instance.GetUITutorialManager.StartTutorial();
    }

    /// <summary>
    /// Clears the tutorial flag and pays the configured tutorial gold and gems. It refreshes the
    /// counters by those amounts, then saves the finished state, which later unlocks rank requests,
    /// user key creation and notifications.
    /// </summary>
    public void EndTutorial()
    {
        tutorial = false;

        // GameConfig is read for each amount, so the saved and the displayed rewards come from the
        // same config values.
        UserDataManager.instance.AddGold(MonoBehaviourSingleton<GameConfig>.instance.GetTutorialRewardGold);
        UserDataManager.instance.AddGem(MonoBehaviourSingleton<GameConfig>.instance.GetTutorialRewardGem);
        UIManager.instance.GetGoldGem.RefreshGold(MonoBehaviourSingleton<GameConfig>.instance.GetTutorialRewardGold);
        UIManager.instance.GetGoldGem.RefreshGem(MonoBehaviourSingleton<GameConfig>.instance.GetTutorialRewardGem);

        UserDataManager.instance.SetTutorialFinish();
    }

    /// <summary>
    /// Builds one AI enemy by drawing a character from selectEnemyList and possibly a skill from
    /// selectSkillList. It sets levels from the allocation table and the player's stats. StartPlay
    /// must fill both pools before calling it.
    /// </summary>
    GamePlayCharacterInfo GetEnemyCharacterInfo(int userCharacterLv, int userWeaponLv, int userSkillLv)
    {
        GamePlayCharacterInfo resultInfo = new GamePlayCharacterInfo();

        // Draws and removes a random pool entry. Random.Range with ints excludes the upper bound,
        // so every index is reachable.
        int randEnemy = UnityEngine.Random.Range(0, selectEnemyList.Count);
        int charNo = selectEnemyList[randEnemy];
        selectEnemyList.RemoveAt(randEnemy);

        int enemyCharacterLv = 1;
        int enemyWeaponLv = 1;
        // Enemy levels come from the allocation table row keyed by the sum of the player's
        // character and weapon levels. Example: level 5 with weapon level 3 reads row 8. With no
        // row, both enemy levels stay at 1.
        TableAllocEnemyLv tableLv = TableManager.instance.GetAllocEnemyLv(userCharacterLv + userWeaponLv);
        if(tableLv != null)
        {
            enemyCharacterLv = tableLv.CharacterLv;
            enemyWeaponLv = tableLv.WeaponLv;
        }

        int enemySkillNo = 0;
        int enemySkillLv = 0;
        // The chance of a skill-less enemy drops as the player owns more skills. Example: 3 skills
        // with a config value of 10 gives prob 70, so the roll of 0 to 99 gives no skill 70% of
        // the time. At 0 or below, the enemy always gets a skill.
        int prob = 100 - (UserDataManager.instance.GetSkillCount() * MonoBehaviourSingleton<GameConfig>.instance.GetEnemySkillSelectProb);
        if(UnityEngine.Random.Range(0, 100) < prob)
        {
            enemySkillNo = 0;
        }
        else
        {
            // Picks a distinct skill from the pool. Its level is within two of the player's skill
            // level, and a player skill level of 0 is treated as 1.
            randEnemy = UnityEngine.Random.Range(0, selectSkillList.Count);
            enemySkillNo = selectSkillList[randEnemy];
            selectSkillList.RemoveAt(randEnemy);
            if (userSkillLv == 0)
                userSkillLv = 1;
           
            // Random.Range(s-2, s+3) gives s-2 through s+2. Example: player skill level 1 gives -1
            // to 3, which is raised to at least 1 and capped at the number of levels that skill
            // has in the table.
            enemySkillLv = UnityEngine.Random.Range(userSkillLv - 2, userSkillLv + 3);
            if (enemySkillLv < 1)
                enemySkillLv = 1;

            if(enemySkillLv > TableManager.instance.SkillList[enemySkillNo].Count)
                enemySkillLv = TableManager.instance.SkillList[enemySkillNo].Count;
        }

        resultInfo.characterNo = charNo;
        resultInfo.lv = enemyCharacterLv;
        resultInfo.weaponNo = charNo;
        resultInfo.weaponLv = enemyWeaponLv;
        resultInfo.skillNo = enemySkillNo;
        resultInfo.skillLv = enemySkillLv;

        // The AI level is the largest of the player's character level, the enemy weapon level and
        // the enemy skill level. Example: player level 4 with enemy weapon 6 and skill 2 gives AI
        // level 6.
        var maxLv = userCharacterLv;
        if (maxLv < enemyWeaponLv)
            maxLv = enemyWeaponLv;
        if (maxLv < enemySkillLv)
            maxLv = enemySkillLv;
        
        resultInfo.aiLv = maxLv;

        return resultInfo;
    }
    //-------------------------------------------------------

    //--------------------------------------------------------
    // 앱이 종료, 백그라운드로 진입시 유휴 보상 체크를 위한 시간 저장
    void OnApplicationPause(bool pause)
    {
        // On resume it clears pending notifications, restarts the active-time clock and credits
        // the rewards earned since the saved logout time.
        if(pause == false)
        {
            NotificationManager.CancelAll();
            gameActiveStartTime = TimeManager.instance.GetCurrentTime();
            CheckIdleReward();
        }
        else
        {
            // On pause it saves the logout time first, so the next resume or launch can measure
            // the time away, and then books notifications.
            SaveIdleRewardInfo();

            ReserveNotificationMessage();

            var currentTime = TimeManager.instance.GetCurrentTime();
            var activeDiffTime = currentTime - gameActiveStartTime;
        }
    }
    //--------------------------------------------------------

    //--------------------------------------------------------
    // 종료시 Refresh Time 저장
    public void ApplicationExit()
    {
        SaveIdleRewardInfo();

        ReserveNotificationMessage();

        StartCoroutine(ExitApplication());
    }

    /// <summary>
    /// Waits half a second of game time before quitting, after the save and the notification
    /// booking have been made.
    /// </summary>
    IEnumerator ExitApplication()
    {
        yield return new WaitForSeconds(0.5f);

        Application.Quit();
    }
    //--------------------------------------------------------

    //---------------------------------------------------------
    /// <summary> 상상수탑 클리어/ 대전승리  , 유휴 보상 8시간 , 상점 Chest / 카드 리프레시 , 월주말 보상 </summary>
    public void ReserveNotificationMessage()
    {
        if (UserDataManager.instance.GetNotificationState() == 1)
            return;

        // Nothing is booked when the notification state is 1 or the tutorial is unfinished.
        if (!UserDataManager.instance.GetTutorialFinish())
            return;

        string title = "Jumping Ninja Battle";
        string challengeMessage = "";
        string shopChestMessage = "";
        string shopCardMessage = "";
        string weekendRewardWeek = "";
        string weekendRewardEnd = "";

        // Each text is looked up by word number in the current language. A missing entry leaves
        // the default title or an empty message.
        LanguageInfo wordInfo0 = TableManager.instance.GetLanguageWord(701, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (wordInfo0 != null)
        {
            title = wordInfo0.Text;
        }

        LanguageInfo wordInfo = TableManager.instance.GetLanguageWord(702, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (wordInfo != null)
        {
            challengeMessage = wordInfo.Text;
        }
        LanguageInfo wordInfo1 = TableManager.instance.GetLanguageWord(703, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (wordInfo1 != null)
        {
            shopChestMessage = wordInfo1.Text;
        }
        LanguageInfo wordInfo2 = TableManager.instance.GetLanguageWord(704, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (wordInfo2 != null)
        {
            shopCardMessage = wordInfo2.Text;
        }

        LanguageInfo wordInfo3 = TableManager.instance.GetLanguageWord(705, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (wordInfo3 != null)
        {
            weekendRewardEnd = wordInfo3.Text;
        }

        // 상점 Chest 리프레시 시간 체크
        int notifyTime = UserDataManager.instance.ShopChestRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetChestRefreshTime - TimeManager.instance.GetCurrentTime();
        // The time left until the next shop chest refresh is the last refresh time plus the
        // interval minus now. A notification is booked only when more than 10 seconds remain, and
        // it fires 10 seconds after the refresh.
        if (notifyTime > 10)
        {
            NotificationManager.Send(TimeSpan.FromSeconds(notifyTime + 10), title, shopChestMessage, new Color(0, 0.6f, 1));
        }

        // 상점 Card 리프레시 시간 체크
        notifyTime = UserDataManager.instance.GetShopCardRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime - TimeManager.instance.GetCurrentTime();
        if (notifyTime > 10)
        {
            NotificationManager.Send(TimeSpan.FromSeconds(notifyTime + 10), title, shopCardMessage, new Color(0, 0.6f, 1));
        }
        
        // Books the daily challenge notifications. The time of day is now modulo 86400. Days whose
        // index modulo 7 is 0 or 6 use the 720-minute offset (43200 s), and other days use the
        // 1140-minute offset (68400 s).
        int dayOfWeekNo = (int)TimeManager.instance.GetCurrentDayofWeek();
        int weekendRewardSatTime = 1140 * 60;
        int weekendRewardSunTime = 720 * 60;
        int weekendRewardCount = 5;
        int CurrentTotalSec = TimeManager.instance.GetCurrentTime() % 86400;
        int DiffSec = 0;
        int DaysUntilToday = TimeManager.instance.GetCurrentDay();

        // Only day 0 can already be past its time, since day 1 onward is at least 86400 + 43200 -
        // 86399 seconds away. A skipped day 0 adds one more pass, so five notifications are always
        // booked. Example: a weekday at 72000 s skips day 0 and books days 1 to 5.
        for(int i = 0; i < weekendRewardCount; ++i)
        {
            if((dayOfWeekNo + i) % 7 == 0 || (dayOfWeekNo + i) % 7 == 6)
            {
                DiffSec = i * 86400 + weekendRewardSunTime - CurrentTotalSec;
            }
            else
            {
                DiffSec = i * 86400 + weekendRewardSatTime - CurrentTotalSec;
            }

            if (DiffSec < 0f)
            {
                weekendRewardCount++;
                continue;
            }

            NotificationManager.Send(TimeSpan.FromSeconds(DiffSec), title, challengeMessage, new Color(0, 0.6f, 1));
        }

        // 이번주말
        dayOfWeekNo = (int)TimeManager.instance.GetCurrentDayofWeek();
        int weekendDiffSec = 0;
        
        // The remaining time reported by TimeManager plus four full days lands on the fifth day
        // ahead. The offset is chosen by testing that same day's index.
        if ((dayOfWeekNo + 5) % 7 == 0 || (dayOfWeekNo + 5) % 7 == 6)
        {
            weekendDiffSec = TimeManager.instance.GetNextDayRemainTime() + weekendRewardSunTime + 86400 * 4;
        }
        else
        {
            weekendDiffSec = TimeManager.instance.GetNextDayRemainTime() + weekendRewardSatTime + 86400 * 4;
        }

        NotificationManager.Send(TimeSpan.FromSeconds(weekendDiffSec), title, weekendRewardEnd, new Color(0, 0.6f, 1));

        // 다음주말
        if ((dayOfWeekNo + 7) % 7 == 0 || (dayOfWeekNo + 7) % 7 == 6)
        {
            // The same weekend-end message is booked again with six full days added, for the day a
            // week ahead.
            weekendDiffSec = TimeManager.instance.GetNextDayRemainTime() + weekendRewardSunTime + 86400 * 6;
        }
        else
        {
            weekendDiffSec = TimeManager.instance.GetNextDayRemainTime() + weekendRewardSatTime + 86400 * 6;
        }

        NotificationManager.Send(TimeSpan.FromSeconds(weekendDiffSec), title, weekendRewardEnd, new Color(0, 0.6f, 1));


        // 유휴 보상 시간 체크
        float CheckLobbyIdleRewardSec = 28800f;
        {
            // Uses an 8-hour window (28800 s). A single idle notification is booked 8 hours out if
            // any occupied training slot would reach its gold cap by then. Table key k maps to
            // user slot k-1.
            foreach (KeyValuePair<int, TableLobbyStageTrainingInfo> training in TableManager.instance.lobbyTrainingInfo)
            {
                var userTraining = UserDataManager.instance.GetLobbyTrainingCharacterInfo(training.Key - 1);
                if (userTraining != null && userTraining.characterNo > 0)
                {
                    var getGoldAmount = Mathf.FloorToInt(CheckLobbyIdleRewardSec * training.Value.IdleGoldPerSec);
                    if(userTraining.saveGoldAmount + getGoldAmount >= training.Value.MaxSaveGoldAmount)
                    {
                        string challengeReward = "";
                        LanguageInfo wordInfo4 = TableManager.instance.GetLanguageWord(706, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                        if (wordInfo4 != null)
                        {
                            challengeReward = wordInfo4.Text;
                        }

                        NotificationManager.Send(TimeSpan.FromSeconds(CheckLobbyIdleRewardSec), title, challengeReward, new Color(0, 0.6f, 1));
                        // Stops after the first slot that qualifies, so at most one idle
                        // notification is booked.
                        break;
                    }
                }
            }
        }
    }
    //---------------------------------------------------------

    //---------------------------------------------------------
    
    //----------------------------------------------------------
    public void CreateUserKey(bool retry = false)
    {
        // Builds a random key, then appends the two-letter country code from the location lookup.
        // It appends "HS" instead if the lookup fails or the code is not exactly two characters.
        var userKey = GenerateUserIndex.GenRandomUserKey();

        CountriesFlags.GetLocation(this, delegate (CountriesFlags.LocationData LocationData, bool isNetworkError)
        {
            if (!isNetworkError)
            {
                if(LocationData.countryCode.Length == 2)
                {
                    userKey += LocationData.countryCode;
                    SetUserKey(userKey, retry);
                }
                else
                {
                    SetUserKey(userKey + "HS", retry);
                }
            }
            else
            {
                SetUserKey(userKey + "HS", retry);
            }
        });
    }

    /// <summary>
    /// Saves the key locally before any server check, so it is kept even when offline. If the
    /// network is reachable, the server's reply decides what happens next.
    /// </summary>
    void SetUserKey(string userKey, bool retry = false)
    {
        UserDataManager.instance.SetUserKey(userKey);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            RankDataManager.instance.RequestCheckUserKey(userKey, (sendResult, getNickName) =>
            {
                // A reply of -1 rejects the key. A new key is generated only once, because the
                // retry call passes true. A reply of 1 sets the nickname to "Player" plus the
                // returned value and broadcasts ChangeNickName.
                if (sendResult == -1)
                {
                    if (retry == false)
                        CreateUserKey(true);
                }
                else if (sendResult == 1)
                {
                    UserDataManager.instance.SetNickName("Player" + getNickName);
                    UIMessage changedNicknameMsg = new UIMessage();
                    changedNicknameMsg.messageID = UIMessageDefine.ChangeNickName;
                    UIMessageProcess.instance.ProcessMessage(changedNicknameMsg);
                }
            });
        }
    }
    //----------------------------------------------------------

    /// <summary>
    /// 로비 유휴 보상 계산...
    /// </summary>
    void CheckIdleReward()
    {
        var logoutTime = UserDataManager.instance.GetLogoutTime();
        // A logout time of 0 means no pending idle period, so nothing is credited.
        if (logoutTime > 0)
        {
            // Each occupied training slot earns floor(seconds away × rate) gold and gems, each
            // capped at the table maximum. Example: 3600 s at 0.5 gold/s adds 1800 gold, cut to
            // the cap if the total passes it.
            var checkTime = TimeManager.instance.GetCurrentTime() - UserDataManager.instance.GetLogoutTime();
            if (checkTime > 0)
            {
                foreach (KeyValuePair<int, TableLobbyStageTrainingInfo> training in TableManager.instance.lobbyTrainingInfo)
                {
                    var userTraining = UserDataManager.instance.GetLobbyTrainingCharacterInfo(training.Key - 1);
                    if (userTraining != null && userTraining.characterNo > 0)
                    {
                        var getGoldAmount = Mathf.FloorToInt(checkTime * training.Value.IdleGoldPerSec);
                        var getGemAmount = Mathf.FloorToInt(checkTime * training.Value.IdleGemPerSec);
                        userTraining.saveGoldAmount += getGoldAmount;
                        userTraining.saveGemAmount += getGemAmount;

                        if (userTraining.saveGoldAmount > training.Value.MaxSaveGoldAmount)
                            userTraining.saveGoldAmount = training.Value.MaxSaveGoldAmount;

                        if (userTraining.saveGemAmount > training.Value.MaxSaveGemAmount)
                            userTraining.saveGemAmount = training.Value.MaxSaveGemAmount;
                    }
                }

                // The UI is told to refresh only when some time has passed.
                UIMessage msg = new UIMessage();
                msg.messageID = UIMessageDefine.UpdateTrainingReward;
                UIMessageProcess.instance.ProcessMessage(msg);
            }

            // Resets the logout time to 0 so the same time away is never credited twice.
            // SaveIdleRewardInfo sets it again on the next pause or exit.
            UserDataManager.instance.SetLogoutTime(0);
        }
    }

    void SaveIdleRewardInfo()
    {
        // Records the current time as the logout time. CheckIdleReward measures the time away from
        // it on the next resume or launch.
        UserDataManager.instance.SetLogoutTime(TimeManager.instance.GetCurrentTime());
    }
}
