/*
 * Draws one reward tile. It shows either gold/gem goods or a character, weapon or skill card with
 * its amount, and optionally a level badge, upgrade gauge, "new" marker and star row taken from
 * the user's data. StartAttach animates the amount leaving the tile: pooled copies of the tile,
 * each carrying a chunk, tween toward a target and report their chunk through a callback while
 * this tile's count drops to zero. AccuireCard animates the gauge and count text rising by an
 * acquired amount. A SetInfo method must run first, because both animations read the item type,
 * index, amount, amount text, requirement and max-level state that it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIRoulettItem : MonoBehaviour
{
    [SerializeField]
    GameObject GoldGem;
    [SerializeField]
    GameObject Goods;
    [SerializeField]
    Text GoldGemAmount;

    [SerializeField]
    GameObject Character;
    [SerializeField]
    Image CharacterIcon;
    [SerializeField]
    Text CharacterAmount;

    [SerializeField]
    GameObject Weapon;
    [SerializeField]
    Image WeaponIcon;
    [SerializeField]
    Text WeaponAmount;

    [SerializeField]
    GameObject Skill;
    [SerializeField]
    Image SkillIcon;
    [SerializeField]
    Text SkillAmount;
    
    [SerializeField]
    Text currentAmount;
    [SerializeField]
    Image currentFillAmount;
    [SerializeField]
    GameObject upgradeEnable;
    [SerializeField]
    GameObject startTurnOn;
    [SerializeField]
    GameObject Level;
    [SerializeField]
    GameObject CardGauge;
    [SerializeField]
    GameObject New;
    
    /// <summary>
    /// Count still to be sent away by StartAttach. It starts at the shown amount and falls to zero
    /// as copies are made.
    /// </summary>
    int itemAmount = 0;
    /// <summary>
    /// The Text showing the current kind's amount, chosen by the SetInfo methods, so Attach can
    /// update whichever view is active.
    /// </summary>
    Text ChangeAmountText;            

    /// <summary>
    /// Time budget over which StartAttach spreads its copies; Attach divides it by the number of
    /// chunks to get the interval.
    /// </summary>
    [SerializeField]
    float CardCreateTerm;

    //카드아이템 복제시 스케일
    [SerializeField]
    Vector3 cardCharactetScale;
    [SerializeField]
    Vector3 cardWeaponScale;
    [SerializeField]
    Vector3 cardSkillScale;

    //카드아이템 복제시 속도
    [SerializeField]
    float cardCharacterSpeed;
    [SerializeField]
    float cardWeaponSpeed;
    [SerializeField]
    float cardSkillSpeed;
    
    /// <summary>
    /// Stored so each pooled copy made by CreateCopyItem can be set up as the same item.
    /// </summary>
    GameObjectType itemType;
    int itemIndex = 0;

    //카드레벨
    bool isMaxLv;
    /// <summary>
    /// Owned count, current level, and the count needed for the next level, all read from user data
    /// when the level UI is used. UpgradeAmount is not reset, so at max level it keeps its earlier
    /// value.
    /// </summary>
    int myCount = 0;
    int myLv = 0;
    int UpgradeAmount;

    /// <summary>
    /// The star objects under startTurnOn, collected once in Awake and switched on by level in
    /// SetInfoCharacter.
    /// </summary>
    List<GameObject> StarTurnOnAvailableList = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < startTurnOn.transform.childCount; i++)
        {
            StarTurnOnAvailableList.Add(startTurnOn.transform.GetChild(i).gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows only the goods view with its amount and hides the card views and all level UI. It also
    /// makes this amount the one StartAttach will send away.
    /// </summary>
    public void SetInfoGoldGem(int resType, int amount, string goodsInfo)
    {
        GoldGem.SetActive(true);
        Character.SetActive(false);
        Weapon.SetActive(false);
        Skill.SetActive(false);

        MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, goodsInfo);
        GoldGemAmount.text = "x" + amount.ToString();

        itemAmount = amount;
        ChangeAmountText = GoldGemAmount;

        Level.SetActive(false);
        CardGauge.SetActive(false);
        New.SetActive(false);
    }

    /// <summary>
    /// Resets the level state on every call, because pooled copies reuse this component with other
    /// items.
    /// </summary>
    public void SetInfoCharacter(GameObjectType itemType, int itemIndex, int amount, bool useLevelUI = false)
    {
        this.itemType = itemType;
        this.itemIndex = itemIndex;
        isMaxLv = false;
        myLv = 0;
        myCount = 0;

        if (useLevelUI)
        {
            Level.SetActive(true);
            CardGauge.SetActive(true);
            New.SetActive(false);
        }
        else
        {
            Level.SetActive(false);
            CardGauge.SetActive(false);
            New.SetActive(false);
        }

        GoldGem.SetActive(false);

        if (itemType == GameObjectType.character || itemType == GameObjectType.new_character)
        {
            Character.SetActive(true);
            Weapon.SetActive(false);
            Skill.SetActive(false);

            CharacterIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetCharacterUI(itemIndex));

            CharacterAmount.text = "x" + amount.ToString();
            ChangeAmountText = CharacterAmount;
            
            if (useLevelUI)
            {
                // Entries are indexed by level, so info[myLv] holds the requirement for the next
                // level. With 5 entries, level 4 reads info[4], while level 5 fails 5 < 6 and is
                // marked max.
                List<TableCharacterUpgradeInfo> info = MonoBehaviourSingleton<TableManager>.instance.CharacterUpgradeList[itemIndex];
                UserCharacterInfo uInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(itemIndex);

                if (uInfo != null)
                {
                    myLv = uInfo.lv;
                    myCount = uInfo.amount;

                    if (info.Count < myLv + 1)
                    {
                        isMaxLv = true;
                    }
                    else
                    {
                        UpgradeAmount = info[myLv].UpgradeAmount;
                    }
                }
                else
                {
                    // No user record means the item is not owned yet, so "new" is shown and the
                    // first entry's requirement is used.
                    New.SetActive(true);
                    UpgradeAmount = info[0].UpgradeAmount;
                }
            }
        }
        else if (itemType == GameObjectType.weapon)
        {
            Character.SetActive(false);
            Weapon.SetActive(true);
            Skill.SetActive(false);

            WeaponIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetWeaponUI(itemIndex));

            WeaponAmount.text = "x" + amount.ToString();
            ChangeAmountText = WeaponAmount;

            if (useLevelUI)
            {
                // A weapon's level table is found through the character's WeaponNo, and its level
                // and amount are stored on the character's user record.
                TableCharacterInfo tInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterList[itemIndex];
                List<TableWeaponInfo> info = MonoBehaviourSingleton<TableManager>.instance.WeaponList[tInfo.WeaponNo];
                UserCharacterInfo uInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(itemIndex);

                if (uInfo != null)
                {
                    myLv = uInfo.weaponLv;
                    myCount = uInfo.weaponAmount;

                    if ((myLv + 1) > info.Count)
                    {
                        isMaxLv = true;
                    }
                    else
                    {
                        UpgradeAmount = info[myLv].UpgradeAmount;
                    }
                }
                else
                {
                    New.SetActive(true);
                    UpgradeAmount = info[0].UpgradeAmount;
                }
            }
        }
        else if (itemType == GameObjectType.skill)
        {
            Character.SetActive(false);
            Weapon.SetActive(false);
            Skill.SetActive(true);

            SkillIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(itemIndex));

            SkillAmount.text = "x" + amount.ToString();
            ChangeAmountText = SkillAmount;

            if (useLevelUI)
            {
                // Skills use their own level list and user record but follow the same max-level
                // rule as characters and weapons.
                List<TableSkillInfo> info = MonoBehaviourSingleton<TableManager>.instance.SkillList[itemIndex];
                UserSkillInfo uInfo = Immortal<UserDataManager>.instance.GetSkillInfo(itemIndex);

                if (uInfo != null)
                {
                    myLv = uInfo.lv;
                    myCount = uInfo.amount;

                    if ((myLv + 1) > info.Count)
                    {
                        isMaxLv = true;
                    }
                    else
                    {
                        UpgradeAmount = info[myLv].UpgradeAmount;
                    }
                }
                else
                {
                    New.SetActive(true);
                    UpgradeAmount = info[0].UpgradeAmount;
                }
            }
        }

        itemAmount = amount;

        // For example, 3 owned of 10 needed shows "3 / 10" with the gauge at 0.3. With 12 of 10
        // the gauge is full and the upgrade marker shows. A zero requirement shows an empty gauge
        // and no marker.
        if (useLevelUI)
        {
            if (isMaxLv)
            {
                currentAmount.text = myCount + "/MAX";
                currentFillAmount.fillAmount = 1;
                upgradeEnable.SetActive(false);
            }
            else
            {
                currentAmount.text = myCount + " / " + UpgradeAmount.ToString();

                if (myCount < UpgradeAmount)
                {
                    currentFillAmount.fillAmount = (float)myCount / (float)UpgradeAmount;
                    upgradeEnable.SetActive(false);
                }
                else
                {
                    if (UpgradeAmount == 0)
                    {
                        currentFillAmount.fillAmount = 0;
                        upgradeEnable.SetActive(false);
                    }
                    else
                    {
                        currentFillAmount.fillAmount = 1;
                        upgradeEnable.SetActive(true);
                    }
                }
            }

            // Lights the stars below myLv - 1, so level 3 lights the first two stars, and level 0
            // or 1 lights none.
            for (int i = 0; i < StarTurnOnAvailableList.Count; i++)
            {
                if (i < myLv - 1)
                {
                    StarTurnOnAvailableList[i].SetActive(true);
                }
                else
                {
                    StarTurnOnAvailableList[i].SetActive(false);
                }
            }
        }
    }

    public void StartAttach(GameObject target, System.Action<int> finish)
    {
        StartCoroutine(Attach(target, finish));
    }

    IEnumerator Attach(GameObject target, System.Action<int> finish)
    {
        // Chunk size per copy grows with the amount (1, 2, 5 or 10), which keeps the number of
        // flying copies small for large stacks.
        int cardAmount = 1;

        if (itemAmount > 100)
        {
            cardAmount = 10;
        }
        else if (itemAmount > 50)
        {
            cardAmount = 5;
        }
        else if (itemAmount > 10)
        {
            cardAmount = 2;
        }
        
        // Interval is the budget divided by the chunk count, using integer division, and is capped
        // at 0.2 seconds. For 60 items with a budget of 3, the chunk is 5, giving 12 chunks and
        // 0.25, which is capped to 0.2.
        float term = (CardCreateTerm / (itemAmount/cardAmount));

        if (term > 0.2f)
        {
            term = 0.2f;
        }
        
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        float waitTime = 0;

        while(itemAmount > 0)
        {
            yield return new WaitForSeconds(0.016666f);

            float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            waitTime += deltaTime;

            // Extra time beyond the interval is carried over to the next chunk, and at most one
            // copy is made per step.
            if (waitTime > term)
            {
                waitTime -= term;                
                
                itemAmount -= cardAmount;
                // The last chunk is reduced to what remains. For 13 items in chunks of 2, the
                // seventh subtraction gives -1, so that copy carries 1 and the amount becomes 0.
                if (itemAmount < 0)
                {
                    cardAmount += itemAmount;
                    itemAmount = 0;
                }

                ChangeAmountText.text = "x" + itemAmount.ToString();
                CreateCopyItem(target, finish, cardAmount);
            }
        }
    }

    void CreateCopyItem(GameObject target, System.Action<int> finish, int amount)
    {
        // The copy is a pooled object taken for this tile. It is placed under the same parent at
        // the same local position and scale, set up without level UI, and moved to sibling index 0
        // so it draws behind its siblings.
        GameObject Copy = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(this.gameObject);

        Copy.transform.SetParent(this.gameObject.transform.parent);
        Copy.transform.localPosition = this.gameObject.transform.localPosition;
        Copy.transform.localScale = this.gameObject.transform.localScale;

        Copy.GetComponent<UIRoulettItem>().SetInfoCharacter(itemType, itemIndex, amount);
        Copy.transform.SetSiblingIndex(0);

        TweenCurvePosition pTween = Copy.GetComponent<TweenCurvePosition>();
        TweenCurveScale sTween = Copy.GetComponent<TweenCurveScale>();

        pTween.SetTarget(Copy.transform);

        pTween.From = Copy.transform.position;
        pTween.To = target.transform.position;

        sTween.From = Copy.transform.localScale;

        // Target scale and curve speed come from the per-kind inspector values.
        if (itemType == GameObjectType.character || itemType == GameObjectType.new_character)
        {
            sTween.To = cardCharactetScale;
            pTween.curveSpeed = cardCharacterSpeed;
            sTween.curveSpeed = cardCharacterSpeed;
        }
        else if (itemType == GameObjectType.weapon)
        {
            sTween.To = cardWeaponScale;
            pTween.curveSpeed = cardWeaponSpeed;
            sTween.curveSpeed = cardWeaponSpeed;
        }
        else if (itemType == GameObjectType.skill)
        {
            sTween.To = cardSkillScale;
            pTween.curveSpeed = cardSkillSpeed;
            sTween.curveSpeed = cardSkillSpeed;
        }

        pTween.Play(true);
        sTween.Play(true);

        Copy.GetComponent<AudioSource>().Play();

        // When the position tween stops, the copy goes back to the pool and finish receives the
        // amount it carried, so the receiver can add exactly each chunk.
        pTween.SetStopCallback(
            () =>
            {
                MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(Copy);
                finish(amount);
            });
    }

    /// <summary>
    /// Animates the gauge toward the stored requirement, or with zero and the max flag when the
    /// item is at max level. The finish callback does nothing here.
    /// </summary>
    public void AccuireCard(int prevAmount, int addAmount)
    {
        if(!isMaxLv)
        {
            StartCoroutine(Attach(prevAmount, addAmount, UpgradeAmount, false, (finish) => { }));
        }
        else
        {
            StartCoroutine(Attach(prevAmount, addAmount, 0, true, (finish) => { }));
        }
    }

    IEnumerator Attach(int prevAmount, int accuireAmount, int needAmount, bool isMax, System.Action<int> finish)
    {
        // The gauge first shows the amount before acquisition, capped at full, and the upgrade
        // marker turns on if that already meets the requirement.
        if(isMax == true)
        {
            currentFillAmount.fillAmount = 1;
        }
        else
        {
            float rate = (float)prevAmount / (float)needAmount;

            if(rate >1f)
            {
                rate = 1f;
            }

            if(rate >=1f)
            {
                upgradeEnable.SetActive(true);
            }

            currentFillAmount.fillAmount = rate;
        }
        
		int addAmount = 0;

        // Step size grows with the acquired amount (1, 5, 10 or 100).
        int add = 1;

        if (accuireAmount > 100)
        {
            add = 100;
        }
        else if (accuireAmount > 50)
        {
            add = 10;
        }
        else if (accuireAmount > 10)
        {
            add = 5;
        }

        // The steps are spread over about 3 seconds, with each step at most 0.1 seconds. For 30
        // acquired, the step is 5, giving 6 steps and 0.5, which is capped to 0.1, so it takes
        // about 0.6 seconds.
        float term = (3f / (accuireAmount / add));

        if (term > 0.1f)
        {
            term = 0.1f;
        }


        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        float waitTime = 0;

        while (addAmount < accuireAmount)
        {
            yield return new WaitForSeconds(0.016666f);

            float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            waitTime += deltaTime;

            if (waitTime > term)
            {
                waitTime -= term;

                addAmount += add;

                // The last step is clamped. For 250 in steps of 100, the count goes 100, 200, then
                // 300, which is clamped to 250.
                if(addAmount > accuireAmount)
                {
                    addAmount = accuireAmount;
                }

                if (isMax == false)
                {                    
                    float rate = (float)(prevAmount + addAmount) / (float)needAmount;

                    if (rate > 1f)
                    {
                        rate = 1f;
                    }

                    // Once the running total meets the requirement, the upgrade marker turns on
                    // and stays on for the rest of the animation.
                    if (rate >= 1f)
                    {
                        upgradeEnable.SetActive(true);
                    }

                    currentFillAmount.fillAmount = rate;
                    currentAmount.text = (prevAmount + addAmount) + "/" + needAmount.ToString();
                }
                else
                {
                    currentAmount.text = (prevAmount + addAmount) + "/" + "MAX";
                }
            }
        }

        // finish is called once, after the count reaches the acquired amount; when nothing was
        // acquired, that happens right away.
        if (finish != null)
            finish(0);
    }
}
