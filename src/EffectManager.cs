using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the hit, jump and wall effects. Callers only place what GetEffect hands out and never give
/// it back, so each effect hides itself after effectTime seconds and waits here for reuse.
/// </summary>
public class EffectManager : MonoBehaviourSingleton<EffectManager>
{
    /// <summary>
    /// Stored as numbers in prefabs (ThrowObject.collisionEffect); keep the values stable.
    /// </summary>
    public enum EffectType
    {
        None = 0,
        GroundJumpEffect = 1,
        Hit = 2,
        LeftWallEffect = 3,
        RightWallEffect = 4,
    }

    public string effectPath = @"Prefab\Effect\";

    [SerializeField]
    float effectTime = 1.0f;

    Dictionary<EffectType, GameObject> effectPrefab = new Dictionary<EffectType, GameObject>();
    Dictionary<EffectType, List<GameObject>> effectList = new Dictionary<EffectType, List<GameObject>>();

    /// <summary>
    /// Loads one prefab per type, named after the type under effectPath.
    /// </summary>
    public void InitEffect()
    {
        for (EffectType type = EffectType.GroundJumpEffect; type <= EffectType.RightWallEffect; ++type)
        {
            effectPrefab[type] = Resources.Load<GameObject>(effectPath + type);
            effectList[type] = new List<GameObject>();
        }
    }

    public GameObject GetEffect(EffectType type)
    {
        GameObject effect = effectList[type].Find(e => !e.activeSelf);
        if (effect == null)
        {
            effect = Instantiate(effectPrefab[type]);
            effectList[type].Add(effect);
        }
        effect.transform.SetParent(transform);
        effect.SetActive(true);
        StartCoroutine(Recycle(effect));
        return effect;
    }

    IEnumerator Recycle(GameObject effect)
    {
        yield return new WaitForSeconds(effectTime);
        effect.SetActive(false);
    }
}
