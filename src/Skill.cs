/*
 * Base for skill items drawn from SkillManager's pool. It holds inspector settings (type, cool
 * time, impact), the owner and level set by SetPlayerInfo, and the damage that subclasses store in
 * setDamage. Enabling the object plays the SkillSound activation clip, and Destroy hands it back
 * to SkillManager after one second.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
    [SerializeField]
    SkillType skillType;
    [SerializeField]
    private int CoolTime;
    [SerializeField]
    protected Weapon.ImpactType impactType;
    [SerializeField]
    protected float impactPower;

    public SkillType GetSkillType { get { return skillType; } }
    public int GetCoolTime { get { return CoolTime; } }
    public Weapon.ImpactType GetImpactType { get { return impactType; } }
    public float GetImpactPower { get { return impactPower; } }
    protected float GetPlayerDamage { get { return setDamage; } }

    protected PlayCharacter player;
    protected int skillLv;
    protected float setDamage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    protected void OnEnable()
    {
        // Requires a SkillSound on the same object, and runs on every activation, including reuse
        // from the pool.
        MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(GetComponent<SkillSound>().ActiveSND);
    }

    public void SetPlayerInfo(PlayCharacter character, int lv)
    {
        player = character;
        skillLv = lv;
    }

    public void Destroy()
    {
        StartCoroutine(SelfDestroy(1.0f));
    }

    /// <summary>
    /// Waits in Unity scaled time, not TimeManager time. Subclasses call it with their own delays,
    /// such as a lifetime or a duration.
    /// </summary>
    protected virtual System.Collections.IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        MonoBehaviourSingleton<SkillManager>.instance.ReturnSkillItem(gameObject);
    }
}
