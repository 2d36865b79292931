/*
 * Upgrade page that forwards to two parts: Init and the chosen character go to both the
 * weapon-upgrade and skill parts, the weapon part then refreshes its info, and UI messages go only
 * to the skill part.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterUpgrade : MonoBehaviour
{
    [SerializeField]
    private UIWeaponUpgradePart             WeaponUpgrade;

    [SerializeField]
    private UISkillPart                     Skill;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Init()
    {
        WeaponUpgrade.Init();
        Skill.Init();
    }

    void OnEnable()
    {
        WeaponUpgrade.gameObject.SetActive( true );
        Skill.gameObject.SetActive( true );
    }

    public void SetCurrentCharacter( int characterNo )
    {
        WeaponUpgrade.SetCurrentCharacter( characterNo );
        Skill.SetCurrentCharacter( characterNo );

        WeaponUpgrade.SetInfo();
    }

    public void OnMessage( UIMessage message )
    { 
        Skill.OnMessage( message );
    }
}
