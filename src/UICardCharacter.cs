/*
 * Fills a card with a character's icon, loaded from Resources at the table's path, and its
 * localized name and font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICardCharacter : MonoBehaviour
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text NameText;

    public void SetInfo(int characterNo)
    {
        Icon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetCharacterUI(characterNo));

        LanguageInfo name = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName(characterNo);
        if (name != null)
        {
            NameText.text = name.Text;
            NameText.fontSize = name.FontSize;
        }
        else
            NameText.text = "no data";
    }
}
