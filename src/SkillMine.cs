/*
 * Runs a timed mine skill object taken from SkillManager. RunSkill rearms its collider and starts
 * a lifetime timer from Duration for the current skill level, and the child WeaponCollider
 * forwards trigger hits to OnCollisionEvent. Hitting a character of the other team shows
 * DamageEffect, cancels the lifetime timer, applies the skill through player.SkillApply and
 * returns the object to SkillManager after one second. Otherwise SelfDestroy shows DestroyEffect
 * when time runs out and returns the object two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillMine : Skill, IWeaponCollider
{
    [SerializeField]
    private float DefaultDamage;
    [SerializeField]
    private float[] DamageLv;

    [SerializeField]
    private float[] Duration;

    [SerializeField]
    private WeaponCollider collider;

    [SerializeField]
    private GameObject DamageEffect;

    [SerializeField]
    private GameObject DestroyEffect;

    Coroutine destroyCoroutine;

    void Start()
    {
        collider.eventReceiver = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Out-of-range levels fall back to level 1, so DamageLv needs at least one entry. Entries are
    /// percentages: DefaultDamage 50 with DamageLv[1] = 150 gives 75 at level 2.
    /// </summary>
    public float GetDamage(int lv)
    {
        if (lv < 1 || lv > DamageLv.Length)
            lv = 1;
        return DefaultDamage * (DamageLv[lv - 1] * 0.01f);
    }

    public void RunSkill()
    {
        collider.gameObject.SetActive(true);
        // Clears the trail so a reused object does not draw a streak from where it was last
        // returned.
        collider.GetComponent<TrailRenderer>().Clear();
        DestroyEffect.SetActive(false);
        DamageEffect.gameObject.SetActive(false);
        destroyCoroutine = StartCoroutine(SelfDestroy(Duration[skillLv-1]));
    }

    public void OnCollisionEvent(Collider2D collision, Vector3 pos)
    {
        if (player.tag != collision.gameObject.tag)
        {
            //play에게 충돌    
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                DamageEffect.SetActive(true);
                if (destroyCoroutine != null)
                {
                    // Stopping the lifetime timer keeps two coroutines from both returning the
                    // same object to the pool.
                    StopCoroutine(destroyCoroutine);
                }
                StartCoroutine(Destroy(1.0f));

                player.SkillApply(this, collision.gameObject);
                MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(GetComponent<SkillSound>().HitSND);
            }
        }
    }

    protected override IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        DestroyEffect.SetActive(true);
        collider.gameObject.SetActive(false);
        yield return new WaitForSeconds(2.0f);
        MonoBehaviourSingleton<SkillManager>.instance.ReturnSkillItem(this.gameObject);
    }

    IEnumerator Destroy(float waitTime)
    {
        // Disabling the collider before the wait stops further hits during the one-second delay.
        collider.gameObject.SetActive(false);
        yield return new WaitForSeconds(waitTime);
        MonoBehaviourSingleton<SkillManager>.instance.ReturnSkillItem(this.gameObject);
    }
}
