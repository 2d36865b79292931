/*
 * Shows one world tour enemy's character, weapon and skill, with their icons and level stars.
 * Awake gathers the star objects under the three level containers into lists. SetInfo activates
 * the panel, loads icons through TableManager and lights stars from the levels in the given info
 * row. The skill section appears only when the row has a positive skill type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIWorldTourCharacter : MonoBehaviour
{
    [SerializeField]
    Image CharacterIcon;

    [SerializeField]
    GameObject characterLv;
    List<GameObject> characterLvStarList = new List<GameObject>();

    [SerializeField]
    GameObject Weapon;
    [SerializeField]
    GameObject weaponLv;
    List<GameObject> weaponLvStarList = new List<GameObject>();

    [SerializeField]
    Image WeaponIcon;

    [SerializeField]
    GameObject Skill;
    [SerializeField]
    GameObject skillLv;
    List<GameObject> skillLvStarList = new List<GameObject>();

    [SerializeField]
    Image SkillIcon;

    void Awake()
    {
        // Each loop keeps the container's child order, so star i is the container's i-th child.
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
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetInfo(TableWorldTourEnemyInfo info)
    {
        gameObject.SetActive(true);

        {
            CharacterIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetCharacterUI(info.CharacterNo));

            // Exactly five stars are set, so each container needs at least five children. The
            // number of lit stars is the level minus one, e.g. a CharacterLv of 3 lights two.
            for (int i = 0; i < 5; i++)
            {
                if (i < (info.CharacterLv - 1))
                {
                    characterLvStarList[i].SetActive(true);
                }
                else
                {
                    characterLvStarList[i].SetActive(false);
                }
            }
        }

        {
            // The weapon icon is looked up by character number rather than by a weapon number, and
            // its stars follow the same five-star rule using CharacterWeaponLv.
            WeaponIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetWeaponUI(info.CharacterNo));
            for (int i = 0; i < 5; i++)
            {
                if (i < (info.CharacterWeaponLv - 1))
                {
                    weaponLvStarList[i].SetActive(true);
                }
                else
                {
                    weaponLvStarList[i].SetActive(false);
                }
            }
        }

        // A skill type of zero or less hides the skill section and leaves its icon and stars
        // unchanged.
        if (info.CharacterSkillType > 0)
        {
            Skill.SetActive(true);

            SkillIcon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(info.CharacterSkillType));

            for (int i = 0; i < 5; i++)
            {
                if (i < (info.CharacterSkillLv - 1))
                {
                    skillLvStarList[i].SetActive(true);
                }
                else
                {
                    skillLvStarList[i].SetActive(false);
                }
            }
        }
        else
        {
            Skill.SetActive(false);
        }
    }


}
