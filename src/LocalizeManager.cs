using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks registered UILocalize items so every text switches language together.
/// </summary>
public class LocalizeManager : MonoBehaviourSingleton<LocalizeManager> {
    List<UILocalize> itemList = new List<UILocalize>();

    // Use this for initialization
    void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Items are never removed, so a destroyed item left in the list would still be called in
	/// ChangeLanguage.
	/// </summary>
	public void AddItem(UILocalize item)
	{
		itemList.Add (item);
	}

	public void ChangeLanguage(LanguageType language)
	{
		for (int i = 0; i < itemList.Count; i++) {
			itemList [i].SetLanguage (language);
		}
	}
}
