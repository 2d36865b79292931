/*
 * Shows a character's name, its HP at the player's level, and up to five level stars. A character
 * the player does not own is shown at level 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterInfo : MonoBehaviour
{
	[SerializeField]
	private Text CharacterName;
	[SerializeField]
	private Text CharacterHP;

	[SerializeField]
	private GameObject[] StartTurnOn;

	public void SetCharacterInfo(int characterIndex)
    {
        TableCharacterInfo infoCharacter = MonoBehaviourSingleton<TableManager>.instance.CharacterList[characterIndex];
        List<TableCharacterUpgradeInfo> upgradeInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterUpgradeList[characterIndex];

        LanguageInfo name = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName(characterIndex);
        if (name != null)
        {
            CharacterName.text = name.Text;
            CharacterName.fontSize = name.FontSize;
        }
        else
        {
            CharacterName.text = "no data";
        }

        int level = 1;
        UserCharacterInfo characterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(characterIndex);
        if(characterInfo != null)
        {
            level = characterInfo.lv;
        }
        // HP is looked up by character index and the displayed level.
        CharacterHP.text = "HP : " + MonoBehaviourSingleton<NinjaList>.instance.GetNinjaHP(characterIndex, level).ToString();

        // A star lights for each level above 1. Level 3 turns on stars 0 and 1, and level 1 turns
        // on none. StartTurnOn needs at least five entries.
        for (int i = 0; i < 5; i++)
        {
            if (i < level - 1)
            {
                StartTurnOn[i].SetActive(true);
            }
            else
                StartTurnOn[i].SetActive(false);
        }
    }
}
