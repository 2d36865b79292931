/*
 * Shows whether an owned character can level up and carries out the upgrade. SetInfo reads the
 * user's level and amount with the table's upgrade row for that level. It then shows a max state,
 * a gauge toward the needed amount, or the gold price, and it caches the needed amount, price and
 * upgrade flag. OnUpgrade works only from that cache, so SetInfo must run for a character first. A
 * successful upgrade re-runs SetInfo and broadcasts UpgradeCharacterComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICharacterUpgradeInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject UpgradeEnable;

    [SerializeField]
    private GameObject UpgradeDisable;

    [SerializeField]
    private Text NeedAmount;

    [SerializeField]
    private Image CurrentGauge;

    [SerializeField]
    private Text UpgradePrice;

    /// <summary>
    /// Cached by SetInfo and spent by OnUpgrade; at max level they keep the values from the last
    /// row read.
    /// </summary>
    private int upgradeNeedAmount = 0;
    private int upgradeResAmount = 0;
    private bool upgradeEnable = false;
    private int selectCharacterNo = 0;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetInfo( int characterIndex )
    {
        selectCharacterNo = characterIndex;
        upgradeEnable = false;

        UserCharacterInfo userInfo = Immortal< UserDataManager >.instance.GetCharacterInfo( characterIndex );
        // For a fighter the user does not own, upgrading is off and the rest of the last shown
        // state stays on screen.
        if( userInfo != null )
        {
            // 보유 유저 정보.
            int currentLv = userInfo.lv;
            int currentAmount = userInfo.amount;

            // 업그레이드 관련 정보 추출.
            TableCharacterInfo tableInfo = MonoBehaviourSingleton< TableManager >.instance.CharacterList[ characterIndex ];
            // Row currentLv gives the needed amount and price at the current level, so a five-row
            // list allows upgrades from levels 0 to 4 and treats level 5 as max.
            List< TableCharacterUpgradeInfo > tableUpgradeList = MonoBehaviourSingleton< TableManager >.instance.CharacterUpgradeList[ characterIndex ];
            
            // 업그레이드 측정.
            if( tableUpgradeList.Count < ( currentLv + 1 ) )
            {
                // 최고단계.
                UpgradeEnable.SetActive( false );
                UpgradeDisable.SetActive( true );
                NeedAmount.text = currentAmount + "/" + "MAX";
                CurrentGauge.fillAmount = 1.0f;

                upgradeEnable = false;
            }
            else
            {
                TableCharacterUpgradeInfo upgradeInfo = tableUpgradeList[ currentLv ];
                upgradeNeedAmount = upgradeInfo.UpgradeAmount;
                upgradeResAmount = upgradeInfo.Price;

                if( currentAmount < upgradeInfo.UpgradeAmount )
                {
                    // 업그레이드 불가.
                    UpgradeEnable.SetActive( false );
                    UpgradeDisable.SetActive( true );
                    NeedAmount.text = currentAmount + " / " + upgradeInfo.UpgradeAmount;
                    // The fill is the share collected, so 3 of 10 gives 0.3; the float casts avoid
                    // integer division, which would give 0.
                    CurrentGauge.fillAmount = (float)currentAmount/(float)upgradeInfo.UpgradeAmount;

                    upgradeEnable = false;
                }
                else
                {
                    // 업그레이드 가능.
                    UpgradeEnable.SetActive( true );
                    UpgradeDisable.SetActive( false );
                    UpgradePrice.text = upgradeInfo.Price.ToString();

                    upgradeEnable = true;
                }
            }
        }
    }

    /// <summary>
    /// The gold balance is checked and spent before UpgradeCharacterLv is asked to level up and use
    /// upgradeNeedAmount; a short balance opens the gold shop instead.
    /// </summary>
    public void OnUpgrade()
    {
        if( upgradeEnable )
        {
            if( Immortal< UserDataManager >.instance.GetGold() < upgradeResAmount )
            {
                MonoBehaviourSingleton< UIManager >.instance.GetPopup.OpenPopup_Shop( (int)ItemPriceType.gold );
                return;
            }

            // 업그레이드 코인 사용.
            Immortal< UserDataManager >.instance.UseGold( upgradeResAmount );
            MonoBehaviourSingleton< UIManager >.instance.GetGoldGem.RefreshGold( -upgradeResAmount );

            // 캐릭터 업그레이드.
            if( Immortal< UserDataManager >.instance.UpgradeCharacterLv( selectCharacterNo, upgradeNeedAmount ) )
            {
                // 업그레이드 정보갱신.
                SetInfo( selectCharacterNo );

                // 스킬창 갱신.
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.UpgradeCharacterComplete;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );


                // Open 연출.
                MonoBehaviourSingleton< UIManager >.instance.GetPopup.OpenPopup_Upgrade( 1, selectCharacterNo );

				// One upgrade is counted toward the daily mission and achievement records, and
				// only when the level-up succeeds.
				Immortal< UserDataManager >.instance.UpdateDailyMissionRecord( DailyMissionType.upgrade, 1 );
                Immortal< UserDataManager >.instance.UpdateAchievementRecord( AchieveType.Upgrade, 1 );
            }
        }
    }
}
