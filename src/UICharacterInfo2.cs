/*
 * Shows an owned character's icon, its card progress toward the next upgrade, and its level stars.
 * Awake gathers the star objects from StarTurnOn's children. SetInfo compares the player's card
 * count and level with the character's upgrade table to fill the bar and set upgradeEnable. For a
 * character the player does not own, SetInfo changes nothing, so the previous display remains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterInfo2 : MonoBehaviour
{
    [SerializeField]
    private Image CharacterIcon;
    [SerializeField]
    private GameObject StarTurnOn;
	[SerializeField]
	private Text CardAmount;
	[SerializeField]
	private Image CurrentFillAmount;

    /// <summary>
    /// Filled in Awake, so SetInfo must run after it.
    /// </summary>
    private List<GameObject> StarTurnOnAvailableList = new List<GameObject>();

    private int upgradeNeedAmount; //강화시 필요한 재료아이템 갯수
    private int upgradeResAmount; // 강화시 필요한 재화값
    private bool upgradeEnable = false; // 강화가 가능한지

    void Awake()
    {
        for (int i = 0; i < StarTurnOn.transform.childCount; i++)
        {
            StarTurnOnAvailableList.Add(StarTurnOn.transform.GetChild(i).gameObject);
        }
    }

    public void SetInfo(int characterNo)
    {
		UserCharacterInfo userCharacter = Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo);

		// 보유하지 않은 캐릭터는 표시하지 않아도 된다
		if (userCharacter != null)
        {
			int lv = userCharacter.lv;
			int cardAmount = userCharacter.amount;
            upgradeEnable = false;

            TableCharacterInfo tableCharacter = MonoBehaviourSingleton<TableManager>.instance.CharacterList[characterNo];
			List<TableCharacterUpgradeInfo> upgradeList = MonoBehaviourSingleton<TableManager>.instance.CharacterUpgradeList[characterNo];
			// upgradeList[lv] is the next step. With 4 entries, level 3 reads entry 3 and level 4
			// shows MAX.
			if(upgradeList.Count < lv + 1) // 최대강화에 다다랐을때
			{
				CardAmount.text = cardAmount + "/MAX";
				CurrentFillAmount.fillAmount = 1;
                upgradeEnable = false;
			}
			else
			{
				TableCharacterUpgradeInfo upgradeInfo = upgradeList[lv];
                // The need and price amounts are set only here, so at MAX they keep their previous
                // values.
                upgradeNeedAmount = upgradeInfo.UpgradeAmount;
                upgradeResAmount = upgradeInfo.Price;
				CardAmount.text = cardAmount + " / " + upgradeInfo.UpgradeAmount.ToString();
                if (cardAmount < upgradeInfo.UpgradeAmount)
                {
                    // For example, 6 of 10 cards fills 0.6; 10 or more fills 1 and enables
                    // upgrading.
                    CurrentFillAmount.fillAmount = (float)cardAmount / (float)upgradeInfo.UpgradeAmount;
                    upgradeEnable = false;
                }
                else
                {
                    CurrentFillAmount.fillAmount = 1;
                    upgradeEnable = true;
                }
            }
            CharacterIcon.sprite = Resources.Load<Sprite>(tableCharacter.UI);
            
            for (int i = 0; i < StarTurnOnAvailableList.Count; i++)
            {
                // Same star rule, level minus one: level 3 lights the first two.
                if (i < lv - 1)
                {
                    StarTurnOnAvailableList[i].SetActive(true);
                }
                else
                    StarTurnOnAvailableList[i].SetActive(false);
            }
        }
    }
    public void OnUpgrade()
    {
    }
}
