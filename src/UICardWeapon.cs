/*
 * Fills a card with a weapon's icon, loaded from Resources at the table's path, and its localized
 * name and font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICardWeapon : MonoBehaviour
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text NameText;

    public void SetInfo(int weaponNo)
    {
        Icon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetWeaponUI(weaponNo));

        LanguageInfo name = MonoBehaviourSingleton<TableManager>.instance.GetWeaponName(weaponNo);
        if (name != null)
        {
            NameText.text = name.Text;
            NameText.fontSize = name.FontSize;
        }
        else
            NameText.text = "no data";
    }
}
