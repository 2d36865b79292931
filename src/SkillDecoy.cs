/*
 * Decoy skill item with level-scaled damage and duration tables. Enabling it plays the base
 * activation sound and switches on its afterimage effect and decoy objects.
 */
using UnityEngine;

public class SkillDecoy : Skill
{
    [SerializeField]
    private float DefaultDamage;
    [SerializeField]
    private float[] DamageLv;
    [SerializeField]
    private float[] Duration;
    [SerializeField]
    private GameObject decoy;
    [SerializeField]
    private GameObject moveEffect;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hides Skill.OnEnable with new and calls it first, so the activation sound still plays before
    /// the effects switch on.
    /// </summary>
    protected new void OnEnable()
    {
        base.OnEnable();
        // 잔상 이펙트 활성화.
        moveEffect.SetActive(true);
        // 잔상 활성화.
        decoy.SetActive(true);
    }

    /// <summary>
    /// DamageLv is a percentage of DefaultDamage, and levels outside 1..Length use level 1.
    /// </summary>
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

    public void SetMoveEffect(Vector3 pos)
    {
        moveEffect.transform.position = pos;
    }
}
