/*
 * Starts a test match from settings on this component. Start loads user data and sets up UI and
 * effects, then waits for the game tables to load. Only in their load callback does it initialize
 * user data and UI again, copy the test mode into the inherited gameMode and call StartTestPlay.
 * StartTestPlay fills a GameMatchInfo with blue and red character entries built from the player01
 * and player02 fields. The mode decides how those entries are grouped, and the result goes to
 * GamePlayManager to initialize and start.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlayTestGameManager : GameManager
{
    // 테스트용
    [SerializeField]
    private GameManager.GameMode testGameMode;
    [SerializeField]
    private int player01Character;
    [SerializeField]
    private int player01Lv;
    [SerializeField]
    private int player01WeaponLv;
    [SerializeField]
    private SkillType player01Skill;
    [SerializeField]
    private int player01SkillLv;

    [SerializeField]
    private int player02Character;
    [SerializeField]
    private int player02Lv;
    [SerializeField]
    private int player02WeaponLv;
    [SerializeField]
    private SkillType player02Skill;
    [SerializeField]
    private int player02SkillLv;
    [SerializeField]
    private int player02AILv;  // AI는 캐릭터마다 레벨차이를 둡니다

    /// <summary>
    /// The tag lists are read only by the tag match and multi-battle modes. Each entry is a
    /// character number that also serves as its weapon number, and every entry shares its player's
    /// level, weapon level and skill settings.
    /// </summary>
    [SerializeField]
    private int[] player01TagList;
    [SerializeField]
    private int[] player02TagList;

    private void Start()
    {
        Immortal<UserDataManager>.instance.Load();
        MonoBehaviourSingleton<UIManager>.instance.FirstInit();
        MonoBehaviourSingleton<EffectManager>.instance.InitEffect();
        // Everything below depends on the loaded tables, so it runs inside the callback rather
        // than after this call.
        MonoBehaviourSingleton<TableManager>.instance.LoadGameTable(() =>
        {
            Immortal<UserDataManager>.instance.Init();    // 인게임과 충돌이 나는 부분이 있어서 넣어줌
            MonoBehaviourSingleton<UIManager>.instance.Init();

            gameMode = testGameMode;
            StartTestPlay();
        });
    }

    private void Update()
    {
    }

    /// <summary>
    /// Used as the win count only in the time attack and one-on-one modes. Multi-battle sets it to
    /// 2, and tag match sets none here.
    /// </summary>
    [SerializeField]
    private int winCount = 3;

    public void StartTestPlay()
    {
        // Test mode is set and the play page shown before the match data is built and passed to
        // InitPlay.
        MonoBehaviourSingleton<GamePlayManager>.instance.SetPlayTestMode();
        MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_Play);
        GamePlay.SetActive(true);

        GameMatchInfo matchInfo = new GameMatchInfo();
        matchInfo.gameMode = gameMode;

        // Each side is a list of lists of character entries. The first three modes put all of a
        // side's characters in one inner list, while multi-battle gives each character its own
        // inner list.
        if (gameMode == GameMode.Mode_TimeAttack)
        {
            matchInfo.winCount = winCount;
            // Only red gets an AI level in this mode. One-on-one below builds the same pair
            // without aiLv and with AIEnemy false.
            matchInfo.AIEnemy = true;

            // 블루팀 세팅
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());

            GamePlayCharacterInfo player01Info = new GamePlayCharacterInfo();
            player01Info.characterNo = player01Character;
            player01Info.lv = player01Lv;
            // The weapon number is the character number, so each character is paired with the
            // weapon of the same number.
            player01Info.weaponNo = player01Character;
            player01Info.weaponLv = player01WeaponLv;
            player01Info.skillNo = (int)player01Skill;
            player01Info.skillLv = player01SkillLv;
            matchInfo.characterListBlue[0].Add(player01Info);

            GamePlayCharacterInfo player02Info = new GamePlayCharacterInfo();
            player02Info.characterNo = player02Character;
            player02Info.lv = player02Lv;
            player02Info.weaponNo = player02Character;
            player02Info.weaponLv = player02WeaponLv;
            player02Info.skillNo = (int)player02Skill;
            player02Info.skillLv = player02SkillLv;
            player02Info.aiLv = player02AILv;
            matchInfo.characterListRed[0].Add(player02Info);
        }
        else if (gameMode == GameMode.Mode_1on1)
        {
            matchInfo.winCount = winCount;
            matchInfo.AIEnemy = false;

            // 블루팀 세팅
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());

            GamePlayCharacterInfo player01Info = new GamePlayCharacterInfo();
            player01Info.characterNo = player01Character;
            player01Info.lv = player01Lv;
            player01Info.weaponNo = player01Character;
            player01Info.weaponLv = player01WeaponLv;
            player01Info.skillNo = (int)player01Skill;
            player01Info.skillLv = player01SkillLv;
            matchInfo.characterListBlue[0].Add(player01Info);

            GamePlayCharacterInfo player02Info = new GamePlayCharacterInfo();
            player02Info.characterNo = player02Character;
            player02Info.lv = player02Lv;
            player02Info.weaponNo = player02Character;
            player02Info.weaponLv = player02WeaponLv;
            player02Info.skillNo = (int)player02Skill;
            player02Info.skillLv = player02SkillLv;
            matchInfo.characterListRed[0].Add(player02Info);
        }
        else if (gameMode == GameMode.Mode_TagMatch)
        {
            matchInfo.AIEnemy = true;

            // 블루팀 세팅
            matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
            matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());

            // Example: player01TagList {3, 5} yields characterListBlue = [[3, 5]] here, but [[3],
            // [5]] in multi-battle.
            for (int i = 0; i < player01TagList.Length; i++)
            {
                GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
                playerInfo.characterNo = player01TagList[i];
                playerInfo.lv = player01Lv;
                playerInfo.weaponNo = player01TagList[i];
                playerInfo.weaponLv = player01WeaponLv;
                playerInfo.skillNo = (int)player01Skill;
                playerInfo.skillLv = player01SkillLv;
                matchInfo.characterListBlue[0].Add(playerInfo);
            }

            for (int i = 0; i < player02TagList.Length; i++)
            {
                GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
                playerInfo.characterNo = player02TagList[i];
                playerInfo.lv = player02Lv;
                playerInfo.weaponNo = player02TagList[i];
                playerInfo.weaponLv = player02WeaponLv;
                playerInfo.skillNo = (int)player02Skill;
                playerInfo.skillLv = player02SkillLv;
                playerInfo.aiLv = player02AILv;
                matchInfo.characterListRed[0].Add(playerInfo);
            }
        }
        else if (gameMode == GameMode.Mode_MultiBattle)
        {
            matchInfo.AIEnemy = true;
            matchInfo.winCount = 2;

            // Inner list i is added before index i is filled, so each side grows in step with its
            // tag array. An empty tag array leaves that side with no inner lists.
            for (int i = 0; i < player01TagList.Length; i++)
            {
                matchInfo.characterListBlue.Add(new List<GamePlayCharacterInfo>());
                GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
                playerInfo.characterNo = player01TagList[i];
                playerInfo.lv = player01Lv;
                playerInfo.weaponNo = player01TagList[i];
                playerInfo.weaponLv = player01WeaponLv;
                playerInfo.skillNo = (int)player01Skill;
                playerInfo.skillLv = player01SkillLv;
                matchInfo.characterListBlue[i].Add(playerInfo);
            }

            for (int i = 0; i < player02TagList.Length; i++)
            {
                matchInfo.characterListRed.Add(new List<GamePlayCharacterInfo>());
                GamePlayCharacterInfo playerInfo = new GamePlayCharacterInfo();
                playerInfo.characterNo = player02TagList[i];
                playerInfo.lv = player02Lv;
                playerInfo.weaponNo = player02TagList[i];
                playerInfo.weaponLv = player02WeaponLv;
                playerInfo.skillNo = (int)player02Skill;
                playerInfo.skillLv = player02SkillLv;
                playerInfo.aiLv = player02AILv;
                matchInfo.characterListRed[i].Add(playerInfo);
            }
        }

        // Any other mode reaches here with only gameMode set on the match info.
        MonoBehaviourSingleton<GamePlayManager>.instance.InitPlay(matchInfo);
        MonoBehaviourSingleton<GamePlayManager>.instance.PlayStart();
    }
}
