/*
 * Central UI singleton that owns the lobby, play screen, popups, gold/gem bar and tutorial UI, and
 * routes page changes, back navigation and messages to them. FirstInit sets up the lobby, popups
 * and currency bar and registers OnMessage with UIMessageProcess, which OnDestroy removes. Init
 * then shows the lobby, hides the play screen and opens the main page. ChangeLobbyPage tracks
 * currentPage and swaps between lobby and play screens, while GoToBack, driven by the Escape key
 * in Update, closes a popup or steps back one page.
 */
using UnityEngine;

public class UIManager : MonoBehaviourSingleton<UIManager>
{
    #region member
    [SerializeField]
    UIMain UI_Main;

    [SerializeField]
    UIPlay UI_Play;

    [SerializeField]
    UIPopupManager UI_Popup;

    [SerializeField]
    UIGoldGem UI_GoldGem;

    [SerializeField]
    UITutorialManager UI_TutorialManager;

    [SerializeField]
    GameObject BGTransition;

    [SerializeField]
    Material MatUIDefault;

    [SerializeField]
    Material MatUIGrayScale;

    [SerializeField]
    Camera UICamera;

    public UIPlay GetPlayUI
    {
        get { return UI_Play; }
    }

    public UIMain GetMainUI
    {
        get { return UI_Main; }
    }

    public UIPopupManager GetPopup
    {
        get { return UI_Popup; }
    }

    public UIGoldGem GetGoldGem
    {
        get { return UI_GoldGem; }
    }

    public GameObject GetBGTransition
    {
        get { return BGTransition; }
    }


    public UITutorialManager GetUITutorialManager
    {
        get { return UI_TutorialManager; }
    }

    /// <summary>
    /// Last page passed to ChangeLobbyPage; starts at the main page and decides both the screen
    /// swap and what GoToBack does.
    /// </summary>
    UIMain.UIPage currentPage = UIMain.UIPage.page_Main;
    public UIMain.UIPage GetCurrentPage { get { return currentPage; } }

    public Camera GetUICamera { get { return UICamera; } }

    /// <summary>
    /// Set when the daily mission popup is opened, so later calls to CheckShowDailyMissionPopup
    /// skip it while this stays true.
    /// </summary>
    bool showDailyMissionPopup = false;
    #endregion

    #region default
    void Start()
    {
 
    }
    void Update()
    {
        // On Escape, back navigation is tried first; the native exit dialog opens only when
        // GoToBack returns false, and its No callback does nothing.
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if ( GoToBack() == false )
            {

                pingak9.NativeDialog.OpenDialog( "Exit?",
                                                 "Do you wants exit game?",
                                                 "Yes", "No",
                                                 () =>
                                                 {
                                                     MonoBehaviourSingleton<GameManager>.instance.ApplicationExit();
                                                 }
                                                 , () =>
                                                 {

                                                 } );
            }
        }
    }

    void OnDestroy()
    {
        // The listener is removed only if the message process instance still exists.
        if ( Immortal< UIMessageProcess >.CheckInstance() )
            Immortal< UIMessageProcess >.instance.RemoveListener( OnMessage );
    }
    #endregion


    /// <summary>
    /// Type 1 selects the grayscale material; any other value, including 0, falls back to the
    /// default material.
    /// </summary>
    public Material GetUIMaterial(int type)
    {
        switch ( type )
        {
            case 1: return MatUIGrayScale;
        }

        return MatUIDefault;
    }

    public void FirstInit()
    {
        UI_Main.FirstInit();
        UI_Popup.FirstInit();
        UI_GoldGem.FirstInit();
        Immortal<UIMessageProcess>.instance.AddListener(OnMessage);
    }

    public void Init()
    {
        UI_Main.gameObject.SetActive(true);
        UI_Play.gameObject.SetActive(false);
        UI_Main.Init();
        UI_Popup.Init();
        MonoBehaviourSingleton<UIManager>.instance.SetEnableGoldGemPopup(true);
        UI_Main.ChangeLobbyPage(UIMain.UIPage.page_Main);
    }


    public void ChangeLobbyPage(UIMain.UIPage page)
    {
        // Leaving the play page restores the lobby and the currency bar before the new page is
        // applied.
        if ( currentPage == UIMain.UIPage.page_Play && page != UIMain.UIPage.page_Play )
        {
            UI_Main.gameObject.SetActive(true);
            UI_Play.gameObject.SetActive(false);
            UI_GoldGem.gameObject.SetActive(true);
        }

        // The previous page is kept so the check below can detect a return from character select
        // to main and offer the daily mission popup.
        UIMain.UIPage prevPage = currentPage;
        currentPage = page;

        // The play page hides the lobby and currency bar and reinitializes the play UI on every
        // call, even if play was already the current page.
        if (page == UIMain.UIPage.page_Play)
        {

            UI_Main.gameObject.SetActive(false);
            UI_Play.gameObject.SetActive(true);
            UI_GoldGem.gameObject.SetActive(false);
            UI_Play.Init();
        }
        else
        {
            // Every non-play page re-enables the currency bar popups and lets UIMain switch
            // lobbies and the stage list.
            MonoBehaviourSingleton<UIManager>.instance.SetEnableGoldGemPopup(true);
            UI_Main.ChangeLobbyPage(page);
        }

        if (prevPage == UIMain.UIPage.page_CharacterSelect
            && page == UIMain.UIPage.page_Main)
        {
            CheckShowDailyMissionPopup();
        }
    }

    public void OnMessage(UIMessage message)
    {
        UI_Main.OnMessage(message);
        UI_Popup.OnMessage(message);
    }

    public void ShowGoldGem(bool enable)
    {
        UI_GoldGem.gameObject.SetActive(enable);
    }


    public void SetEnableGoldGemPopup(bool enable)
    {
        UI_GoldGem.SetEnable(enable);
    }

    /// <summary>
    /// Returns true when it handled the back action. Play and tutorial states block it entirely;
    /// otherwise an open popup is closed first, and only with no popup does it step back a page:
    /// character select, upgrade-from-training and world tour go to main, upgrade goes to a
    /// selection screen, world tour character select goes to world tour. The main page returns
    /// false.
    /// </summary>
    public bool GoToBack()
    {
        if (currentPage == UIMain.UIPage.page_Play)
        {
            return false;
        }

        if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
            return false;


        if (UI_Popup.ClosePopup(true))
        {
            return true;
        }

        else if ( currentPage == UIMain.UIPage.page_CharacterSelect)
        {
            ChangeLobbyPage(UIMain.UIPage.page_Main);

            return true;
        }
        else if ( currentPage == UIMain.UIPage.page_CharacterUpgrade )
        {

            // Upgrade can be reached from two selection screens, so the game mode picks which one
            // to return to.
            if ( MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour )
            { 
                MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTourCharacterSelect);
            }
            else
            {
                MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_CharacterSelect);
            }

            return true;
        }
        else if(MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_CharacterUpgradeFromTraining)
        {
            MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);
        
            return true;
        }
            else if (currentPage == UIMain.UIPage.page_WorldTour)
        {
            MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);

            return true;
        }
        else if ( currentPage == UIMain.UIPage.page_WorldTourCharacterSelect )
        {
            MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTour);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing until the tutorial is finished; then opens the daily mission popup when
    /// IsFinishCompletMission reports false and the popup has not already been shown.
    /// </summary>
    public void CheckShowDailyMissionPopup()
    {
        if (false == Immortal<UserDataManager>.instance.GetTutorialFinish())
            return;

        if (false == Immortal<UserDataManager>.instance.IsFinishCompletMission() &&
            false == showDailyMissionPopup)
        {
            showDailyMissionPopup = true;
            UI_Popup.OpenPopup_DailyMission();
        }
    }

}
