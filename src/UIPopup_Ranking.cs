/*
 * Ranking screen: shows the player's own row, then loads the ranking list page by page into the
 * scroll view, appending each page to one shared list. Reloads are throttled to one per 20
 * seconds, and the loading indicator doubles as the lock that stops overlapping page requests.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_Ranking : UIPopup
{
    [SerializeField]
    private UIScrollItem_RankItem myRankInfo = null;
    [SerializeField]
    private UIRankScoreInfo rankScoreInfo = null;
    [SerializeField]
    private UIScrollView_Rank scrollViewRank = null;
    [SerializeField]
    private GameObject error = null;
    [SerializeField]
    private GameObject loading = null;

    private int currentPage = 0;
    /// <summary>
    /// Treated as unbounded until the first response supplies the real page count.
    /// </summary>
    private int maxPage = 999999;
    private List<HighscoreRankUserInfo> itemList = new List<HighscoreRankUserInfo>();
    /// <summary>
    /// Time of the last full reload in seconds since startup; 0 means no reload yet, so the first
    /// call always requests.
    /// </summary>
    private float lastRequestTime = 0f;

    private void Awake()
    {
        error.SetActive(false);
        loading.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        SetRankPointInfo();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Initialises the scroll view and binds its page-end callbacks; scrolling back does nothing
    /// because ShowPrevPage is empty.
    /// </summary>
    public void InitList()
    {
        // init UIScrollView_Rank
        scrollViewRank.InitList();

        scrollViewRank.SetPageCallback(ShowPrevPage, ShowNextPage);
    }

    public void ShowRankData()
    {
        // The player's row is filled from cached data at once, before any network reply.
        HighscoreRankUserInfo myInfo = new HighscoreRankUserInfo();

        myInfo.Rank = MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
        myInfo.UserName = Immortal<UserDataManager>.instance.GetNickName();
        myInfo.CountryCode = Immortal<UserDataManager>.instance.GetCountryCode();

        myInfo.Score = MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore;

        this.myRankInfo.SetRankInfo(myInfo);

        // With a reload at 100 s and a call at 110 s, 10 < 20, so only the player's row is
        // refreshed.
        if (Time.realtimeSinceStartup - lastRequestTime < 20f && lastRequestTime > 0)
        {
            return;
        }

        // Refreshes the player's rank and score, redraws the row and broadcasts MyRankLoad.
        MonoBehaviourSingleton<RankDataManager>.instance.RequestGetMyRank(Immortal<UserDataManager>.instance.GetFullUserKey(), (int result) =>
        {
            myInfo.Rank = MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
            myInfo.UserName = Immortal<UserDataManager>.instance.GetNickName();
            myInfo.CountryCode = Immortal<UserDataManager>.instance.GetCountryCode();
            myInfo.Score = MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore;

            this.myRankInfo.SetRankInfo(myInfo);

            UIMessage msg = new UIMessage();
            msg.messageID = UIMessageDefine.MyRankLoad;
            Immortal<UIMessageProcess>.instance.ProcessMessage(msg);
        });

        lastRequestTime = Time.realtimeSinceStartup;

        scrollViewRank.gameObject.SetActive(false);

        loading.SetActive(true);

        // A full reload starts again from page 0 with an empty list.
        currentPage = 0;

        itemList.Clear();

        MonoBehaviourSingleton<RankDataManager>.instance.RequestGetRankList(Immortal<UserDataManager>.instance.GetFullUserKey(), currentPage, (HighscoreRankInfo resultList) =>
        {
            loading.SetActive(false);

            // A null reply means failure: the error object shows and the list stays hidden.
            if (resultList != null)
            {
                currentPage = resultList.pageCurrent;

                maxPage = resultList.pageMax;

                scrollViewRank.gameObject.SetActive(true);

                itemList.AddRange(resultList.rankUserList);

                scrollViewRank.SetRankInfo(itemList);

                error.SetActive(false);
            }
            else
            {
                error.SetActive(true);
            }
        });
    }

    // Set Rank Point info
    private void SetRankPointInfo()
    {
        rankScoreInfo.SetInfo();
    }

    private void ShowPrevPage()
    {
    }

    /// <summary>
    /// Loads the next page when the scroll view reaches the end; with a config limit of 10 and
    /// currentPage 9, 9 + 1 &gt;= 10, so no request is made.
    /// </summary>
    private void ShowNextPage()
    {
        if (currentPage + 1 >= MonoBehaviourSingleton<GameConfig>.instance.RankingMaxPage)
        {
            return;
        }

        // The page is advanced before the loading check; a blocked or failed request steps it back.
        currentPage++;

        // Past the last known page the counter is clamped back: maxPage 3 and currentPage 4 gives
        // 3 and no request.
        if (currentPage > maxPage)
        {
            currentPage = maxPage;
            return;
        }

        if (loading.activeSelf)
        {
            currentPage--;
            return;
        }
        loading.SetActive(true);

        MonoBehaviourSingleton<RankDataManager>.instance.RequestGetRankList(Immortal<UserDataManager>.instance.GetFullUserKey(), currentPage, (HighscoreRankInfo resultList) =>
        {
            loading.SetActive(false);

            if (resultList != null)
            {
                // The server's page number replaces the local count, and the new rows are appended
                // to the list already shown.
                currentPage = resultList.pageCurrent;

                maxPage = resultList.pageMax;

                itemList.AddRange(resultList.rankUserList);

                scrollViewRank.UpdateRankInfo();
            }
            else
            {
                currentPage--;
            }
        });
    }

    /// <summary>
    /// Renames the player's entry in the cached list and redraws it, but only while that list is
    /// younger than 20 seconds; older lists are reloaded anyway.
    /// </summary>
    public void UpdateMyInfo(string userKey)
    {
        if (Time.realtimeSinceStartup - lastRequestTime < 20f && lastRequestTime > 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                // An entry must match both the player's current rank and the given key before its
                // name is replaced.
                if (itemList[i].Rank == MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank)
                {
                    if (string.Compare(itemList[i].UserKey, userKey) == 0)
                    {
                        itemList[i].UserName = Immortal<UserDataManager>.instance.GetNickName();
                        scrollViewRank.UpdateRankInfo();
                        return;
                    }
                }
            }
        }
    }
}
