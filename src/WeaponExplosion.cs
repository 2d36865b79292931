/*
 * An explosion instance created by WeaponExplosionTrigger that damages at most one character of
 * the other team. SetPlayer arms it: it enables the collider, schedules destruction after
 * selfDestroyTime and collider shutdown after hitEnableTime, clears hasHit, and plays the sound
 * when the main page is not shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponExplosion : MonoBehaviour {    
    [SerializeField]
    float selfDestroyTime = 0.0f;
    [SerializeField]
    float hitEnableTime = 0.0f;
    [SerializeField]
    Collider2D collider;
    [SerializeField]
    Weapon.ImpactType impactType;
    [SerializeField]
    float impactPower;
    [SerializeField]
    AudioClip sound;
    Character player;
    /// <summary>
    /// Set by the first accepted hit; later contacts with any player are ignored, so the blast hits
    /// a single target.
    /// </summary>
    bool hasHit;
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetPlayer(Character player)
    {
        this.player = player;
        collider.enabled = true;
        // A zero time skips that timer, so the object is never destroyed by itself, or its
        // collider stays enabled until destruction.
        if (selfDestroyTime > 0.0f)
            StartCoroutine(SelfDestroy(selfDestroyTime));
        if (hitEnableTime > 0.0f)
            StartCoroutine(HitDisable(hitEnableTime));
        hasHit = false;
        if(UIManager.instance.GetCurrentPage != UIMain.UIPage.page_Main && sound != null)
        {
            SoundManager.instance.PlayEffectSound(sound);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
       
        if (player != null && player.tag != collision.gameObject.tag)
        {
            //play에게 충돌    
            if (collision.gameObject.tag == "PlayerBlue" || collision.gameObject.tag == "PlayerRed")
            {
                if (hasHit == true)
                {
                    Debug.Log("hit 2222 " + hasHit.ToString());
                    return;
                }
                hasHit = true;
                PlayAttackInfo attackInfo = new PlayAttackInfo();
                attackInfo.hitObject = collision.gameObject;
                attackInfo.hitInfo.hitPoint = gameObject.transform.position;
                attackInfo.hitInfo.impactType = impactType;
                attackInfo.hitInfo.impactPower = impactPower;
                player.AttackPlayer(attackInfo);
            }       
        }
    }

    IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Destroyed rather than pooled, since WeaponExplosionTrigger creates each one with
        // Instantiate.
        Destroy(gameObject);
    }

    IEnumerator HitDisable(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        collider.enabled = false;
    }
}
