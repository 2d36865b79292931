/*
 * Drives one selectable reward slot in a chest result. SetInfo fills the roulette display from a
 * FindChestInfo, OnSelect posts a SelectChestItem message carrying the slot index, and Select adds
 * the reward to the user data and plays the gain on the display. The selectEnable and
 * selectComplete objects hold the slot's state: enabled until Select runs, then complete, and
 * ShowSelect cannot re-enable a completed slot. SetInfo must run before Select or OnSelect, since
 * both read the stored info and index.
 */
using UnityEngine;
using System.Collections;

public class UIItem_ChestReward : MonoBehaviour {

    [SerializeField]
    UIRoulettItem roullettItem;

    [SerializeField]
    GameObject selectEnable;

    [SerializeField]
    GameObject selectComplete;

    [SerializeField]
    AudioClip addCardClip;

    int itemIndex;

    FindChestInfo ItemInfo;

    GameObject createGoods;

	void Start () {
	}
	
	void Update () {
	
	}

    /// <summary>
    /// Resets the slot to selectable. Character, weapon and skill rewards all use the card display,
    /// gem and gold use the goods display, and any other type leaves the display unchanged.
    /// </summary>
    public void SetInfo(int index, FindChestInfo ItemInfo)
    {
        itemIndex = index;
        this.ItemInfo = ItemInfo;

        selectComplete.SetActive(false);
        selectEnable.SetActive(true);

        if(ItemInfo.ItemType == GameObjectType.character|| ItemInfo.ItemType == GameObjectType.new_character)
        {
            roullettItem.SetInfoCharacter(ItemInfo.ItemType,ItemInfo.Item, ItemInfo.Amount, true);
        }
        else if(ItemInfo.ItemType == GameObjectType.weapon)
        {
            roullettItem.SetInfoCharacter(ItemInfo.ItemType, ItemInfo.Item,  ItemInfo.Amount, true);
        }
        else if(ItemInfo.ItemType == GameObjectType.skill)
        {
            roullettItem.SetInfoCharacter(ItemInfo.ItemType, ItemInfo.Item, ItemInfo.Amount, true);
            if (ItemInfo.isNewAcquire == false)
            {

                Immortal<UserDataManager>.instance.GetSkillAttachCharacter(ItemInfo.Item);
            }
        }
        else if(ItemInfo.ItemType == GameObjectType.gem)
        {
            roullettItem.SetInfoGoldGem(ItemInfo.Item, ItemInfo.Amount,ItemInfo.goods);
        }
        else if(ItemInfo.ItemType == GameObjectType.gold)
        {
            roullettItem.SetInfoGoldGem(ItemInfo.Item, ItemInfo.Amount, ItemInfo.goods);
        }
    }

    /// <summary>
    /// The amount held before the grant is read first so the card display can animate from it; for
    /// example, holding 3 copies and gaining 2 calls AccuireCard(3, 2).
    /// </summary>
    public void Select()
    {
        selectEnable.SetActive(false);
        selectComplete.SetActive(true);
        if (ItemInfo.ItemType == GameObjectType.character || ItemInfo.ItemType == GameObjectType.new_character)
        {
            var prevAmount = 0;
            var characterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(ItemInfo.Item);
            if(characterInfo != null)
            {
                prevAmount = characterInfo.amount;
            }
            Immortal<UserDataManager>.instance.AddCharacterAmount(ItemInfo.Item, ItemInfo.Amount);

            roullettItem.AccuireCard(prevAmount, ItemInfo.Amount);
        }
        else if (ItemInfo.ItemType == GameObjectType.weapon)
        {
            // Weapon counts are stored on the character record looked up by the same item number,
            // so a missing character starts from zero.
            var prevAmount = 0;
            var characterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(ItemInfo.Item);
            if (characterInfo != null)
            {
                prevAmount = characterInfo.weaponAmount;
            }
            Immortal<UserDataManager>.instance.AddWeaponAmount(ItemInfo.Item, ItemInfo.Amount);

            roullettItem.AccuireCard(prevAmount, ItemInfo.Amount);
        }
        else if (ItemInfo.ItemType == GameObjectType.skill)
        {
            var prevAmount = 0;
            var skillInfo = Immortal<UserDataManager>.instance.GetSkillInfo(ItemInfo.Item);
            if (skillInfo != null)
            {
                prevAmount = skillInfo.amount;
            }
            Immortal<UserDataManager>.instance.AddSkillAmount(ItemInfo.Item, ItemInfo.Amount);

            roullettItem.AccuireCard(prevAmount, ItemInfo.Amount);
        }
        else if (ItemInfo.ItemType == GameObjectType.gem)
        {
            Immortal<UserDataManager>.instance.AddGem(ItemInfo.Amount);
            // RefreshGem receives the gained amount rather than the stored total.
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(ItemInfo.Amount);
        }
        else if (ItemInfo.ItemType == GameObjectType.gold)
        {
            Immortal<UserDataManager>.instance.AddGold(ItemInfo.Amount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(ItemInfo.Amount);

        }
    }

    /// <summary>
    /// Only a slot that is not yet completed can be toggled, so a completed slot keeps its
    /// selection marker hidden.
    /// </summary>
    public void ShowSelect(bool enable)
    {
        if(selectComplete.activeSelf == false)
        {
            selectEnable.SetActive(enable);
        }
    }

    public void OnSelect()
    {
        // The request is sent only while the slot is selectable; param1 carries the index given to
        // SetInfo, so the message handler can tell which slot was picked.
        if(selectEnable.activeSelf == true)
        {
            var message = new UIMessage();
            message.messageID = UIMessageDefine.SelectChestItem;
            message.param1 = itemIndex;


            Immortal<UIMessageProcess>.instance.ProcessMessage(message);
        }
    }

    IEnumerator Attach(int prevAmount, int accuireAmount, int needAmount, bool isMax, System.Action<int> finish)
    {
        yield break;
    }
}
