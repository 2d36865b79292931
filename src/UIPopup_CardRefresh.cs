/*
 * Asks the user to pay gems to refresh the cards. Open stores a callback and shows the gold/gem
 * bar, and OnRefreshNow checks the gem balance, charges it, closes the popup and reports 1 to the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopup_CardRefresh : UIPopup {

	#region member
	Action<int> finish;
	#endregion

	void Awake()
	{

	}
	
	void Start()
	{
	}

	void Update()
	{
		
	}

	public void Open(Action<int> result)
	{
		finish = result;
		MonoBehaviourSingleton<UIManager> .instance.GetGoldGem.Show(false, true, true);
		MonoBehaviourSingleton<UIManager> .instance.GetGoldGem.SetEnable(true);
	}

	public void OnRefreshNow()
	{
		MonoBehaviourSingleton<SoundManager> .instance.PlayButtonClick2 ();

		int gemAmount = MonoBehaviourSingleton<GameConfig> .instance.GetCardRefershGemAmount;

		// With too few gems the gem shop opens and the method returns, leaving this popup open and
		// the callback uncalled.
		if (Immortal<UserDataManager> .instance.GetGem() < gemAmount)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)ItemPriceType.gem);
			return;
		}

		Immortal<UserDataManager>.instance.UseGem (gemAmount);
		// The negative amount takes the same price off the displayed gem count that UseGem took
		// from the user data.
		MonoBehaviourSingleton<UIManager> .instance.GetGoldGem.RefreshGem (-gemAmount);
		OnClosePopup ();
		
		if (finish != null) { 
			finish(1);
		}

		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("CardRefreshGem");
	}
}
