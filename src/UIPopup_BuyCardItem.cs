/*
 * Shows the result of a card purchase. OpenCard sorts the bought item into an AnimType, fills the
 * matching panel from user data and game tables, and plays the matching reveal animation. For an
 * owned character, weapon or skill, it fills the character, weapon and skill panels with star
 * levels and card-count gauges, and spawns the character's sprite. OnStartAttach then tweens the
 * result item onto itemTweenTarget, and AttachFinish adds the delivered count to the stored amount
 * and redraws that gauge. OnFinish returns the borrowed background and sprite, closes the popup
 * and runs the callback given to OpenCard.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class UIPopup_BuyCardItem : UIPopup
{
	/// <summary>
	/// Root object whose Animation plays the reveal clip that OpenCard picks.
	/// </summary>
	[SerializeField] GameObject roullet;
	/// <summary>
	/// Carries the UIRoulettItem that shows the bought item and runs the attach tween.
	/// </summary>
	[SerializeField] GameObject resultItem;

	[SerializeField] GameObject character;
	[SerializeField] Text characterName;
	[SerializeField] Text characterHP;
	/// <summary>
	/// Container whose children are the level stars; Awake collects them into characterLvStarList,
	/// and weaponLv, skillLv and onlySkillLv work the same way.
	/// </summary>
	[SerializeField] GameObject characterLv;
	[SerializeField] Text characterUpgradeAmount;
	[SerializeField] Image characterUpgradeGuage;

	[SerializeField] Text weaponName;
	[SerializeField] Image weaponIcon;
	[SerializeField] GameObject weaponLv;
	[SerializeField] Text weaponUpgradeAmount;
	[SerializeField] Image weaponUpgradeGuage;

	[SerializeField] GameObject skillPart;
	[SerializeField] Text skillName;
	[SerializeField] Image skillIcon;
	[SerializeField] GameObject skillLv;
	[SerializeField] Text skillUpgradeAmount;
	[SerializeField] Image skillUpgradeGuage;

	[SerializeField] GameObject new_characterBase;
	[SerializeField] Text new_characterName;
	[SerializeField] Text newSkillName;
	[SerializeField] Text newSkillDesc;

	[SerializeField] Text onlySkillName;
	[SerializeField] Image onlySkillIcon;
	[SerializeField] GameObject onlySkillLv;
	[SerializeField] Text onlySkillUpgradeAmount;
	[SerializeField] Image onlySkillUpgradeGuage;

	/// <summary>
	/// Filled in Awake in child order; OpenCard indexes the first five entries of each list, so
	/// each Lv container needs at least five children.
	/// </summary>
	List<GameObject> characterLvStarList = new List<GameObject>();
	List<GameObject> weaponLvStarList = new List<GameObject>();
	List<GameObject> skillLvStarList = new List<GameObject>();
	List<GameObject> onlySkillLvStarList = new List<GameObject>();


	/// <summary>
	/// Object the result item tweens onto in OnStartAttach; it stays null for new characters, new
	/// skills, gem and gold, so those kinds get no attach step.
	/// </summary>
	GameObject itemTweenTarget;


	/// <summary>
	/// Picked in OpenCard from the item type and whether the item is newly acquired; character,
	/// weapon and skill share the three-panel layout, and the other values each have their own
	/// panel or none.
	/// </summary>
	enum AnimType
	{
		character = 0,
		weapon = 1,
		skill = 2,
		newskill = 3,
		onlyskill = 4,
		gem = 5,
		gold = 6,		
		new_character = 7,
	}
		

	AnimType animType;

	/// <summary>
	/// Card count shown before the attach, and the upgrade target as text, which is either a number
	/// or "MAX"; AttachFinish adds to the count and parses the target back.
	/// </summary>
	int characterAmount;
	string characterAmountMax;

	int weaponAmount;
	string weaponAmountMax;

	/// <summary>
	/// Shared by the skill and onlyskill kinds, since only one kind is active per opening.
	/// </summary>
	int skillAmount;
	string skillAmountMax;


	/// <summary>
	/// Character sprite borrowed from NinjaList for the three-panel layout; OnFinish hands it back
	/// and clears the field.
	/// </summary>
	GameObject createNinja;

	/// <summary>
	/// Callback passed to OpenCard, run by OnFinish after the popup closes.
	/// </summary>
	System.Action closePopup;

	void Awake()
	{
		for (int i = 0; i < characterLv.transform.childCount; i++)
		{
			characterLvStarList.Add(characterLv.transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < weaponLv.transform.childCount; i++)
		{
			weaponLvStarList.Add(weaponLv.transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < skillLv.transform.childCount; i++)
		{
			skillLvStarList.Add(skillLv.transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < onlySkillLv.transform.childCount; i++)
		{
			onlySkillLvStarList.Add(onlySkillLv.transform.GetChild(i).gameObject);
		}
	}

	void Start()
	{
		
	}

	void Update()
	{
		
	}

	/// <summary>
	/// Must run before OnStartAttach and OnFinish, because it sets animType, itemTweenTarget, the
	/// stored amounts and createNinja, which those two read.
	/// </summary>
	public void OpenCard(FindChestInfo ItemInfo,System.Action finish)
	{
		closePopup = finish;
		//2016.08.17 Card Buy을 통해 얻은 캐릭터 정보를 이용해 해당 캐릭터 정보 표기
		GameObject bgTransition = MonoBehaviourSingleton<UIManager>.instance.GetBGTransition;
		// The shared background transition moves under this popup at sibling index 0, so it draws
		// behind the popup's other children; OnFinish moves it back under UIManager.
		bgTransition.transform.SetParent (this.gameObject.transform);
		bgTransition.SetActive (true);
		bgTransition.transform.SetSiblingIndex (0);
		bgTransition.GetComponent<Animation> ().Play ("UI_BG_Transition_Open_01");

	
		// Reset on every call, so a target left by an earlier opening is not reused; characterNo
		// stays 0 for kinds that have no character.
		itemTweenTarget = null;
		int characterNo = 0;

		animType  = AnimType.character;

		if (ItemInfo.ItemType == GameObjectType.character)
		{
			resultItem.GetComponent<UIRoulettItem> ().SetInfoCharacter (ItemInfo.ItemType, ItemInfo.Item, ItemInfo.Amount, false);
			characterNo = ItemInfo.Item;

			// A newly acquired character gets its own reveal and no attach target, while an owned
			// one tweens onto the character panel.
			if (ItemInfo.isNewAcquire) {
				animType = AnimType.new_character;
			} else {
				animType = AnimType.character;

				itemTweenTarget = character;
			}
		}
		else if (ItemInfo.ItemType == GameObjectType.weapon)
		{
			animType = AnimType.weapon;
			resultItem.GetComponent<UIRoulettItem> ().SetInfoCharacter (ItemInfo.ItemType, ItemInfo.Item, ItemInfo.Amount, false);
			// A weapon is shown through the character that uses it, so that character's number
			// drives the three-panel layout.
			characterNo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterNoByWeapon (ItemInfo.Item);

			itemTweenTarget = weaponIcon.gameObject;
		}
		else if (ItemInfo.ItemType == GameObjectType.skill)
		{			
			resultItem.GetComponent<UIRoulettItem> ().SetInfoCharacter (ItemInfo.ItemType, ItemInfo.Item, ItemInfo.Amount, false);

			if (ItemInfo.isNewAcquire) {
				animType = AnimType.newskill; //new
			} else {
				// A value above -1 sends the skill to the three-panel layout of that character;
				// otherwise the skill-only panel is used.
				characterNo = Immortal<UserDataManager>.instance.GetSkillAttachCharacter(ItemInfo.Item);
			
				if(characterNo > -1)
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
		else if (ItemInfo.ItemType == GameObjectType.gem)
		{
			// Gem and gold only fill resultItem; no branch below plays an animation or fills a
			// panel for them.
			animType = AnimType.gem;
			resultItem.GetComponent<UIRoulettItem> ().SetInfoGoldGem (ItemInfo.Item, ItemInfo.Amount, ItemInfo.goods);
		}
		else if (ItemInfo.ItemType == GameObjectType.gold)
		{
			animType = AnimType.gold;
			resultItem.GetComponent<UIRoulettItem> ().SetInfoGoldGem (ItemInfo.Item, ItemInfo.Amount, ItemInfo.goods);

		}


		UnityEngine.Debug.Log("Anim Type " + animType);

		// Only the three owned kinds fill the character, weapon and skill panels.
		if (animType == AnimType.character || animType == AnimType.weapon || animType == AnimType.skill) {
			
			roullet.GetComponent<Animation> ().Play ("UI_CardBuy_Ninja_01");

			// If the user has no record for characterNo, the panels keep their previous content,
			// but the sprite is still spawned further down.
			UserCharacterInfo charInfo = Immortal<UserDataManager> .instance.GetCharacterInfo (characterNo);

			if (charInfo != null) {

				TableCharacterInfo tableCharInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterList [characterNo];
				List<TableWeaponInfo> tableWeaponInfo = MonoBehaviourSingleton<TableManager>.instance.WeaponList [tableCharInfo.WeaponNo];
				List<TableCharacterUpgradeInfo> tableUpgradeInfo = MonoBehaviourSingleton<TableManager>.instance.CharacterUpgradeList [characterNo];


				int charLv = charInfo.lv;


				//character
				LanguageInfo langInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName (characterNo);
				if (langInfo != null) {
					characterName.text = langInfo.Text;
					characterName.fontSize = langInfo.FontSize;
				} else {
					characterName.text = "no data";
				}

				//현재 체력에 맞춰서 변경됨
				characterHP.text = "HP : " + MonoBehaviourSingleton<NinjaList>.instance.GetNinjaHP(characterNo, charLv).ToString();


				// Star i is lit when i < level - 1, so level 1 lights none, level 3 lights stars 0
				// and 1, and level 6 or more lights all five.
				for (int i = 0; i < 5; i++) {
					if (i < charLv - 1) {
						characterLvStarList [i].SetActive (true);
					} else {
						characterLvStarList [i].SetActive (false);
					}
				}

				// 2016.06.08 - 갯수로 하는 것이 아니라 돌림판에서 받아온 값으로 낱장 갯수 체크해줌
				if (animType == AnimType.character ) {
					characterAmount = ItemInfo.currentAmount;
				} else {
					characterAmount = charInfo.amount;
				}

				// The upgrade table is indexed by the current level, so the target for level n is
				// entry n, and a level at or past the table length counts as maxed. Example: if
				// entry 2 needs 10 cards, a level-2 character holding 3 cards shows "3/10" with a
				// gauge of 0.3.
				if (charLv >= tableUpgradeInfo.Count) {
					characterUpgradeAmount.text = characterAmount + "/MAX";
					characterUpgradeGuage.fillAmount = 1f;
					characterAmountMax = "MAX";
				} else {
					int cur_char_amount = tableUpgradeInfo [charLv].UpgradeAmount;
					characterUpgradeAmount.text = characterAmount + "/" + cur_char_amount.ToString ();
					characterUpgradeGuage.fillAmount = (float)characterAmount / (float)cur_char_amount;
					characterAmountMax = cur_char_amount.ToString ();
				}





				//weapon
				int weaponLv = charInfo.weaponLv;
//2016.08.18 웨폰 스킬 변경 
				LanguageInfo langInfo2 = MonoBehaviourSingleton<TableManager>.instance.GetWeaponName(tableCharInfo.WeaponNo);
				if (langInfo2 != null) {
					weaponName.text = langInfo2.Text;
					weaponName.fontSize = langInfo2.FontSize;
				} else {
					weaponName.text = "no data";
				}

				weaponIcon.sprite = Resources.Load<Sprite> (MonoBehaviourSingleton<TableManager>.instance.GetWeaponUI(tableCharInfo.WeaponNo));

				for (int i = 0; i < 5; i++) {
					if (i < weaponLv - 1) {
						weaponLvStarList [i].SetActive (true);
					} else {
						weaponLvStarList [i].SetActive (false);
					}
				}

				// Only the part that matches the bought kind uses the count from ItemInfo; the
				// other parts show the user's stored counts.
				if (animType == AnimType.weapon) {
					weaponAmount = ItemInfo.currentAmount;
				} else {
					weaponAmount = charInfo.weaponAmount;
				}

				// Same rule as the character gauge, using the weapon table for the character's
				// weapon number.
				if (weaponLv >= tableWeaponInfo.Count) {
					weaponUpgradeAmount.text = weaponAmount + "/MAX";
					weaponUpgradeGuage.fillAmount = 1f;
					weaponAmountMax = "MAX";
				} else {
					int weapon_amount = tableWeaponInfo [weaponLv].UpgradeAmount;
					weaponUpgradeAmount.text = weaponAmount + "/" + weapon_amount.ToString ();
					weaponUpgradeGuage.fillAmount = (float)weaponAmount / (float)weapon_amount;
					weaponAmountMax = weapon_amount.ToString ();
				}





				//skill
				if (charInfo.skill01 > 0) {
					skillPart.SetActive (true);

					UserSkillInfo skillInfo = Immortal<UserDataManager> .instance.GetSkillInfo (charInfo.skill01);

					if (skillInfo != null) {
						int skillLv = skillInfo.lv;
						List<TableSkillInfo> tableSkillInfo = MonoBehaviourSingleton<TableManager>.instance.SkillList [charInfo.skill01];


						LanguageInfo langInfo3 = MonoBehaviourSingleton<TableManager>.instance.GetSkillName(charInfo.skill01);
						if (langInfo3 != null) {
							skillName.text = langInfo3.Text;
							skillName.fontSize = langInfo3.FontSize;
						} else {
							skillName.text = "no data";
						}

						skillIcon.sprite = Resources.Load<Sprite> (MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(charInfo.skill01));

						for (int i = 0; i < 5; i++) {
							if (i < skillLv - 1) {
								skillLvStarList [i].SetActive (true);
							} else {
								skillLvStarList [i].SetActive (false);
							}
						}

						if (animType == AnimType.skill)
						{
							skillAmount = ItemInfo.currentAmount;
						} else {
							skillAmount = skillInfo.amount;
						}

						if (skillLv >= tableSkillInfo.Count) {
							skillUpgradeAmount.text = skillAmount + "/MAX";
							skillUpgradeGuage.fillAmount = 1f;
							skillAmountMax = "MAX";
						} else {
							int skill_amount = tableSkillInfo [skillLv].UpgradeAmount;
							skillUpgradeAmount.text = skillAmount + "/" + skill_amount.ToString ();
							skillUpgradeGuage.fillAmount = (float)skillAmount / (float)skill_amount;
							skillAmountMax = skill_amount.ToString ();
						}
					}
				} else {
					skillPart.SetActive (false);
				}
			}
				
			// The sprite is spawned for all three owned kinds, including when charInfo was null.
			createNinja = MonoBehaviourSingleton<NinjaList>.instance.GetNinja(characterNo);
			createNinja.transform.SetParent (character.transform);
			createNinja.transform.localPosition = Vector3.zero;
			createNinja.transform.localScale = new Vector3(150f, 150f , 1f);
			createNinja.SetActive (true);

			Animation anim =  createNinja.GetComponent<Animation>();
			// Its Animation component is switched off so the sprite does not play in the panel.
			anim.enabled = false;	
			//캐릭터를 생성해서 레이어 및 소팅냄...

			SpriteRenderer[] all_SP = createNinja.GetComponentsInChildren<SpriteRenderer> ();
			// Each sprite renderer moves to the UI layer and the "ui" sorting layer and is raised
			// by 10 in sorting order, which keeps the parts' order relative to each other.
			foreach (SpriteRenderer sp in all_SP)
			{
				sp.sortingOrder += 10;
				sp.gameObject.layer = LayerMask.NameToLayer("UI");
				sp.sortingLayerID = SortingLayer.NameToID ("ui");
			}
				

		} else if (animType == AnimType.newskill) {			
			roullet.GetComponent<Animation> ().Play ("UI_CardBuy_NewSkill_01");

			// The description below is read from the first entry of the skill table, so the table
			// must not be empty.
			List<TableSkillInfo> tableSkillInfo = MonoBehaviourSingleton<TableManager>.instance.SkillList [ItemInfo.Item];

			LanguageInfo langInfo = MonoBehaviourSingleton<TableManager>.instance.GetSkillName (ItemInfo.Item);
			if (langInfo != null) {
				newSkillName.text = langInfo.Text;
				newSkillName.fontSize = langInfo.FontSize;
			} else {
				newSkillName.text = "no data";
			}

			LanguageInfo langInfo2 = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord (tableSkillInfo [0].Desc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
			if (langInfo2 != null) {
				newSkillDesc.text = langInfo2.Text;
				newSkillDesc.fontSize = langInfo2.FontSize;
			} else {
				newSkillDesc.text = "no data";
			}
				
		} else if (animType == AnimType.new_character) {			
			roullet.GetComponent<Animation> ().Play ("UI_CardBuy_NewCharacter_01");

			LanguageInfo langInfo = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName (ItemInfo.Item);
			if (langInfo != null) {
				new_characterName.text = langInfo.Text;
				new_characterName.fontSize = langInfo.FontSize;
			} else {
				new_characterName.text = "no data";
			}
				
		} else if (animType == AnimType.onlyskill) {
			roullet.GetComponent<Animation> ().Play ("UI_CardBuy_OnlySkill_01");
				
			// Owned skill with no character; if the user has no record of the skill, the panel
			// keeps its previous content.
			UserSkillInfo skillInfo = Immortal<UserDataManager> .instance.GetSkillInfo (ItemInfo.Item);

			if (skillInfo != null) {
				int skillLv = skillInfo.lv;
				List<TableSkillInfo> tableSkillInfo = MonoBehaviourSingleton<TableManager>.instance.SkillList[ItemInfo.Item];

				LanguageInfo langInfo = MonoBehaviourSingleton<TableManager>.instance.GetSkillName (ItemInfo.Item);
				if (langInfo != null) {
					onlySkillName.text = langInfo.Text;
					onlySkillName.fontSize = langInfo.FontSize;
				} else {
					onlySkillName.text = "no data";
				}

				onlySkillIcon.sprite = Resources.Load<Sprite> (MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(ItemInfo.Item));

				for (int i = 0; i < 5; i++) {
					if (i < skillLv - 1) {
						onlySkillLvStarList [i].SetActive (true);
					} else {
						onlySkillLvStarList [i].SetActive (false);
					}
				}

				// As on the three-part path, the count starts from the amount before the card was
				// bought; AttachFinish adds the card.
				skillAmount = ItemInfo.currentAmount;

				if (skillLv >= tableSkillInfo.Count) {
					onlySkillUpgradeAmount.text = skillAmount + "/MAX";
					onlySkillUpgradeGuage.fillAmount = 1f;
					skillAmountMax = "MAX";
				} else {
					int skill_amount = tableSkillInfo [skillLv].UpgradeAmount;
					onlySkillUpgradeAmount.text = skillAmount + "/" + skill_amount.ToString ();
					onlySkillUpgradeGuage.fillAmount = (float)skillAmount / (float)skill_amount;
					skillAmountMax = skill_amount.ToString ();
				}
			}
		}


		// Switches the shared gold/gem display off while the result is shown;
		// UIPopup_CardRefresh.Open is one place that switches it back on.
		MonoBehaviourSingleton<UIManager> .instance.GetGoldGem.SetEnable(false);
	}

	/// <summary>
	/// Public with no caller in this class; it does nothing when OpenCard left no target.
	/// StartAttach receives AttachFinish as the callback to run with a count.
	/// </summary>
	public void OnStartAttach()
	{
		if (itemTweenTarget != null) {
			resultItem.GetComponent<UIRoulettItem> ().StartAttach (itemTweenTarget, AttachFinish);
		}
	}

	/// <summary>
	/// Undoes what OpenCard borrowed: the background transition goes back under UIManager and is
	/// hidden, and the spawned character goes back to NinjaList. The popup is closed before the
	/// caller's callback runs.
	/// </summary>
	public void OnFinish ()
	{
		GameObject bgTransition = MonoBehaviourSingleton<UIManager>.instance.GetBGTransition;
		bgTransition.transform.SetParent (MonoBehaviourSingleton<UIManager>.instance.transform);
		bgTransition.SetActive (false);
		bgTransition.transform.SetSiblingIndex (0);

		if ( createNinja != null )
		{
			MonoBehaviourSingleton<NinjaList>.instance.ReturnNinja (createNinja);
			createNinja = null;
		}

		OnClosePopup ();

		if (closePopup != null) {
			closePopup ();
		}
	}

	/// <summary>
	/// Adds count to the amount OpenCard stored for the current kind and redraws that gauge against
	/// the stored target. Example: 3 cards toward "10" plus a count of 2 gives "5/10" and 0.5; with
	/// "MAX" the gauge stays full and only the count changes.
	/// </summary>
	void AttachFinish(int count)
	{
		if (animType == AnimType.character)
		{
			characterAmount += count;

			characterUpgradeAmount.text = characterAmount + "/" + characterAmountMax.ToString ();

			if (characterAmountMax == "MAX") {
				characterUpgradeGuage.fillAmount = 1f;
			} else {
				characterUpgradeGuage.fillAmount = (float)characterAmount / float.Parse (characterAmountMax);
			}
		}else if (animType == AnimType.weapon)
		{
			weaponAmount += count;

			weaponUpgradeAmount.text = weaponAmount + "/" + weaponAmountMax.ToString ();

			if (weaponAmountMax == "MAX") {
				weaponUpgradeGuage.fillAmount = 1f;
			} else {
				weaponUpgradeGuage.fillAmount = (float)weaponAmount / float.Parse (weaponAmountMax);
			}

		}else if (animType == AnimType.skill)
		{
			skillAmount += count;

			skillUpgradeAmount.text = skillAmount + "/" + skillAmountMax.ToString ();

			if (skillAmountMax == "MAX") {
				skillUpgradeGuage.fillAmount = 1f;
			} else {
				skillUpgradeGuage.fillAmount = (float)skillAmount / float.Parse (skillAmountMax);
			}
		}else if (animType == AnimType.onlyskill)
		{
			skillAmount += count;

			onlySkillUpgradeAmount.text = skillAmount + "/" + skillAmountMax.ToString ();

			if (skillAmountMax == "MAX") {
				onlySkillUpgradeGuage.fillAmount = 1f;
			} else {
				onlySkillUpgradeGuage.fillAmount = (float)skillAmount / float.Parse (skillAmountMax);
			}
		}
	}
}
