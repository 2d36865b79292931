/*
 * Holds the lobby screens and the stage list and fans calls from the UI manager out to them. Init
 * initializes every lobby, refreshes the gold and gem display from user data and builds the stage
 * list. ChangeLobbyPage passes the page to every lobby and shows the stage list only on the main
 * page. OnMessage forwards each message to every lobby and the stage list, and also updates the
 * rank point display when the own-rank data has loaded.
 */
using UnityEngine;

public class UIMain : MonoBehaviour
{
    public enum UIPage
    {
        page_Main = 0,
        page_CharacterSelect = 1,
        page_CharacterUpgrade = 2,
        page_CharacterUpgradeFromTraining = 3,
        page_WorldTour = 4,
        page_WorldTourCharacterSelect = 5,
        page_Play = 6,
    }

    #region member
    [SerializeField]
    UILobby[] lobbyList;

    [SerializeField]
    LobbyStageSlot StageList;
    public LobbyStageSlot GetStageList { get { return StageList; } }
    #endregion

    #region default
    void Start()
    {
    }
    void Update()
    {
              
    }
    #endregion

    public void OnEnable()
    {
        // Gold and gem are re-read each time this object is enabled, so balances changed while it
        // was hidden appear on return.
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetGem(Immortal<UserDataManager>.instance.GetGem());
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetGold(Immortal<UserDataManager>.instance.GetGold());
    }

    public void FirstInit()
    {

    }

    public void Init()
    {
        for ( int i = 0; i < lobbyList.Length; i++)
        {
            lobbyList[i].Init();
        }
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetGem(Immortal<UserDataManager>.instance.GetGem());
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetGold(Immortal<UserDataManager>.instance.GetGold());
        StageList.InitList();
    }

    public void ChangeLobbyPage(UIPage page)
    {
        for (int i = 0; i < lobbyList.Length; i++)
        {
            lobbyList[i].ChangePage(page);
        }

        if (page == UIPage.page_Main)
        {
            StageList.gameObject.SetActive(true);
            // RefreshInfo runs on every switch to the main page, so the list shows current data
            // each time it reappears.
            StageList.RefreshInfo();
        }
        else
        {
            StageList.gameObject.SetActive(false);
        }
    }


    public void OnMessage(UIMessage message)
    {
        for (int i = 0; i < lobbyList.Length; i++)
        {
            lobbyList[i].OnMessage(message);
        }

        StageList.OnMessage(message);

        if (message.messageID == UIMessageDefine.MyRankLoad)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetRankPoint(MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore);
        }



    }
}
