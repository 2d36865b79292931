using UnityEngine;

/// <summary>
/// Where and how hard a hit lands.
/// </summary>
public struct PlayHitInfo
{
    public Vector3 hitPoint;
    public Weapon.ImpactType impactType;
    public float impactPower;
}
