// Stand-in for the game's ranking server: keeps its users and their scores in memory. A season is
// a calendar week (Monday to Sunday, UTC). While offline every request fails.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankDataManager : MonoBehaviourSingleton<RankDataManager>
{
    const int PageSize = 20;

    /// <summary>
    /// The registered users; a user's number is its place here plus one.
    /// </summary>
    List<HighscoreRankUserInfo> users = new List<HighscoreRankUserInfo>();
    Dictionary<int, Dictionary<HighscoreRankUserInfo, int>> seasons = new Dictionary<int, Dictionary<HighscoreRankUserInfo, int>>();

    public int GetMyRank { get; private set; }
    public int GetMyRankPrev { get; private set; }
    public int GetMyScore { get; private set; }

    /// <summary>
    /// Whole weeks since 0001-01-01, a Monday.
    /// </summary>
    static int Season
    {
        get { return (int)(DateTime.UtcNow.Ticks / (TimeSpan.TicksPerDay * 7)); }
    }

    /// <summary>
    /// A client's full key is its user key, "_", then its nickname; the user key tells the user.
    /// </summary>
    HighscoreRankUserInfo Find(string key)
    {
        return users.Find(u => u.UserKey.Split('_')[0] == key.Split('_')[0]);
    }

    /// <summary>
    /// A user key the server does not know yet is registered as the next user.
    /// </summary>
    HighscoreRankUserInfo Register(string key)
    {
        HighscoreRankUserInfo user = Find(key);
        if (user == null)
        {
            user = new HighscoreRankUserInfo();
            users.Add(user);
        }
        SetKey(user, key);
        return user;
    }

    /// <summary>
    /// The country is the last two letters of the user key; a key without a nickname gets "Player"
    /// and the user's number.
    /// </summary>
    void SetKey(HighscoreRankUserInfo user, string key)
    {
        string[] parts = key.Split('_', 2);
        user.UserKey = key;
        user.CountryCode = parts[0].Length < 2 ? "" : parts[0].Substring(parts[0].Length - 2);
        user.UserName = parts.Length > 1 ? parts[1] : "Player" + (users.IndexOf(user) + 1);
    }

    Dictionary<HighscoreRankUserInfo, int> Scores(int season)
    {
        if (!seasons.ContainsKey(season))
            seasons[season] = new Dictionary<HighscoreRankUserInfo, int>();
        return seasons[season];
    }

    /// <summary>
    /// The users who scored in the season, best first.
    /// </summary>
    List<HighscoreRankUserInfo> Ranking(int season)
    {
        return Scores(season).OrderByDescending(p => p.Value).Select(p => p.Key).ToList();
    }

    int ScoreOf(HighscoreRankUserInfo user, int season)
    {
        return user != null && Scores(season).TryGetValue(user, out int score) ? score : 0;
    }

    void SetMyRank(HighscoreRankUserInfo user)
    {
        GetMyRankPrev = GetMyRank;
        GetMyRank = Ranking(Season).IndexOf(user) + 1;
        GetMyScore = ScoreOf(user, Season);
    }

    /// <summary>
    /// While the network is unreachable the request fails: it calls back with what its callers take
    /// as a failure.
    /// </summary>
    static bool Offline(string request, Action fail)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
            return false;
        Debug.Log("Ranking " + request + ": network error, offline");
        fail();
        return true;
    }

    public void RequestCheckUserKey(string userKey, Action<int, int> result)
    {
        if (Offline("CheckUserKey", () => result(0, 0)))
            return;
        int number = users.IndexOf(Register(userKey)) + 1;
        Debug.Log("Ranking CheckUserKey " + userKey + ": user " + number);
        result(1, number);
    }

    public void RequestSendScore(string userKey, int score, Action<int> result)
    {
        if (Offline("SendScore", () => result(0)))
            return;
        HighscoreRankUserInfo user = Register(userKey);
        Scores(Season)[user] = ScoreOf(user, Season) + score;
        SetMyRank(user);
        Debug.Log("Ranking SendScore " + userKey + " +" + score + ": " + GetMyScore + ", rank " + GetMyRank);
        result(1);
    }

    public void RequestGetMyRank(string userKey, Action<int> result)
    {
        if (Offline("GetMyRank", () => result(0)))
            return;
        SetMyRank(Find(userKey));
        Debug.Log("Ranking GetMyRank " + userKey + ": rank " + GetMyRank + ", score " + GetMyScore);
        result(1);
    }

    public void RequestGetRankList(string userKey, int page, Action<HighscoreRankInfo> result)
    {
        if (Offline("GetRankList", () => result(null)))
            return;
        List<HighscoreRankUserInfo> ranking = Ranking(Season);
        HighscoreRankInfo info = new HighscoreRankInfo();
        info.pageCurrent = page;
        info.pageMax = Math.Max(0, (ranking.Count - 1) / PageSize);
        info.rankUserList = ranking.Skip(page * PageSize).Take(PageSize).Select((u, i) => new HighscoreRankUserInfo
        {
            Rank = page * PageSize + i + 1, UserName = u.UserName, CountryCode = u.CountryCode, Score = ScoreOf(u, Season), UserKey = u.UserKey
        }).ToList();
        Debug.Log("Ranking GetRankList page " + page + ": " + info.rankUserList.Count + " of " + ranking.Count + " users");
        result(info);
    }

    public void RequestGetSeasonInfo(Action<int> result)
    {
        if (Offline("GetSeasonInfo", () => result(-1)))
            return;
        Debug.Log("Ranking GetSeasonInfo: season " + Season);
        result(Season);
    }

    public void RequestGetPrevSeason(string userKey, Action<int, int> result)
    {
        if (Offline("GetPrevSeason", () => result(0, 0)))
            return;
        HighscoreRankUserInfo user = Find(userKey);
        int rank = Ranking(Season - 1).IndexOf(user) + 1;
        Debug.Log("Ranking GetPrevSeason " + userKey + ": rank " + rank);
        result(rank, ScoreOf(user, Season - 1));
    }

    /// <summary>
    /// Refused when another user already has the new key's nickname.
    /// </summary>
    public void RequestChangeNickName(string prevUserKey, string newUserKey, Action<int> result)
    {
        if (Offline("ChangeNickName", () => result(0)))
            return;
        HighscoreRankUserInfo user = Register(prevUserKey);
        string name = newUserKey.Split('_', 2).Last();
        bool taken = users.Exists(u => u != user && u.UserName == name);
        Debug.Log("Ranking ChangeNickName " + prevUserKey + " -> " + newUserKey + (taken ? ": name taken" : ""));
        if (!taken)
            SetKey(user, newUserKey);
        result(taken ? 0 : 1);
    }
}
