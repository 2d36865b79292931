/*
 * Callback for a 2D collision, passing the collider and a position.
 */
using UnityEngine;

public interface IWeaponCollider
{
    void OnCollisionEvent(Collider2D collision, Vector3 pos);
}
