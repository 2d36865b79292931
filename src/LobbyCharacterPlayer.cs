/*
 * AI-controlled training ninja that keeps attacking the stage's enemy. The first SetInfo call
 * creates the model, the weapon under it and an AICharacter; later calls only restart the AI's
 * attack. Damage comes from the weapon at the user's weapon level, and AttackPlayer passes it to
 * the target's Attacked. Bullets registered through AddWeaponBullet are returned to the pool when
 * the object is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyCharacterPlayer : Character
{
	List<GameObject> bulletList = new List<GameObject>();

	GameObject weapon;
	/// <summary>
	/// Stays 0 until SetInfo finds character info for the ninja, and keeps its last value when none
	/// is found.
	/// </summary>
	float Damage;

	void Awake()
	{
		base.Awake();

		GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
		objectRigidbody2d = GetComponent<Rigidbody2D>();
	}

	// Use this for initialization
	protected void Start ()
	{
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		base.Update();
	}

	protected override void OnCollisionEnter2D(Collision2D collision)
	{
		// Uses the same bounce rules as the enemy: diagonal pushes of 100 away from walls and, on
		// ground, a push set by Direction followed by the jump clip.
		if (PlayerPrefab != null) {
			if (collision.gameObject.tag == "WallLeft_Normal") {
				Vector3 impactPower = new Vector2 (1f, 1f);
				impactPower = impactPower.normalized;

				objectRigidbody2d.AddForce (impactPower * 100f);
			} else if (collision.gameObject.tag == "WallRight_Normal") {
				Vector3 impactPower = new Vector2 (-1f, 1f);
				impactPower = impactPower.normalized;

				objectRigidbody2d.AddForce (impactPower * 100f);
			} else if (collision.gameObject.tag == "Ground_Normal") {
				if (Direction == -1) {
					Vector3 impactPower = new Vector2 (-1f, 1f);
					impactPower = impactPower.normalized;

					objectRigidbody2d.AddForce (impactPower * 100f);
				} else {
					Vector3 impactPower = new Vector2 (1f, 1f);
					impactPower = impactPower.normalized;

					objectRigidbody2d.AddForce (impactPower * 100f);
				}
				PlayJumpAnim (1);
			}
		}
	}

	#region public
	public void SetInfo(int ninjaIndex, Character enemy)
	{
		if (PlayerPrefab == null) {
			GameObject ninja = MonoBehaviourSingleton<NinjaList>.instance.CreateNinja(ninjaIndex);
			ninja.transform.SetParent(gameObject.transform);
			ninja.transform.localPosition = Vector3.zero;
			ninja.transform.localScale = Vector3.one;
			ninja.SetActive(true);

			PlayerPrefab = ninja;
			PlayerPrefab.SetActive(true);
			PlayerPrefab.GetComponent<NinjaAnimation> ().ChangeAnimation (currentAnimIndex, PlayerPrefab.GetComponent<NinjaAnimation> ().GetAnimCurrentTime (currentAnimIndex));
			// The model's trail is switched off for the lobby.
			PlayerPrefab.GetComponent<NinjaProperty> ().SetTrailEnable (false);

			// The weapon hangs under the ninja model so it moves with it; the field keeps it for
			// IsAttackEnable, Attack and the damage lookup.
			GameObject weapon = MonoBehaviourSingleton<WeaponManager>.instance.CreateWeapon (ninjaIndex);
			weapon.transform.SetParent (ninja.transform);
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localScale = Vector3.one;
			weapon.GetComponent<Weapon> ().SetPlayerInfo (this);
			weapon.SetActive (true);
			this.weapon = weapon;

			// Reuses an existing AICharacter or adds one, then binds it to this character as the
			// blue player facing the given enemy.
			AICharacter aic = gameObject.GetComponent<AICharacter>();
			if (aic == null) {
				aic = gameObject.AddComponent<AICharacter>();
			}
			aic.enabled = true;

			bool useLaunchSkill = false;
			// The launch skill is enabled only when the weapon carries a WeaponThrow component.
			if (weapon.GetComponent<WeaponThrow> () != null) {
				useLaunchSkill = true;
			}

			aic.SetCharacter (this, GamePlayManager.PlayerID.blue, enemy);
			GetComponent<AICharacter>().SetInfo (ninjaIndex, 0, 6, useLaunchSkill);
			GetComponent<AICharacter> ().SetEnable (true);
		} else {
			// The model already exists, so only the AI's attack is restarted; the weapon and AI
			// settings from the first call stay unchanged.
			GetComponent<AICharacter> ().AttackStart ();
		}

		// Damage is recomputed on every call, so a new weapon level takes effect the next time a
		// character is set.
		UserCharacterInfo info = Immortal<UserDataManager>.instance.GetCharacterInfo (ninjaIndex);
		if (info != null) {
			Damage = weapon.GetComponent<Weapon> ().GetDamage (info.weaponLv);
		}

		GetComponent<Rigidbody2D> ().AddForce (new Vector2(0f, -100f));
	}
	#endregion
	#region virtual
	protected override void PlayJumpAnim(int dir)
	{
		if (PlayerPrefab != null) {
			PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.jump);
		}
	}

	public override bool IsAttackEnable()
	{
		if (weapon == null)
			return false;
		
		// Attacks are allowed only while the weapon's Animation is idle, and a missing weapon
		// blocks them entirely.
		return !weapon.GetComponent<Animation> ().isPlaying;
	}

	public override void Attack()
	{
		if (weapon != null && !weapon.GetComponent<Animation> ().isPlaying) {
			PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.attack);
			weapon.SetActive (true);

			// Stopping before playing restarts the weapon clip from its start.
			weapon.GetComponent<Animation> ().Stop ();
			weapon.GetComponent<Animation> ().Play ();
			weapon.GetComponent<Weapon> ().PlayStartSound ();
		}
	}

	public override void AttackFinish()
	{
	}

	public override void AttackPlayer(PlayAttackInfo attackInfo)
	{
		// Both factors are fixed at 1, so hitDamage is Damage truncated to int, for example 12.7
		// becomes 12.
		float skillFactor = 1f;
		float enemySkillFactor = 1f;
		int hitDamage = (int)(Damage * skillFactor * enemySkillFactor);

		attackInfo.hitObject.GetComponent<Character> ().Attacked (gameObject, hitDamage, attackInfo.hitInfo);
	}

	/// <summary>
	/// Left empty, so the training player never takes damage.
	/// </summary>
	public override void Attacked(GameObject attackPlayer, float damage, PlayHitInfo hitInfo)
	{
	}
	#endregion

	void OnDisable()
	{
		// Each tracked bullet goes back to the shared pool, and the list is cleared so nothing is
		// returned twice.
		for (int i = 0; i < bulletList.Count; i++) {
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem (bulletList [i]);
		}
		bulletList.Clear ();
	}

	public override void AddWeaponBullet(GameObject bullet)
	{
		bulletList.Add (bullet);
	}
}
