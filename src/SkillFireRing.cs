/*
 * Ring skill item that stays out for a level-based duration and applies itself to enemy players it
 * touches. Its WeaponCollider reports overlaps to OnCollisionEvent, and RunSkill schedules the
 * return to SkillManager.
 */
using UnityEngine;

public class SkillFireRing : Skill, IWeaponCollider
{
    [SerializeField]
    private float DefaultDamage;
    [SerializeField]
    private float[] DamageLv;
    [SerializeField]
    private float[] Duration;
    [SerializeField]
    private WeaponCollider collier;

    /// <summary>
    /// Handle of the pending return started by RunSkill.
    /// </summary>
    Coroutine destroyCoroutine;

    // Use this for initialization
    void Start()
    {
        // Start runs only once per object, so the receiver link survives reuse from the pool.
        collier.eventReceiver = this;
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
        {
            lv = 1;
        }

        return Duration[lv - 1];
    }

    /// <summary>
    /// Requires SetPlayerInfo first with skillLv in 1..Duration.Length; unlike GetDuration, there is
    /// no level fallback here.
    /// </summary>
    public void RunSkill()
    {
        destroyCoroutine = StartCoroutine(SelfDestroy(Duration[skillLv - 1]));
    }

    public void OnCollisionEvent(Collider2D collision, Vector3 pos)
    {
        // Skips the caster's tag and any tag other than the two player tags, then applies the
        // skill and plays the hit sound.
        if (player.tag != collision.gameObject.tag)
        {
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                player.SkillApply(this, collision.gameObject);
                MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(GetComponent<SkillSound>().HitSND);
            }
        }
    }
}
