/*
 * Base class for 2D characters. It caches the Rigidbody2D and, each frame, mirrors the
 * PlayerPrefab object and records facing from the body's velocity. It also pushes the body away
 * from tagged walls and ground. All of this runs only once PlayerPrefab is set. The combat methods
 * at the end are empty or fixed-answer defaults for subclasses to override.
 */
using UnityEngine;

/// <summary>
/// Character
/// </summary>
public class Character : MonoBehaviour
{
    /// <summary>
    /// Values follow declaration order from stand = 0, so idle is 5.
    /// </summary>
    public enum NinjaAnimType
    {
        //기본모드
        stand = 0,
        jump,
        attack,
        hit,
        die,

        //대기모드
        idle,
    }

    protected Rigidbody2D objectRigidbody2d;

    protected GameObject PlayerPrefab;
    
    /// <summary>
    /// 캐릭터 좌우 방향
    /// </summary>
    protected int Direction;

    /// <summary>
    /// 캐릭터 상하 방향
    /// </summary>
    protected string DirectionUPDown;

    /// <summary>
    /// 애니메이션 실행중인 인덱스
    /// </summary>
    protected int currentAnimIndex = 0;

    public int GetDirection { get { return Direction; } }

    // Use this for initialization
    protected void Awake()
    {
        // Both position axes are frozen, so the forces added on collision do not move the body
        // while this constraint holds.
        GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
        objectRigidbody2d = GetComponent<Rigidbody2D>();
    }

    protected void Start()
    {
    }
	
	// Update is called once per frame
	protected void Update () {
        if (PlayerPrefab != null)
        {
            Vector3 velocity = GetComponent<Rigidbody2D>().velocity;

            // A velocity.x of exactly 0 leaves the scale and Direction as they were. Direction
            // stays 0 until the first horizontal movement.
            if (velocity.x > 0)
            {
                PlayerPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                Direction = 1;
            }
            else if (velocity.x < 0)
            {
                PlayerPrefab.transform.localScale = new Vector3(-1f, 1f, 1f);
                Direction = -1;
            }

            // Zero vertical velocity counts as Down.
            if (velocity.y > 0)
            {
                DirectionUPDown = "Up";
            }
            else
            {
                DirectionUPDown = "Down";
            }
        }
	}

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        if (PlayerPrefab != null)
        {
            if (collision.gameObject.tag == "WallLeft_Normal")
            {
                // Normalizing makes the push 100 along the diagonal, about 70.7 on each axis.
                var pow = new Vector2(1f, 1f);
                pow = pow.normalized;
                objectRigidbody2d.AddForce(pow * 100f);
            }
            else if (collision.gameObject.tag == "WallRight_Normal")
            {
                var pow = new Vector2(-1f, 1f);
                pow = pow.normalized;
                objectRigidbody2d.AddForce(pow * 100f);
            }
            else if (collision.gameObject.tag == "Ground_Normal")
            {
                // Only -1 pushes left; a Direction of 0, before any horizontal movement, pushes
                // right like 1.
                if (Direction == -1)
                {
                    var pow = new Vector2(-1f, 1f);
                    pow = pow.normalized;
                    objectRigidbody2d.AddForce(pow * 100f);
                }
                else
                {
                    var pow = new Vector2(1f, 1f);
                    pow = pow.normalized;
                    objectRigidbody2d.AddForce(pow * 100f);
                }

                PlayJumpAnim(1);

                // The effect is placed at the first contact point of the collision.
                var collPos = collision.GetContact(0).point;
                var effect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.GroundJumpEffect);
                effect.transform.position = collPos;
            }
        }
    }

    protected virtual void PlayJumpAnim(int dir)
    {

    }

    public virtual bool CheckAttackAvailable(int attackCount) { return true; }
    public virtual void AttackPlayer(PlayAttackInfo attackInfo) { }
    public virtual void AttackFinish() { }
    public virtual int AllocAttackCount() { return 0; }
    public virtual bool IsAttackEnable() { return false; }
    public virtual void Attack() { }
    public virtual bool IsSkillEnable() { return false; }
    public virtual void UseSkill() { }
    public virtual void Attacked(GameObject attackPlayer, float damage, PlayHitInfo hitInfo) { }
    public virtual void AddWeaponBullet(GameObject bullet) { }
}
