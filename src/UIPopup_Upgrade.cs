/*
 * Shows the upgrade result for a character (type 1), its weapon (type 2) or a skill (type 3).
 * OpenPopup borrows UIManager's shared background transition object and fills the matching panel
 * with a name, description text and an icon or character model. It then lights the level stars,
 * with a star effect on the newly earned one. OnStartAttach ends that effect, and OnFinish hands
 * back the borrowed transition object and character model before closing. UIPopupManager opens
 * this popup through OpenPopup_Upgrade and ignores the back button while it is on top.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class UIPopup_Upgrade : UIPopup
{
	/// <summary>
	/// One effect object shared by all three panels; OpenPopup reparents it under whichever star
	/// was just earned.
	/// </summary>
	[SerializeField] private GameObject upgradeStarEffect;

	[SerializeField] private GameObject characterPart;
	[SerializeField] private GameObject character;
	[SerializeField] private Text characterName;
	[SerializeField] private Text characterHP;
	[SerializeField] private Text characterHPUp;
	[SerializeField] private GameObject characterLv;
	/// <summary>
	/// The star loops index five entries, so characterLv, weaponLv and skillLv each need at least
	/// five children.
	/// </summary>
	private List<GameObject> characterLvStarList = new List<GameObject>();

	[SerializeField] private GameObject weaponPart;
	[SerializeField] private Text weaponName;
	[SerializeField] private Text weaponName2;
	[SerializeField] private Text weaponDamage;
	[SerializeField] private Image weaponIcon;
	[SerializeField] private GameObject weaponLv;
	private List<GameObject> weaponLvStarList = new List<GameObject>();

	[SerializeField] private GameObject skillPart;
	[SerializeField] private Text skillName;
	[SerializeField] private Text skillDamage;
	[SerializeField] private Image skillIcon;
	[SerializeField] private GameObject skillLv;
	private List<GameObject> skillLvStarList = new List<GameObject>();

	/// <summary>
	/// Character model taken from NinjaList in OpenPopup and handed back in OnFinish.
	/// </summary>
	private GameObject createNinja;
	/// <summary>
	/// Star whose image is hidden while the effect plays on it; OnStartAttach shows it again.
	/// </summary>
	private Image targetStar;

	/// <summary>
	/// Caches each level container's stars in child order, so star i is the i-th child.
	/// </summary>
	void Awake()
	{
		for (int i = 0; i < characterLv.transform.childCount; ++i)
			characterLvStarList.Add(characterLv.transform.GetChild(i).gameObject);
		for (int i = 0; i < weaponLv.transform.childCount; ++i)
			weaponLvStarList.Add(weaponLv.transform.GetChild(i).gameObject);
		for (int i = 0; i < skillLv.transform.childCount; ++i)
			skillLvStarList.Add(skillLv.transform.GetChild(i).gameObject);
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OpenPopup(int upgradeType, int upgradeItem)
	{
		// 배경 팝업 OPEN
		var bgTransition = MonoBehaviourSingleton<UIManager>.instance.GetBGTransition;
		// The shared transition object is parented under this popup at sibling index 0 so it draws
		// behind the popup's own content; OnFinish moves it back under UIManager.
		bgTransition.transform.SetParent(gameObject.transform);
		bgTransition.SetActive(true);
		bgTransition.transform.SetSiblingIndex(0);
		bgTransition.GetComponent<Animation>().Play("UI_BG_Transition_Open_01");

		// Each branch shows only its own panel. A type other than 1, 2 or 3 changes no panel and
		// goes straight to the effect and sound steps at the end.
		if (upgradeType == 1)
		{
			characterPart.SetActive(true);
			weaponPart.SetActive(false);
			skillPart.SetActive(false);

			GetComponent<Animation>().Play("UI_Upgrade_Ninja_01");

			var userInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(upgradeItem);
			if (userInfo != null)
			{
				var characterInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterList[upgradeItem];
				var weaponUpgradeInfo = MonoBehaviourSingleton<TableManager>.instance.WeaponList[characterInfo.WeaponNo];
				var characterUpgradeInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterUpgradeList[upgradeItem];

				// lv is the level after the upgrade and is 1-based, so table rows are read with
				// lv - 1 and NinjaList with lv; lv must be at least 1 or the row lookup goes out of range.
				var lv = userInfo.lv;
				var nameWord = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName(upgradeItem);
				if (nameWord != null)
				{
					characterName.text = nameWord.Text;
					characterName.fontSize = nameWord.FontSize;
				}
				else
					characterName.text = "no data";

				// The HP shown is NinjaList's value for the new level.
				characterHP.text = "HP : " + MonoBehaviourSingleton<NinjaList>.instance.GetNinjaHP(upgradeItem, lv).ToString();

				var info = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(characterUpgradeInfo[lv - 1].UpgradeDesc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
				if (info != null)
				{
					characterHPUp.text = info.Text;
					characterHPUp.fontSize = info.FontSize;
				}
				else
					characterHPUp.text = "no data";

				// 레벨 계급장
				for (int i = 0; i < 5; ++i)
				{
					// Stars below index lv - 1 are shown and the rest hidden. The star at lv - 2
					// is the one just earned, so its image is hidden and the effect is placed on
					// it. For lv 4, stars 0 to 2 show, star 2 carries the effect, and stars 3 and
					// 4 are off. For lv 1, no star shows and targetStar keeps its earlier value.
					characterLvStarList[i].GetComponent<Image>().enabled = true;
					if (i < lv - 1)
						characterLvStarList[i].SetActive(true);
					else
						characterLvStarList[i].SetActive(false);

					if (i == lv - 2)
					{
						characterLvStarList[i].GetComponent<Image>().enabled = false;
						upgradeStarEffect.transform.SetParent(characterLvStarList[i].transform);
						upgradeStarEffect.transform.localPosition = Vector3.zero;
						targetStar = characterLvStarList[i].GetComponent<Image>();
					}
				}
			}

			// Runs even when no character data was found, so a model is taken for any upgradeItem.
			createNinja = MonoBehaviourSingleton<NinjaList>.instance.GetNinja(upgradeItem);
			createNinja.transform.SetParent(character.transform);
			createNinja.transform.localPosition = Vector3.zero;
			createNinja.transform.localScale = new Vector3(150f, 150f, 1f);
			createNinja.GetComponent<Animation>().enabled = true;
			createNinja.GetComponent<NinjaAnimation>().Play(0);
			// Each sprite moves to the UI layer and the "ui" sorting layer with its order raised
			// by 10. Because every sprite gets the same offset, the model's own draw order between
			// its parts is kept.
			foreach (SpriteRenderer sprite in createNinja.GetComponentsInChildren<SpriteRenderer>())
			{
				// UI sorting
				sprite.sortingOrder = sprite.sortingOrder + 10;
				sprite.gameObject.layer = LayerMask.NameToLayer("UI");
				sprite.sortingLayerID = SortingLayer.NameToID("ui"); ;
			}
		}
		else if (upgradeType == 2)
		{
			characterPart.SetActive(false);
			weaponPart.SetActive(true);
			skillPart.SetActive(false);

			GetComponent<Animation>().Play("UI_Upgrade_Weapon_01");

			var userInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(upgradeItem);
			if (userInfo != null)
			{
				var characterInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterList[upgradeItem];
				var weaponInfo = MonoBehaviourSingleton<TableManager>.instance.WeaponList[characterInfo.WeaponNo];
				// The weapon is found through the character row's WeaponNo and its level through
				// the character's weaponLv, so upgradeItem here is a character number.
				var lv = userInfo.weaponLv;

				var nameWord = MonoBehaviourSingleton<TableManager>.instance.GetWeaponName(characterInfo.WeaponNo);
				if (nameWord != null)
				{
					weaponName.text = nameWord.Text;
					weaponName.fontSize = nameWord.FontSize;
					weaponName2.text = nameWord.Text;
					weaponName2.fontSize = nameWord.FontSize;
				}
				else
				{
					weaponName.text = "no data";
					weaponName2.text = "no data";
				}

				// As with the character, the row read is weaponInfo[lv - 1], so weaponLv must be
				// at least 1.
				var info = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(weaponInfo[lv - 1].UpgradeDesc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
				if (info != null)
				{
					weaponDamage.text = info.Text;
					weaponDamage.fontSize = info.FontSize;
				}
				else
					weaponDamage.text = "no data";

				// The icon sprite is loaded from Resources each time the popup opens.
				weaponIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetWeaponUI(characterInfo.WeaponNo));

				// 레벨 계급장
				for (int i = 0; i < 5; ++i)
				{
					// Same star rule as the character panel, driven by weaponLv.
					weaponLvStarList[i].GetComponent<Image>().enabled = true;
					if (i < lv - 1)
						weaponLvStarList[i].SetActive(true);
					else
						weaponLvStarList[i].SetActive(false);

					if (i == lv - 2)
					{
						weaponLvStarList[i].GetComponent<Image>().enabled = false;
						upgradeStarEffect.transform.SetParent(weaponLvStarList[i].transform);
						upgradeStarEffect.transform.localPosition = Vector3.zero;
						targetStar = weaponLvStarList[i].GetComponent<Image>();
					}
				}
			}
		}
		else if (upgradeType == 3)
		{
			characterPart.SetActive(false);
			weaponPart.SetActive(false);
			skillPart.SetActive(true);

			GetComponent<Animation>().Play("UI_Upgrade_Skill_01");

			// For skills, upgradeItem is a skill number and the level comes from the skill record.
			var userInfo = Immortal<UserDataManager>.instance.GetSkillInfo(upgradeItem);
			if (userInfo != null)
			{
				var lv = userInfo.lv;
				var skillInfo = MonoBehaviourSingleton<TableManager>.instance.SkillList[upgradeItem];

				var nameWord = MonoBehaviourSingleton<TableManager>.instance.GetSkillName(upgradeItem);
				if (nameWord != null)
				{
					skillName.text = nameWord.Text;
					skillName.fontSize = nameWord.FontSize;
				}
				else
				{
					skillName.text = "no data";
				}

				var info = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(skillInfo[lv - 1].UpgradeDesc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
				if (info != null)
				{
					skillDamage.text = info.Text;
					skillDamage.fontSize = info.FontSize;
				}
				else
					skillDamage.text = "no data";

				skillIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(upgradeItem));

				// 레벨 계급장
				for (int i = 0; i < 5; ++i)
				{
					// Same star rule again, driven by the skill level.
					skillLvStarList[i].GetComponent<Image>().enabled = true;
					if (i < lv - 1)
						skillLvStarList[i].SetActive(true);
					else
						skillLvStarList[i].SetActive(false);

					if (i == lv - 2)
					{
						skillLvStarList[i].GetComponent<Image>().enabled = false;
						upgradeStarEffect.transform.SetParent(skillLvStarList[i].transform);
						upgradeStarEffect.transform.localPosition = Vector3.zero;
						targetStar = skillLvStarList[i].GetComponent<Image>();
					}
				}
			}
		}

		// Stopping before playing restarts the star animation from its first frame if it was still
		// running from an earlier open.
		upgradeStarEffect.SetActive(true);
		upgradeStarEffect.GetComponent<Animation>().Stop();
		upgradeStarEffect.GetComponent<Animation>().Play("UI_Star_GetStar_01");
		GetComponent<AudioSource>().Play();

		// The gold/gem bar is left disabled here. UIPopupManager.ClosePopup later restores it from
		// its snapshot, or re-enables it when no popup remains.
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
	}

	/// <summary>
	/// Ends the star effect and shows the star image it covered. targetStar must have been set by
	/// an earlier OpenPopup whose level was at least 2.
	/// </summary>
	public void OnStartAttach()
	{
		upgradeStarEffect.SetActive(false);
		targetStar.enabled = true;
	}

	/// <summary>
	/// Returns the transition object to UIManager, inactive at sibling 0, and gives the character
	/// model back to NinjaList before closing. createNinja is cleared so a later call does not
	/// return the same model twice.
	/// </summary>
	public void OnFinish()
	{
		GameObject bgTransition = MonoBehaviourSingleton<UIManager>.instance.GetBGTransition;
		bgTransition.transform.SetParent(MonoBehaviourSingleton<UIManager>.instance.transform);
		bgTransition.SetActive(false);
		bgTransition.transform.SetSiblingIndex(0);

		if (createNinja != null)
		{
			MonoBehaviourSingleton<NinjaList>.instance.ReturnNinja(createNinja);
			createNinja = null;
		}

		OnClosePopup();
	}
}
