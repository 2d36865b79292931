/*
 * Lets the player pick a character for a lobby training slot. The scroll view reports the
 * highlighted character through a SelectCharacter UI message. OnMessage stores it and shows the
 * Disable, Select or Buy button depending on whether that character is training or unlocked. OnBuy
 * spends gold or gems to unlock the character, and OnSelect assigns it to the slot passed to Open
 * and sends SelectTrainingCharacter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_TrainingCharacterSelect : UIPopup
{
	[SerializeField] UIScrollView_Character CharacterScrollView;
	[SerializeField] GameObject ButtonSelect;
	[SerializeField] GameObject ButtonBuy;
	[SerializeField] GameObject ButtonDisable;
	[SerializeField] Text Text_Price;
	[SerializeField] Image Price_Icon;

	/// <summary>
	/// The last index reported by a SelectCharacter message, 0 until one arrives; both OnBuy and
	/// OnSelect rely on it.
	/// </summary>
	private int currentSelectCharacterIndex;
	private int slotNo;

	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void InitList()
    {
		CharacterScrollView.InitList();
	}

	public void Open(int slotNo)
	{
		this.slotNo = slotNo;
		CharacterScrollView.Reset();
	}


	public void OnSelect()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		int selectIndex = CharacterScrollView.GetCurrentSelectCharacterIndex();
		// Acts only when the scroll view's current index matches the last index reported by
		// message.
		if(selectIndex == currentSelectCharacterIndex)
        {
			UserLobbyTrainingInfo userInfo = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo(slotNo);
			// A slot that already holds a character, meaning characterNo is above 0, is left
			// unchanged.
			if (userInfo != null && userInfo.characterNo > 0)
			{
				//이미 훈련중.
				return;
			}

			Immortal<UserDataManager>.instance.SetLobbyTrainingCharacter(slotNo, selectIndex);

			// The popup closes before the message goes out; the message carries the slot in param1
			// and the character index in param2.
			OnClosePopup();

			UIMessage uimessage = new UIMessage();
			uimessage.messageID = UIMessageDefine.SelectTrainingCharacter;
			uimessage.param1 = slotNo;
			uimessage.param2 = selectIndex;
			Immortal<UIMessageProcess>.instance.ProcessMessage(uimessage);
		}
	}

	public void OnBuy()
	{
		TableCharacterInfo charInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterInfo(currentSelectCharacterIndex);

		// Characters priced in-app match neither branch, so buying does nothing for them.
		if(charInfo.PriceType == ItemPriceType.gem)
        {
			// If the player is short of gems, the shop opens on the gem type and nothing is spent.
			if(Immortal<UserDataManager>.instance.GetGem() < charInfo.Price)
            {
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)charInfo.PriceType);
				return;
			}

			Immortal<UserDataManager>.instance.UseGem(charInfo.Price);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(-charInfo.Price);
			// After payment, the character is recorded with AddCharacterAmount, its scroll item is
			// redrawn and the Buy button gives way to Select.
			Immortal<UserDataManager>.instance.AddCharacterAmount(currentSelectCharacterIndex, 0);
			CharacterScrollView.RefreshCurrentItem();

			ButtonSelect.SetActive(true);
			ButtonBuy.SetActive(false);


			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("BuyCharacter_" + currentSelectCharacterIndex.ToString());
			MonoBehaviourSingleton<FireBaseHighscore>.instance.SetUserProperty("CharacterCount", Immortal<UserDataManager>.instance.GetCharacterCount().ToString());
		}
        else if (charInfo.PriceType == ItemPriceType.gold)
		{
			if (Immortal<UserDataManager>.instance.GetGold() < charInfo.Price)
			{
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)charInfo.PriceType);
				return;
			}

			Immortal<UserDataManager>.instance.UseGold(charInfo.Price);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(-charInfo.Price);
			Immortal<UserDataManager>.instance.AddCharacterAmount(currentSelectCharacterIndex, 0);
			CharacterScrollView.RefreshCurrentItem();

			ButtonSelect.SetActive(true);
			ButtonBuy.SetActive(false);

			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("BuyCharacter_" + currentSelectCharacterIndex.ToString());
			MonoBehaviourSingleton<FireBaseHighscore>.instance.SetUserProperty("CharacterCount", Immortal<UserDataManager>.instance.GetCharacterCount().ToString());
		}
	}

	public override void OnMessage(UIMessage message)
	{
		if ((UIMessageDefine)message.messageID == UIMessageDefine.SelectCharacter)
		{
			currentSelectCharacterIndex = message.param1;

			//훈련중.
			if (Immortal<UserDataManager>.instance.IsLobbyCharacterTraining(currentSelectCharacterIndex) == true)
            {
				ButtonDisable.SetActive(true);
				ButtonSelect.SetActive(false);
				ButtonBuy.SetActive(false);
			}
            else
            {
				ButtonDisable.SetActive(false);

				//언락.
				if (Immortal<UserDataManager>.instance.IsCharacterUnlock(currentSelectCharacterIndex) == true)
				{
					ButtonSelect.SetActive(true);
					ButtonBuy.SetActive(false);
				}
				else
				{
					ButtonSelect.SetActive(false);
					ButtonBuy.SetActive(true);

					TableCharacterInfo charInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterInfo(currentSelectCharacterIndex);
					if (charInfo.PriceType == ItemPriceType.inapp)
					{
						// In-app prices set only the text; the icon keeps whatever sprite it last
						// had.
						Text_Price.text = charInfo.Price.ToString();
					}
					else if (charInfo.PriceType == ItemPriceType.gem)
					{
						Text_Price.text = charInfo.Price.ToString();
						Price_Icon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
					}
					else if (charInfo.PriceType == ItemPriceType.gold)
					{
						Text_Price.text = charInfo.Price.ToString();
						Price_Icon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
					}
				}
			}
		}

	}
}
