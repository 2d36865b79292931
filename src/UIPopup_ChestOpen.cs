/*
 * Plays the reveal for one chest pull. OpenChest takes the winning entry out of the chest list and
 * puts it in spinner slot 20, then fills every other slot cyclically with the remaining entries.
 * It picks an AnimType from the item kind, fills the matching panel and starts that kind's
 * roulette animation. The animation type, the tween target and the amount/need pairs stay in
 * fields, so OnStartAttach and its AttachFinish callback can later tween the result item onto its
 * panel and raise the shown progress by the count gained. Gem and gold pulls skip the tween and
 * refresh the currency display with getAmount instead. OnFinish puts the shared background
 * transition back under UIManager, returns the borrowed ninja and runs the callback passed to
 * OpenChest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_ChestOpen : UIPopup
{
	/// <summary>
	/// Selects which panel OpenChest fills, which roulette clip plays and how OnStartAttach and
	/// AttachFinish behave. skill is a known skill held by a character, onlyskill is a known skill
	/// no character holds, and newskill is a first acquisition.
	/// </summary>
	private enum AnimType
	{
		character,
		weapon,
		skill,
		newskill,
		onlyskill,
		gem,
		gold,
		new_character
	}

	[SerializeField]
	private GameObject roullet;

	[SerializeField]
	private GameObject goods;

	[SerializeField]
	private GameObject resultItem;

	[SerializeField]
	private GameObject spinnerItems;

	[SerializeField]
	private GameObject character;

	[SerializeField]
	private Text characterName;

	[SerializeField]
	private Text characterHP;

	[SerializeField]
	private GameObject characterLv;

	[SerializeField]
	private Text characterUpgradeAmount;

	[SerializeField]
	private Image characterUpgradeGuage;

	[SerializeField]
	private Text weaponName;

	[SerializeField]
	private Image weaponIcon;

	[SerializeField]
	private GameObject weaponLv;

	[SerializeField]
	private Text weaponUpgradeAmount;

	[SerializeField]
	private Image weaponUpgradeGuage;

	[SerializeField]
	private GameObject skillPart;

	[SerializeField]
	private Text skillName;

	[SerializeField]
	private Image skillIcon;

	[SerializeField]
	private GameObject skillLv;

	[SerializeField]
	private Text skillUpgradeAmount;

	[SerializeField]
	private Image skillUpgradeGuage;

	[SerializeField]
	private Text newCharacterName;

	[SerializeField]
	private GameObject newCharacterBase;

	[SerializeField]
	private Text newSkillName;

	[SerializeField]
	private Text newSkillDesc;

	[SerializeField]
	private Text onlySkillName;

	[SerializeField]
	private Image onlySkillIcon;

	[SerializeField]
	private GameObject onlySkillLv;

	[SerializeField]
	private Text onlySkillUpgradeAmount;

	[SerializeField]
	private Image onlySkillUpgradeGuage;

	/// <summary>
	/// Object the result item tweens onto in OnStartAttach; it stays null for new_character,
	/// newskill, gem and gold, so those pulls run no tween.
	/// </summary>
	private GameObject itemTweenTarget;

	private AnimType animType;

	/// <summary>
	/// characterAmount, weaponAmount and skillAmount hold the count shown on each gauge. The
	/// matching ...Max strings hold the needed amount as text or "MAX", and AttachFinish parses
	/// them back with float.Parse.
	/// </summary>
	private int characterAmount;

	private string characterAmountMax;

	private int weaponAmount;

	private string weaponAmountMax;

	private int skillAmount;

	private string skillAmountMax;

	/// <summary>
	/// Currency amount handed to the gold/gem display for gem and gold pulls.
	/// </summary>
	private int getAmount;

	/// <summary>
	/// Filled once in Awake from child objects; the star lists are indexed 0 to 4 later, so each
	/// level container needs at least five children.
	/// </summary>
	private List<GameObject> spinnerList = new List<GameObject>();

	private List<GameObject> characterLvStarList = new List<GameObject>();

	private List<GameObject> weaponLvStarList = new List<GameObject>();

	private List<GameObject> skillLvStarList = new List<GameObject>();

	private List<GameObject> onlySkillLvStarList = new List<GameObject>();

	/// <summary>
	/// Ninja borrowed from NinjaList for the character panel; OnFinish returns it and clears the
	/// field.
	/// </summary>
	private GameObject createNinja;

	private GameObject chestGoods;

	private Action closePopup;

	/// <summary>
	/// Spinner entries are the first child of each slot, not the slot itself, so spinnerList[i] is
	/// the object that carries UIRoulettItem.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < spinnerItems.transform.childCount; i++)
		{
			spinnerList.Add(spinnerItems.transform.GetChild(i).GetChild(0).gameObject);
		}
		for (int j = 0; j < characterLv.transform.childCount; j++)
		{
			characterLvStarList.Add(characterLv.transform.GetChild(j).gameObject);
		}
		for (int k = 0; k < weaponLv.transform.childCount; k++)
		{
			weaponLvStarList.Add(weaponLv.transform.GetChild(k).gameObject);
		}
		for (int l = 0; l < skillLv.transform.childCount; l++)
		{
			skillLvStarList.Add(skillLv.transform.GetChild(l).gameObject);
		}
		for (int m = 0; m < onlySkillLv.transform.childCount; m++)
		{
			onlySkillLvStarList.Add(onlySkillLv.transform.GetChild(m).gameObject);
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Needs ItemInfo.findIndex to point inside chestList, and mutates the caller's list by
	/// removing the winning entry.
	/// </summary>
	public void OpenChest(FindChestResult ItemInfo, Action finish)
	{
		closePopup = finish;
		GameObject bgTransition = MonoBehaviourSingleton<UIManager>.instance.GetBGTransition;
		// Reparenting the shared transition and moving it to sibling index 0 draws it behind every
		// other child of this popup; OnFinish undoes both steps.
		bgTransition.transform.SetParent(base.gameObject.transform);
		bgTransition.SetActive(true);
		bgTransition.transform.SetSiblingIndex(0);
		bgTransition.GetComponent<Animation>().Play("UI_BG_Transition_Open_01");
		// Only the first child is removed, which clears the chest left by a previous OpenChest.
		// Destroy takes effect at the end of the frame, so the old chest is still a child while
		// the new one is added.
		if (goods.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(goods.transform.GetChild(0).gameObject);
		}
		chestGoods = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab\\UI\\Goods\\" + ItemInfo.goods.name));
		chestGoods.SetActive(true);
		chestGoods.transform.SetParent(goods.transform);
		chestGoods.transform.localPosition = Vector3.zero;
		chestGoods.transform.localScale = Vector3.one;
		chestGoods.GetComponent<Animation>().Play("UI_Goods_Chest_Free_Open_01");
		FindChestInfo findChestInfo = ItemInfo.chestList[ItemInfo.findIndex];
		int fillerIndex = 0;
		// Slot 20 always shows the real result: gem and gold go through SetInfoGoldGem, and every
		// other kind goes through SetInfoCharacter.
		if (findChestInfo.ItemType == GameObjectType.gem || findChestInfo.ItemType == GameObjectType.gold)
		{
			spinnerList[20].GetComponent<UIRoulettItem>().SetInfoGoldGem(findChestInfo.Item, findChestInfo.Amount, findChestInfo.goods);
			UnityEngine.Debug.Log(" Result " + findChestInfo.ItemType + " " + findChestInfo.Item + " " + findChestInfo.Amount);
		}
		else
		{
			spinnerList[20].GetComponent<UIRoulettItem>().SetInfoCharacter(findChestInfo.ItemType, findChestInfo.Item, findChestInfo.Amount, false);
			UnityEngine.Debug.Log(" Result " + findChestInfo.ItemType + " " + findChestInfo.Item + " " + findChestInfo.Amount);
		}
		// Removing the winner first keeps it out of the filler slots. The loop below reads
		// chestList[0] on its first pass, so at least one entry has to remain.
		ItemInfo.chestList.RemoveAt(ItemInfo.findIndex);
		for (int i = 0; i < spinnerList.Count; i++)
		{
			// Filler entries repeat cyclically. With 3 remaining entries, slots 0,1,2,3,... get
			// entries 0,1,2,0,..., and slot 20 is skipped without advancing fillerIndex.
			FindChestInfo fillerInfo = ItemInfo.chestList[fillerIndex];
			// Skipping slot 20 keeps the winner placed above from being overwritten.
			if (i != 20)
			{
				if (fillerInfo.ItemType == GameObjectType.gem || fillerInfo.ItemType == GameObjectType.gold)
				{
					spinnerList[i].GetComponent<UIRoulettItem>().SetInfoGoldGem(fillerInfo.Item, fillerInfo.Amount, fillerInfo.goods);
				}
				else
				{
					spinnerList[i].GetComponent<UIRoulettItem>().SetInfoCharacter(fillerInfo.ItemType, fillerInfo.Item, fillerInfo.Amount, false);
				}
				fillerIndex++;
				if (fillerIndex >= ItemInfo.chestList.Count)
				{
					fillerIndex = 0;
				}
			}
		}
		itemTweenTarget = null;
		int characterNo = 0;
		// character is the default, so a kind not matched below keeps character with
		// itemTweenTarget null and characterNo 0.
		animType = AnimType.character;
		if (findChestInfo.ItemType == GameObjectType.character)
		{
			animType = AnimType.character;
			// The result item is filled for every kind; only the panel and tween target differ.
			resultItem.GetComponent<UIRoulettItem>().SetInfoCharacter(findChestInfo.ItemType, findChestInfo.Item, findChestInfo.Amount, false);
			characterNo = findChestInfo.Item;
			itemTweenTarget = character;
		}
		else if (findChestInfo.ItemType == GameObjectType.new_character)
		{
			animType = AnimType.new_character;
			resultItem.GetComponent<UIRoulettItem>().SetInfoCharacter(findChestInfo.ItemType, findChestInfo.Item, findChestInfo.Amount, false);
			characterNo = findChestInfo.Item;
			itemTweenTarget = character;
		}
		else if (findChestInfo.ItemType == GameObjectType.weapon)
		{
			animType = AnimType.weapon;
			resultItem.GetComponent<UIRoulettItem>().SetInfoCharacter(findChestInfo.ItemType, findChestInfo.Item, findChestInfo.Amount, false);
			// A weapon pull shows the panel of the character that owns the weapon, looked up
			// through the table.
			characterNo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterNoByWeapon(findChestInfo.Item);
			itemTweenTarget = weaponIcon.gameObject;
		}
		else if (findChestInfo.ItemType == GameObjectType.skill)
		{
			resultItem.GetComponent<UIRoulettItem>().SetInfoCharacter(findChestInfo.ItemType, findChestInfo.Item, findChestInfo.Amount, false);
			// Newly acquired skills get the intro animation. Otherwise the result depends on
			// whether a character holds the skill: characterNo > -1 means attached, so that character's
			// panel is shown.
			if (findChestInfo.isNewAcquire)
			{
				// Here characterNo stays 0, but it is not read, because the newskill branch below
				// does not use the character panel.
				animType = AnimType.newskill;
			}
			else
			{
				characterNo = Immortal<UserDataManager>.instance.GetSkillAttachCharacter(findChestInfo.Item);
				if (characterNo > -1)
				{
					animType = AnimType.skill;
					itemTweenTarget = skillIcon.gameObject;
				}
				else
				{
					animType = AnimType.onlyskill;
					itemTweenTarget = onlySkillIcon.gameObject;
				}
			}
		}
		else if (findChestInfo.ItemType == GameObjectType.gem)
		{
			animType = AnimType.gem;
			resultItem.GetComponent<UIRoulettItem>().SetInfoGoldGem(findChestInfo.Item, findChestInfo.Amount, findChestInfo.goods);
		}
		else if (findChestInfo.ItemType == GameObjectType.gold)
		{
			animType = AnimType.gold;
			resultItem.GetComponent<UIRoulettItem>().SetInfoGoldGem(findChestInfo.Item, findChestInfo.Amount, findChestInfo.goods);
		}
		UnityEngine.Debug.Log("Anim Type " + animType);
		// These three kinds share the character panel. characterNo is the owning character: the item
		// itself, the weapon's owner, or the skill holder.
		if (animType == AnimType.character || animType == AnimType.weapon || animType == AnimType.skill)
		{
			roullet.GetComponent<Animation>().Play("UI_Chest_Roulette_Ninja_01");
			// A null characterInfo leaves the panel texts from the previous open in place, yet the
			// ninja below is still fetched and attached.
			UserCharacterInfo characterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo);
			if (characterInfo != null)
			{
				// The weapon and its table are looked up through the character's WeaponNo, and the
				// upgrade table through characterNo.
				TableCharacterInfo tableCharacterInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterList[characterNo];
				List<TableWeaponInfo> weaponTable = MonoBehaviourSingleton<TableManager>.instance.WeaponList[tableCharacterInfo.WeaponNo];
				List<TableCharacterUpgradeInfo> characterUpgradeTable = MonoBehaviourSingleton<TableManager>.instance.CharacterUpgradeList[characterNo];
				int characterLevel = characterInfo.lv;
				LanguageInfo characterNameInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName(characterNo);
				if (characterNameInfo != null)
				{
					this.characterName.text = characterNameInfo.Text;
					this.characterName.fontSize = characterNameInfo.FontSize;
				}
				else
				{
					this.characterName.text = "no data";
				}
				characterHP.text = "HP : " + MonoBehaviourSingleton<NinjaList>.instance.GetNinjaHP(characterNo, characterLevel).ToString();
				// Stars show level minus one: level 1 lights none, level 3 lights stars 0 and 1,
				// and level 6 or above lights all five.
				for (int j = 0; j < 5; j++)
				{
					if (j < characterLevel - 1)
					{
						characterLvStarList[j].SetActive(true);
					}
					else
					{
						characterLvStarList[j].SetActive(false);
					}
				}
				// The gauge of the kind actually won starts from findChestInfo.currentAmount,
				// while the other gauges use amounts stored in the user data.
				if (animType == AnimType.character)
				{
					characterAmount = findChestInfo.currentAmount;
				}
				else
				{
					characterAmount = characterInfo.amount;
				}
				// Upgrade tables are indexed by the current level. With level 2, amount 3 and
				// table[2].UpgradeAmount 10, the gauge reads "3/10" and fills to 0.3. Once the
				// level reaches the table length, it reads "3/MAX" and fills completely.
				if (characterLevel >= characterUpgradeTable.Count)
				{
					characterUpgradeAmount.text = characterAmount + "/MAX";
					characterUpgradeGuage.fillAmount = 1f;
					// Keeping the need as a string lets AttachFinish tell the maxed case apart
					// without rereading the tables.
					characterAmountMax = "MAX";
				}
				else
				{
					int characterNeedAmount = characterUpgradeTable[characterLevel].UpgradeAmount;
					characterUpgradeAmount.text = characterAmount + "/" + characterNeedAmount;
					characterUpgradeGuage.fillAmount = (float)characterAmount / (float)characterNeedAmount;
					characterAmountMax = characterNeedAmount.ToString();
				}
				int weaponLevel = characterInfo.weaponLv;
				LanguageInfo weaponNameInfo = MonoBehaviourSingleton<TableManager>.instance.GetWeaponName(tableCharacterInfo.WeaponNo);
				if (weaponNameInfo != null)
				{
					this.weaponName.text = weaponNameInfo.Text;
					this.weaponName.fontSize = weaponNameInfo.FontSize;
				}
				else
				{
					this.weaponName.text = "no data";
				}
				weaponIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetWeaponUI(tableCharacterInfo.WeaponNo));
				for (int k = 0; k < 5; k++)
				{
					if (k < weaponLevel - 1)
					{
						weaponLvStarList[k].SetActive(true);
					}
					else
					{
						weaponLvStarList[k].SetActive(false);
					}
				}
				if (animType == AnimType.weapon)
				{
					weaponAmount = findChestInfo.currentAmount;
				}
				else
				{
					weaponAmount = characterInfo.weaponAmount;
				}
				if (weaponLevel >= weaponTable.Count)
				{
					weaponUpgradeAmount.text = weaponAmount + "/MAX";
					weaponUpgradeGuage.fillAmount = 1f;
					weaponAmountMax = "MAX";
				}
				else
				{
					int weaponNeedAmount = weaponTable[weaponLevel].UpgradeAmount;
					weaponUpgradeAmount.text = weaponAmount + "/" + weaponNeedAmount;
					weaponUpgradeGuage.fillAmount = (float)weaponAmount / (float)weaponNeedAmount;
					weaponAmountMax = weaponNeedAmount.ToString();
				}
				// skill01 above 0 means the character has a skill slotted; otherwise the skill
				// part is hidden and the skill fields keep their last values.
				if (characterInfo.skill01 > 0)
				{
					skillPart.SetActive(true);
					UserSkillInfo skillInfo = Immortal<UserDataManager>.instance.GetSkillInfo(characterInfo.skill01);
					if (skillInfo != null)
					{
						int skillLevel = skillInfo.lv;
						List<TableSkillInfo> skillTable = MonoBehaviourSingleton<TableManager>.instance.SkillList[characterInfo.skill01];
						LanguageInfo skillNameInfo = MonoBehaviourSingleton<TableManager>.instance.GetSkillName(characterInfo.skill01);
						if (skillNameInfo != null)
						{
							this.skillName.text = skillNameInfo.Text;
							this.skillName.fontSize = skillNameInfo.FontSize;
						}
						else
						{
							this.skillName.text = "no data";
						}
						skillIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(characterInfo.skill01));
						for (int l = 0; l < 5; l++)
						{
							if (l < skillLevel - 1)
							{
								skillLvStarList[l].SetActive(true);
							}
							else
							{
								skillLvStarList[l].SetActive(false);
							}
						}
						if (animType == AnimType.skill)
						{
							skillAmount = findChestInfo.currentAmount;
						}
						else
						{
							skillAmount = skillInfo.amount;
						}
						if (skillLevel >= skillTable.Count)
						{
							skillUpgradeAmount.text = skillAmount + "/MAX";
							skillUpgradeGuage.fillAmount = 1f;
							skillAmountMax = "MAX";
						}
						else
						{
							int skillNeedAmount = skillTable[skillLevel].UpgradeAmount;
							skillUpgradeAmount.text = skillAmount + "/" + skillNeedAmount;
							skillUpgradeGuage.fillAmount = (float)skillAmount / (float)skillNeedAmount;
							skillAmountMax = skillNeedAmount.ToString();
						}
					}
				}
				else
				{
					skillPart.SetActive(false);
				}
			}
			// The ninja is parented under the character panel and scaled to 150 with its Animation
			// disabled. Each sprite renderer moves to the UI layer and the ui sorting layer, with
			// its sorting order raised by 10.
			createNinja = MonoBehaviourSingleton<NinjaList>.instance.GetNinja(characterNo);
			createNinja.transform.SetParent(character.transform);
			createNinja.transform.localPosition = Vector3.zero;
			createNinja.transform.localScale = new Vector3(150f, 150f, 1f);
			createNinja.GetComponent<Animation>().enabled = false;
			SpriteRenderer[] renderers = createNinja.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer spriteRenderer in renderers)
			{
				spriteRenderer.sortingOrder += 10;
				spriteRenderer.gameObject.layer = LayerMask.NameToLayer("UI");
				spriteRenderer.sortingLayerID = SortingLayer.NameToID("ui");
			}
		}
		else if (animType == AnimType.new_character)
		{
			// A new character only gets its name shown; no amounts or tween target are set.
			roullet.GetComponent<Animation>().Play("UI_Chest_Roulette_NewCharacter_01");
			LanguageInfo newCharacterNameInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName(findChestInfo.Item);
			if (newCharacterNameInfo != null)
			{
				newCharacterName.text = newCharacterNameInfo.Text;
				newCharacterName.fontSize = newCharacterNameInfo.FontSize;
			}
			else
			{
				newCharacterName.text = "no data";
			}
		}
		else if (animType == AnimType.newskill)
		{
			roullet.GetComponent<Animation>().Play("UI_Chest_Roulette_NewSkill_01");
			List<TableSkillInfo> newSkillTable = MonoBehaviourSingleton<TableManager>.instance.SkillList[findChestInfo.Item];
			LanguageInfo newSkillNameInfo = MonoBehaviourSingleton<TableManager>.instance.GetSkillName(findChestInfo.Item);
			if (newSkillNameInfo != null)
			{
				newSkillName.text = newSkillNameInfo.Text;
				newSkillName.fontSize = newSkillNameInfo.FontSize;
			}
			else
			{
				newSkillName.text = "no data";
			}
			// The description is the Desc key of the skill table's first row, resolved in the
			// game's current language.
			LanguageInfo newSkillDescInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(newSkillTable[0].Desc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
			if (newSkillDescInfo != null)
			{
				newSkillDesc.text = newSkillDescInfo.Text;
				newSkillDesc.fontSize = newSkillDescInfo.FontSize;
			}
			else
			{
				newSkillDesc.text = "no data";
			}
		}
		else if (animType == AnimType.onlyskill)
		{
			roullet.GetComponent<Animation>().Play("UI_Chest_Roulette_OnlySkill_01");
			// Level and amount come from user data; if the skill is not found, the panel is left
			// as it was, but the roulette animation still plays.
			UserSkillInfo onlySkillInfo = Immortal<UserDataManager>.instance.GetSkillInfo(findChestInfo.Item);
			if (onlySkillInfo != null)
			{
				int onlySkillLevel = onlySkillInfo.lv;
				List<TableSkillInfo> onlySkillTable = MonoBehaviourSingleton<TableManager>.instance.SkillList[findChestInfo.Item];
				LanguageInfo onlySkillNameInfo = MonoBehaviourSingleton<TableManager>.instance.GetSkillName(findChestInfo.Item);
				if (onlySkillNameInfo != null)
				{
					onlySkillName.text = onlySkillNameInfo.Text;
					onlySkillName.fontSize = onlySkillNameInfo.FontSize;
				}
				else
				{
					onlySkillName.text = "no data";
				}
				onlySkillIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(findChestInfo.Item));
				for (int n = 0; n < 5; n++)
				{
					if (n < onlySkillLevel - 1)
					{
						onlySkillLvStarList[n].SetActive(true);
					}
					else
					{
						onlySkillLvStarList[n].SetActive(false);
					}
				}
				// onlyskill reuses skillAmount and skillAmountMax, which AttachFinish reads for
				// this type as well.
				skillAmount = findChestInfo.currentAmount;
				if (onlySkillLevel >= onlySkillTable.Count)
				{
					onlySkillUpgradeAmount.text = skillAmount + "/MAX";
					onlySkillUpgradeGuage.fillAmount = 1f;
					skillAmountMax = "MAX";
				}
				else
				{
					int onlySkillNeedAmount = onlySkillTable[onlySkillLevel].UpgradeAmount;
					onlySkillUpgradeAmount.text = skillAmount + "/" + onlySkillNeedAmount;
					onlySkillUpgradeGuage.fillAmount = (float)skillAmount / (float)onlySkillNeedAmount;
					skillAmountMax = onlySkillNeedAmount.ToString();
				}
			}
		}
		else if (animType == AnimType.gem)
		{
			roullet.GetComponent<Animation>().Play("UI_Chest_Roulette_Gem_01");
			// getAmount is kept for OnStartAttach, which passes it to the currency display.
			getAmount = findChestInfo.getAmount;
		}
		else if (animType == AnimType.gold)
		{
			roullet.GetComponent<Animation>().Play("UI_Chest_Roulette_Gold_01");
			getAmount = findChestInfo.getAmount;
		}
		// The popup's own AudioSource plays once the panel for the result is filled.
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Gem and gold only refresh the currency counter with getAmount. Other kinds tween resultItem
	/// onto itemTweenTarget, with AttachFinish as the callback, while new_character and newskill
	/// have no target and do nothing.
	/// </summary>
	public void OnStartAttach()
	{
		if (animType == AnimType.gem)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(getAmount);
			return;
		}
		if (animType == AnimType.gold)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(getAmount);
			return;
		}
		if (itemTweenTarget != null)
		{
			resultItem.GetComponent<UIRoulettItem>().StartAttach(itemTweenTarget, AttachFinish);
		}
	}

	/// <summary>
	/// The transition goes back under UIManager and is hidden before the popup closes. The ninja is
	/// returned to NinjaList rather than destroyed, and the finish callback from OpenChest runs
	/// last.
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
		if (chestGoods != null)
		{
			UnityEngine.Object.Destroy(chestGoods);
		}
		OnClosePopup();
		if (closePopup != null)
		{
			closePopup();
		}
	}

	/// <summary>
	/// count is added to the amount of the kind won, and the text is rebuilt from the stored max
	/// string. With amount 3, max "10" and count 2, the text becomes "5/10" and the gauge 0.5,
	/// while "MAX" keeps the gauge full. Gem, gold, new_character and newskill change nothing.
	/// </summary>
	private void AttachFinish(int count)
	{
		if (animType == AnimType.character)
		{
			characterAmount += count;
			characterUpgradeAmount.text = characterAmount + "/" + characterAmountMax;
			if (characterAmountMax == "MAX")
			{
				characterUpgradeGuage.fillAmount = 1f;
			}
			else
			{
				characterUpgradeGuage.fillAmount = (float)characterAmount / float.Parse(characterAmountMax);
			}
		}
		else if (animType == AnimType.weapon)
		{
			weaponAmount += count;
			weaponUpgradeAmount.text = weaponAmount + "/" + weaponAmountMax;
			if (weaponAmountMax == "MAX")
			{
				weaponUpgradeGuage.fillAmount = 1f;
			}
			else
			{
				weaponUpgradeGuage.fillAmount = (float)weaponAmount / float.Parse(weaponAmountMax);
			}
		}
		else if (animType == AnimType.skill)
		{
			skillAmount += count;
			skillUpgradeAmount.text = skillAmount + "/" + skillAmountMax;
			if (skillAmountMax == "MAX")
			{
				skillUpgradeGuage.fillAmount = 1f;
			}
			else
			{
				skillUpgradeGuage.fillAmount = (float)skillAmount / float.Parse(skillAmountMax);
			}
		}
		else if (animType == AnimType.onlyskill)
		{
			skillAmount += count;
			onlySkillUpgradeAmount.text = skillAmount + "/" + skillAmountMax;
			if (skillAmountMax == "MAX")
			{
				onlySkillUpgradeGuage.fillAmount = 1f;
			}
			else
			{
				onlySkillUpgradeGuage.fillAmount = (float)skillAmount / float.Parse(skillAmountMax);
			}
		}
	}
}
