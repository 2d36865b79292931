using UnityEngine;

public class SkillMagnetic : Skill
{
    [SerializeField]
    private int[] Power;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Has no range check; lv must be in 1..Power.Length.
    /// </summary>
    public int GetPower(int lv)
    {
        return Power[lv - 1];
    }

    public void Destroy()
    {
        StartCoroutine(SelfDestroy(1.0f));
    }
}
