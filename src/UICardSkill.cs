/*
 * Fills a card with a skill's icon, loaded from Resources at the table's path, and its localized
 * name and font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICardSkill : MonoBehaviour
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text NameText;

    public void SetInfo(int skillNo)
    {
        Icon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(skillNo));

        LanguageInfo name = MonoBehaviourSingleton<TableManager>.instance.GetSkillName(skillNo);
        if (name != null)
        {
            NameText.text = name.Text;
            NameText.fontSize = name.FontSize;
        }
        else
            NameText.text = "no data";
    }
}
