/*
 * Cloud skill. The instance that RunSkill is called on acts as a hidden spawner. For the level's
 * duration, it drops new SkillFart clouds from SkillManager at the caster's position every
 * createTerm seconds of game time. Each cloud switches on its collider and particles, then returns
 * itself after lifeTime. Its WeaponCollider reports hits through OnCollisionEvent, which applies
 * the skill to enemy players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillFart : Skill, IWeaponCollider
{
    [SerializeField]
    private float DefaultDamage;
    [SerializeField]
    private float[] DamageLv;
    [SerializeField]
    private float[] Duration;
    [SerializeField]
    private float createTerm;
    [SerializeField]
    private float lifeTime;
    [SerializeField]
    private GameObject hitEffect;
    [SerializeField]
    private WeaponCollider collider;

    // Use this for initialization
    void Start()
    {
        // Registers this item as the receiver, so its WeaponCollider forwards overlaps to
        // OnCollisionEvent.
        collider.eventReceiver = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public float GetDamage(int lv)
    {
        if (lv < 1 || lv > DamageLv.Length)
            lv = 1;

        return DefaultDamage * (DamageLv[lv - 1] * 0.01f);
    }

    public float GetDuration(int lv)
    {
        if (lv < 1 || lv > Duration.Length)
            lv = 1;

        return Duration[lv - 1];
    }

    public void OnCollisionEvent(Collider2D collision, Vector3 pos)
    {
        // Ignores hits on the caster's own tag and on anything not tagged as a player.
        if (player.tag != collision.gameObject.tag)
        {
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                hitEffect.GetComponent<ParticleSystem>().Play();
                player.SkillApply(this, collision.gameObject);
                MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(GetComponent<SkillSound>().HitSND);
            }
        }
    }

    public void RunSkill(int skillLv, PlayCharacter character)
    {
        // The spawner keeps its own hit effect and collider off, so only the spawned clouds can
        // hit.
        hitEffect.SetActive(false);
        collider.gameObject.SetActive(false);
        this.skillLv = skillLv;
        // setDamage becomes the value GetPlayerDamage returns.
        setDamage = GetDamage(skillLv);
        StartCoroutine(SpawnClouds(character, GetDuration(skillLv)));
    }

    void EnableEffect()
    {
        hitEffect.SetActive(true);
        collider.gameObject.SetActive(true);
        StartCoroutine(SelfDestroy(lifeTime));
    }

    IEnumerator SpawnClouds(PlayCharacter character, float time)
    {
        // cloudTime starts at createTerm, so the first cloud appears on the first tick. With
        // createTerm 0.5 and a 2 s duration, more clouds follow about every 0.5 s until the loop
        // ends just after 2 s.
        float cloudTime = createTerm;
        float waitTime = 0.0f;
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        do
        {
            yield return new WaitForSeconds(0.016666f);
            float elapseTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
            waitTime += elapseTime;
            cloudTime += elapseTime;

            if (cloudTime > createTerm)
            {
                cloudTime -= createTerm;
                GameObject cloud = MonoBehaviourSingleton<SkillManager>.instance.CreateSkillItem(SkillType.FART);
                // Parenting to the caster's parent leaves the cloud where it was dropped instead
                // of making it follow the caster.
                cloud.transform.SetParent(character.transform.parent);
                cloud.transform.position = character.transform.position;
                cloud.GetComponent<SkillFart>().SetPlayerInfo(character, skillLv);
                cloud.GetComponent<SkillFart>().EnableEffect();
            }
        } while (waitTime <= time);
        // Only the spawner returns here; each spawned cloud returns on its own lifeTime timer.
        MonoBehaviourSingleton<SkillManager>.instance.ReturnSkillItem(gameObject);
    }
}
