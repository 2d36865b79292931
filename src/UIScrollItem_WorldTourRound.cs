using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One round tile of the world tour list. Rounds past the player's current round are locked;
/// choosing an open one announces it and moves on to character select.
/// </summary>
public class UIScrollItem_WorldTourRound : MonoBehaviour
{
    [SerializeField]
    Text RoundName;
    [SerializeField]
    GameObject select;
    [SerializeField]
    GameObject locked;

    TableWorldTourInfo info;

    /// <summary>
    /// The tile's own button chooses it; the tutorial adds its listener to copies of a tile.
    /// </summary>
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnSelectRound);
    }

    public void InitItem(TableWorldTourInfo info)
    {
        this.info = info;
        LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.RoundName, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (word != null)
        {
            RoundName.text = word.Text;
            RoundName.fontSize = word.FontSize;
        }
        else
        {
            RoundName.text = "no data";
        }
        select.SetActive(false);
        locked.SetActive(info.RoundNo > Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo());
    }

    public void SetSelect(bool enable)
    {
        select.SetActive(enable);
    }

    public void OnSelectRound()
    {
        if (info.RoundNo > Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo())
        {
            return;
        }
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.WorldTourRoundChange;
        message.param1 = info.RoundNo;
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);

        MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTourCharacterSelect);
    }
}
