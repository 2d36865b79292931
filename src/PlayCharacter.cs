using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighter on a team base in a match. It plays its slot's characters in tag order, reports HP and
/// defeat to GamePlayManager, and is driven by the buttons or, when the match says so, by an
/// AICharacter.
/// </summary>
public class PlayCharacter : Character
{
	List<GameObject> bulletList = new List<GameObject>();
	HashSet<int> hitList = new HashSet<int>();

	GamePlayManager.PlayerID team;
	List<GamePlayCharacterInfo> characterList;
	GamePlayCharacterInfo info;
	int useCharacterCount;
	AICharacter ai;

	GameObject weapon;
	float Damage;
	int attackCount;
	/// <summary>
	/// True from SetStart until a defeat or GameEndReady; attacks, skills and damage need it.
	/// </summary>
	bool playEnable;
	float pauseTime;
	float skillWait;

	/// <summary>
	/// The skill applied from its getters while it lasts (ATField, Thorns, Decoy, DoubleJump).
	/// </summary>
	Skill buffSkill;
	float buffTime;
	float damageRate = 1f;
	float reflectDamage;
	float addDamage;

	public float InitHP { get; private set; }
	public float CurrentHP { get; private set; }
	/// <summary>
	/// Percent, 0 to 100.
	/// </summary>
	public float CurrentHPRatio { get { return CurrentHP / InitHP * 100f; } }

	// Update is called once per frame
	protected void Update ()
	{
		base.Update();

		if (pauseTime > 0f) {
			pauseTime -= Time.deltaTime;
			if (pauseTime <= 0f && playEnable) {
				objectRigidbody2d.constraints = RigidbodyConstraints2D.None;
			}
		}
		skillWait -= Time.deltaTime;

		if (buffSkill != null) {
			if (buffSkill is SkillDecoy) {
				((SkillDecoy)buffSkill).SetMoveEffect (transform.position);
			}
			buffTime -= Time.deltaTime;
			if (buffTime <= 0f) {
				ResetBuff ();
			}
		}
	}

	protected override void OnCollisionEnter2D(Collision2D collision)
	{
		base.OnCollisionEnter2D (collision);
		if (PlayerPrefab != null && (collision.gameObject.tag == "WallLeft_Normal" || collision.gameObject.tag == "WallRight_Normal")) {
			MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound (PlayerPrefab.GetComponent<NinjaSound> ().PlayerWallSND);
		}
	}

	#region public
	/// <summary>
	/// characters is the slot's tag order; aiControl hands the fighter to an AICharacter.
	/// </summary>
	public void SetInitInfo(GamePlayManager.PlayerID team, List<GamePlayCharacterInfo> characters, bool aiControl)
	{
		this.team = team;
		characterList = characters;
		useCharacterCount = 0;
		tag = team == GamePlayManager.PlayerID.blue ? "PlayerBlue" : "PlayerRed";

		ai = null;
		if (aiControl) {
			ai = GetComponent<AICharacter> ();
			if (ai == null) {
				ai = gameObject.AddComponent<AICharacter> ();
			}
		}
	}

	/// <summary>
	/// Shows the fighter held at pos until SetStart. reset builds the current tag character afresh
	/// with full HP; otherwise the fighter keeps its HP.
	/// </summary>
	public void SetReady(Vector3 pos, bool reset)
	{
		gameObject.SetActive (true);
		transform.position = pos;
		objectRigidbody2d.constraints = RigidbodyConstraints2D.FreezePosition;
		objectRigidbody2d.velocity = Vector2.zero;
		playEnable = false;
		pauseTime = 0f;
		hitList.Clear ();
		ResetBuff ();
		ReturnBullet ();
		if (reset) {
			ReadyCharacter ();
		}
		MonoBehaviourSingleton<GamePlayManager>.instance.SetHPUI (team);
	}

	public void SetStart(float startSpeed)
	{
		objectRigidbody2d.constraints = RigidbodyConstraints2D.None;
		// Blue starts on the left and red on the right, so each sets off toward the other.
		objectRigidbody2d.velocity = new Vector2 (team == GamePlayManager.PlayerID.blue ? startSpeed : -startSpeed, 0f);
		playEnable = true;
		if (ai != null) {
			ai.SetEnable (true);
		}
	}

	public void SetHP(float ratio)
	{
		CurrentHP = InitHP * ratio;
		MonoBehaviourSingleton<GamePlayManager>.instance.SetHPUI (team);
	}

	public bool ReadyNextCharacter()
	{
		if (useCharacterCount + 1 >= characterList.Count)
			return false;
		useCharacterCount++;
		return true;
	}

	public int GetUseCharacterCount()
	{
		return useCharacterCount;
	}

	public int GetTotalCharacterCount()
	{
		return characterList.Count;
	}

	/// <summary>
	/// The round is decided: no more attacks, skills or damage on either side.
	/// </summary>
	public void GameEndReady(bool win)
	{
		playEnable = false;
		if (ai != null) {
			ai.SetEnable (false);
		}
	}

	/// <summary>
	/// The defeated fighter reports the end of the round.
	/// </summary>
	public void GameEnd()
	{
		if (CurrentHP <= 0f) {
			MonoBehaviourSingleton<GamePlayManager>.instance.GameEnd (this, team);
		}
	}

	public void Clear()
	{
		ReturnBullet ();
		ReturnCharacter ();
		if (ai != null) {
			ai.SetEnable (false);
		}
		gameObject.SetActive (false);
	}

	/// <summary>
	/// A hit by one of this fighter's Fart, FireRing or Mine items.
	/// </summary>
	public void SkillApply(Skill skill, GameObject target)
	{
		float damage;
		if (skill is SkillFart) {
			damage = ((SkillFart)skill).GetDamage (info.skillLv);
		} else if (skill is SkillFireRing) {
			damage = ((SkillFireRing)skill).GetDamage (info.skillLv);
		} else {
			damage = ((SkillMine)skill).GetDamage (info.skillLv);
		}
		PlayHitInfo hitInfo;
		hitInfo.hitPoint = skill.transform.position;
		hitInfo.impactType = skill.GetImpactType;
		hitInfo.impactPower = skill.GetImpactPower;
		target.GetComponent<Character> ().Attacked (gameObject, damage, hitInfo);
		MonoBehaviourSingleton<GamePlayManager>.instance.AttackPlayer ();
	}

	/// <summary>
	/// Holds the fighter in place, without control, for time seconds.
	/// </summary>
	public void SetPause(float time)
	{
		pauseTime = time;
		if (time > 0f) {
			objectRigidbody2d.constraints = RigidbodyConstraints2D.FreezePosition;
		}
	}

	public void SetForce(Vector3 force)
	{
		objectRigidbody2d.AddForce (force);
	}
	#endregion

	/// <summary>
	/// Builds the current tag character: model, weapon, HP, skill and AI.
	/// </summary>
	void ReadyCharacter()
	{
		ReturnCharacter ();
		info = characterList [useCharacterCount];

		PlayerPrefab = MonoBehaviourSingleton<NinjaList>.instance.GetNinja (info.characterNo);
		PlayerPrefab.transform.SetParent (transform);
		PlayerPrefab.transform.localPosition = Vector3.zero;
		PlayerPrefab.transform.localScale = Vector3.one;
		PlayerPrefab.GetComponent<NinjaProperty> ().SetTrailEnable (true);
		PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.stand);

		weapon = MonoBehaviourSingleton<WeaponManager>.instance.CreateWeapon (info.weaponNo);
		weapon.transform.SetParent (PlayerPrefab.transform);
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localScale = Vector3.one;
		weapon.GetComponent<Weapon> ().SetPlayerInfo (this);
		// Hidden until a swing, so each swing's OnEnable takes a new attack count.
		weapon.SetActive (false);
		Damage = weapon.GetComponent<Weapon> ().GetDamage (info.weaponLv);

		InitHP = MonoBehaviourSingleton<NinjaList>.instance.GetNinjaHP (info.characterNo, info.lv);
		CurrentHP = InitHP;
		skillWait = 0f;

		if (ai != null) {
			// Only throwing weapons let the AI use its launch skill.
			ai.SetCharacter (this, team);
			ai.SetInfo (info.characterNo, info.skillNo, info.aiLv, weapon.GetComponent<WeaponThrow> () != null);
			ai.SetEnable (false);
		}
	}

	void ReturnCharacter()
	{
		if (PlayerPrefab != null) {
			Destroy (weapon);
			MonoBehaviourSingleton<NinjaList>.instance.ReturnNinja (PlayerPrefab);
			PlayerPrefab = null;
		}
	}

	/// <summary>
	/// Bullets that already went back to the pool on a hit or a wall are left there.
	/// </summary>
	void ReturnBullet()
	{
		for (int i = 0; i < bulletList.Count; i++) {
			if (bulletList [i].activeSelf) {
				MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem (bulletList [i]);
			}
		}
		bulletList.Clear ();
	}

	void SetBuff(Skill skill, float time)
	{
		ResetBuff ();
		buffSkill = skill;
		buffTime = time;
	}

	/// <summary>
	/// A skill item the round's FreeAllocList already took back is inactive and left alone.
	/// </summary>
	void ResetBuff()
	{
		if (buffSkill != null && buffSkill.gameObject.activeSelf) {
			buffSkill.Destroy ();
		}
		buffSkill = null;
		damageRate = 1f;
		reflectDamage = 0f;
		addDamage = 0f;
	}

	#region virtual
	protected override void PlayJumpAnim(int dir)
	{
		PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.jump);
		MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound (PlayerPrefab.GetComponent<NinjaSound> ().PlayerJumpSND);
	}

	public override bool IsAttackEnable()
	{
		// The last swing must have finished, which limits the attack rate.
		return playEnable && pauseTime <= 0f && !weapon.GetComponent<Animation> ().isPlaying;
	}

	public override void Attack()
	{
		if (IsAttackEnable ()) {
			PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.attack);
			weapon.SetActive (true);

			// Stopping first restarts the swing from the beginning.
			weapon.GetComponent<Animation> ().Stop ();
			weapon.GetComponent<Animation> ().Play ();
			weapon.GetComponent<Weapon> ().PlayStartSound ();
		}
	}

	/// <summary>
	/// Each attack count may hit once.
	/// </summary>
	public override bool CheckAttackAvailable(int attackCount)
	{
		return playEnable && hitList.Add (attackCount);
	}

	public override int AllocAttackCount()
	{
		return ++attackCount;
	}

	public override void AttackPlayer(PlayAttackInfo attackInfo)
	{
		int hitDamage = (int)(Damage + addDamage);

		attackInfo.hitObject.GetComponent<Character> ().Attacked (gameObject, hitDamage, attackInfo.hitInfo);
		MonoBehaviourSingleton<GamePlayManager>.instance.AttackPlayer ();
	}

	/// <summary>
	/// attackPlayer is null for obstacles and reflected damage.
	/// </summary>
	public override void Attacked(GameObject attackPlayer, float damage, PlayHitInfo hitInfo)
	{
		// No damage before the start, after a defeat or once the round is decided.
		if (!playEnable)
			return;

		GameObject hitEffect = MonoBehaviourSingleton<EffectManager>.instance.GetEffect (EffectManager.EffectType.Hit);
		hitEffect.transform.position = hitInfo.hitPoint;

		CurrentHP -= damage * damageRate;
		if (CurrentHP <= 0f) {
			CurrentHP = 0f;
			playEnable = false;
			if (ai != null) {
				ai.SetEnable (false);
			}
			// The fallen fighter stays where it was hit.
			objectRigidbody2d.constraints = RigidbodyConstraints2D.FreezePosition;
			PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.die);
		} else {
			PlayerPrefab.GetComponent<NinjaAnimation> ().Play ((int)NinjaAnimType.hit);

			Vector2 impactPower = Vector2.zero;
			if (hitInfo.impactType == Weapon.ImpactType.CollisionReverse) {
				impactPower = transform.position - hitInfo.hitPoint;
			} else if (hitInfo.impactType == Weapon.ImpactType.Up) {
				impactPower = new Vector2 (0f, 1f);
			} else if (hitInfo.impactType == Weapon.ImpactType.Bottom) {
				impactPower = new Vector2 (0f, -1f);
			} else if (hitInfo.impactType == Weapon.ImpactType.Horizontal) {
				impactPower = new Vector2 (transform.position.x - hitInfo.hitPoint.x, 0f);
			}
			objectRigidbody2d.AddForce (impactPower.normalized * hitInfo.impactPower);
		}
		MonoBehaviourSingleton<GamePlayManager>.instance.SetHPUI (team);

		if (!playEnable) {
			// Multi-battle fighters fall one at a time; the other modes slow down before the round
			// ends through GameEndReady and GameEnd.
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode () == GameManager.GameMode.Mode_MultiBattle) {
				MonoBehaviourSingleton<GamePlayManager>.instance.GameEnd (this, team);
			} else {
				MonoBehaviourSingleton<GamePlayManager>.instance.AttackPlayerFinish (team);
			}
		} else if (reflectDamage > 0f && attackPlayer != null) {
			attackPlayer.GetComponent<Character> ().Attacked (null, reflectDamage, hitInfo);
		}
	}

	public override bool IsSkillEnable()
	{
		// Without a skill this stays false, so the AI's zero skill term asks in vain.
		return playEnable && pauseTime <= 0f && info.skillNo > 0 && skillWait <= 0f;
	}

	/// <summary>
	/// ChainHook and Force take the enemy, Fart, FireRing and Mine run themselves, and the rest are
	/// applied here from their getters.
	/// </summary>
	public override void UseSkill()
	{
		SkillType type = (SkillType)info.skillNo;
		int lv = info.skillLv;
		GameObject item = MonoBehaviourSingleton<SkillManager>.instance.CreateSkillItem (type);
		Skill skill = item.GetComponent<Skill> ();
		skill.SetPlayerInfo (this, lv);
		skillWait = skill.GetCoolTime;
		// Mines and the decoy's afterimage stay where they were cast; the rest move with the fighter.
		item.transform.SetParent (type == SkillType.MINE || type == SkillType.DECOY ? transform.parent : transform);
		item.transform.position = transform.position;
		PlayCharacter enemy = MonoBehaviourSingleton<GamePlayManager>.instance.GetEnemy (this, team);

		switch (type) {
		case SkillType.CHAINHOOK:
			((SkillChainHook)skill).RunSkill (lv, this, enemy);
			break;
		case SkillType.FORCE:
			((SkillForce)skill).RunSkill (lv, this, enemy);
			break;
		case SkillType.FART:
			((SkillFart)skill).RunSkill (lv, this);
			break;
		case SkillType.FIRERING:
			((SkillFireRing)skill).RunSkill ();
			break;
		case SkillType.MINE:
			((SkillMine)skill).RunSkill ();
			break;
		case SkillType.MAGNETIC:
			// Pulls the enemy toward the caster once.
			enemy.SetForce ((transform.position - enemy.transform.position).normalized * ((SkillMagnetic)skill).GetPower (lv));
			((SkillMagnetic)skill).Destroy ();
			break;
		case SkillType.ATFIELD:
			// GetReduce is the percent of each hit taken away.
			SetBuff (skill, ((SkillATField)skill).GetDuration (lv));
			damageRate = 1f - ((SkillATField)skill).GetReduce (lv) * 0.01f;
			break;
		case SkillType.THORNS:
			SetBuff (skill, ((SkillThorns)skill).GetDuration (lv));
			reflectDamage = ((SkillThorns)skill).GetDamage (lv);
			break;
		case SkillType.DECOY:
			// Hits land on the afterimage left behind, which strikes back.
			SetBuff (skill, ((SkillDecoy)skill).GetDuration (lv));
			damageRate = 0f;
			reflectDamage = ((SkillDecoy)skill).GetDamage (lv);
			break;
		case SkillType.DOUBLEJUMP:
			// A second jump in the air, with the skill's damage added to each hit while it lasts.
			SetBuff (skill, ((SkillDoubleJump)skill).GetDuration (lv));
			addDamage = ((SkillDoubleJump)skill).GetDamage (lv);
			objectRigidbody2d.AddForce (new Vector2 (0f, 100f));
			PlayJumpAnim (1);
			break;
		}
	}

	public override void AddWeaponBullet(GameObject bullet)
	{
		bulletList.Add (bullet);
	}
	#endregion
}
