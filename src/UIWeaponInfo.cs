/*
 * Displays one character's weapon upgrade progress as an icon, owned/required cards, a fill bar
 * and stars. Awake collects the children of starTurnOn as star slots. SetInfo reads the weapon
 * level and card count from UserDataManager and the level list from TableManager, refreshes the
 * display and records upgradeEnable for OnUpgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponInfo : MonoBehaviour
{
    [SerializeField] Image weaponIcon;
    [SerializeField] Image currentFillAmount;
    [SerializeField] Text cardAmount;

    [SerializeField] GameObject starTurnOn;

    /// <summary>
    /// One entry per child of starTurnOn, in child order.
    /// </summary>
    List<GameObject> starTurnOnAvailableList = new List<GameObject>();

    int upgradeNeedAmount = 0;
    int upgradeResAmount = 0;

    bool upgradeEnable = false;

    void Awake()
    {
        for (int i = 0; i < starTurnOn.transform.childCount; i++)
        {
            starTurnOnAvailableList.Add(starTurnOn.transform.GetChild(i).gameObject);
        }
    }

    // 셋팅
    public void SetInfo(int characterNo)
    {
        // If the user has no info for characterNo, nothing changes.
        UserCharacterInfo characterInfo = UserDataManager.instance.GetCharacterInfo(characterNo);
        if (characterInfo != null)
        {
            int upgradeLevel = characterInfo.weaponLv;
            int amount = characterInfo.weaponAmount;

            TableCharacterInfo tableCharacter = TableManager.instance.CharacterList[characterNo];

            // Entry 0 supplies the icon, and entry upgradeLevel holds the next upgrade's
            // requirements.
            List<TableWeaponInfo> weaponInfos = TableManager.instance.WeaponList[tableCharacter.WeaponNo];

            upgradeEnable = false;

            weaponIcon.sprite = Resources.Load<Sprite>(weaponInfos[0].UI);
            // With 5 entries, level 5 gives 6 > 5, which shows MAX, while level 4 reads entry 4.
            if (upgradeLevel + 1 > weaponInfos.Count)
            {
                currentFillAmount.fillAmount = 1;
                cardAmount.text = amount.ToString() + "/" + "MAX";

                // Stars follow the level as below, so none stay from an earlier weapon.
                for (int i = 0; i < starTurnOnAvailableList.Count; i++)
                {
                    starTurnOnAvailableList[i].SetActive(i < upgradeLevel - 1);
                }
                return;
            }

            TableWeaponInfo tableWeaponInfo = weaponInfos[upgradeLevel];
            upgradeNeedAmount = tableWeaponInfo.UpgradeAmount;
            upgradeResAmount = tableWeaponInfo.Price;

            cardAmount.text = amount.ToString() + "/" + tableWeaponInfo.UpgradeAmount.ToString();

            if(amount < tableWeaponInfo.UpgradeAmount)
            {
                // The float cast avoids integer division, so 3 of 10 cards gives 0.3 instead of 0.
                currentFillAmount.fillAmount = amount / (float)tableWeaponInfo.UpgradeAmount;
            }
            else
            {
                currentFillAmount.fillAmount = 1;
                upgradeEnable = true;
            }

            // Level 3 lights stars 0 and 1, and levels 0 and 1 light none.
            for (int i = 0; i < starTurnOnAvailableList.Count; i++)
            {
                if (i < upgradeLevel - 1)
                {
                    starTurnOnAvailableList[i].SetActive(true);
                }
                else
                {
                    starTurnOnAvailableList[i].SetActive(false);
                }
            }
        }
    }
    
    public void OnUpgrade()
    {
        if(upgradeEnable)
        {

        }
    }    
}
