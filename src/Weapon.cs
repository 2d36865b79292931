/*
 * Base class for a character's weapon. The owning Character is set through SetPlayerInfo, and
 * Start makes the child WeaponCollider report trigger hits to OnCollisionEvent. OnCollisionEvent
 * turns a hit on a character of the other team into an attack through that Character and places
 * wall effects. Each enable takes a new attack count from the Character, and OnWeaponFinish
 * disables the weapon and tells the Character the attack is over, so one enable-to-finish cycle
 * counts as one attack. Subclasses fill in OnAttackStart and the other virtual hooks.
 */
using UnityEngine;

public class Weapon : MonoBehaviour , IWeaponCollider {
    #region 필드

    public enum ImpactType
    {
        None,
        CollisionReverse,       //충돌로 인한 넉백
        Up,                     // 위로 튕김
        Bottom,                 // 밑으로 튕김
        Horizontal,             // 수평으로 튕김.
    }

    [SerializeField]
    protected int weaponNo;     //무기번호
    public int GetWeaponNo { get { return weaponNo; } }

    [SerializeField]
    private float DefaultDamage;            //데미지

    [SerializeField]
    private float[] DamageLv;           //강화레벨

    [SerializeField]
    protected ImpactType impactType;
    [SerializeField]
    protected float impactPower;        //충돌 시 밀리거나 튕기는 힘    

    [SerializeField]
    protected WeaponCollider collider;      // 충돌 컬라이더
    protected Character player;         // 캐릭터

    /// <summary>
    /// Token from AllocAttackCount; CheckAttackAvailable decides from it whether a hit is applied.
    /// </summary>
    int attackCount = 0;                // 식별자용
   
    #endregion

    // Use this for initialization
    void Start () {
        if (collider != null)
        {
            collider.eventReceiver = this;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 캐릭터 정보 설정
    /// -> 현재 이 스크립트를 attach하고 있는 캐릭터를 넣어주세요.
    /// </summary>
    public void SetPlayerInfo(Character character)
    {
        // Must run before the weapon is enabled, or OnEnable cannot allocate an attack count and
        // attackCount keeps its previous value.
        this.player = character;
    }

    /// <summary>
    /// A level outside 1 to DamageLv.Length falls back to 1. Entries are percentages: DefaultDamage
    /// 20 with DamageLv[0] = 100 gives 20.
    /// </summary>
    public float GetDamage(int lv)
    {
        if (lv < 1 || lv > DamageLv.Length)
            lv = 1;
        return DefaultDamage * (DamageLv[lv - 1] * 0.01f);
    }

    public void OnCollisionEvent(Collider2D collision,Vector3 pos)
    {
        if (player.tag != collision.gameObject.tag)
        {
            //play에게 충돌    
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                
                if (player.CheckAttackAvailable(attackCount))
                {
                    PlayAttackInfo attackInfo = new PlayAttackInfo();
                    attackInfo.hitObject = collision.gameObject;
                    // pos is the point chosen by WeaponCollider: its collisionPoint when set, or
                    // its own position otherwise.
                    attackInfo.hitInfo.hitPoint = pos;
                    attackInfo.hitInfo.impactType = impactType;
                    attackInfo.hitInfo.impactPower = impactPower;

                    player.AttackPlayer
                    (
                        attackInfo
                        
                    );
                    if (UIManager.instance.GetCurrentPage != UIMain.UIPage.page_Main)
                    {
                        SoundManager.instance.PlayEffectSound(GetComponent<WeaponSound>().HitSND);
                    }
                }
            }

        }
        if (collision.gameObject.tag == "WallLeft_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.LeftWallEffect).transform.position = pos;
        }
        else if (collision.gameObject.tag == "WallRight_Normal")
        {
            EffectManager.instance.GetEffect(EffectManager.EffectType.RightWallEffect).transform.position = pos;
        }


    }

    private void OnEnable()
    {
        if (player != null)
        {
            attackCount = player.AllocAttackCount();
        }
    }

    public void PlayStartSound()
    {
        if (UIManager.instance.GetCurrentPage != UIMain.UIPage.page_Main && GetComponent<WeaponSound>().ActiveSND != null)
        {
            SoundManager.instance.PlayEffectSound(GetComponent<WeaponSound>().ActiveSND);
        }
    }

    /// <summary>
    /// 무기 동작 실행
    /// </summary>
    public virtual void OnWeaponStart() {        
    }

    /// <summary>
    /// 무기 동작 종료
    /// </summary>
    public virtual void OnWeaponFinish() {
        // Disabling first means the next enable runs OnEnable and allocates a fresh attack count.
        gameObject.SetActive(false);
        player.AttackFinish();        
    }

    /// <summary>
    /// 무기 동작 실행
    /// </summary>
    public virtual void OnAttackStart() {}

    /// <summary>
    /// 무기 동작 종료
    /// </summary>
    public virtual void OnAttackFinish() {}    
}
