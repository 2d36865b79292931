/*
 * Damages a player that collides with this obstacle. An object tagged PlayerBlue or PlayerRed gets
 * PlayCharacter.Attacked with no attacker, the serialized damage, the first contact point and no
 * impact push.
 */
using UnityEngine;

public class ObstacleCollider : MonoBehaviour
{
    [SerializeField]
    private float damage;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
        {
            PlayHitInfo info;
            info.hitPoint = collision.GetContact(0).point;
            info.impactType = Weapon.ImpactType.None;
            info.impactPower = 0.0f;
            collision.gameObject.GetComponent<PlayCharacter>().Attacked(null, damage, info);
        }
    }
}
