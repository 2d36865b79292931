/*
 * Drives the right half of the lobby: ChangePage swaps between the game mode buttons, the
 * character select and upgrade panels, and the world tour round list. Mode buttons set
 * GameManager's mode before changing the lobby page, and the page setup of both lobby halves reads
 * that mode. Each message goes to whichever of the upgrade or select panel is active, upgrade
 * first. CharacterInfo and SelectCharacterFromTraining messages record the index the upgrade panel
 * receives on entering an upgrade page.
 */
using System.Collections;
using UnityEngine;

public class UILobbyRight : UILobby
{
	[SerializeField]
	private GameObject Main;

	[SerializeField]
	private GameObject Main_Button_Mode1;

	[SerializeField]
	private GameObject Main_Button_Mode2;

	[SerializeField]
	private GameObject Main_Button_Mode3;

	[SerializeField]
	private GameObject Main_Button_Mode4;

	[SerializeField]
	private GameObject Side1;

	[SerializeField]
	private UICharacterSelect Side1_CharacterSelect;

	[SerializeField]
	private UICharacterUpgrade Side1_CharacterUpgrade;

	[SerializeField]
	private GameObject Side4;

	[SerializeField]
	private UIScrollView_WorldTourRound Side4_WorldTourRound;

	[SerializeField]
	private GameObject CityClear;

	/// <summary>
	/// Last character index from CharacterInfo or SelectCharacterFromTraining; read only when an
	/// upgrade page opens.
	/// </summary>
	private int currentSelectCharacterIndex;

	/// <summary>
	/// Hides the sub-panels so each appears only after ChangePage or a world tour message activates
	/// it.
	/// </summary>
	private void Awake()
	{
		Side1_CharacterSelect.gameObject.SetActive(false);
		Side1_CharacterUpgrade.gameObject.SetActive(false);
		Side4_WorldTourRound.gameObject.SetActive(false);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override void Init()
	{
		Side1_CharacterSelect.Init();
		Side1_CharacterUpgrade.Init();
		Side4_WorldTourRound.InitList();
		CityClear.SetActive(false);
	}

	public override void ChangePage(UIMain.UIPage page)
	{
		switch (page)
		{
		case UIMain.UIPage.page_Main:
			Main.SetActive(true);
			Main_Button_Mode1.SetActive(true);
			Main_Button_Mode2.SetActive(true);
			Main_Button_Mode3.SetActive(true);
			Main_Button_Mode4.SetActive(true);
			Side1.SetActive(false);
			Side1_CharacterSelect.ResetCharacterSelectInfo();
			Side4.SetActive(false);
			break;
		case UIMain.UIPage.page_CharacterSelect:
			Main.SetActive(false);
			Side1.SetActive(true);
			Side1_CharacterSelect.gameObject.SetActive(true);
			Side1_CharacterUpgrade.gameObject.SetActive(false);
			Side4.SetActive(false);
			break;
		case UIMain.UIPage.page_CharacterUpgrade:
		case UIMain.UIPage.page_CharacterUpgradeFromTraining:
			Main.SetActive(false);
			Side1.SetActive(true);
			Side1_CharacterSelect.gameObject.SetActive(false);
			Side1_CharacterUpgrade.SetCurrentCharacter(currentSelectCharacterIndex);
			Side1_CharacterUpgrade.gameObject.SetActive(true);
			Side4.SetActive(false);
			break;
		case UIMain.UIPage.page_WorldTour:
			Main.SetActive(false);
			Side1.SetActive(false);
			Side1_CharacterSelect.gameObject.SetActive(false);
			Side1_CharacterUpgrade.gameObject.SetActive(false);
			Side4.SetActive(true);
			Side4_WorldTourRound.gameObject.SetActive(true);
			Side1_CharacterSelect.ResetCharacterSelectInfo();
			break;
		case UIMain.UIPage.page_Play:
			Main.SetActive(false);
			Side1.SetActive(false);
			break;
		case UIMain.UIPage.page_WorldTourCharacterSelect:
			Main.SetActive(false);
			Side1.SetActive(true);
			Side1_CharacterSelect.gameObject.SetActive(true);
			Side1_CharacterUpgrade.gameObject.SetActive(false);
			Side4.SetActive(false);
			break;
		}
	}

	public override void OnMessage(UIMessage message)
	{
		// Only one sub-panel gets the message, and the type checks below run either way.
		if (Side1_CharacterUpgrade.gameObject.activeSelf)
		{
			Side1_CharacterUpgrade.OnMessage(message);
		}
		else if (Side1_CharacterSelect.gameObject.activeSelf)
		{
			Side1_CharacterSelect.OnMessage(message);
		}
		// Sent by the left panel on entering world tour: param1 0 places the list at the last
		// played round, and any other value plays the city-clear sequence.
		if (message.messageID == UIMessageDefine.WorldTourRoundInfo)
		{
			Side4.SetActive(true);
			Side4_WorldTourRound.gameObject.SetActive(true);
			if (message.param1 == 0)
			{
				Side4_WorldTourRound.SetRoundPosition(MonoBehaviourSingleton<GameManager>.instance.LastPlayWorldRound, 0);
			}
			else
			{
				StartCoroutine(ShowCityClear());
			}
		}
		else if (message.messageID == UIMessageDefine.CharacterInfo)
		{
			currentSelectCharacterIndex = message.param1;
		}
		else if (message.messageID == UIMessageDefine.SelectCharacterFromTraining)
		{
			currentSelectCharacterIndex = message.param1;
		}
	}

	/// <summary>
	/// Each mode button sets the mode before changing page, because the page setup reads
	/// GetGameMode; world tour opens its round list, and the other modes open character select.
	/// </summary>
	public void OnGameModeBattle()
	{
		MonoBehaviourSingleton<GameManager>.instance.SetGameMode(GameManager.GameMode.Mode_Battle);
		MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_CharacterSelect);
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
	}

	public void OnGameMode1on1()
	{
		MonoBehaviourSingleton<GameManager>.instance.SetGameMode(GameManager.GameMode.Mode_1on1);
		MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_CharacterSelect);
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
	}

	public void OnGameModeTagMatch()
	{
		MonoBehaviourSingleton<GameManager>.instance.SetGameMode(GameManager.GameMode.Mode_TagMatch);
		MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_CharacterSelect);
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
	}

	public void OnGameModeWorldTour()
	{
		MonoBehaviourSingleton<GameManager>.instance.SetGameMode(GameManager.GameMode.Mode_WorldTour);
		MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTour);
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
	}

	/// <summary>
	/// Positions the list at the last played round with -1, shows the city-clear banner for 2
	/// seconds, then repositions with 0 and hides the banner.
	/// </summary>
	private IEnumerator ShowCityClear()
	{
		Side4_WorldTourRound.SetRoundPosition(MonoBehaviourSingleton<GameManager>.instance.LastPlayWorldRound, -1);
		CityClear.SetActive(true);
		yield return new WaitForSeconds(2f);
		Side4_WorldTourRound.SetRoundPosition(MonoBehaviourSingleton<GameManager>.instance.LastPlayWorldRound, 0);
		CityClear.SetActive(false);
	}
}
