/*
 * Drives a pooled projectile fired by a weapon. Throw launches it with a physics force, while
 * ThrowAndReturn makes Update move it toward a target point and then back to a character. Hits on
 * a character of the other team, reported by this object's own trigger or by a child
 * WeaponCollider, become attacks through the owning Character, gated by an attack count allocated
 * per throw. Wall hits place a wall effect and can send the object back to GameObjectPool.
 * OnEnable resets the per-use state because the same instance is reused from the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowObject : MonoBehaviour , IWeaponCollider
{
    #region 발사체 정보 처리부
    [SerializeField]
    private GameObject HitEffect;

    //충돌한 벽 종류에 따라 이펙트 결정
    [SerializeField]
    private EffectManager.EffectType collisionEffect = EffectManager.EffectType.None;

    //벽에 충돌 시 오브젝트 파괴 상태 설정
    [SerializeField]
    private bool wallDestroy = true;

    /// <summary>
    /// When set, the object is turned each frame to face its Rigidbody2D velocity, so an arcing
    /// shot points along its path.
    /// </summary>
    [SerializeField]
    private bool rotateGravity = false;

    /// <summary>
    /// When set, the Rigidbody2D position is frozen on a player hit so the projectile stays where
    /// it struck; OnEnable lifts the freeze for the next use.
    /// </summary>
    [SerializeField]
    private bool stopCollision = false;

    /// <summary>
    /// Lifetime in seconds counted from each enable; zero or less means no timed return.
    /// </summary>
    [SerializeField]
    private float selfDestroyTime = 0.0f;

    /// <summary>
    /// Delay in seconds between a player hit and the return to the pool; zero or less leaves the
    /// lifetime timer running instead.
    /// </summary>
    [SerializeField]
    private float collisionDestroyTime = 0.0f;

    /// <summary>
    /// When set, Throw mirrors the object by the player's facing.
    /// </summary>
    [SerializeField]
    private bool isAnimaionType = false;

    Character player;
    /// <summary>
    /// Non-null only after ThrowAndReturn; it switches Update to the scripted out-and-back
    /// movement, and startReturn marks the return leg.
    /// </summary>
    Character returnTarget;
    bool startReturn;

    float throwSpeed;
    Vector3 throwTarget = Vector3.zero;

    /// <summary>
    /// Token from Character.AllocAttackCount, passed to CheckAttackAvailable before each player hit
    /// is applied.
    /// </summary>
    int attackCount = 0;

    Weapon.ImpactType impactType;
    float impactPower;
    Vector2 startPos;

    Vector3 rotTemp;

    /// <summary>
    /// Handle of the lifetime coroutine, kept so a player hit can cancel it before starting the
    /// post-hit timer.
    /// </summary>
    Coroutine destroyCoroutine;
    #endregion

    [SerializeField]
    protected WeaponCollider collider;
    // Use this for initialization
    void Start()
    {
        if (collider != null)
        {
            collider.eventReceiver = this;
        }
    }

    void OnEnable()
    {
        if (HitEffect != null)
        {
            HitEffect.SetActive(false);
        }

        if (collider != null)
        {
            collider.transform.localPosition = Vector3.zero;
        }

        if (gameObject.GetComponent<Rigidbody2D>() != null)
        {
            gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }

        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().Clear();
        }

        // Sets the facing from the current velocity so the object is already oriented on its first
        // frame.
        if (rotateGravity && (gameObject.GetComponent<Rigidbody2D>() != null))
        {
            rotTemp.z = CommonFunc.GetDegree(gameObject.GetComponent<Rigidbody2D>().velocity);
            gameObject.transform.rotation = Quaternion.Euler(rotTemp);
        }
        // Sounds are skipped while the main UI page is shown.
        if (UIManager.instance.GetCurrentPage != UIMain.UIPage.page_Main && GetComponent<WeaponSound>().ActiveSND != null)
        {
            SoundManager.instance.PlayEffectSound(GetComponent<WeaponSound>().ActiveSND);
        }

        if (selfDestroyTime > 0.0f)
        {
            destroyCoroutine = StartCoroutine(SelfDestroy(selfDestroyTime));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (returnTarget != null)
        {
            if (startReturn == false)
            {

                // On the outbound leg the object moves at throwSpeed units per second straight
                // toward throwTarget; speed 10 over a 0.02 s frame moves 0.2 units. Within 0.3
                // units of the target it switches to the return leg and takes a fresh attack
                // count, so the return leg is checked as a separate attack.
                Vector3 dir = throwTarget - gameObject.transform.position;
                if (dir.magnitude < 0.3f)
                {
                    startReturn = true;
                    attackCount = player.AllocAttackCount();
                }
                dir.Normalize();

                gameObject.transform.position += dir * Time.deltaTime * throwSpeed;
            }
            else
            {
                // On the return leg the object homes on the return target's current position each
                // frame, so it follows a moving character, and it goes back to the pool once
                // within 0.3 units.
                Vector3 dir = returnTarget.transform.position - gameObject.transform.position;
                if (dir.magnitude < 0.3f)
                {
                    GameObjectPool.instance.ReturnItem(gameObject);
                }
                dir.Normalize();

                gameObject.transform.position += dir * Time.deltaTime * throwSpeed;
            }
        }

        if (rotateGravity && (gameObject.GetComponent<Rigidbody2D>() != null))
        {
            rotTemp.z = CommonFunc.GetDegree(gameObject.GetComponent<Rigidbody2D>().velocity);
            gameObject.transform.rotation = Quaternion.Euler(rotTemp);
        }
    }

    /// <summary>
    /// dir is the force itself, not a unit direction; WeaponThrow passes a normalized direction
    /// already multiplied by its speed.
    /// </summary>
    public void Throw(Character player, Vector3 dir, Weapon.ImpactType impactType, float power)
    {
        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().Clear();
        }
        this.player = player;
        this.impactType = impactType;
        impactPower = power;
        attackCount = player.AllocAttackCount();


        if (gameObject.GetComponent<Rigidbody2D>() != null)
        {
            gameObject.GetComponent<Rigidbody2D>().AddForce(dir);
        }
        if (isAnimaionType)
        {
            Vector3 scale = gameObject.transform.localScale;
            if (player.GetDirection == -1)
            {
                // Sets the x scale to exactly -1 when the player faces left (GetDirection -1) and
                // to 1 otherwise, replacing any other x scale magnitude.
                scale.x = -1;
            }
            else
            {
                scale.x = 1;
            }
            gameObject.transform.localScale = scale;
        }
    }

    /// <summary>
    /// Sets up the out-and-back flight that Update carries out. target is a world point, and
    /// returnTarget is the character the projectile flies back to.
    /// </summary>
    public void ThrowAndReturn(Character player, float speed, Vector3 target, Character returnTarget, Weapon.ImpactType impactType, float power)
    {
        if (GetComponent<TrailRenderer>() != null)
        {
            GetComponent<TrailRenderer>().Clear();
        }
        this.player = player;
        this.impactType = impactType;
        impactPower = power;
        attackCount = player.AllocAttackCount();

        throwTarget = target;
        this.returnTarget = returnTarget;
        throwSpeed = speed;
        startReturn = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // An inactive projectile deals no damage and spawns no effects.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
            return;
        // The tag comparison keeps a projectile from hitting its own team.
        if (player != null && player.tag != collision.gameObject.tag)
        {
            //play에게 충돌    
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                PlayAttackInfo attackInfo = new PlayAttackInfo();
                if (player.CheckAttackAvailable(attackCount))
                {
                    attackInfo.hitObject = collision.gameObject;
                    // Uses the projectile's own position as the hit point, unlike
                    // OnCollisionEvent, which receives the collider's point.
                    attackInfo.hitInfo.hitPoint = this.gameObject.transform.position;
                    attackInfo.hitInfo.impactType = impactType;
                    attackInfo.hitInfo.impactPower = impactPower;

                    player.AttackPlayer(attackInfo);

                    if (HitEffect != null)
                    {
                        HitEffect.SetActive(true);
                    }

                    if (stopCollision && (gameObject.GetComponent<Rigidbody2D>() != null))
                    {
                        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition;
                    }

                    if (UIManager.instance.GetCurrentPage != UIMain.UIPage.page_Main)
                    {
                        SoundManager.instance.PlayEffectSound(GetComponent<WeaponSound>().HitSND);
                    }

                    // Replaces the lifetime timer with the post-hit timer, so only one coroutine
                    // returns the object.
                    if (collisionDestroyTime > 0.0f)
                    {
                        if (destroyCoroutine != null)
                        {
                            StopCoroutine(destroyCoroutine);
                        }
                        StartCoroutine(SelfDestroy(collisionDestroyTime));
                    }
                }

            }

        }

        // The wall checks run independently of the player check above. A returning projectile
        // turns back early, and wallDestroy decides whether the projectile goes back to the pool
        // on impact.
        if (collision.gameObject.tag == "WallLeft_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.LeftWallEffect).transform.position = this.gameObject.transform.position;
            if (returnTarget != null)
            {
                startReturn = true;
            }
            if (wallDestroy == true)
            {
                GameObjectPool.instance.ReturnItem(gameObject);
            }
        }
        else if (collision.gameObject.tag == "WallRight_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.RightWallEffect).transform.position = this.gameObject.transform.position;
            if (returnTarget != null)
            {
                startReturn = true;
            }
            if (wallDestroy == true)
            {
                GameObjectPool.instance.ReturnItem(gameObject);
            }
        }
        else if (collision.gameObject.tag == "Ground_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.RightWallEffect).transform.position = this.gameObject.transform.position;
            if (returnTarget != null)
            {
                startReturn = true;
            }
            if (wallDestroy == true)
            {
                GameObjectPool.instance.ReturnItem(gameObject);
            }
        }
    }

    /// <summary>
    /// Called by the child WeaponCollider with the contact point it chose. A player hit here deals
    /// no direct damage: the projectile goes back to the pool, and any WeaponExplosionTrigger on it
    /// spawns an explosion at pos that applies the damage.
    /// </summary>
    public void OnCollisionEvent(Collider2D collision, Vector3 pos)
    {
        if (!gameObject.activeSelf)
            return;
        if (player != null && player.tag != collision.gameObject.tag)
        {
            //play에게 충돌    
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                GameObjectPool.instance.ReturnItem(gameObject);
                if (GetComponent<WeaponExplosionTrigger>() != null)
                {
                    GetComponent<WeaponExplosionTrigger>().Explosion(player, pos);
                }
            }

        }

        if (collision.gameObject.tag == "WallLeft_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.LeftWallEffect).transform.position = pos;
            if (returnTarget != null)
            {
                startReturn = true;
            }
            if (wallDestroy == true)
            {
                GameObjectPool.instance.ReturnItem(gameObject);
            }
        }
        else if (collision.gameObject.tag == "WallRight_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.RightWallEffect).transform.position = pos;
            if (returnTarget != null)
            {
                startReturn = true;
            }
            if (wallDestroy == true)
            {
                GameObjectPool.instance.ReturnItem(gameObject);
            }
        }

    }


    /// <summary>
    /// Returns the object to the pool after waitTime seconds. It is started from OnEnable for the
    /// lifetime and from a player hit for the post-hit delay.
    /// </summary>
    protected virtual IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        GameObjectPool.instance.ReturnItem(this.gameObject);
    }

    #region 애니메이션용 상태 처리
    /// <summary>
    /// Ends an animation-driven throw by returning the object to the pool. If it has a
    /// WeaponExplosionTrigger, it explodes at the child collider's position when one is assigned,
    /// or at its own position otherwise.
    /// </summary>
    public void ThrowFinish()
    {
        GameObjectPool.instance.ReturnItem(gameObject);
        if (GetComponent<WeaponExplosionTrigger>() != null)
        {
            Vector3 pos = gameObject.transform.position;

            if (collider != null)
            {
                pos = collider.gameObject.transform.position;
            }
            GetComponent<WeaponExplosionTrigger>().Explosion(player, pos);
        }
    }
    #endregion
}
