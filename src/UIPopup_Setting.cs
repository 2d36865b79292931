/*
 * Drives the settings popup. Each label is built from a localized word, looked up in the language
 * table for the current language, followed by an ON or OFF suffix read from user data. The bare
 * words are kept in private fields, so the toggle handlers can rewrite a label without another
 * table lookup. Open fills every label and hides the gold/gem display. The handlers toggle sound,
 * notifications, language and Google Play sign-in, and they save or load user data through Google
 * Play games services, reloading the game after a load.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Setting : UIPopup
{
	[SerializeField] Text Sound;
	[SerializeField] Text Notification;
	[SerializeField] Text Language;
	[SerializeField] Text GooglePlay;
	[SerializeField] Text Review;

	[SerializeField] GameObject GooglePlayButton;
	[SerializeField] GameObject InAppRestoreButton;
	[SerializeField] GameObject GameSaveLoad;

	/// <summary>
	/// Localized label text without the ON/OFF suffix. It is set by the matching Set method and
	/// reused by the toggle handlers to rebuild their labels.
	/// </summary>
	private string sound;
	private string notification;
	private string language;
	private string googleplay;

	// Use this for initialization
	void Start()
	{
		// Start leaves the save/load block visible; SetGooglePlay then shows it only while the
		// player is signed in.
		GooglePlayButton.SetActive(true);
		InAppRestoreButton.SetActive(false);
		GameSaveLoad.SetActive(true);
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Open()
	{
		SetSound();
		SetNotification();
		SetLanguage();
		SetGooglePlay();
		SetReview();

		// Both hides and disables the gold/gem display for as long as the settings popup is open.
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, false, false);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
	}

	/// <summary>
	/// Resets the stored user data through UserDataManager; the labels are not refreshed here.
	/// </summary>
	public void OnReset()
	{
		Immortal<UserDataManager>.instance.ResetData();
	}

	private void SetSound()
	{
		// When the table has no entry, the label reads "no data" and keeps its current font size.
		LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord((int)Language_Type.Sound, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (null != word)
		{
			Sound.text = word.Text;
			Sound.fontSize = word.FontSize;
		}
		else
		{
			Sound.text = string.Format("no data");
		}

		// Cached before the suffix is appended, so OnSound can rebuild the text as base plus ON or
		// OFF.
		sound = Sound.text;

		if (Immortal<UserDataManager>.instance.GetSoundState() == (int)SoundState.sound_on)
		{
			Sound.text += string.Format("ON");
		}
		else
		{
			Sound.text += string.Format("OFF");
		}

	}

	private void SetNotification()
	{
		LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord((int)Language_Type.Notification, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (null != word)
		{
			Notification.text = word.Text;
			Notification.fontSize = word.FontSize;
		}
		else
		{
			Notification.text = string.Format("no data");
		}

		notification = Notification.text;

		// Notification state is stored with the same SoundState on/off values that sound uses.
		if (Immortal<UserDataManager>.instance.GetNotificationState() == (int)SoundState.sound_on)
		{
			Notification.text += string.Format("ON");
		}
		else
		{
			Notification.text += string.Format("OFF");
		}
	}

	private void SetLanguage()
	{
		LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord((int)Language_Type.Language, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (null != word)
		{
			Language.text = word.Text;
			Language.fontSize = word.FontSize;
		}
		else
		{
			Language.text = string.Format("no data");
		}

		language = Language.text;
	}

	private void SetGooglePlay()
	{
		LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord((int)Language_Type.GooglePlay, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (null != word)
		{
			GooglePlay.text = word.Text;
			GooglePlay.fontSize = word.FontSize;
		}
		else
		{
			GooglePlay.text = string.Format("no data");
		}

		googleplay = GooglePlay.text;

		// The save/load block is shown only while the player is signed in to Google Play.
		if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
		{
			GooglePlay.text += string.Format("ON");
			GameSaveLoad.SetActive(true);
		}
		else
		{
			GooglePlay.text += string.Format("OFF");
			GameSaveLoad.SetActive(false);
		}
	}

	private void SetReview()
    {
		// Review gets neither an ON/OFF suffix nor a cached base text.
		LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord((int)Language_Type.Review, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if (null != word)
		{
			Review.text = word.Text;
			Review.fontSize = word.FontSize;
		}
		else
		{
			Review.text = string.Format("no data");
		}
	}

	public void OnSound()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		if (Immortal<UserDataManager>.instance.GetSoundState() == (int)SoundState.sound_on)
		{
			Immortal<UserDataManager>.instance.SetSoundState((int)SoundState.sound_off);
			Sound.text = sound + "OFF";
			// AudioListener.pause silences all audio at once, kept in step with the saved state.
			AudioListener.pause = true;
		}
		else
		{
			Immortal<UserDataManager>.instance.SetSoundState((int)SoundState.sound_on);
			Sound.text = sound + "ON";
			AudioListener.pause = false;
		}
	}

	public void OnNotification()
    {
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		if (Immortal<UserDataManager>.instance.GetNotificationState() == (int)SoundState.sound_on)
		{
			Immortal<UserDataManager>.instance.SetNotificationState((int)SoundState.sound_off);
			Notification.text = notification + "OFF";
		}
		else
		{
			Immortal<UserDataManager>.instance.SetNotificationState((int)SoundState.sound_on);
			Notification.text = notification + "ON";
		}
	}

	public void OnLanguage()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		// Cycles through the language enum and wraps around: if Language_MAX were 3, index 2 would
		// become 0.
		int languageIndex = (int)Immortal<UserDataManager>.instance.GetLanguageType();
		languageIndex++;
		if (languageIndex >= (int)LanguageType.Language_MAX)
		{
			languageIndex = 0;
		}

		// Switches the localization and saves the choice first, then rebuilds every label so the
		// new words and font sizes show at once.
		MonoBehaviourSingleton<LocalizeManager>.instance.ChangeLanguage((LanguageType)languageIndex);
		Immortal<UserDataManager>.instance.SetLanguageState((LanguageType)languageIndex);

		SetSound();
		SetNotification();
		SetLanguage();
		SetGooglePlay();
		SetReview();
	}

	public void OnGooglePlay()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		// Signing out refreshes the label immediately. Signing in is asynchronous, so the label is
		// refreshed in the callback whatever its result.
		if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
		{
			MonoBehaviourSingleton<GooglePlayGame>.instance.LogoutGPGS();
			SetGooglePlay();
		}
		else
		{
			MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS(delegate (bool result)
			{
				SetGooglePlay();
			});
		}
	}

	public void OnReview()
    {
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		// Opens the store page for this app, with the address built from Application.identifier.
		Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", Application.identifier));
	}

	public void OnShowAchievement()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

		// Opens the Google Play achievements screen.
		MonoBehaviourSingleton<GooglePlayGame>.instance.ShowAchievementUI();

		{
			string rTable = string.Format("dntXvKp1bVXcBpW08p/ss7vvePCMnoXEDUE/RJqO4QEhsnYZpDZ2PD8K8NqHwpN+IYjFfqBXKjaGN1zo8gUE0/xZ1ur08C48Z1zfmdGBIBFKsBvSy3gMCk/eQpzIt1iKkA9ksrK2sEInrygRR1DRBGTyKwJzcc4GuqkpzRpU9bc2QJTpdsMfxugwrkA0kqa2R7CBHhpjtg5Xr/+YgIzCCEDaALYGi3p7IHUTqY6TpO2ljk27Hgc8fnnVQhcO1G6QPNklx0xEsvOsPQ3vgDno2AvDyC/Kl0vKslPpbuZv/yPzjf8UZykwb49YLqXV8xZty57/mQzgFInJeJBdYL/nIytYAmS9QzwpkI2eoGrVbGirSJP12WiLO4XLBl189KVbtRszei1DH+6ipKYEVx9EkXCk9AsTfouhIrGj6tKwqUpGQmp1mvGKZU94G36eGrnVUXJOBbNMWa8fHTASzJlo0fhr179Je5gEeAfyw9iWpiX+IbDeG9Gq7u9tUSEopMHOh8/8I7z/nV7Z0LU9ImTd2ryMw0fzVI9nmgXGWHZ+3hS4Gt4l0Ji0z/ltyQ3Yh+aAU4T8CBtPc+sRVslAa0N+b/mCZRyP7mzXwvUD1gQ2H6e9F5bkymbMuySUkCcDLU1BAYSpDaiaUo+2NsCyTasHlRLlitA7ASmo6S1kFEt4ZYQOOYWTvFKrdg0L1zc4a/wqtCUbuH5fEdYOSmV3PxiP/OB28BZpVVCvV46gLn8dzTsMTlMBBypzLTBX8o8BB3x7zRJWRCLx8Srm+5u1UKvrD4xoiDq4d7aCNhJlRdmeH3JcWMhamN54ysqkbDbgjfkX3VtCL5U5s4MTDcbMvr9aEK4bgB9YXJSxKp4G1EaNVdnw7Nl1N/RO+CIf9BjdiRVyP/slrPE+fy/vGEfTgTKQw8+MtosMAv4S5wnBv0DXAFa1gOKS6DrFA2LDCS9Jagh5D60uL6Ghqyc4aE5jQVizSS72GbhnbZdn3n6mxlfUEMLyvM1s1TIckQoCpbrzBFoLLuw3Tce4Vzr1kcVnmyjP2E2XVhrjoIKZBnH7abDqbUDJl1IIF1uyWulcshBefFx7uthSRNtAMxLGZMEjW37QxscvRjJLdAOb2C8NwpMcVS8lnHeaK3ENHCKxkVCBVhcudU4yX3WFx98PBRiNPxPJP3PfwR8T7lsTVSLjBUGs3sqiQanZfxgVgPIS/pOLHeydhymjbItX/GorpJKAtNcmqTdHISPDY6T6hJMcuCB9x/H3mdrRxFvNY6LUMgvSM9NPg1ArJEzM9nBxHcfsJqTRYzaozWujqzOWwEJqrwI7IQcH7jtaXe3iR44bgp7kiL3lRuuvUE9Zhx2GCJlSe1q8mE4+XSbHOEFF/I9nPhzxaDHdROTIcLbpC47oIgmfI1Rx1jEHI56OvBF3yy/G4poeLygWNUDvhQCvDB0l9oUDF6SMQEI/c3VUrDXs6vRB24BgP6t9NwlJgrGlTi6OltPL+beKOYEQwgjCWpndunUW4Imj5hVpONvpNQwhB8fpcLRKTvdUiY6gLXHMnB/7akoeKaYgcrDQ4T+FKoP5QHtiCruyCfiCTRTnAXCBYJRo7Vb3JX8jtuXVbwQmZtkjXwXGPqhWV4KKiPiU6sQ9bU3bB84F0FwtM4xqNKkK8lMYuFocS2/byl/fsvQ6/R8+9+Mx5NSZC0p8k0TruFxrmJsr/ZEuRZMsprBmqnllePBMs/ofHUI7Wx/pYzAxeUp4DeUTPs6B1Tz589JNzpRmOJRQnZivMBdQs01s1bsJ2AfffUY8oaXxnuMxZ5TXNJdFYbVFHZ30LjyM73pIC4w8B3TzlNju7yWu7tyFBsv5FPnR8sd7fOMhBzHe3AOGAfPyDCltzILFDsse/y09nQxTzsOXLZ+2gDW+8rabVLCOZUYFfFuzmnwYhJNOgPOazUeNxdpLJ8wXscVhWTyc3gc1GyQZZi3Dtlh7fHH/oUKejL12D8X8KeCgBV6M4LyAuVt1i6RMmz4fcLi43knxoUGs1mCnKj592Z8lab7B/U09pyGXtv4umN/crFVPx6FfLUL6iaHgIJW1KiyRpVwH2XO1omuBjxgzq15fCcoYvLacbQu3y1t1kTN9KWp4KXCGXhNW/tX2CJGHN08FXro11avPKou1FCeQjHH3qu9vzDCdTKZJSI+tCp4Ei9fSlX29y0cUDozkwNcM/u/MqYOrfRNj4xBPHodUKoVPmO2qMbkLMeQqf2ITyUiC3zJYi/GBp9yAMPYALbCx4GeSWMqJ5Aqau/GblDb34ovQXoP09WWrWG/3UIp8+zX9k0dapFuEiC4yXZ36oOm0mtcYK2nlRelUcnISqBJ+Q4V9g30xKOmNhsLaFSAawfhR5lCgB5VXevDD6646GSkw/5Lsp9yygXulv9RkmRLHTsPtMGDUYrgRAObXgTKXFB5zJUe02X5NyAw7oWbe7G+qs/S0zs/7xYcNGgWakpe9Ks5r5AcBepaKituwEWbe2nBGnq8iecyjMZH1YqlW3A==");
			Immortal<UserDataManager>.instance.SetUserInfoSaveData(rTable);

			//업데이트만 하고 씬은 재로딩한다. 정상적으로 로비나 배틀씬에 들어가면 정보가 다 로딩될 것.
			MonoBehaviourSingleton<GameManager>.instance.ReLoadGame();
		}
	}


	public void OnInAppRestore()
    {
		// Shows the same notice whatever result the restore reports.
		MonoBehaviourSingleton<UnityInApp.InAppPurchase>.instance.RestorePurchases(delegate(int result)
        {
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 51, null);
		});
    }

	/// <summary>
	/// Uploads the current user data when signed in. Otherwise it only starts sign-in, and the
	/// player has to tap save again.
	/// </summary>
	public void OnSave()
	{
		if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
		{
			string saveData = Immortal<UserDataManager>.instance.GetUserInfoSaveData();

			// The loading overlay stays up until the save callback returns.
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);
			MonoBehaviourSingleton<GooglePlayGame>.instance.SaveGameData(saveData, delegate (int result)
			{
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);

				// Result 1 shows notice 445 and result 0 shows notice 453; any other value only
				// removes the overlay.
				if (result == 1)
                {
					MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 445, null);
				}
                else if (result == 0)
                {
					MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 453, null);
				}
			});
					
		}
        else
        {
			MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS(delegate (bool result)
			{
				SetGooglePlay();
			});
		}
	}

	public void OnLoad()
	{
		if (MonoBehaviourSingleton<GooglePlayGame>.instance.IsLogin())
		{
			// Asks for confirmation first; only result 1 from the OK/Cancel notice goes on to
			// download.
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKCancel, 446, delegate (int result)
			{
				if(result == 1)
                {
					MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);
					MonoBehaviourSingleton<GooglePlayGame>.instance.LoadGameData(delegate (string loadResult)
					{
						MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);

						// A null download, or an exception while applying the data or reloading,
						// both end in notice 475.
						if (loadResult != null)
						{
							try
							{
								// Applies the downloaded data and then reloads the game so scenes
								// read it afresh; the success notice 447 follows the reload call.
								Immortal<UserDataManager>.instance.SetUserInfoSaveData(loadResult);

								//업데이트만 하고 씬은 재로딩한다. 정상적으로 로비나 배틀씬에 들어가면 정보가 다 로딩될 것.
								MonoBehaviourSingleton<GameManager>.instance.ReLoadGame();

								MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 447, null);
							}
							catch (System.Exception)
							{
								MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 475, null);
							}
						}
						else
						{
							MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 475, null);
						}
					});
				}
			});
		}
		else
		{
			// When not signed in, this only starts sign-in and refreshes the Google Play label, so
			// the load has to be requested again.
			MonoBehaviourSingleton<GooglePlayGame>.instance.InitializeGPGS(delegate (bool result)
			{
				SetGooglePlay();
			});
		}
	}

};
