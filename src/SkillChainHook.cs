/*
 * Chain skill that pulls the target toward the caster. RunSkill pauses both characters for a
 * computed cast time and starts ThrowChain. ThrowChain stretches the chain sprite toward the
 * target, hits it, then shortens the chain while moving the target along it. Finally it returns
 * the item to SkillManager, with all timing on TimeManager's scaled game time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillChainHook : Skill
{
    [SerializeField]
    private float DefaultDamage;
    [SerializeField]
    private float[] DamageLv;
    [SerializeField]
    private float ThrowSpeed = 2;
    [SerializeField]
    private SpriteRenderer Item;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// DamageLv is a percentage of DefaultDamage, and levels outside the table use level 1.
    /// </summary>
    public float GetDamage(int lv)
    {
        if (lv < 1 || lv > DamageLv.Length)
            lv = 1;

        return DefaultDamage * (DamageLv[lv - 1] * 0.01f);
    }

    public void RunSkill(int skillLv, PlayCharacter character, PlayCharacter target)
    {
        this.skillLv = skillLv;
        // 두 캐릭터 간의 거리를 구함.
        Vector3 disVec = target.transform.position - character.transform.position;
        // Example: a gap of 5.2, a chain sprite width of 1 and a ThrowSpeed of 2 give (5.2 - 0.2 -
        // 1) / 1 = 4 s of pause. ThrowChain splits this into 2 s of extending and 2 s of reeling.
        disVec.z = 0.0f;
        // 거리를 속도로 나누어 시간을 구함.
        float waitTime = (disVec.magnitude - 0.2f - Item.size.x) / (ThrowSpeed * 0.5f);
        // 캐릭터 둘다 시전 시간만큼 정지.
        character.SetPause(waitTime);
        target.SetPause(waitTime);
        // 쇠사슬이 던진 캐릭터에게로 이동하고 데미지 처리 함.
        StartCoroutine(ThrowChain(character, target, waitTime, disVec));
    }

    IEnumerator ThrowChain(PlayCharacter character, PlayCharacter target, float time, Vector3 distance)
    {
        // Each phase gets half the cast time, and each can also end early on its own distance
        // test.
        float extendTime = time / 2.0f;
        float reelTime = time / 2.0f;
        float dis = distance.magnitude;
        float speed = ThrowSpeed;
        float degree = CommonFunc.GetDegree(distance);
        // Rotates by the difference, so the item's z angle ends up equal to the angle
        // CommonFunc.GetDegree gives for the offset.
        float turnDegree = degree - transform.rotation.eulerAngles.z;
        transform.rotation = transform.rotation * Quaternion.Euler(0, 0, turnDegree);

        Vector2 size = Vector2.zero;
        float waitTime = 0.0f;
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
        // 유닛이 닿을때 까지 이동.
        do
        {
            yield return new WaitForSeconds(0.016666f);
            float elapseTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
            waitTime += elapseTime;
            size = Item.size;
            // The sprite grows by ThrowSpeed per second of scaled time. The loop stops once the
            // chain is longer than the current gap or the extend half has elapsed.
            size.x += speed * elapseTime;
            Item.size = size;

            Vector3 disVec = target.transform.position - character.transform.position;
            disVec.z = 0.0f;
            if (disVec.magnitude < Item.size.x)
                break;
        } while (waitTime <= extendTime);

        // 상대 타격.
        PlayHitInfo info;
        info.hitPoint = target.transform.position;
        info.impactType = Weapon.ImpactType.None;
        info.impactPower = 0.0f;
        // The hit happens whether the chain reached the target or the extend time ran out.
        target.Attacked(character.gameObject, GetDamage(skillLv), info);

        // 쇠사슬이 지팡이쪽으로 와서 캐릭터들이 이동.
        Vector3 targetPos = target.transform.position;

        // The initial direction is kept, so the target is pulled along the original line even if
        // either character has moved.
        distance.Normalize();
        waitTime = 0.0f;

        do
        {
            yield return new WaitForSeconds(0.016666f);
            float elapseTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
            waitTime += elapseTime;
            Vector3 disVec = target.transform.position - character.transform.position;
            disVec.z = 0.0f;
            size = Item.size;
            // On each tick the chain length becomes the current gap minus this tick's travel. The
            // target is then placed that far from the item along the original direction.
            size.x = disVec.magnitude - speed * elapseTime;
            Item.size = size;

            targetPos = gameObject.transform.position + (distance * size.x);
            target.transform.position = targetPos;

            // Ends once the chain is shorter than 1 unit or the reel half has elapsed.
            if (Item.size.x < 1.0f)
                break;
        } while (waitTime <= reelTime);

        MonoBehaviourSingleton<SkillManager>.instance.ReturnSkillItem(gameObject);
    }
}
