using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward row of the tag match info popup: team size, name, gold and chest.
/// </summary>
public class UIScrollItem_TagMatchReward : MonoBehaviour
{
    [SerializeField]
    Text Title;
    [SerializeField]
    Text NameText;
    [SerializeField]
    Text RewardGold;
    [SerializeField]
    GameObject RewardChest;
    [SerializeField]
    Text RewardChestAmount;

    TableTagMatchRewardInfo info;

    public void InitItem(TableTagMatchRewardInfo info)
    {
        this.info = info;
        Title.text = info.TagMatchType + " vs " + info.TagMatchType;
        RewardGold.text = info.RewardGold.ToString();
        MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(RewardChest, info.Goods);
        RewardChestAmount.text = "x" + info.RewardChestAmount;
    }

    /// <summary>
    /// Redraws the name, which follows the current language.
    /// </summary>
    public void RefreshItem()
    {
        LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (word != null)
        {
            NameText.text = word.Text;
            NameText.fontSize = word.FontSize;
        }
        else
        {
            NameText.text = "no data";
        }
    }
}
