/*
 * Double-jump skill item exposing level-scaled damage and duration; levels outside the tables fall
 * back to level 1.
 */
using UnityEngine;

public class SkillDoubleJump : Skill
{
    [SerializeField]
    private float DefaultDamage;
    [SerializeField]
    private float[] DamageLv;
    [SerializeField]
    private float[] Duration;

    // Use this for initialization
    void Start()
    {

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

    /// <summary>
    /// Hides Skill.Destroy with the same effect: the item goes back to SkillManager after one
    /// second.
    /// </summary>
    public void Destroy()
    {
        StartCoroutine(SelfDestroy(1.0f));
    }
}
