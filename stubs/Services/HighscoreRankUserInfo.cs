// Stand-in for the ranking server's row type: one user in a ranking page.
public class HighscoreRankUserInfo
{
    public int Rank;
    public string UserName;
    public string CountryCode;
    public int Score;
    public string UserKey;
}
