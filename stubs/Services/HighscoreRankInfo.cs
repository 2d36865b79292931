// Stand-in for the ranking server's page type: one page of the ranking.
using System.Collections.Generic;

public class HighscoreRankInfo
{
    public int pageCurrent;
    public int pageMax;
    public List<HighscoreRankUserInfo> rankUserList;
}
