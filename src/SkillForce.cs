/*
 * Repeated push skill. RunSkill stores the level and starts RunForce. For the level's duration,
 * RunForce pushes the target away from this item's position every ForceTerm seconds of TimeManager
 * game time, then returns the item to SkillManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillForce : Skill
{
    [SerializeField]
    private float defaultPower;
    [SerializeField]
    private float[] Power;
    [SerializeField]
    private float[] Duration;
    [SerializeField]
    private float ForceTerm;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Power holds percentages of defaultPower. There is no level fallback here, so lv must be
    /// within 1..Power.Length.
    /// </summary>
    public float GetPower(int lv)
    {
        return defaultPower * (Power[lv - 1] * 0.01f);
    }

    public float GetDuration(int lv)
    {
        if (lv < 1 || lv > Duration.Length)
        {
            lv = 1;
        }

        return Duration[lv - 1];
    }

    public void RunSkill(int skillLv, PlayCharacter character, PlayCharacter target)
    {
        this.skillLv = skillLv;
        StartCoroutine(RunForce(character, target, GetDuration(skillLv)));
    }

    IEnumerator RunForce(PlayCharacter character, PlayCharacter target, float time)
    {
        // forceTime starts at 0, so the first push comes only after more than ForceTerm has
        // passed.
        float forceTime = 0.0f;
        float waitTime = 0.0f;
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        do
        {
            yield return new WaitForSeconds(0.016666f);
            float elapseTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
            waitTime += elapseTime;
            forceTime += elapseTime;

            if (forceTime > ForceTerm)
            {
                forceTime -= ForceTerm;
                // Truncated to int: a defaultPower of 10 with 125 gives 12.5, which is used as 12.
                int power = (int)GetPower(skillLv);
                // The push points from this item toward the target, so a positive power drives the
                // target away. Any z offset is included before normalizing.
                Vector3 diff = target.transform.position - transform.position;
                diff = diff.normalized * power;
                target.SetForce(diff);
            }
        } while (waitTime <= time);
        MonoBehaviourSingleton<SkillManager>.instance.ReturnSkillItem(gameObject);
    }
}
