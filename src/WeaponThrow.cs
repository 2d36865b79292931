/*
 * Ranged weapon that fires a pooled projectile from Muzzle when OnAttackStart runs. Shuriken,
 * bubble and bullet01 shots are launched with Throw, using a force of length speed at degree above
 * horizontal on the facing side. A boomerang is instead sent with ThrowAndReturn toward a point
 * throwDisatance away from the weapon, and it flies back to the player. Coins are left to
 * WeaponMultiThrow.
 */
using UnityEngine;
public class WeaponThrow :
Weapon
{
    protected enum WeaponThrowType
    {
        shuriken,
        bubble,
        bullet01,
        coin,
        boomerang,
    }

    [SerializeField]
    protected WeaponThrowType WeaponType;
    [SerializeField]
    protected GameObject Bullet;
    [SerializeField]
    protected GameObject Muzzle;
    [SerializeField]
    protected float speed;
    [SerializeField]
    protected float degree;
    [SerializeField]
    protected float throwDisatance;
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    public override void OnAttackStart()
    {
        if (WeaponType == WeaponThrowType.shuriken || WeaponType == WeaponThrowType.bubble || WeaponType == WeaponThrowType.bullet01)
        {
            GameObject bulletInstance = GameObjectPool.instance.GetItem(Bullet);
            bulletInstance.SetActive(true);
            bulletInstance.transform.position = Muzzle.transform.position;
            player.AddWeaponBullet(bulletInstance);
            Vector3 throwDir = Vector3.zero;
            if (player.GetDirection == -1)
            {
                throwDir.x = -1;
            }
            else
            {
                throwDir.x = 1;
            }
            throwDir.y = GetThrowDegree(degree);
            throwDir.Normalize();
            // After normalizing, the vector is scaled so its length equals speed, which Throw
            // applies as a force.
            throwDir *= speed;
            bulletInstance.GetComponent<ThrowObject>().Throw(player, throwDir, impactType, impactPower);
        }
        else if (WeaponType == WeaponThrowType.boomerang)
        {

            GameObject bulletInstance = GameObjectPool.instance.GetItem(Bullet);
            bulletInstance.transform.position = Muzzle.transform.position;
            player.AddWeaponBullet(bulletInstance);

            Vector3 dir = Vector3.zero;
            if (player.GetDirection == -1)
            {
                dir.x = -1;
            }
            else
            {
                dir.x = 1;
            }

            dir.y = GetThrowDegree(degree);

            dir.Normalize();

            // The target is fixed at throw time and measured from the weapon's position, not from
            // the muzzle.
            Vector3 target = gameObject.transform.position + dir * throwDisatance;

            bulletInstance.GetComponent<ThrowObject>().ThrowAndReturn(player, speed, target, player, impactType, impactPower);
        }
    }
    /// <summary>
    /// Converts an elevation angle into the y component that pairs with x = ±1. For example, 45
    /// degrees gives tan 1 and the direction (1, 1), which is about (0.71, 0.71) once normalized.
    /// </summary>
    protected float GetThrowDegree(float degree)
    {
        return Mathf.Tan(degree * Mathf.Deg2Rad);
    }
}
