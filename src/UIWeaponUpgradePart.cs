/*
 * Drives the weapon upgrade panel for one selected character. Init collects the star icons from
 * two containers, and SetCurrentCharacter stores the character number. SetInfo reads that
 * character's weapon level and amount, looks up its weapon rows, and switches between the
 * available and unable views. It also fills in the progress, price and stars. SetInfo caches the
 * needed amount, the gold price and an upgrade flag, which OnUpgrade reads to spend gold, request
 * the level change and refresh the panel, so SetInfo has to run before OnUpgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponUpgradePart : MonoBehaviour
{
    [SerializeField]
    Text WeaponName;

    [SerializeField]
    GameObject WeaponAvailable;
    [SerializeField]
    GameObject WeaponUnable;

    [SerializeField]
    Image WeaponIcon1;
    [SerializeField]
    Image WeaponIcon2;

    [SerializeField]
    GameObject StarTurnOnAvailable;
    [SerializeField]
    GameObject StarTurnOnUnable;

    [SerializeField]
    Text UpgradePrice;
    [SerializeField]
    Image CurrentFillAmount;
    [SerializeField]
    Text CurrentCount;

    /// <summary>
    /// Init fills this list, so SetInfo lights no stars until Init has run, and each further Init
    /// call appends the children again.
    /// </summary>
    List<GameObject> StarTurnOnAvailableList = new List<GameObject>();
    List<GameObject> StarTurnOnUnableList = new List<GameObject>();

    /// <summary>
    /// The item amount and gold price for the next level, cached by SetInfo for OnUpgrade and set
    /// only when a next level row exists.
    /// </summary>
    int upgradeNeedAmount;
    int upgradeResAmount;

    /// <summary>
    /// True only when SetInfo found a next level and the owned amount reaches its requirement;
    /// otherwise OnUpgrade does nothing.
    /// </summary>
    bool upgradeEnable;

    int selectCharacterNo;


    void Awake()
    {

    }

    public void Init()
    {
        for (int i = 0; i < StarTurnOnAvailable.transform.childCount; i++)
        {
            StarTurnOnAvailableList.Add(StarTurnOnAvailable.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < StarTurnOnUnable.transform.childCount; i++)
        {
            StarTurnOnUnableList.Add(StarTurnOnUnable.transform.GetChild(i).gameObject);
        }
    }

    public void SetCurrentCharacter(int characterNo)
    {
        selectCharacterNo = characterNo;
    }

    public void SetInfo()
    {
        int characterNo = selectCharacterNo;
        UserCharacterInfo characterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo);

        if (characterInfo != null)
        {
            int weaponLv = characterInfo.weaponLv;
            int currentAmount = characterInfo.weaponAmount;

            // The character row gives the weapon number, and WeaponList maps that number to its
            // level rows; row 0 supplies the name and icon at every level.
            TableCharacterInfo tableCharacter = MonoBehaviourSingleton<TableManager>.instance.CharacterList[characterNo];
            List<TableWeaponInfo> weaponData = MonoBehaviourSingleton<TableManager>.instance.WeaponList[tableCharacter.WeaponNo];

            LanguageInfo languageInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(weaponData[0].Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
            if (languageInfo != null)
            {
                WeaponName.text = languageInfo.Text;
                WeaponName.fontSize = languageInfo.FontSize;
            }
            else
            {
                WeaponName.text = "no data";
            }

            // Cleared first, so both the max-level path and the not-enough path leave upgrades
            // blocked.
            upgradeEnable = false;

            // weaponData holds one row per level, so weaponLv equal to or past its count means max
            // level, e.g. 5 rows and weaponLv 5.
            if ((weaponLv + 1) > weaponData.Count)
            {
                WeaponAvailable.SetActive(false);
                WeaponUnable.SetActive(true);

                CurrentFillAmount.fillAmount = 1;
                CurrentCount.text = string.Format("{0}/MAX", currentAmount);

                // Icons and stars follow the weapon and its level as below, so none stay from an
                // earlier one.
                WeaponIcon1.sprite = Resources.Load<Sprite>(weaponData[0].UI);
                WeaponIcon2.sprite = Resources.Load<Sprite>(weaponData[0].UI);
                // Same star rule as the normal path below; the unable list is indexed up to the
                // available list's count, so both containers need matching children.
                for (int i = 0; i < StarTurnOnAvailableList.Count; i++)
                {
                    StarTurnOnAvailableList[i].SetActive(i < (weaponLv - 1));
                    StarTurnOnUnableList[i].SetActive(i < (weaponLv - 1));
                }
                return;
            }
            else
            {
                // The row at index weaponLv describes the level being upgraded to, e.g. weaponLv 2
                // reads row 2.
                TableWeaponInfo weapon = weaponData[weaponLv];

                upgradeNeedAmount = weapon.UpgradeAmount;
                upgradeResAmount = weapon.Price;

                if (currentAmount < weapon.UpgradeAmount)
                {
                    WeaponAvailable.SetActive(false);
                    WeaponUnable.SetActive(true);

                    // Shows progress toward the requirement, e.g. 3 owned of 10 gives a fill of
                    // 0.3 and the text "3/10".
                    CurrentFillAmount.fillAmount = (float)currentAmount / (float)weapon.UpgradeAmount;
                    CurrentCount.text = string.Format("{0}/{1}", currentAmount, weapon.UpgradeAmount.ToString());
                }
                else
                {
                    WeaponAvailable.SetActive(true);
                    WeaponUnable.SetActive(false);

                    UpgradePrice.text = weapon.Price.ToString();

                    upgradeEnable = true;
                }
            }

            WeaponIcon1.sprite = Resources.Load<Sprite>(weaponData[0].UI);
            WeaponIcon2.sprite = Resources.Load<Sprite>(weaponData[0].UI);

            // The number of lit stars is weaponLv minus one, e.g. level 1 lights none and level 4
            // lights three. The rest are turned off so that no stars remain from a previous
            // character.
            for (int i = 0; i < StarTurnOnAvailableList.Count; i++)
            {
                if (i < (weaponLv - 1))
                {
                    // enable
                    StarTurnOnAvailableList[i].SetActive(true);
                    StarTurnOnUnableList[i].SetActive(true);
                }
                else
                {
                    // disable
                    StarTurnOnAvailableList[i].SetActive(false);
                    StarTurnOnUnableList[i].SetActive(false);
                }

            }
        }
    }


    public void OnUpgrade()
    {
        if (upgradeEnable == true)
        {
            // If there is too little gold, the gold shop popup opens and the method returns before
            // anything is spent.
            if (Immortal<UserDataManager>.instance.GetGold() < upgradeResAmount)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)ItemPriceType.gold);
                return;
            }

            // Gold is spent, and the shown total is lowered by the same amount, before the level
            // change is requested with the cached requirement.
            Immortal<UserDataManager>.instance.UseGold(upgradeResAmount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(-upgradeResAmount);

            bool upgradeSuccess = Immortal<UserDataManager>.instance.UpgradeWeaponLv(selectCharacterNo, upgradeNeedAmount);
            if (upgradeSuccess == true)
            {
                // Calling SetInfo again rereads the character, so the panel, the cached amounts
                // and upgradeEnable match the new level.
                SetInfo();

                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Upgrade(2, selectCharacterNo);

                Immortal<UserDataManager>.instance.UpdateDailyMissionRecord(DailyMissionType.upgrade, 1);
                Immortal<UserDataManager>.instance.UpdateAchievementRecord(AchieveType.Upgrade, 1);

                // The mission and achievement records go up by one, and then an
                // UpdateMissionNotify message is sent through UIMessageProcess.
                UIMessage msg = new UIMessage();
                msg.messageID = UIMessageDefine.UpdateMissionNotify;
                Immortal<UIMessageProcess>.instance.ProcessMessage(msg);
            }
        }
    }
}
