/*
 * Training dummy for a lobby stage that takes hits, loses HP and, at zero, freezes in place, asks
 * its LobbyCharacterStage for a reward and respawns. InitInfo has to run first, because it sets
 * the stage, the HP and the model that Attacked and Update use. Update runs respawning as two
 * one-second phases keyed on respawnState. Collisions with tagged walls and ground push the body
 * back with a fixed force of 100, so it keeps bouncing around its slot.
 */
using UnityEngine;

public class LobbyCharacterEnemy : Character
{
	LobbyCharacterStage stage;
	bool die;

	float initHP;
	float currentHP;
	float respawnCheckTime;
	/// <summary>
	/// 0 means alive, 1 means dead with the model still shown, and 2 means hidden and waiting to
	/// reappear; respawnCheckTime counts seconds within the current phase.
	/// </summary>
	int respawnState;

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
	#region Game Event
	void OnDisable()
	{
		// A dummy disabled while in phase 1 hides its model at once; the state stays 1, so the
		// countdown resumes when the object is enabled again.
		if (respawnState == 1) {
			PlayerPrefab.SetActive (false);
		}
	}
	#endregion
	// Update is called once per frame
	protected void Update ()
	{
		base.Update();

		if (gameObject.activeInHierarchy == false)
			return;

		// One second after death the model is hidden, and one second later it returns, so a full
		// respawn takes about two seconds.
		if (respawnState == 1) {
			respawnCheckTime += Time.deltaTime;

			if (respawnCheckTime >= 1f) {
				PlayerPrefab.SetActive (false);
				respawnState = 2;
				respawnCheckTime = 0f;
			}
		} else if (respawnState == 2) {
			respawnCheckTime += Time.deltaTime;

			if (respawnCheckTime >= 1f) {
				// Zeroing both velocities and clearing the freeze set in Attacked lets the body
				// restart from rest before HP is refilled and a downward push is applied.
				GetComponent<Rigidbody2D> ().velocity = Vector3.zero;
				GetComponent<Rigidbody2D> ().angularVelocity = 0f;
				GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.None;

				PlayerPrefab.SetActive (true);
				die = false;

				currentHP = initHP;

				GetComponent<Rigidbody2D> ().AddForce (new Vector2(0f, -100f));
				PlayerPrefab.GetComponent<NinjaAnimation>().Play((int)NinjaAnimType.stand);
				respawnState = 0;
			}
		}
	}

	protected override void OnCollisionEnter2D(Collision2D collision)
	{
		if (PlayerPrefab != null) {
			// The left wall pushes along (0.707, 0.707) times 100, and the right wall mirrors x.
			// On ground the push follows Direction: -1 goes up and left, any other value up and
			// right.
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

	public void InitInfo(int ninjaIndex, float hp, LobbyCharacterStage stage)
	{
		this.stage = stage;

		// The model is created only on the first call, so ninjaIndex matters only once; later
		// calls just rebind the stage, reset HP and push the body down.
		if (PlayerPrefab == null) {
			GameObject ninja = MonoBehaviourSingleton<NinjaList>.instance.CreateLobbyEnemy(ninjaIndex);
			ninja.transform.SetParent(gameObject.transform);
			ninja.transform.localPosition = Vector3.zero;
			ninja.transform.localScale = Vector3.one;
			ninja.SetActive(true);

			PlayerPrefab = ninja;
			PlayerPrefab.SetActive(true);
			PlayerPrefab.GetComponent<NinjaAnimation> ().ChangeAnimation (currentAnimIndex, PlayerPrefab.GetComponent<NinjaAnimation> ().GetAnimCurrentTime (currentAnimIndex));
		}

		die = false;
		initHP = hp;
		currentHP = initHP;

		GetComponent<Rigidbody2D> ().AddForce (new Vector2(0f, -100f));
	}
	#endregion
	#region virtual
	protected override void PlayJumpAnim(int dir)
	{
		PlayerPrefab.GetComponent<NinjaAnimation>().Play((int)NinjaAnimType.jump);
	}

	public override void Attacked(GameObject attackPlayer, float damage, PlayHitInfo hitInfo)
	{
		if (die)
			return;
		
		// The hit effect spawns even for zero damage, but only positive damage plays the hit clip,
		// lowers HP and applies knockback.
		GameObject hit = MonoBehaviourSingleton<EffectManager>.instance.GetEffect (EffectManager.EffectType.Hit);
		hit.transform.SetParent (gameObject.transform.parent);
		hit.transform.position = hitInfo.hitPoint;

		if (damage > 0f) {
			PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.hit);

			currentHP -= damage;
			// With initHP 100, three hits of 40 leave 60, then 20, then -20, and the third hit
			// kills. The die flag then makes Attacked return early, so one death gives one reward.
			if (currentHP <= 0f) {
				// Freezing position and rotation holds the body where it died until phase 2 of
				// Update clears the constraints.
				GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;

				PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.die);
				die = true;
				stage.GetReward ();

				respawnState = 1;
				respawnCheckTime = 0f;
			}

			if (hitInfo.impactType == Weapon.ImpactType.CollisionReverse) {
				// CollisionReverse pushes straight away from the hit point. Horizontal does the
				// same with y zeroed, so a body at (2, 1) hit at (0, 0) is pushed along (1, 0)
				// times impactPower.
				Vector2 impactPower = gameObject.transform.position - hitInfo.hitPoint;
				impactPower.Normalize ();

				objectRigidbody2d.AddForce (impactPower * hitInfo.impactPower);
			} else if (hitInfo.impactType == Weapon.ImpactType.Bottom) {
				Vector2 impactPower = new Vector2 (0f, -1f);

				objectRigidbody2d.AddForce (impactPower * hitInfo.impactPower);
			} else if (hitInfo.impactType == Weapon.ImpactType.Up) {
				Vector2 impactPower = new Vector2 (0f, 1f);

				objectRigidbody2d.AddForce (impactPower * hitInfo.impactPower);
			} else if (hitInfo.impactType == Weapon.ImpactType.Horizontal) {
				Vector2 impactPower = gameObject.transform.position - hitInfo.hitPoint;
				impactPower.y = 0f;
				impactPower.Normalize ();

				objectRigidbody2d.AddForce (impactPower * hitInfo.impactPower);
			}
		}
	}
	#endregion

}
