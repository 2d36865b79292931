/*
 * One training slot in the lobby. From the table row and user data it decides whether the slot is
 * locked, empty or occupied, then sets up the player and enemy pair. Enemy kills become saved gold
 * or gems through GetReward. HarvestReward flies reward icons to the UI counters and credits the
 * total when the last icon lands. The pending fields hold the unpaid total so that disabling the
 * slot mid-flight still credits it. Update keeps the slot's UI entry aligned with its screen
 * position every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LobbyCharacterStage : MonoBehaviour
{
	[SerializeField] LobbyCharacterPlayer	Player;
	[SerializeField] LobbyCharacterEnemy	Enemy;
	[SerializeField] SpriteRenderer			BG;
	[SerializeField] Color normal;
	[SerializeField] Color empty;
	[SerializeField] Color locked;

	int stageIndex;
	TableLobbyStageTrainingInfo trainingInfo;

	/// <summary>
	/// Set by HarvestReward and zeroed by whichever credits them first, the last landing icon or
	/// OnDisable, so each harvest is credited once.
	/// </summary>
	int pendingGold;
	int pendingGem;

	List<GameObject> getItemList = new List<GameObject>();

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 screenPos = MonoBehaviourSingleton<GameManager>.instance.GetLobbyStageList.GetCamera.WorldToScreenPoint (transform.position);
		MonoBehaviourSingleton<UIManager>.instance.GetMainUI.GetStageList.UpdateUI (stageIndex, screenPos);
	}

	#region Event
	void OnEnable()
	{
		// Before the game is ready nothing is set up here, and InitInfo performs the first setup.
		if (MonoBehaviourSingleton<GameManager>.instance.InitReady == true) {
			SetInfo ();
		}
	}

	void OnDisable()
	{
		// Icons still flying are destroyed, and any pending totals are credited at once.
		for (int i = 0; i < getItemList.Count; i++) {
			Destroy (getItemList [i]);
		}
		getItemList.Clear ();

		if (pendingGold > 0) {
			Immortal<UserDataManager>.instance.AddGold (pendingGold);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (pendingGold);
			pendingGold = 0;
		}

		if (pendingGem > 0) {
			Immortal<UserDataManager>.instance.AddGem (pendingGem);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem (pendingGem);
			pendingGem = 0;
		}
	}
	#endregion
	#region public
	public void InitInfo(int slotNo)
	{
		this.stageIndex = slotNo;
		this.trainingInfo = MonoBehaviourSingleton<TableManager>.instance.GetLobbyStageTrainingInfo (stageIndex);

		SetInfo ();
	}

	void SetInfo()
	{
		if (trainingInfo == null)
			return;

		// The slot is locked while the rounds completed are fewer than the condition: at round 3
		// with condition 3, 2 < 3 means locked, and round 4 unlocks it.
		if (Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo () - 1 < trainingInfo.WorldBattleLvCondition) {
			BG.color = locked;
			Player.gameObject.SetActive (false);
			Enemy.gameObject.SetActive (false);
		} else {
			UserLobbyTrainingInfo info = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo (stageIndex);
			if (info != null) {
				BG.color = normal;
				SetCharacter (info.characterNo);
			} else {
				BG.color = empty;
				Player.gameObject.SetActive (false);
				Enemy.gameObject.SetActive (false);
			}
		}
	}

	public void SetCharacter(int characterNo)
	{
		// Both objects are activated before configuration, because OnEnable-driven setup and the
		// AI expect them live.
		Player.gameObject.SetActive (true);
		Enemy.gameObject.SetActive (true);

		Player.SetInfo (characterNo, Enemy);

		UserCharacterInfo info = Immortal<UserDataManager>.instance.GetCharacterInfo (characterNo);

		int level = info.lv;
		// Enemy HP is the ninja's HP at the player's character level times the table factor, so
		// 200 HP with EnemyHP 1.5 gives 300. The enemy model is always index 1.
		float hp = MonoBehaviourSingleton<NinjaList>.instance.GetNinjaHP (characterNo, level);

		Enemy.InitInfo (1, hp * trainingInfo.EnemyHP, this);
	}

	public void GetReward()
	{
		RewardType type = RewardType.gold;
		int amount = 0;

		// Random.Range with ints excludes the upper bound, so GemProb 10 matches rolls 0 to 9, a
		// 10% chance. The +1 makes the max inclusive, so min 5 and max 10 give 5 to 10.
		if (UnityEngine.Random.Range (0, 100) < trainingInfo.GemProb) {
			type = RewardType.gem;
			amount = UnityEngine.Random.Range (trainingInfo.RewardGemMin, trainingInfo.RewardGemMax + 1);
		} else {
			amount = UnityEngine.Random.Range (trainingInfo.RewardGoldMin, trainingInfo.RewardGoldMax + 1);
		}

		if (type == RewardType.gem) {
			// The amount is saved per stage and capped at the type's maximum, and the message
			// reports stage, type and rolled amount to the UI.
			Immortal<UserDataManager>.instance.AddLobbyTrainingSaveAmount (stageIndex, type, amount, trainingInfo.MaxSaveGemAmount);
		} else if (type == RewardType.gold) {
			Immortal<UserDataManager>.instance.AddLobbyTrainingSaveAmount (stageIndex, type, amount, trainingInfo.MaxSaveGoldAmount);
		}

		UIMessage message = new UIMessage ();
		message.messageID = UIMessageDefine.AddTrainingReward;
		message.param1 = stageIndex;
		message.param2 = (int)type;
		message.param3 = amount;
		Immortal<UIMessageProcess>.instance.ProcessMessage (message);
	}

	public void AccuireItem(RewardType reward, int amount, Vector3 startPos, GameObject target, System.Action finish)
	{
		// One icon is made per unit of amount, and finish runs once per landed icon, so callers
		// count the landings. Icons start after 0.3 s and are staggered by 0.05 s, so the third
		// leaves at 0.4 s.
		for (int i = 0; i < amount; i++) {
			GameObject prefab = null;
			if (reward == RewardType.gem) {
				prefab = MonoBehaviourSingleton<GameManager>.instance.GetLobbyStageList.rewardGemIcon01;
			} else if (reward == RewardType.gold) {
				prefab = MonoBehaviourSingleton<GameManager>.instance.GetLobbyStageList.rewardGoldIcon01;
			}

			GameObject item = Instantiate (prefab);
			item.transform.SetParent (MonoBehaviourSingleton<UIManager>.instance.transform);
			item.transform.localScale = Vector3.one;

			item.transform.position = startPos;
			// Physics is turned off so only the tween moves the icon.
			item.GetComponent<Rigidbody2D> ().simulated = false;

			getItemList.Add (item);

			StartCoroutine (ShowWait (0.3f + i * 0.05f, () =>
			{
				StartAttach (target, item, () => {
					if (finish != null) {
						finish.Invoke ();
					}
				});
			}));
		}
	}

	public void StartAttach(GameObject target, GameObject item, System.Action finish)
	{
		TweenCurvePosition tween = item.GetComponent<TweenCurvePosition>();
		// curveSpeed is set only when the tween is newly added; a reused tween keeps its speed.
		if (tween == null) {
			tween = item.AddComponent<TweenCurvePosition>();
			tween.curveSpeed = 2f;
		}
		tween.SetTarget (item.transform);
		tween.From = item.transform.position;
		tween.To = target.transform.position;
		tween.Play(true);

		// On arrival the icon leaves the tracking list, so OnDisable won't destroy it twice, and
		// is destroyed before finish runs.
		tween.SetStopCallback(() => {
			getItemList.Remove(item);
			Destroy(item);
			finish();
		});
	}

	IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds (time);

		callback();
	}

	public void HarvestReward(int isDouble)
	{
		UserLobbyTrainingInfo info = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo (stageIndex);

		if (info != null) {
			if (info.saveGoldAmount > 0) {
				int amount = info.saveGoldAmount;
				// Each gold icon stands for 10% of the cap: with a cap of 1000 and 350 saved, 350
				// / 100 gives 3 icons. Doubling gives 7 icons and multiplies the amount by the
				// config factor.
				int attachAmount = (int)(amount / (trainingInfo.MaxSaveGoldAmount * 0.1f));

				if (isDouble == 1) {
					attachAmount = (int)((amount * 2f) / (trainingInfo.MaxSaveGoldAmount * 0.1f));
					amount *= MonoBehaviourSingleton<GameConfig>.instance.GetTrainingAdsRewardGold;
				}

				// A small saving still flies at least one icon, so the countdown reaches zero and
				// the gold is credited.
				if (attachAmount == 0)
					attachAmount = 1;

				pendingGold = amount;
				AccuireItem (RewardType.gold, attachAmount,
					MonoBehaviourSingleton<UIManager>.instance.GetMainUI.GetStageList.GetRewardStorageUIPOS(stageIndex),
					MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetIconGold(), 
					() => {
						// The total is credited only when the last icon lands, and pendingGold is
						// cleared first so OnDisable can't pay it again.
						attachAmount--;
						if (attachAmount == 0) {
							pendingGold = 0;
							Immortal<UserDataManager>.instance.AddGold (amount);
							MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold (amount);
						}
					});
			}

			if (info.saveGemAmount > 0) {
				int amount = info.saveGemAmount;

				if (isDouble == 1) {
					amount *= MonoBehaviourSingleton<GameConfig>.instance.GetTrainingAdsRewardGem;
				}

				// Gems fly one icon per gem.
				int attachAmount = amount;

				pendingGem = amount;
				AccuireItem (RewardType.gem, attachAmount,
					MonoBehaviourSingleton<UIManager>.instance.GetMainUI.GetStageList.GetRewardStorageUIPOS(stageIndex),
					MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetIconGem(), 
					() => {
						attachAmount--;
						if (attachAmount == 0) {
							pendingGem = 0;
							Immortal<UserDataManager>.instance.AddGem (amount);
							MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem (amount);
						}
					});
			}

			// The saved amounts are reset right away, before any icon lands; the pending fields
			// carry the unpaid totals until then.
			Immortal<UserDataManager>.instance.ResetLobbyTrainingAmount (stageIndex);
		}
	}
	#endregion
}
