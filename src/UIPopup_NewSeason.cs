/*
 * Shows the player's rank when a new season starts and closes on OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_NewSeason : UIPopup
{
    [SerializeField]
    private Text TxtRank;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Open(int rank)
    {
        // A rank of 0 or less means no rank and is shown as "-".
        if(rank > 0 )
        {
            TxtRank.text = rank.ToString();
        }
        else
        {
            TxtRank.text = "-";
        }
    }

    public void OnOK()
    {
        OnClosePopup();
    }
}
