using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ranking row; also the player's own row above the list.
/// </summary>
public class UIScrollItem_RankItem : MonoBehaviour
{
    [SerializeField]
    Text RankText;
    [SerializeField]
    Text NameText;
    [SerializeField]
    Text CountryText;
    [SerializeField]
    Text ScoreText;

    /// <summary>
    /// Rank 0 means not ranked and shows "-".
    /// </summary>
    public void SetRankInfo(HighscoreRankUserInfo info)
    {
        RankText.text = info.Rank > 0 ? "#" + info.Rank : "-";
        NameText.text = info.UserName;
        CountryText.text = info.CountryCode;
        ScoreText.text = info.Score.ToString();
    }
}
