/// <summary>
/// Skill number: the SkillList key and UserSkillInfo.skillNo; 0 is no skill.
/// </summary>
public enum SkillType
{
    NONE = 0,
    ATFIELD = 1,
    CHAINHOOK = 2,
    DECOY = 3,
    DOUBLEJUMP = 4,
    FART = 5,
    FIRERING = 6,
    FORCE = 7,
    MAGNETIC = 8,
    MINE = 9,
    THORNS = 10,
}
