/*
 * Supplies level-scaled damage reduction and duration values for the field skill.
 */
using UnityEngine;

public class SkillATField : Skill
{
    [SerializeField]
    private float DefaultReduce;
    [SerializeField]
    private float[] ReduceLv;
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

    /// <summary>
    /// ReduceLv holds percentages: a DefaultReduce of 50 with 80 at level 2 gives 50 × 0.8 = 40.
    /// Levels outside 1..Length use level 1.
    /// </summary>
    public float GetReduce(int lv)
    {
        if (lv < 1 || lv > ReduceLv.Length)
            lv = 1;

        return DefaultReduce * (ReduceLv[lv - 1] * 0.01f);
    }

    public float GetDuration(int lv)
    {
        if (lv < 1 || lv > Duration.Length)
        {
            lv = 1;
        }

        return Duration[lv - 1];
    }
}
