/*
 * Runs the character-select lobby page. It keeps the picked scroll-view slots in
 * selectCharacterList, marks and unmarks them on CharacterScrollView, and sends StartPlayEnable,
 * CharacterSelect or CharacterUnSelect through the message processor once a pick is complete for
 * the mode. Battle and WorldTour hold one pick. 1on1 holds two positions, P1 at index 0 and P2 at
 * index 1. TagMatch holds an ordered list, and isSelectState decides whether the button adds or
 * removes the focused slot. A CharacterInfo message refreshes the select, buy and upgrade buttons
 * through SetSelectCharacterInfo, and SetCharacterList passes the picked character numbers to
 * GameManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICharacterSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject SelectInfo;

    [SerializeField]
    private GameObject ButtonSelect;

    [SerializeField]
    private GameObject ButtonSelectVS;

    [SerializeField]
	private GameObject ButtonBuy;

    [SerializeField]
    private Text Text_Select;

    [SerializeField]
	private Text Text_Price;

    [SerializeField]
	private Image Price_Icon;

    [SerializeField]
	private GameObject ButtonUpgrade;

    [SerializeField]
	private GameObject ButtonUpgradeDisable;

    /// <summary>
    /// Owns the visible slots; every pick is marked or unmarked through it, and it turns slot
    /// indexes into character numbers.
    /// </summary>
    [SerializeField]
    private UIScrollView_Character			CharacterScrollView;

	/// <summary>
	/// Slot indexes of the current picks, in pick order; in 1on1 a -1 at index 0 holds P1's place
	/// when P2 was picked first.
	/// </summary>
	private List< int > selectCharacterList = new List< int >();

	/// <summary>
	/// True when the select button adds the focused slot, false when it removes it in TagMatch;
	/// only ChangeSelectState writes it, together with the button caption.
	/// </summary>
	private bool isSelectState			= false;
    /// <summary>
    /// Recomputed on each CharacterInfo message: select follows the unlock and is forced on in
    /// 1on1, while upgrade follows the unlock only.
    /// </summary>
    private bool isCharacterSelectEnable 	= false;
    private bool isCharacterUpgradeEnable 	= false;

	/// <summary>
	/// Last character number and slot from a CharacterInfo message; OnBuy acts on these, so a
	/// purchase always targets the character last shown.
	/// </summary>
	private int currentSelectCharacterIndex;
	private int currentSelectCharacterSlot;

    /// <summary>
    /// Optional; SetSelectCharacterInfo leaves it alone when it is not assigned.
    /// </summary>
    [SerializeField]
    private GameObject                      UpgradeEnableNotify;

    void Start()
	{
	}

    void Update()
    {
        
    }

	public void Init()
	{
		CharacterScrollView.InitList();
	}
    /// <summary>
    /// On each showing, puts the button back into add mode, re-marks the picks still held in the
    /// list, and re-sends StartPlayEnable when those picks already complete the mode, so coming
    /// back to the page keeps a finished selection playable.
    /// </summary>
    void OnEnable()
    {
        SelectInfo.SetActive( true );
        CharacterScrollView.gameObject.SetActive( true );
		ChangeSelectState( true );

        if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_Battle )
        {
            ButtonSelect.SetActive( true );
            ButtonSelectVS.SetActive( false );

            // Battle holds at most one pick, and that single pick is enough to play.
            if( selectCharacterList.Count == 1 )
            {
                CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], true, "1P" );
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.StartPlayEnable;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );
            }
        }
        else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_1on1 )
        {
            ButtonSelect.SetActive( false );
            ButtonSelectVS.SetActive( true );

            // The >= 0 tests skip the -1 placeholder left when P2 was chosen before P1.
            if( selectCharacterList.Count == 1 && selectCharacterList[ 0 ] >= 0 )
            {
                CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], true, "1P" );
            }
            else if( selectCharacterList.Count == 2 )
            {
                if( selectCharacterList[ 0 ] >= 0 )
                {
                    CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], true, "1P" );
                }

                if( selectCharacterList[ 1 ] >= 0 )
                {
                    CharacterScrollView.SelectItemP2( selectCharacterList[ 1 ], true );
                }
            }

            // Play is enabled only with both positions filled; a P2-first list such as [ -1, 5 ]
            // keeps play off until P1 is chosen.
            if( selectCharacterList.Count == 2
                && ( selectCharacterList[ 0 ] >= 0 && selectCharacterList[ 1 ] >= 0 )
                )
            {
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.StartPlayEnable;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );
            }
        }
        else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch )
        {
            ButtonSelect.SetActive( true );
            ButtonSelectVS.SetActive( false );
            
            // Each pick is labelled with its 1-based order, so the third pick shows "3".
            for( int i = 0; i < selectCharacterList.Count; ++i )
            {
                if( selectCharacterList[ 0 ] >= 0 )
                {
                    CharacterScrollView.SelectItemP1( selectCharacterList[ i ], true, ( i + 1 ).ToString() );
                }
            }

            // A tag match needs at least two picks before play is enabled.
            if( selectCharacterList.Count >= 2 )
            {
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.StartPlayEnable;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );
            }
		}
        else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour )
        {
            ButtonSelect.SetActive( true );
            ButtonSelectVS.SetActive( false );

            // WorldTour restores its single pick the same way Battle does.
            if( selectCharacterList.Count == 1 )
            {
                CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], true, "1P" );
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.StartPlayEnable;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );
            }
        }
    }

	/// <summary>
	/// Drops all picks and scroll-view marks and returns to add mode; unlike OnEnable, it sends no
	/// message.
	/// </summary>
	public void ResetCharacterSelectInfo()
	{
		selectCharacterList.Clear();
        CharacterScrollView.Reset();
		ChangeSelectState( true );
	}

	/// <summary>
	/// Select button for Battle, TagMatch and WorldTour; 1on1 goes through the P1 and P2 handlers,
	/// so this does nothing in that mode.
	/// </summary>
	public void OnSelectCharacter()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
		// The list stores slotIndex, while messages carry characterIndex.
		int characterIndex = CharacterScrollView.GetCurrentSelectCharacterIndex();
		int slotIndex = CharacterScrollView.GetCurrentSelectSlotIndex();
		// -1 means the scroll view has no focused slot, so there is nothing to pick.
		if( slotIndex == -1 )
		{
			return;
		}

		if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_Battle )
		{
			if( isSelectState )
			{
				// Pressing the same slot again is ignored; another slot unmarks the old pick
				// before storing the new one, so the list never holds more than one entry.
				if( selectCharacterList.Count == 1 )
				{
					if( selectCharacterList[ 0 ] == slotIndex )
					{
						return;
					}
					else
					{
						CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], false, "" );
						selectCharacterList.Clear();
					}
				}

				selectCharacterList.Add( slotIndex );
				CharacterScrollView.SelectItemP1( slotIndex, true, "1P" );

                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.StartPlayEnable;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );
			}
		}
		else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch )
		{			
			// Add mode appends the focused slot and switches the button to remove mode; the next
			// CharacterInfo for an unpicked slot switches it back.
			if( isSelectState )
			{
				selectCharacterList.Add( slotIndex );

				UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.CharacterSelect;
                // param1 is the character number; param2 is 1 only when this pick makes the list
                // exactly two long, and otherwise keeps its default.
                message.param1 = characterIndex;
                if( selectCharacterList.Count == 2 )
                {
                    message.param2 = 1;
                }
				Immortal< UIMessageProcess >.instance.ProcessMessage( message );

				// The mark is labelled with the pick's position, so the fourth pick shows "4".
				CharacterScrollView.SelectItemP1( slotIndex, true, selectCharacterList.Count.ToString() );
				
				ChangeSelectState( false );				
			}
			else if( !isSelectState )
			{
				// RemoveSelectCharacter returns the position the slot held, or -1 when it was not
				// picked, and then nothing else happens.
				int selectIndex = RemoveSelectCharacter( slotIndex );
                if( selectIndex >= 0 )
                {
                    UIMessage message = new UIMessage();
                    message.messageID = UIMessageDefine.CharacterUnSelect;
                    message.param1 = characterIndex;
                    // param2 is the removed position, and param3 is 1 when fewer than two picks
                    // remain; removing one slot from [ 4, 7 ] leaves one pick, so param3 is 1.
                    message.param2 = selectIndex;
                    if( selectCharacterList.Count < 2 )
                    {
                        message.param3 = 1;
                    }
                    Immortal< UIMessageProcess >.instance.ProcessMessage( message );

                    CharacterScrollView.SelectItemP1( slotIndex, false, "" );

                    // Removal shifts the later picks forward, so every remaining mark is
                    // relabelled; removing slot 4 from [ 4, 7, 2 ] makes slot 7 show "1" and slot
                    // 2 show "2".
                    for( int i = 0; i < selectCharacterList.Count; ++i )
                    {
                        CharacterScrollView.SelectItemP1( selectCharacterList[ i ], true, ( i + 1 ).ToString() );
                    }

                    ChangeSelectState( true );
                }
            }
		}
        else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour )
        {
            // WorldTour swaps its single pick exactly as Battle does.
            if( isSelectState )
            {
                if( selectCharacterList.Count == 1 )
                {
                    if( selectCharacterList[ 0 ] == slotIndex )
                    {
                        return;
                    }
                    else
                    {
                        CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], false, "" );
                        selectCharacterList.Clear();
                    }
                }

                selectCharacterList.Add( slotIndex );
                CharacterScrollView.SelectItemP1( slotIndex, true, "1P" );

                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.StartPlayEnable;
                Immortal< UIMessageProcess >.instance.ProcessMessage( message );
            }
        }
	}

	/// <summary>
	/// P1 button for 1on1: P1 always sits at index 0, and other modes are ignored.
	/// </summary>
	public void OnSelectCharacterP1()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
		int characterIndex = CharacterScrollView.GetCurrentSelectCharacterIndex();
		int slotIndex = CharacterScrollView.GetCurrentSelectSlotIndex();
		if( slotIndex == -1 )
		{
			return;
		}
		if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_1on1 )
        {
			if( isSelectState )
            {
				// The first pick of the match creates index 0 for P1.
				if( selectCharacterList.Count == 0 )
				{
					CharacterScrollView.SelectItemP1( slotIndex, true, "1P" );
					selectCharacterList.Add( slotIndex );
				}
				else
				{
					if( selectCharacterList[ 0 ] == slotIndex )
					{
						return;
					}

					// A -1 placeholder has no mark to clear, so only a real slot is unmarked
					// before P1 is overwritten.
					if( selectCharacterList[ 0 ] >= 0 )
					{
						CharacterScrollView.SelectItemP1( selectCharacterList[ 0 ], false, "" );
                    }

					CharacterScrollView.SelectItemP1( slotIndex, true, "1P" );
					selectCharacterList[ 0 ] = slotIndex;
				}

                // Play becomes possible only once both positions hold real slots.
                if( selectCharacterList.Count == 2
                    && ( selectCharacterList[ 0 ] >= 0 && selectCharacterList[ 1 ] >= 0 ) 
                )
                    {
                    UIMessage message = new UIMessage();
                    message.messageID = UIMessageDefine.StartPlayEnable;
                    Immortal< UIMessageProcess >.instance.ProcessMessage( message );
				}
			}
		}
	}

	/// <summary>
	/// P2 button for 1on1; P2 always sits at index 1.
	/// </summary>
	public void OnSelectCharacterP2()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
		int characterIndex = CharacterScrollView.GetCurrentSelectCharacterIndex();
		int slotIndex = CharacterScrollView.GetCurrentSelectSlotIndex();
		if( slotIndex == -1 )
		{
			return;
		}
		if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_1on1 )
        {
			if( isSelectState )
            {
                // With no P1 yet, -1 takes index 0 so that P2 still lands at index 1; picking slot
                // 5 first gives [ -1, 5 ].
                if( selectCharacterList.Count == 0 )
				{
                    CharacterScrollView.SelectItemP2( slotIndex, true );
					selectCharacterList.Add( -1 );
					selectCharacterList.Add( slotIndex );
				}
                else if( selectCharacterList.Count == 1 )
				{
                    CharacterScrollView.SelectItemP2( slotIndex, true );
					selectCharacterList.Add( slotIndex );
				}
				else if( selectCharacterList.Count == 2 )
				{
					if( selectCharacterList[ 1 ] == slotIndex )
					{
						return;
					}

					// Unmarks the old P2 slot before replacing it at index 1.
					if( selectCharacterList[ 1 ] >= 0 )
					{
                        CharacterScrollView.SelectItemP2( selectCharacterList[ 1 ], false );
                    }

                    CharacterScrollView.SelectItemP2( slotIndex, true );
					selectCharacterList[ 1 ] = slotIndex;
				}

                if( selectCharacterList.Count == 2
                    && ( selectCharacterList[ 0 ] >= 0 && selectCharacterList[ 1 ] >= 0 ) 
                )
				{
					UIMessage message = new UIMessage();
					message.messageID = UIMessageDefine.StartPlayEnable;
					Immortal< UIMessageProcess >.instance.ProcessMessage( message );
				}
			}
		}
	}

    /// <summary>
    /// Buys the character from the last CharacterInfo message in the table's currency. A short
    /// balance opens the shop for that currency instead, and any other price type returns without
    /// spending.
    /// </summary>
    public void OnBuy()
    {
        TableCharacterInfo tableInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterInfo( currentSelectCharacterIndex );
        if( tableInfo.PriceType == ItemPriceType.gem )
        {
            if( Immortal<UserDataManager>.instance.GetGem() < tableInfo.Price )
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop( (int)tableInfo.PriceType );
                return;
            }

            // 잼으로 구입.
            Immortal<UserDataManager>.instance.UseGem( tableInfo.Price );
            // The negative amount makes RefreshGem show the spend without the gain effect or
            // sound.
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem( -tableInfo.Price );
        }
        else if( tableInfo.PriceType == ItemPriceType.gold )
        {
            if( Immortal<UserDataManager>.instance.GetGold() < tableInfo.Price )
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop( (int)tableInfo.PriceType );
                return;
            }

            // 골드로 구입.
            Immortal<UserDataManager>.instance.UseGold( tableInfo.Price );
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold( -tableInfo.Price );
        }
        else
        {
            return;
        }
        
        // 캐릭터 언락처리.
        Immortal<UserDataManager>.instance.AddCharacterAmount( currentSelectCharacterIndex, 0 );

        // 버튼 갱신.
        CharacterScrollView.RefreshCurrentItem();
        // After the unlock, this refresh treats the character as unlocked and swaps Buy for the
        // select button.
        SetSelectCharacterInfo( currentSelectCharacterIndex, currentSelectCharacterSlot );

        // Logs an event named after the character, then sets the owned-character count as a user
        // property after the unlock is recorded.
        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent( "BuyCharacter_" + currentSelectCharacterIndex );
        MonoBehaviourSingleton<FireBaseHighscore>.instance.SetUserProperty( "CharacterCount", Immortal<UserDataManager>.instance.GetCharacterCount().ToString() );
    }

    public void OnUpgrade()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
        MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage( UIMain.UIPage.page_CharacterUpgrade );
    }

    /// <summary>
    /// Messages are dropped while this GameObject is inactive, so the cached character and the
    /// buttons keep their last values.
    /// </summary>
    public void OnMessage( UIMessage message )
	{
		if( gameObject.activeSelf == false )
		{
			return;
		}

		if( message.messageID == UIMessageDefine.CharacterInfo )
		{
            // For CharacterInfo, param1 is the character number and param2 is its slot.
            currentSelectCharacterIndex = message.param1;
            currentSelectCharacterSlot = message.param2;
            SetSelectCharacterInfo( currentSelectCharacterIndex, currentSelectCharacterSlot );
		}
		else if( message.messageID == UIMessageDefine.SetCharacterList )
		{
			// Turns each stored slot index into a character number in pick order before handing
			// the list to GameManager.
			List< int > characterList = new List< int >();
			for( int i = 0; i < selectCharacterList.Count; ++i )
			{
				characterList.Add( CharacterScrollView.GetCharacterIndex( selectCharacterList[ i ] ) );
			}
			MonoBehaviourSingleton<GameManager>.instance.SetGameCharacterInfo( characterList );
		}
	}

    /// <summary>
    /// Decides which of the select, buy and upgrade buttons show for a character and, in TagMatch,
    /// whether select adds or removes it. Unlocked characters can be selected and upgraded; in 1on1
    /// any character can be selected, but upgrading still needs the unlock.
    /// </summary>
    private void SetSelectCharacterInfo( int characterIndex, int slot )
    {
        isCharacterSelectEnable = false;
        isCharacterUpgradeEnable = false;
        if( Immortal<UserDataManager>.instance.IsCharacterUnlock( characterIndex ) )
        {
            isCharacterSelectEnable = true;
            isCharacterUpgradeEnable = true;
        }

		if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_1on1 )
		{
            isCharacterSelectEnable = true;
		}

		// 선택버튼 갱신.
		if( isCharacterSelectEnable )
        {
            if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_Battle || GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch )
            {
			    ButtonSelect.SetActive( true );
                ButtonSelectVS.SetActive( false );
            }
            else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour )
            {
			    ButtonSelect.SetActive( true );
                ButtonSelectVS.SetActive( false );
            }
            else if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_1on1 )
            {
                ButtonSelect.SetActive( false );
                ButtonSelectVS.SetActive( true );
            }

			ButtonBuy.SetActive( false );
		}
		else
		{
			// A locked character shows Buy with the table price; only gem and gold prices set the
			// icon sprite.
			ButtonSelect.SetActive( false );
			ButtonBuy.SetActive( true );

			TableCharacterInfo tableInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterInfo( characterIndex );
			if( tableInfo.PriceType == ItemPriceType.inapp )
			{
                Text_Price.text = tableInfo.Price.ToString();
			}
			else if( tableInfo.PriceType == ItemPriceType.gem )
			{
                Text_Price.text = tableInfo.Price.ToString();
                Price_Icon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
			}
			else if( tableInfo.PriceType == ItemPriceType.gold )
			{
                Text_Price.text = tableInfo.Price.ToString();
                Price_Icon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
			}
		}

		// Only TagMatch changes the add or remove state here. An already-picked slot switches to
		// remove mode, nine picks hide the select button, and any other slot returns to add mode.
		if( GameManager.instance.GetGameMode() != GameManager.GameMode.Mode_Battle && GameManager.instance.GetGameMode() != GameManager.GameMode.Mode_1on1 )
		{
			if( GameManager.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch )
			{
				if( isCharacterSelectEnable )
				{
					if( IsSelectCharacterAlready( slot ) )
					{
						ChangeSelectState( false );
					}
					else if( selectCharacterList.Count == 9 )
					{
						ButtonSelect.SetActive( false );
					}
					else
					{
						ChangeSelectState( true );
					}
				}
			}
		}

        // 강화버튼 갱신.
        if( isCharacterUpgradeEnable )
        {
            ButtonUpgrade.SetActive( true );
            ButtonUpgradeDisable.SetActive( false );
        }
        else
        {
            ButtonUpgrade.SetActive( false );
            ButtonUpgradeDisable.SetActive( true );
        }

        // The notice follows IsEnableUpgrade for the character and is checked apart from the
        // unlock-based upgrade buttons above.
        if( UpgradeEnableNotify != null )
        {
            if( Immortal< UserDataManager >.instance.IsEnableUpgrade( characterIndex ) )
            {
                UpgradeEnableNotify.SetActive( true );
            }
            else
            {
                UpgradeEnableNotify.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Linear scan; true when the slot appears at any position in the picks.
    /// </summary>
    private bool IsSelectCharacterAlready( int slotIndex )
	{
		for( int i = 0; i < selectCharacterList.Count; ++i )
		{
			if( selectCharacterList[ i ] == slotIndex )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes the first matching slot and returns the position it held, or -1 when absent; later
	/// picks shift down by one.
	/// </summary>
	private int RemoveSelectCharacter( int slotIndex )
	{
		for( int i = 0; i < selectCharacterList.Count; ++i )
		{
			if( selectCharacterList[ i ] == slotIndex )
			{
				selectCharacterList.RemoveAt( i );
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Sets isSelectState and the caption together, using language word 211 for add mode and 216
	/// for remove mode in the current language; a missing entry shows "no data" and keeps the
	/// previous font size.
	/// </summary>
	private void ChangeSelectState( bool enable )
	{
		if( enable )
		{
			LanguageInfo langWord = MonoBehaviourSingleton< TableManager >.instance.GetLanguageWord( 211, MonoBehaviourSingleton< GameManager >.instance.GetLanguageType );
			if( langWord != null )
			{
                Text_Select.text = langWord.Text;
                Text_Select.fontSize = langWord.FontSize;
			}
			else
			{
                Text_Select.text = "no data";
			}

			isSelectState = true;
		}
		else
		{
			LanguageInfo langWord = MonoBehaviourSingleton< TableManager >.instance.GetLanguageWord( 216, MonoBehaviourSingleton< GameManager >.instance.GetLanguageType );
			if( langWord != null )
			{
                Text_Select.text = langWord.Text;
                Text_Select.fontSize = langWord.FontSize;
			}
			else
			{
                Text_Select.text = "no data";
			}

			isSelectState = false;
		}
	}
}
