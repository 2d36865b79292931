/*
 * Shows the world tour map panel: the selected round's reward, its enemy lineup and its location
 * name. It also pans the map to bring that location into view. InitInfo must run once first to
 * index the placed UILocation objects by location index, since SetInfo looks the target location
 * up there. SetInfo reads the round's table row, and a WorldTourRoundChange message arriving
 * through OnMessage calls it again with the new round. UpdateWorldTourLocationState reports, from
 * the table and the user's current round, whether the player has reached a new location or moved
 * past the last round.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class UILeftWorldTour : MonoBehaviour {

    [SerializeField]
    GameObject WorldMap;

    [SerializeField]
    GameObject[] LocationList;

    [SerializeField]
    GameObject SelectLocation;

    [SerializeField]
    Text SelectLocationText;

    [SerializeField]
    Image RewardTypeIcon;

    [SerializeField]
    Text RewardAmount;

    [SerializeField]
    GameObject RewardChest;
    [SerializeField]
    GameObject RewardChestGoods;

    [SerializeField]
    Text RewardChestAmount;

    [SerializeField]
    UIWorldTourCharacter[] characterList;

    /// <summary>
    /// Goods instance placed under RewardChestGoods by the last SetInfo; its card component is
    /// configured after placement.
    /// </summary>
    GameObject rewardChestGoods;

    /// <summary>
    /// Scene locations keyed by their location index, filled by InitInfo.
    /// </summary>
    Dictionary<int, UILocation> UILocationList = new Dictionary<int, UILocation>();
    Dictionary<int, int> ClearLocationList = new Dictionary<int, int>();

    /// <summary>
    /// Running map pan, kept so that a later SetInfo can stop it.
    /// </summary>
    Coroutine moveLocationCo;

    void Start () {
    }
 
	void Update () {
	
	}

    /// <summary>
    /// Each entry in LocationList needs a UILocation component. Dictionary.Add throws on a repeated
    /// location index, so calling InitInfo twice or placing two locations with the same index
    /// fails.
    /// </summary>
    public void InitInfo()
    {
        for (int i = 0; i < LocationList.Length; ++i)
        {
            UILocationList.Add(LocationList[i].GetComponent<UILocation>().GetLocationIndex, LocationList[i].GetComponent<UILocation>());
        }
    }

    public void SetInfo(int selectRound)
    {
        // Once the current round is past the last table round, the three enemy slots are hidden
        // and the rest of the panel keeps whatever it showed before.
        if (Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo() > MonoBehaviourSingleton<TableManager>.instance.GetMaxWorldTourRoundNo())
        {
            for (int i = 0; i < 3; ++i)
            {
                characterList[i].gameObject.SetActive(false);
            }
            return;
        }
        var worldTourInfo = MonoBehaviourSingleton<TableManager>.instance.GetWorldTourInfo(selectRound);
        if(worldTourInfo != null)
        {
            if (worldTourInfo.RewardType == GameObjectType.gem)
            {
                RewardTypeIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
            }
            else if (worldTourInfo.RewardType == GameObjectType.gold)
            {
                RewardTypeIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
            }

            RewardAmount.text = worldTourInfo.RewardAmount.ToString();

            // The current round shows the first-clear reward fields; any other round shows the
            // Retry fields, which have no chest-number case.
            if (selectRound == Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo())
            {
                if (worldTourInfo.RewardCardType > 0)
                {
                    RewardChest.SetActive(true);
                    rewardChestGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(RewardChestGoods, worldTourInfo.RewardGoods);
                    // Card types 1, 2 and 3 configure a character, weapon or skill card component
                    // on the goods instance, so the RewardGoods prefab must carry the matching
                    // component.
                    if(worldTourInfo.RewardCardType == 1)
                    {
                        rewardChestGoods.GetComponent<UICardCharacter>().SetInfo(worldTourInfo.RewardCardNo);
                       
                    }
                    else if(worldTourInfo.RewardCardType == 2)
                    {
                        rewardChestGoods.GetComponent<UICardWeapon>().SetInfo(worldTourInfo.RewardCardNo);
                    }
                    else if(worldTourInfo.RewardCardType == 3)
                    {
                        rewardChestGoods.GetComponent<UICardSkill>().SetInfo(worldTourInfo.RewardCardNo);
                    }
                    // Card counts get an x prefix, while the chest count in the next branch is
                    // shown without one.
                    RewardChestAmount.text = "x" + worldTourInfo.RewardCardAmount.ToString();
                }
                else if(worldTourInfo.RewardChestNo > 0)
                {
                    RewardChest.SetActive(true);
                    rewardChestGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(RewardChestGoods, worldTourInfo.RewardGoods);
                    RewardChestAmount.text = worldTourInfo.RewardChestAmount.ToString();
                }
                else
                {
                    RewardChest.SetActive(false);
                }
            }
            else
            {
                if(worldTourInfo.RewardCardTypeRetry > 0)
                {
                    RewardChest.SetActive(true);
                    rewardChestGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(RewardChestGoods, worldTourInfo.RewardGoods);
                    if (worldTourInfo.RewardCardTypeRetry == 1)
                    {
                        rewardChestGoods.GetComponent<UICardCharacter>().SetInfo(worldTourInfo.RewardCardNoRetry);

                    }
                    else if (worldTourInfo.RewardCardTypeRetry == 2)
                    {
                        rewardChestGoods.GetComponent<UICardWeapon>().SetInfo(worldTourInfo.RewardCardNoRetry);
                    }
                    else if (worldTourInfo.RewardCardTypeRetry == 3)
                    {
                        rewardChestGoods.GetComponent<UICardSkill>().SetInfo(worldTourInfo.RewardCardNoRetry);
                    }
                    RewardChestAmount.text = "x" + worldTourInfo.RewardCardAmountRetry.ToString();
                }
                else
                {
                    RewardChest.SetActive(false);
                }
            }

            // For a round already passed, an unknown reward type hides the whole lineup.
            // Otherwise, and for the current or later rounds, each of the three slots shows only
            // when its enemy has a positive character number. Both loops assume at least three
            // entries in characterList and EnemyInfo.
            if(Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo() > selectRound)
            {
                if (worldTourInfo.RewardType == GameObjectType.unknown)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        characterList[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        if (worldTourInfo.EnemyInfo[i].CharacterNo > 0)
                        {
                            characterList[i].gameObject.SetActive(true);
                            characterList[i].SetInfo(worldTourInfo.EnemyInfo[i]);
                        }
                        else
                        {
                            characterList[i].gameObject.SetActive(false);
                        }
                    }
                }

            }
            else
            {
                for (int i = 0; i < 3; ++i)
                {
                    if(worldTourInfo.EnemyInfo[i].CharacterNo > 0)
                    {
                        characterList[i].gameObject.SetActive(true);
                        characterList[i].SetInfo(worldTourInfo.EnemyInfo[i]);
                    }
                    else
                    {
                        characterList[i].gameObject.SetActive(false);
                    }
                }
            }

            // The marker stays hidden until MoveLocation finishes panning and places it on the new
            // location.
            SelectLocation.gameObject.SetActive(false);
            var locationLanguageInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(worldTourInfo.LocationName,  MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
            if(locationLanguageInfo != null)
            {
                SelectLocationText.text = locationLanguageInfo.Text;
                SelectLocationText.fontSize = locationLanguageInfo.FontSize;

            }
            else
            {
                // The fallback text keeps the font size from the previous language entry.
                SelectLocationText.text = "no data";
            }

            // Stopping the earlier pan keeps its delayed marker placement from landing on the old
            // location after the new pan starts. If the location index is not in UILocationList,
            // the map stays put and the marker stays hidden.
            if (moveLocationCo != null)
            {
                StopCoroutine(moveLocationCo);
            }
            if (UILocationList.ContainsKey(worldTourInfo.Location))
            {
                moveLocationCo = StartCoroutine(MoveLocation(UILocationList[worldTourInfo.Location]));
            }
        }
    }

    public void OnEnable()
    {
        SetClearLocation();
    }

    public void OnMessage(UIMessage message)
    {


        // Only round changes are handled; param1 is the round number passed to SetInfo.
        if(message.messageID == UIMessageDefine.WorldTourRoundChange)
        {
            SetInfo(message.param1);
        }
    }

    IEnumerator MoveLocation(UILocation moveLocation)
    {

        var tween = WorldMap.GetComponent<TweenCurvePosition>();
        // The offset moves the map so the location lands at 30 percent of the UI camera's view
        // width and at mid-height; z is zeroed so the map keeps its depth.
        var posVec = MonoBehaviourSingleton<UIManager>.instance.GetUICamera.ViewportToWorldPoint(new Vector2(0.3f,0.5f)) - moveLocation.gameObject.transform.position;
        posVec.z = 0f;
        tween.From = WorldMap.transform.position;
        tween.To = WorldMap.transform.position + posVec;
        tween.Play(true);

        // The wait assumes the tween finishes in 1 / curveSpeed seconds; for example, a curveSpeed
        // of 2 waits 0.5 seconds before the marker appears.
        var movetime = 1f / tween.curveSpeed;
        yield return new WaitForSeconds(movetime);

        SelectLocation.transform.position = moveLocation.gameObject.transform.position;
        SelectLocation.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns true when the current round is past the last table round, or when the current
    /// round's location differs from the previous round's. For example, round 5 at location 3 after
    /// round 4 at location 2 gives true. A current round that is not in the table and not past the
    /// end gives false.
    /// </summary>
    public bool UpdateWorldTourLocationState()
    {
        var worldTourTable = MonoBehaviourSingleton<TableManager>.instance.WorldTourList;
        var isNewLocation = false;
        if(MonoBehaviourSingleton<TableManager>.instance.GetMaxWorldTourRoundNo() < Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo())
        {
            isNewLocation = true;
            var info = worldTourTable[MonoBehaviourSingleton<TableManager>.instance.GetMaxWorldTourRoundNo()];

        }
        else if(worldTourTable.ContainsKey(Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo()))
        {
            var info = worldTourTable[Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo()];
            // The first round has no round before it, so it never counts as a new location.
            var prevInfo = MonoBehaviourSingleton<TableManager>.instance.GetWorldTourInfo(Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo() - 1);
            if (prevInfo != null && info.Location != prevInfo.Location)
            {
                isNewLocation = true;
            }
        }
        return isNewLocation;
    }

    public void SetClearLocation()
    {

    }

}
