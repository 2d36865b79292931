/*
 * Runs one match between a blue team and a red team of PlayCharacter objects, from setup through
 * rounds to the reward screen. InitPlay fills the character lists and sets up the stage, and
 * PlayStart runs a countdown into the play state. After that, character callbacks drive each
 * round: AttackPlayerFinish slows time and then ends the fighters, and GameEnd starts
 * StartNextGame. That leads either to a revive offer or to PlayNextGame, which scores the round
 * and then resets for the next one or grants rewards and shows results. State is shared through
 * gameState, defeatTeamSide, the scores and three pairs of team lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayManager : MonoBehaviourSingleton<GamePlayManager>
{
	/// <summary>
	/// Read-only view of gameState. Other classes can poll it, but only this class's own methods
	/// change it.
	/// </summary>
	public GamePlayManager.GameState GetCurrentGameState
	{
		get
		{
			return this.gameState;
		}
	}

	public void SetPlayTestMode()
	{
		this.playTestMode = true;
	}

	/// <summary>
	/// Returns the time scale captured in Start, so LastDamageTimeStop can undo its slow motion.
	/// </summary>
	public float GetInitTimeScale()
	{
		return this.initTimeScale;
	}

	/// <summary>
	/// Fills the base lists from the direct children of each team root, in hierarchy order. Index 0
	/// of each list is the character that Attack, UseSkill, AttackPlayer and the tag/world-tour
	/// logic treat as that team's fighter. A child without a PlayCharacter adds a null entry.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < this.PlayerBlueBase.transform.childCount; i++)
		{
			this.PlayerBlueList.Add(this.PlayerBlueBase.transform.GetChild(i).GetComponent<PlayCharacter>());
		}
		for (int j = 0; j < this.PlayerRedBase.transform.childCount; j++)
		{
			this.PlayerRedList.Add(this.PlayerRedBase.transform.GetChild(j).GetComponent<PlayCharacter>());
		}
	}

	/// <summary>
	/// Captured in Start, not Awake, so any time scale set by other objects' Awake calls is already
	/// in effect.
	/// </summary>
	private void Start()
	{
		this.initTimeScale = Time.timeScale;
	}

	/// <summary>
	/// Per-frame checks that run only while a round is live. They are skipped during the countdown,
	/// between rounds and after the match ends.
	/// </summary>
	private void Update()
	{
		if (this.GetCurrentGameState == GamePlayManager.GameState.play)
		{
			// Compares each team's HP fraction in percentage points, using totals that only
			// SetHPUI refreshes. Example: blue 300/1000 = 0.3 and red 800/1000 = 0.8 give a gap of
			// 50, which is at least the default 40, so one item spawns. ItemDeployed then blocks
			// further spawns until the next PlayStart, ResetGame or ReviveGame.
			if (Mathf.Abs(this.currentBlueHP / this.totalBlueHP - this.currentRedHP / this.totalRedHP) * 100f >= this.HPItemRatio && !this.ItemDeployed)
			{
				this.ItemEnable();
				this.ItemDeployed = true;
			}
			// Tutorial only. While the attack step is unfinished, StartBattle is called on every
			// frame that the first two fighters stand strictly between 1 and 2 units apart.
			if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState && !MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.IsAttackTutorialFinish())
			{
				// A vector magnitude is never negative, so the Mathf.Abs calls below do not change
				// the value.
				float leadDistance = (this.PlayerBlueList[0].transform.position - this.PlayerRedList[0].transform.position).magnitude;
				if (Mathf.Abs(leadDistance) > 1f && Mathf.Abs(leadDistance) < 2f)
				{
					MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.StartBattle();
				}
			}
		}
	}

	/// <summary>
	/// Must run before PlayStart. It resets the scores and the revive counter for the whole match,
	/// not just one round. Every entry in characterListBlue and characterListRed must have a
	/// matching child under the team root, or the indexing into PlayerBlueList/PlayerRedList fails.
	/// </summary>
	public void InitPlay(GameMatchInfo matchInfo)
	{
		this.matchInfo = matchInfo;
		this.reviveOfferCount = 0;
		this.PlayerBlueScore = 0;
		this.PlayerRedScore = 0;
		this.PlayerBlueEnableList.Clear();
		this.PlayerRedEnableList.Clear();
		this.PlayerBlueActiveList.Clear();
		this.PlayerRedActiveList.Clear();
		// Each entry is initialised and added to both the enabled list, which is fixed for the
		// match, and the active list, which shrinks as characters fall in multi battle.
		for (int i = 0; i < matchInfo.characterListBlue.Count; i++)
		{
			// The blue side receives true only in multi battle. The red side instead receives the
			// match's AIEnemy flag.
			bool PVPMode = false;
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_MultiBattle)
			{
				PVPMode = true;
			}
			this.PlayerBlueList[i].SetInitInfo(GamePlayManager.PlayerID.blue, matchInfo.characterListBlue[i], PVPMode);
			this.PlayerBlueActiveList.Add(this.PlayerBlueList[i]);
			this.PlayerBlueEnableList.Add(this.PlayerBlueList[i]);
		}
		for (int j = 0; j < matchInfo.characterListRed.Count; j++)
		{
			this.PlayerRedList[j].SetInitInfo(GamePlayManager.PlayerID.red, matchInfo.characterListRed[j], matchInfo.AIEnemy);
			this.PlayerRedActiveList.Add(this.PlayerRedList[j]);
			this.PlayerRedEnableList.Add(this.PlayerRedList[j]);
		}
		// The HUD and both character panels are built from the first entry of each team, and
		// element [0][0] is the first character of that entry. An empty list here throws.
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.InitPlay(matchInfo.winCount, matchInfo.characterListBlue[0], matchInfo.characterListRed[0]);
		GamePlayCharacterInfo blueCharacterInfo = matchInfo.characterListBlue[0][0];
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetCharacterInfo(GamePlayManager.PlayerID.blue, blueCharacterInfo.characterNo, blueCharacterInfo.lv, blueCharacterInfo.weaponNo, blueCharacterInfo.weaponLv, blueCharacterInfo.skillNo, blueCharacterInfo.skillLv);
		GamePlayCharacterInfo redCharacterInfo = matchInfo.characterListRed[0][0];
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetCharacterInfo(GamePlayManager.PlayerID.red, redCharacterInfo.characterNo, redCharacterInfo.lv, redCharacterInfo.weaponNo, redCharacterInfo.weaponLv, redCharacterInfo.skillNo, redCharacterInfo.skillLv);
		this.startRecording = false;
		this.lastGameRound = false;
		// World tour marks the match as its last round from the start, so highlight recording can
		// begin in the first round once HP falls low enough.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			MonoBehaviourSingleton<SC_StageManager>.instance.SelectStage(matchInfo.stageNo);
			this.lastGameRound = true;
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_MultiBattle)
		{
			MonoBehaviourSingleton<SC_StageManager>.instance.SelectStageMultiBattle();
		}
		else
		{
			MonoBehaviourSingleton<SC_StageManager>.instance.SelectStage();
		}
		MonoBehaviourSingleton<CameraController>.instance.ResetPosition();
		// Stays ready until the countdown in WaitAndStart finishes. No HP, item or attack logic
		// runs before then.
		this.gameState = GamePlayManager.GameState.ready;
		if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStart_Tutorial");
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
		{
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStart_Mode_Battle");
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
		{
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStart_Mode_1on1");
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
		{
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStart_Mode_TagMatch");
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStart_Mode_WorldTour_" + matchInfo.selectRound);
			if (matchInfo.selectRound < Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo())
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStart_Mode_WorldTour_Retry_" + matchInfo.selectRound);
			}
		}
		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameStartAll");
		// The tutorial path creates a user key after the analytics events are logged.
		if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			MonoBehaviourSingleton<GameManager>.instance.CreateUserKey(false);
		}
	}

	/// <summary>
	/// Puts every enabled character at its team's start position, clears the item flag and starts
	/// the countdown coroutine. gameState only becomes play when that coroutine completes.
	/// </summary>
	public void PlayStart()
	{
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyGame();
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueEnableList[i].SetReady(this.PlayerBluePos, true);
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedEnableList[j].SetReady(this.PlayerRedPos, true);
		}
		this.ItemDeployed = false;
		// The coroutine timing below is fixed at 1 + 1 + 1 + 0.5 = 3.5 scaled seconds, whatever
		// value is passed here.
		base.StartCoroutine(this.WaitAndStart(3f));
		Debug.Log("ReadyToStart");
	}

	/// <summary>
	/// Shows 3, 2, 1 and FIGHT one second apart, playing the same clip each time. After another
	/// half second it clears the label, switches to play, and then launches the characters and the
	/// stage.
	/// </summary>
	private IEnumerator WaitAndStart(float waitTime)
	{
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetStartCount("3");
		base.gameObject.GetComponent<AudioSource>().PlayOneShot(this.StartCountSND);
		yield return new WaitForSeconds(1f);
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetStartCount("2");
		base.gameObject.GetComponent<AudioSource>().PlayOneShot(this.StartCountSND);
		yield return new WaitForSeconds(1f);
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetStartCount("1");
		base.gameObject.GetComponent<AudioSource>().PlayOneShot(this.StartCountSND);
		yield return new WaitForSeconds(1f);
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetStartCount("FIGHT");
		base.gameObject.GetComponent<AudioSource>().PlayOneShot(this.StartCountSND);
		yield return new WaitForSeconds(0.5f);
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetStartCount("");
		// The state is set before SetStart, so a hit landing on the first frame already sees the
		// play state in AttackPlayer and AttackPlayerFinish.
		this.gameState = GamePlayManager.GameState.play;
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueEnableList[i].SetStart(this.startSpeed);
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedEnableList[j].SetStart(this.startSpeed);
		}
		MonoBehaviourSingleton<SC_StageManager>.instance.StartGame();
		Debug.Log("start");
		yield break;
	}

	/// <summary>
	/// Starts the next round straight away, with no countdown. It restores every enabled character
	/// to the active lists, because multi battle removes fallen characters from them, then
	/// repositions everyone and restarts the stage, camera, HUD and skills.
	/// </summary>
	private void ResetGame()
	{
		this.gameState = GamePlayManager.GameState.play;
		this.ItemDeployed = false;
		this.PlayerBlueActiveList.Clear();
		this.PlayerRedActiveList.Clear();
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueActiveList.Add(this.PlayerBlueEnableList[i]);
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedActiveList.Add(this.PlayerRedEnableList[j]);
		}
		// In tag match the second SetReady argument is true only for the side that lost the
		// previous round, whose fighter has just been swapped by ReadyNextCharacter. The winning
		// side gets false.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
		{
			if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
			{
				for (int k = 0; k < this.PlayerBlueEnableList.Count; k++)
				{
					this.PlayerBlueEnableList[k].SetReady(this.PlayerBluePos, true);
				}
				for (int l = 0; l < this.PlayerRedEnableList.Count; l++)
				{
					this.PlayerRedEnableList[l].SetReady(this.PlayerRedPos, false);
				}
			}
			else
			{
				for (int m = 0; m < this.PlayerBlueEnableList.Count; m++)
				{
					this.PlayerBlueEnableList[m].SetReady(this.PlayerBluePos, false);
				}
				for (int n = 0; n < this.PlayerRedEnableList.Count; n++)
				{
					this.PlayerRedEnableList[n].SetReady(this.PlayerRedPos, true);
				}
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			// World tour repositions both sides with true and keeps the stage chosen in InitPlay.
			// The other modes reselect a stage below.
			for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
			{
				this.PlayerBlueEnableList[i].SetReady(this.PlayerBluePos, true);
			}
			for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
			{
				this.PlayerRedEnableList[j].SetReady(this.PlayerRedPos, true);
			}
		}
		else
		{
			for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
			{
				this.PlayerBlueEnableList[i].SetReady(this.PlayerBluePos, true);
			}
			for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
			{
				this.PlayerRedEnableList[j].SetReady(this.PlayerRedPos, true);
			}
			// Multi battle uses its own stage selection. Every other mode uses the default
			// selection.
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_MultiBattle)
			{
				MonoBehaviourSingleton<SC_StageManager>.instance.SelectStageMultiBattle();
			}
			else
			{
				MonoBehaviourSingleton<SC_StageManager>.instance.SelectStage();
			}
		}
		// Launch happens only after all characters are repositioned, so nobody starts moving from
		// an old position.
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueEnableList[i].SetStart(this.startSpeed);
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedEnableList[j].SetStart(this.startSpeed);
		}
		MonoBehaviourSingleton<CameraController>.instance.ResetPosition();
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyGame();
		MonoBehaviourSingleton<SC_StageManager>.instance.StartGame();
		// Freeing the skill allocations last clears effects from the finished round.
		MonoBehaviourSingleton<SkillManager>.instance.FreeAllocList();
	}

	/// <summary>
	/// Reached only when the revive popup reports 1. Blue restarts at 0.75 of whatever scale SetHP
	/// uses, and red is re-readied with false. The active lists, scores and the stage are left as
	/// they were, so the same round continues rather than a new round being counted.
	/// </summary>
	private void ReviveGame()
	{
		this.gameState = GamePlayManager.GameState.play;
		this.ItemDeployed = false;
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueEnableList[i].SetReady(this.PlayerBluePos, true);
			this.PlayerBlueEnableList[i].SetHP(0.75f);
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedEnableList[j].SetReady(this.PlayerRedPos, false);
		}
		for (int k = 0; k < this.PlayerBlueEnableList.Count; k++)
		{
			this.PlayerBlueEnableList[k].SetStart(this.startSpeed);
		}
		for (int l = 0; l < this.PlayerRedEnableList.Count; l++)
		{
			this.PlayerRedEnableList[l].SetStart(this.startSpeed);
		}
		MonoBehaviourSingleton<CameraController>.instance.ResetPosition();
		MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyGame();
		MonoBehaviourSingleton<SC_StageManager>.instance.StartGame();
		MonoBehaviourSingleton<SkillManager>.instance.FreeAllocList();
	}

	/// <summary>
	/// Called when a character is defeated. The state checks make repeat calls harmless: once a
	/// round has moved to next or end, later defeats in the same exchange are ignored until the
	/// state returns to play.
	/// </summary>
	public void GameEnd(PlayCharacter character, GamePlayManager.PlayerID defeatPlayerID)
	{
		if (this.gameState == GamePlayManager.GameState.end)
		{
			return;
		}
		if (this.gameState == GamePlayManager.GameState.next)
		{
			return;
		}
		// In multi battle a defeat only removes that character. The round ends only when one
		// team's active list is empty. The character is taken from the blue list first, and from
		// the red list only if it was not on blue.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_MultiBattle)
		{
			if (!this.PlayerBlueActiveList.Remove(character))
			{
				this.PlayerRedActiveList.Remove(character);
			}
			// defeatTeamSide comes from the caller's argument, not from which list emptied. The
			// two must agree for scoring to be correct.
			if (this.PlayerBlueActiveList.Count == 0)
			{
				this.gameState = GamePlayManager.GameState.next;
				this.defeatTeamSide = defeatPlayerID;
				base.StartCoroutine(this.StartNextGame());
			}
			else if (this.PlayerRedActiveList.Count == 0)
			{
				this.gameState = GamePlayManager.GameState.next;
				this.defeatTeamSide = defeatPlayerID;
				base.StartCoroutine(this.StartNextGame());
			}
			else
			{
				// A fallen character who is not the last on their team is hidden after 2 seconds
				// while the fight goes on.
				base.StartCoroutine(this.ShowWait(2f, delegate()
				{
					character.gameObject.SetActive(false);
				}));
			}
		}
		else
		{
			// In every other mode any single defeat ends the round.
			this.gameState = GamePlayManager.GameState.next;
			this.defeatTeamSide = defeatPlayerID;
			base.StartCoroutine(this.StartNextGame());
		}
	}

	/// <summary>
	/// Stops an active recording after 0.4 s and records in the result whether a clip exists. After
	/// another 0.6 s it either offers a revive or moves on to scoring.
	/// </summary>
	private IEnumerator StartNextGame()
	{
		yield return new WaitForSeconds(0.4f);
		// Cleared on every round end, so a result only reports a recording if one was running at
		// the end of the final round.
		this.gameResultInfo.recording = false;
		if (this.startRecording)
		{
			MonoBehaviourSingleton<MegacoolHighscore>.instance.StopRecording();
			this.startRecording = false;
			this.gameResultInfo.recording = true;
		}
		yield return new WaitForSeconds(0.6f);
		// Revives are never offered in 1on1 or multi battle.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() != GameManager.GameMode.Mode_1on1 && MonoBehaviourSingleton<GameManager>.instance.GetGameMode() != GameManager.GameMode.Mode_MultiBattle)
		{
			// Offered only when blue lost, fewer than two offers have been made this match and the
			// device has some network connection. reviveOfferCount is reset only in InitPlay, so a
			// match can offer at most two revives, with indexes 0 and 1.
			if (this.defeatTeamSide == GamePlayManager.PlayerID.blue && this.reviveOfferCount < 2 && Application.internetReachability != NetworkReachability.NotReachable)
			{
				this.showAdsFlag = false;
				UIPlay playUI = MonoBehaviourSingleton<UIManager>.instance.GetPlayUI;
				// The popup receives the index before the increment: the first offer passes 0, the
				// second passes 1.
				int offerIndex = this.reviveOfferCount;
				this.reviveOfferCount = offerIndex + 1;
				playUI.OpenPopupRevive(offerIndex, delegate(int result)
				{
					this.ContinueGame(result);
				});
			}
			else
			{
				base.StartCoroutine(this.PlayNextGame());
			}
		}
		else
		{
			base.StartCoroutine(this.PlayNextGame());
		}
		yield break;
	}

	/// <summary>
	/// Popup callback. A result of 1 revives the player; any other value resolves the round
	/// normally through PlayNextGame.
	/// </summary>
	private void ContinueGame(int result)
	{
		if (result == 1)
		{
			this.ReviveGame();
		}
		else
		{
			base.StartCoroutine(this.PlayNextGame());
		}
	}

	/// <summary>
	/// Runs the callback after a delay in scaled time, so it lasts longer while slow motion is
	/// active.
	/// </summary>
	private IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
		yield break;
	}

	/// <summary>
	/// Scores the finished round, updates the HUD and decides whether the match has ended. After a
	/// 2 second pause (plus 2 more if a rank reply is pending) it returns pooled items and then
	/// shows results or starts the next round through ResetGame.
	/// </summary>
	private IEnumerator PlayNextGame()
	{
		// Score-based modes give a point to the side that did not lose. The match ends when either
		// score exactly equals winCount. Example: with winCount 2, blue losing rounds 1 and 2
		// leaves red at 2, which ends the match.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle || MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
		{
			if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
			{
				this.PlayerRedScore++;
			}
			else if (this.defeatTeamSide == GamePlayManager.PlayerID.red)
			{
				this.PlayerBlueScore++;
			}
			if (this.PlayerBlueScore == this.matchInfo.winCount || this.PlayerRedScore == this.matchInfo.winCount)
			{
				this.gameState = GamePlayManager.GameState.end;
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.EndGame(this.defeatTeamSide, this.PlayerBlueScore, this.PlayerRedScore);
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
		{
			// Roster modes give no points. The losing side's first fighter moves on to its next
			// character, and the match ends when ReadyNextCharacter reports that none are left.
			bool hasNextCharacter = true;
			if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
			{
				hasNextCharacter = this.PlayerBlueList[0].ReadyNextCharacter();
			}
			else if (this.defeatTeamSide == GamePlayManager.PlayerID.red)
			{
				hasNextCharacter = this.PlayerRedList[0].ReadyNextCharacter();
			}
			if (!hasNextCharacter)
			{
				this.gameState = GamePlayManager.GameState.end;
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.EndGame(this.defeatTeamSide, this.PlayerBlueScore, this.PlayerRedScore);
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			bool hasNextCharacter = true;
			if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
			{
				hasNextCharacter = this.PlayerBlueList[0].ReadyNextCharacter();
			}
			else if (this.defeatTeamSide == GamePlayManager.PlayerID.red)
			{
				hasNextCharacter = this.PlayerRedList[0].ReadyNextCharacter();
			}
			if (!hasNextCharacter)
			{
				this.gameState = GamePlayManager.GameState.end;
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.EndGame(this.defeatTeamSide, this.PlayerBlueScore, this.PlayerRedScore);
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_MultiBattle)
		{
			if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
			{
				this.PlayerRedScore++;
			}
			else if (this.defeatTeamSide == GamePlayManager.PlayerID.red)
			{
				this.PlayerBlueScore++;
			}
			if (this.PlayerBlueScore == this.matchInfo.winCount || this.PlayerRedScore == this.matchInfo.winCount)
			{
				this.gameState = GamePlayManager.GameState.end;
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.EndGame(this.defeatTeamSide, this.PlayerBlueScore, this.PlayerRedScore);
			}
		}
		// Updates the HUD per mode. Multi battle gets no ReadyNextGame call here.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyNextGame(this.defeatTeamSide, this.PlayerBlueScore, this.PlayerRedScore);
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyNextGame(this.defeatTeamSide, this.PlayerBlueScore, this.PlayerRedScore);
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyNextGame(this.defeatTeamSide);
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.ReadyNextGame(this.defeatTeamSide);
		}
		// Rewards and the rank request start before the 2 second wait, so the server reply has
		// time to arrive while the HUD message is showing.
		if (this.gameState == GamePlayManager.GameState.end)
		{
			this.SetGameResult();
		}
		yield return new WaitForSeconds(2f);
		// If a rank request is still unanswered, this allows one extra 2 second wait. It does not
		// loop, so the result popup can open before the reply arrives.
		if (this.gameState == GamePlayManager.GameState.end && this.sendRank && !this.recvRank)
		{
			UnityEngine.Debug.Log("Wait More===================================================");
			yield return new WaitForSeconds(2f);
		}
		// Every item spawned by ItemEnable is returned to the pool at the end of each round,
		// whatever the outcome.
		for (int i = 0; i < this.createItemList.Count; i++)
		{
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(this.createItemList[i]);
		}
		this.createItemList.Clear();
		if (this.gameState == GamePlayManager.GameState.end)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.DisableGameResult();
			this.ShowGameResult();
		}
		else
		{
			// ResetGame runs before lastGameRound is updated, so the new value only affects
			// recording decisions from the next hit onwards.
			this.ResetGame();
			// In battle and 1on1, every round after the first counts as a last round, which allows
			// recording from then on.
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
			{
				this.lastGameRound = true;
			}
			else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
			{
				this.lastGameRound = true;
			}
			else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
			{
				if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
				{
					MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetNextPlayCharacter(GamePlayManager.PlayerID.blue, this.PlayerBlueList[0].GetUseCharacterCount(), this.matchInfo.characterListBlue[0]);
					// The last tag match round is flagged when the side that just lost is on its
					// final character, that is, when its used count equals its total minus one.
					// Example: with 3 characters, used count 2 sets the flag.
					if (this.PlayerBlueList[0].GetUseCharacterCount() == this.PlayerBlueList[0].GetTotalCharacterCount() - 1)
					{
						this.lastGameRound = true;
					}
				}
				else if (this.defeatTeamSide == GamePlayManager.PlayerID.red)
				{
					MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetNextPlayCharacter(GamePlayManager.PlayerID.red, this.PlayerRedList[0].GetUseCharacterCount(), this.matchInfo.characterListRed[0]);
					if (this.PlayerRedList[0].GetUseCharacterCount() == this.PlayerRedList[0].GetTotalCharacterCount() - 1)
					{
						this.lastGameRound = true;
					}
				}
				// GetUseCharacterCount is used as an index into the first team entry to choose
				// which character's stats the HUD panel shows. Both panels refresh, not just the
				// loser's.
				GamePlayCharacterInfo blueCharacterInfo = this.matchInfo.characterListBlue[0][this.PlayerBlueList[0].GetUseCharacterCount()];
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetCharacterInfo(GamePlayManager.PlayerID.blue, blueCharacterInfo.characterNo, blueCharacterInfo.lv, blueCharacterInfo.weaponNo, blueCharacterInfo.weaponLv, blueCharacterInfo.skillNo, blueCharacterInfo.skillLv);
				GamePlayCharacterInfo redCharacterInfo = this.matchInfo.characterListRed[0][this.PlayerRedList[0].GetUseCharacterCount()];
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetCharacterInfo(GamePlayManager.PlayerID.red, redCharacterInfo.characterNo, redCharacterInfo.lv, redCharacterInfo.weaponNo, redCharacterInfo.weaponLv, redCharacterInfo.skillNo, redCharacterInfo.skillLv);
			}
			else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
			{
				if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
				{
					MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetNextPlayCharacter(GamePlayManager.PlayerID.blue, this.PlayerBlueList[0].GetUseCharacterCount(), this.matchInfo.characterListBlue[0]);
				}
				else if (this.defeatTeamSide == GamePlayManager.PlayerID.red)
				{
					MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetNextPlayCharacter(GamePlayManager.PlayerID.red, this.PlayerRedList[0].GetUseCharacterCount(), this.matchInfo.characterListRed[0]);
				}
				GamePlayCharacterInfo blueCharacterInfo = this.matchInfo.characterListBlue[0][this.PlayerBlueList[0].GetUseCharacterCount()];
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetCharacterInfo(GamePlayManager.PlayerID.blue, blueCharacterInfo.characterNo, blueCharacterInfo.lv, blueCharacterInfo.weaponNo, blueCharacterInfo.weaponLv, blueCharacterInfo.skillNo, blueCharacterInfo.skillLv);
				GamePlayCharacterInfo redCharacterInfo = this.matchInfo.characterListRed[0][this.PlayerRedList[0].GetUseCharacterCount()];
				MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetCharacterInfo(GamePlayManager.PlayerID.red, redCharacterInfo.characterNo, redCharacterInfo.lv, redCharacterInfo.weaponNo, redCharacterInfo.weaponLv, redCharacterInfo.skillNo, redCharacterInfo.skillLv);
			}
			// Any recording still running is stopped between rounds, so each clip covers a single
			// round.
			if (this.startRecording)
			{
				MonoBehaviourSingleton<MegacoolHighscore>.instance.StopRecording();
				this.startRecording = false;
			}
		}
		yield break;
	}

	/// <summary>
	/// Public teardown for the end of a match. It clears every enabled character, releases skill
	/// allocations and stops a recording that is still running.
	/// </summary>
	public void GameEndClear()
	{
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueEnableList[i].Clear();
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedEnableList[j].Clear();
		}
		MonoBehaviourSingleton<SkillManager>.instance.FreeAllocList();
		if (this.startRecording)
		{
			MonoBehaviourSingleton<MegacoolHighscore>.instance.StopRecording();
			this.startRecording = false;
		}
	}

	/// <summary>
	/// Fills gameResultInfo for the finished match and applies rewards to the user data, sends a
	/// ranking score where the mode uses one, and logs analytics. The rewards, rank score and card
	/// tracked here all belong to the blue side.
	/// </summary>
	private void SetGameResult()
	{
		// There are only two sides, so the winner is simply the side that did not lose the last
		// round.
		GamePlayManager.PlayerID winTeamSide = GamePlayManager.PlayerID.blue;
		if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
		{
			winTeamSide = GamePlayManager.PlayerID.red;
		}
		// sendRank becomes true again only in SendRankingScore. In 1on1, which never sends a
		// score, PlayNextGame therefore skips the extra rank wait.
		this.sendRank = false;
		this.gameResultInfo.result = 0;
		this.gameResultInfo.rewardType = RewardType.gold;
		this.gameResultInfo.rewardAmount = 0;
		this.gameResultInfo.chestGoods = null;
		this.gameResultInfo.chestNo = 0;
		this.gameResultInfo.chestAmount = 0;
		this.gameResultInfo.cardType = 0;
		this.gameResultInfo.cardNo = 0;
		this.gameResultInfo.cardAmount = 0;
		this.gameResultInfo.currentAmount = 0;
		this.gameResultInfo.newCardAcquire = false;
		// Records the blue character in use when the match ended, found by the same use-count
		// index as the HUD.
		this.gameResultInfo.characterNo = this.matchInfo.characterListBlue[0][this.PlayerBlueList[0].GetUseCharacterCount()].characterNo;
		this.gameResultInfo.rankData = false;
		this.gameResultInfo.rankScore = 0;
		// Result codes as set below: battle sets 1 for a win and leaves 0 for a loss. 1on1 always
		// sets 1. Tag match and world tour set 2 for a win or a first clear, 3 for a loss, and
		// world tour sets 1 for a replayed round.
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
		{
			if (winTeamSide == GamePlayManager.PlayerID.blue)
			{
				this.gameResultInfo.result = 1;
				MonoBehaviourSingleton<GameManager>.instance.SetPlayWin = true;
				this.SendRankingScore(true);
			}
			else
			{
				this.SendRankingScore(false);
			}
			// Gold and chest values come from the config for the mode and the outcome. The gold is
			// granted at the end of this method.
			GameConfig.GameRewardInfo rewardInfo = MonoBehaviourSingleton<GameConfig>.instance.GetRewardInfo(MonoBehaviourSingleton<GameManager>.instance.GetGameMode(), winTeamSide == GamePlayManager.PlayerID.blue);
			this.gameResultInfo.rewardAmount = rewardInfo.rewardGold;
			this.gameResultInfo.chestGoods = rewardInfo.chestGoods;
			this.gameResultInfo.chestNo = rewardInfo.chestNo;
			this.gameResultInfo.chestAmount = rewardInfo.chestAmount;
			if (this.gameResultInfo.result == 1)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_Battle_Win");
			}
			else
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_Battle_Lose");
			}
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameResult", "Mode_Battle", this.gameResultInfo.result);
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
		{
			// 1on1 always asks for the win reward and marks a win, whichever side lost.
			GameConfig.GameRewardInfo rewardInfo = MonoBehaviourSingleton<GameConfig>.instance.GetRewardInfo(MonoBehaviourSingleton<GameManager>.instance.GetGameMode(), true);
			this.gameResultInfo.rewardAmount = rewardInfo.rewardGold;
			this.gameResultInfo.chestGoods = rewardInfo.chestGoods;
			this.gameResultInfo.chestNo = rewardInfo.chestNo;
			this.gameResultInfo.chestAmount = rewardInfo.chestAmount;
			this.gameResultInfo.result = 1;
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_1on1");
			MonoBehaviourSingleton<GameManager>.instance.SetPlayWin = true;
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
		{
			if (winTeamSide == GamePlayManager.PlayerID.blue)
			{
				// The reward table is indexed by the size of the blue team's first entry, so it
				// needs a row for every team size used. A chest is added straight to user data
				// here, while gold is added at the end of the method.
				TableTagMatchRewardInfo tableTagMatchRewardInfo = MonoBehaviourSingleton<TableManager>.instance.TagMatchRewardList[this.matchInfo.characterListBlue[0].Count];
				this.gameResultInfo.rewardAmount = tableTagMatchRewardInfo.RewardGold;
				if (tableTagMatchRewardInfo.RewardChestNo > 0)
				{
					Immortal<UserDataManager>.instance.AddChestAmount(tableTagMatchRewardInfo.RewardChestNo, tableTagMatchRewardInfo.RewardChestAmount);
					this.gameResultInfo.chestGoods = Resources.Load<GameObject>(MonoBehaviourSingleton<UIGoodsList>.instance.goodsPath + tableTagMatchRewardInfo.Goods);
					this.gameResultInfo.chestNo = tableTagMatchRewardInfo.RewardChestNo;
					this.gameResultInfo.chestAmount = tableTagMatchRewardInfo.RewardChestAmount;
				}
				// A tag match win also stamps TagMatchRefreshTime with the current time from
				// TimeManager.
				this.gameResultInfo.result = 2;
				Immortal<UserDataManager>.instance.TagMatchRefreshTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
				MonoBehaviourSingleton<GameManager>.instance.SetPlayWin = true;
				this.SendRankingScore(true);
			}
			else
			{
				// The losing reward info is checked for null before use. The world tour loss
				// branch below follows the same pattern.
				this.gameResultInfo.result = 3;
				GameConfig.GameRewardInfo rewardInfo = MonoBehaviourSingleton<GameConfig>.instance.GetRewardInfo(MonoBehaviourSingleton<GameManager>.instance.GetGameMode(), false);
				if (rewardInfo != null)
				{
					this.gameResultInfo.chestGoods = rewardInfo.chestGoods;
					this.gameResultInfo.chestNo = rewardInfo.chestNo;
					this.gameResultInfo.chestAmount = rewardInfo.chestAmount;
				}
				this.SendRankingScore(false);
			}
			int winValue = 0;
			if (this.gameResultInfo.result == 2)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_TagMatch_Win");
				winValue = 1;
			}
			else
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_TagMatch_Lose");
			}
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameResult", "Mode_TagMatch", winValue);
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			if (winTeamSide == GamePlayManager.PlayerID.blue)
			{
				// If no table row exists for the round, no reward is set and SetPlayWin is not
				// set. The round still advances and a winning score is still sent.
				TableWorldTourInfo worldTourInfo = MonoBehaviourSingleton<TableManager>.instance.GetWorldTourInfo(this.matchInfo.selectRound);
				if (worldTourInfo != null)
				{
					this.gameResultInfo.rewardType = (RewardType)worldTourInfo.RewardType;
					this.gameResultInfo.rewardAmount = worldTourInfo.RewardAmount;
					this.gameResultInfo.chestGoods = Resources.Load<GameObject>(MonoBehaviourSingleton<UIGoodsList>.instance.goodsPath + worldTourInfo.RewardGoods);
					// Only clearing the user's current round grants the card or chest and result
					// 2. A card takes priority over a chest. The currentAmount and newCardAcquire
					// values are read before the amount is added, so the popup can show the before
					// and after counts.
					if (this.matchInfo.selectRound == Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo())
					{
						if (worldTourInfo.RewardCardType > 0)
						{
							if (worldTourInfo.RewardCardType == 1)
							{
								UserCharacterInfo characterInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(worldTourInfo.RewardCardNo);
								if (characterInfo == null)
								{
									this.gameResultInfo.newCardAcquire = true;
								}
								else
								{
									this.gameResultInfo.currentAmount = characterInfo.amount;
								}
								Immortal<UserDataManager>.instance.AddCharacterAmount(worldTourInfo.RewardCardNo, worldTourInfo.RewardCardAmount);
							}
							else if (worldTourInfo.RewardCardType == 3)
							{
								UserSkillInfo skillInfo = Immortal<UserDataManager>.instance.GetSkillInfo(worldTourInfo.RewardCardNo);
								if (skillInfo != null)
								{
									this.gameResultInfo.currentAmount = skillInfo.amount;
								}
								else
								{
									this.gameResultInfo.newCardAcquire = true;
								}
								Immortal<UserDataManager>.instance.AddSkillAmount(worldTourInfo.RewardCardNo, worldTourInfo.RewardCardAmount);
							}
							this.gameResultInfo.cardType = worldTourInfo.RewardCardType;
							this.gameResultInfo.cardNo = worldTourInfo.RewardCardNo;
							this.gameResultInfo.cardAmount = worldTourInfo.RewardCardAmount;
						}
						else if (worldTourInfo.RewardChestNo > 0)
						{
							Immortal<UserDataManager>.instance.AddChestAmount(worldTourInfo.RewardChestNo, worldTourInfo.RewardChestAmount);
							this.gameResultInfo.chestNo = worldTourInfo.RewardChestNo;
							this.gameResultInfo.chestAmount = worldTourInfo.RewardChestAmount;
						}
						this.gameResultInfo.result = 2;
					}
					else
					{
						// Replaying an earlier round only copies the retry card fields into the
						// result. Nothing is added to user data in this branch, and the result
						// code is 1.
						if (worldTourInfo.RewardCardTypeRetry > 0)
						{
							this.gameResultInfo.cardType = worldTourInfo.RewardCardTypeRetry;
							this.gameResultInfo.cardNo = worldTourInfo.RewardCardNoRetry;
							this.gameResultInfo.cardAmount = worldTourInfo.RewardCardAmountRetry;
						}
						this.gameResultInfo.result = 1;
					}
					MonoBehaviourSingleton<GameManager>.instance.SetPlayWin = true;
				}
				// Advances progress by one after a first clear. Example: current round 5 with
				// selectRound 5 sets round 6 and LastPlayWorldRound 6. Replays of earlier rounds
				// leave progress unchanged.
				if (this.matchInfo.selectRound == Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo())
				{
					Immortal<UserDataManager>.instance.SetCurrentWorldTourRoundNo(this.matchInfo.selectRound + 1);
					MonoBehaviourSingleton<FireBaseHighscore>.instance.SetUserProperty("WorldBattleRound", Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo().ToString());
					MonoBehaviourSingleton<GameManager>.instance.IsCheckClearWorldTour = true;
					MonoBehaviourSingleton<GameManager>.instance.LastPlayWorldRound = Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo();
				}
				this.SendRankingScore(true);
			}
			else
			{
				this.gameResultInfo.result = 3;
				GameConfig.GameRewardInfo rewardInfo = MonoBehaviourSingleton<GameConfig>.instance.GetRewardInfo(MonoBehaviourSingleton<GameManager>.instance.GetGameMode(), false);
				if (rewardInfo != null)
				{
					this.gameResultInfo.chestGoods = rewardInfo.chestGoods;
					this.gameResultInfo.chestNo = rewardInfo.chestNo;
					this.gameResultInfo.chestAmount = rewardInfo.chestAmount;
				}
				this.SendRankingScore(false);
			}
			if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameEnd_Tutorial");
			}
			else
			{
				int winValue = 0;
				if (this.gameResultInfo.result == 2)
				{
					MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_WorldTour_" + this.matchInfo.selectRound + "_Win");
					winValue = 1;
				}
				else
				{
					MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Mode_WorldTour_" + this.matchInfo.selectRound + "_Lose");
				}
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameResult", "Mode_WorldTour", winValue);
			}
		}
		// Currency is granted once, here, according to rewardType. rewardType is reset to gold at
		// the top of this method and only world tour changes it.
		if (this.gameResultInfo.rewardAmount > 0)
		{
			if (this.gameResultInfo.rewardType == RewardType.gem)
			{
				Immortal<UserDataManager>.instance.AddGem(this.gameResultInfo.rewardAmount);
			}
			else if (this.gameResultInfo.rewardType == RewardType.gold)
			{
				Immortal<UserDataManager>.instance.AddGold(this.gameResultInfo.rewardAmount);
			}
		}
		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GameEndAll");
	}

	/// <summary>
	/// Sends the match score for the blue side's full user key. sendRank and recvRank let
	/// PlayNextGame tell whether a reply is still pending, and the callback fills the rank fields
	/// only when it reports 1.
	/// </summary>
	private void SendRankingScore(bool win)
	{
		this.sendRank = true;
		this.recvRank = false;
		if (win)
		{
			// A win's score depends on the mode and the blue team size. A loss sends 0, and on
			// success it records only rankData, leaving rankScore at 0.
			int score = MonoBehaviourSingleton<GameConfig>.instance.GetRankScore(MonoBehaviourSingleton<GameManager>.instance.GetGameMode(), this.matchInfo.characterListBlue[0].Count);
			MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore(Immortal<UserDataManager>.instance.GetFullUserKey(), score, delegate(int sendResult)
			{
				this.recvRank = true;
				if (sendResult == 1)
				{
					this.gameResultInfo.rankData = true;
					this.gameResultInfo.rankScore = score;
				}
			});
		}
		else
		{
			MonoBehaviourSingleton<RankDataManager>.instance.RequestSendScore(Immortal<UserDataManager>.instance.GetFullUserKey(), 0, delegate(int sendResult)
			{
				this.recvRank = true;
				if (sendResult == 1)
				{
					this.gameResultInfo.rankData = true;
				}
			});
		}
	}

	/// <summary>
	/// Called only when the match has ended. It shows an interstitial ad unless ads were removed or
	/// the tutorial is running, and it credits the daily mission and achievement counters. A blue
	/// win adds a win count and a notification message, every match adds a battle count, and then
	/// the result popup opens.
	/// </summary>
	private void ShowGameResult()
	{
		// The ad callback ignores its result, so the result popup opens without waiting for the
		// ad.
		if (Immortal<UserDataManager>.instance.GetBuyRemoveAdsState() == 0 && !MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			MonoBehaviourSingleton<AdManager>.instance.ShowInterstitial(delegate(int adsResult)
			{
			});
		}
		if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.EndBattle();
		}
		GamePlayManager.PlayerID winTeamSide = GamePlayManager.PlayerID.blue;
		if (this.defeatTeamSide == GamePlayManager.PlayerID.blue)
		{
			winTeamSide = GamePlayManager.PlayerID.red;
		}
		if (winTeamSide == GamePlayManager.PlayerID.blue)
		{
			Immortal<UserDataManager>.instance.UpdateDailyMissionRecord(DailyMissionType.battleWin, 1);
			Immortal<UserDataManager>.instance.UpdateAchievementRecord(AchieveType.BattleWin, 1);
			UIMessage uimessage = new UIMessage();
			uimessage.messageID = UIMessageDefine.UpdateMissionNotify;
			Immortal<UIMessageProcess>.instance.ProcessMessage(uimessage);
		}
		Immortal<UserDataManager>.instance.UpdateDailyMissionRecord(DailyMissionType.doBattle, 1);
		Immortal<UserDataManager>.instance.UpdateAchievementRecord(AchieveType.DoBattle, 1);
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GameResult(this.gameResultInfo);
	}

	/// <summary>
	/// Commands act on the team's first base-list character. The GetComponent call fetches the
	/// PlayCharacter on that same object.
	/// </summary>
	public void Attack(GamePlayManager.PlayerID playerID)
	{
		if (playerID == GamePlayManager.PlayerID.blue)
		{
			this.PlayerBlueList[0].GetComponent<PlayCharacter>().Attack();
		}
		else if (playerID == GamePlayManager.PlayerID.red)
		{
			this.PlayerRedList[0].GetComponent<PlayCharacter>().Attack();
		}
	}

	/// <summary>
	/// Returns false for any id other than blue or red.
	/// </summary>
	public bool IsSkillEnable(GamePlayManager.PlayerID playerID)
	{
		if (playerID == GamePlayManager.PlayerID.blue)
		{
			return this.PlayerBlueList[0].GetComponent<PlayCharacter>().IsSkillEnable();
		}
		return playerID == GamePlayManager.PlayerID.red && this.PlayerRedList[0].GetComponent<PlayCharacter>().IsSkillEnable();
	}

	public void UseSkill(GamePlayManager.PlayerID playerID)
	{
		if (playerID == GamePlayManager.PlayerID.blue)
		{
			this.PlayerBlueList[0].GetComponent<PlayCharacter>().UseSkill();
		}
		else if (playerID == GamePlayManager.PlayerID.red)
		{
			this.PlayerRedList[0].GetComponent<PlayCharacter>().UseSkill();
		}
	}

	/// <summary>
	/// Called on each hit while a round is live: it shakes the camera and may start a highlight
	/// recording.
	/// </summary>
	public void AttackPlayer()
	{
		if (this.gameState == GamePlayManager.GameState.play)
		{
			MonoBehaviourSingleton<CameraController>.instance.Shake();
			// Starts recording at most once per round. The conditions are that either fighter's HP
			// ratio is 50 or lower (a percentage scale), lastGameRound is set, and the tutorial is
			// not running.
			if ((this.PlayerBlueList[0].CurrentHPRatio <= 50f || this.PlayerRedList[0].CurrentHPRatio <= 50f) && this.lastGameRound && !this.startRecording && !MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
			{
				this.startRecording = true;
				MonoBehaviourSingleton<MegacoolHighscore>.instance.StartRecording();
			}
		}
	}

	/// <summary>
	/// Handles the finishing blow outside multi battle, where GameEnd handles removal instead. Each
	/// side gets GameEndReady with true for the winner, then a 3 second slow-motion window begins.
	/// </summary>
	public void AttackPlayerFinish(GamePlayManager.PlayerID defeatSide)
	{
		if (this.gameState == GamePlayManager.GameState.play && MonoBehaviourSingleton<GameManager>.instance.GetGameMode() != GameManager.GameMode.Mode_MultiBattle)
		{
			for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
			{
				// Blue is told it won when red was defeated; red is told it won when blue was
				// defeated.
				this.PlayerBlueEnableList[i].GameEndReady(defeatSide == GamePlayManager.PlayerID.red);
			}
			for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
			{
				this.PlayerRedEnableList[j].GameEndReady(defeatSide == GamePlayManager.PlayerID.blue);
			}
			base.StartCoroutine(this.LastDamageTimeStop(3f));
		}
	}

	/// <summary>
	/// Holds the game at 0.2 time scale until the frame-to-frame differences of
	/// TimeManager.GetGameTime add up to the requested time. It then calls GameEnd on every enabled
	/// character and restores the time scale recorded in Start.
	/// </summary>
	private IEnumerator LastDamageTimeStop(float time)
	{
		float waitTime = 0f;
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		// The slow motion also stretches WaitForSeconds waits in other coroutines started in that
		// window.
		Time.timeScale = 0.2f;
		do
		{
			yield return new WaitForEndOfFrame();
			// The time is summed per frame rather than compared once, so the total stays correct
			// even if GetGameTime advances unevenly between frames.
			float dtTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			waitTime += dtTime;
		}
		while (waitTime < time);
		for (int i = 0; i < this.PlayerBlueEnableList.Count; i++)
		{
			this.PlayerBlueEnableList[i].GameEnd();
		}
		for (int j = 0; j < this.PlayerRedEnableList.Count; j++)
		{
			this.PlayerRedEnableList[j].GameEnd();
		}
		// The restored scale is read through the singleton instance, which is this object when
		// only one manager exists.
		Time.timeScale = MonoBehaviourSingleton<GamePlayManager>.instance.GetInitTimeScale();
		yield break;
	}

	/// <summary>
	/// Takes a random prefab from Items (Random.Range with int bounds excludes the upper bound, so
	/// every index is valid). It gets an instance from the pool, places it at the spawn area with
	/// the manager's rotation, and tracks it so PlayNextGame can return it. An empty Items array
	/// makes Random.Range return 0, and indexing that fails.
	/// </summary>
	public void ItemEnable()
	{
		GameObject item = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(this.Items[UnityEngine.Random.Range(0, this.Items.Length)]);
		item.transform.position = this.ItemSpawnArea.transform.position;
		item.transform.rotation = base.transform.rotation;
		this.createItemList.Add(item);
	}

	/// <summary>
	/// Chooses the target for a character on the given team. Multi battle picks the nearest living
	/// opponent. Other modes return the first active opponent, or null if there is none.
	/// </summary>
	public PlayCharacter GetEnemy(Character character, GamePlayManager.PlayerID team)
	{
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_MultiBattle)
		{
			PlayCharacter nearestEnemy = null;
			if (team == GamePlayManager.PlayerID.blue)
			{
				Vector3 ownPosition = character.transform.position;
				// Starts at a large cap, so an opponent farther than 100000 units, or an empty
				// list, leaves the result null.
				float nearestDistance = 100000f;
				for (int i = 0; i < this.PlayerRedActiveList.Count; i++)
				{
					Vector3 offset = this.PlayerRedActiveList[i].transform.position - ownPosition;
					// The distance is measured on the X/Y plane only, ignoring depth.
					offset.z = 0f;
					if (offset.magnitude < nearestDistance)
					{
						nearestDistance = offset.magnitude;
						nearestEnemy = this.PlayerRedActiveList[i];
					}
				}
			}
			else if (team == GamePlayManager.PlayerID.red)
			{
				Vector3 ownPosition = character.transform.position;
				float nearestDistance = 100000f;
				for (int j = 0; j < this.PlayerBlueActiveList.Count; j++)
				{
					Vector3 offset = this.PlayerBlueActiveList[j].transform.position - ownPosition;
					offset.z = 0f;
					if (offset.magnitude < nearestDistance)
					{
						nearestDistance = offset.magnitude;
						nearestEnemy = this.PlayerBlueActiveList[j];
					}
				}
			}
			return nearestEnemy;
		}
		// The loop below returns on its first pass, so both branches return element 0 when the
		// list is not empty and fall through to null when it is empty.
		if (team == GamePlayManager.PlayerID.blue)
		{
			if (this.PlayerRedActiveList.Count == 1)
			{
				return this.PlayerRedActiveList[0];
			}
			for (int k = 0; k < this.PlayerRedActiveList.Count; k++)
			{
				return this.PlayerRedActiveList[k];
			}
		}
		else if (team == GamePlayManager.PlayerID.red)
		{
			if (this.PlayerBlueActiveList.Count == 1)
			{
				return this.PlayerBlueActiveList[0];
			}
			for (int l = 0; l < this.PlayerBlueActiveList.Count; l++)
			{
				return this.PlayerBlueActiveList[l];
			}
		}
		return null;
	}

	/// <summary>
	/// Sums current and initial HP over the team's active members, stores the totals for the item
	/// check in Update and sends a percentage to the HUD. Example: members at 500/1000 and
	/// 1000/1000 give 1500/2000 = 75. An empty active list gives 0/0.
	/// </summary>
	public void SetHPUI(GamePlayManager.PlayerID team)
	{
		if (team == GamePlayManager.PlayerID.blue)
		{
			float teamCurrentHP = 0f;
			float teamInitHP = 0f;
			for (int i = 0; i < this.PlayerBlueActiveList.Count; i++)
			{
				teamCurrentHP += this.PlayerBlueActiveList[i].CurrentHP;
				teamInitHP += this.PlayerBlueActiveList[i].InitHP;
			}
			this.currentBlueHP = teamCurrentHP;
			this.totalBlueHP = teamInitHP;
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetPlayerHP(GamePlayManager.PlayerID.blue, teamCurrentHP / teamInitHP * 100f);
		}
		else if (team == GamePlayManager.PlayerID.red)
		{
			float teamCurrentHP = 0f;
			float teamInitHP = 0f;
			for (int j = 0; j < this.PlayerRedActiveList.Count; j++)
			{
				teamCurrentHP += this.PlayerRedActiveList[j].CurrentHP;
				teamInitHP += this.PlayerRedActiveList[j].InitHP;
			}
			this.currentRedHP = teamCurrentHP;
			this.totalRedHP = teamInitHP;
			MonoBehaviourSingleton<UIManager>.instance.GetPlayUI.SetPlayerHP(GamePlayManager.PlayerID.red, teamCurrentHP / teamInitHP * 100f);
		}
	}

	public GamePlayManager()
	{
	}

	/// <summary>
	/// Parent objects whose direct children become PlayerBlueList and PlayerRedList in Awake.
	/// </summary>
	[SerializeField]
	private GameObject PlayerBlueBase;

	[SerializeField]
	private GameObject PlayerRedBase;

	[SerializeField]
	private float startSpeed;

	[SerializeField]
	private Vector3 PlayerBluePos;

	[SerializeField]
	private Vector3 PlayerRedPos;

	public GameObject ItemSpawnArea;

	public float ItemSpawnTime;

	/// <summary>
	/// Gap in percentage points between the two teams' HP fractions at which Update spawns one item
	/// per round.
	/// </summary>
	[SerializeField]
	private float HPItemRatio = 40f;

	public GameObject[] Items;

	/// <summary>
	/// Defaults to 1 until Start overwrites it with the real time scale.
	/// </summary>
	private float initTimeScale = 1f;

	/// <summary>
	/// Set once an item has spawned in the current round. PlayStart, ResetGame and ReviveGame clear
	/// it.
	/// </summary>
	private bool ItemDeployed;

	public AudioClip StartCountSND;

	public AudioSource MusicSND;

	/// <summary>
	/// Pooled items spawned this round. PlayNextGame returns them to GameObjectPool and empties the
	/// list.
	/// </summary>
	private List<GameObject> createItemList = new List<GameObject>();

	/// <summary>
	/// Both flags start true, so nothing waits on a rank reply before SendRankingScore has run.
	/// </summary>
	private bool sendRank = true;

	private bool recvRank = true;

	public Color WeaponEnable;

	public Color WeaponDisable;

	/// <summary>
	/// Round wins, counted only in battle, 1on1 and multi battle, and reset in InitPlay.
	/// </summary>
	private int PlayerBlueScore;

	private int PlayerRedScore;

	/// <summary>
	/// Moves ready → play → next, then either back to play or on to end. GameEnd uses it to ignore
	/// extra defeats in the same exchange.
	/// </summary>
	private GamePlayManager.GameState gameState;

	/// <summary>
	/// The side that lost the latest round. Scoring, revive offers, roster swaps and rewards all
	/// depend on it.
	/// </summary>
	private GamePlayManager.PlayerID defeatTeamSide;

	/// <summary>
	/// All characters under each team root, built once in Awake. Index 0 is the team's main
	/// fighter.
	/// </summary>
	private List<PlayCharacter> PlayerBlueList = new List<PlayCharacter>();

	private List<PlayCharacter> PlayerRedList = new List<PlayCharacter>();

	/// <summary>
	/// Characters taking part in the current match, rebuilt by InitPlay and fixed until the next
	/// one.
	/// </summary>
	private List<PlayCharacter> PlayerBlueEnableList = new List<PlayCharacter>();

	private List<PlayCharacter> PlayerRedEnableList = new List<PlayCharacter>();

	/// <summary>
	/// Characters still standing this round. Multi battle removes from it on defeat, ResetGame
	/// refills it, and it feeds GetEnemy and SetHPUI.
	/// </summary>
	private List<PlayCharacter> PlayerBlueActiveList = new List<PlayCharacter>();

	private List<PlayCharacter> PlayerRedActiveList = new List<PlayCharacter>();

	private GameMatchInfo matchInfo;

	private bool playTestMode;

	/// <summary>
	/// Number of revive offers made in this match, limited to two by StartNextGame.
	/// </summary>
	private int reviveOfferCount;

	private GameResultInfo gameResultInfo;

	private bool showAdsFlag;

	/// <summary>
	/// When true, AttackPlayer may start a recording.
	/// </summary>
	private bool lastGameRound;

	/// <summary>
	/// True while a recording is running. Every path that stops the recording also clears this
	/// flag.
	/// </summary>
	private bool startRecording;

	/// <summary>
	/// Team HP totals written by SetHPUI and read by the item check in Update.
	/// </summary>
	private float currentBlueHP;

	private float currentRedHP;

	private float totalBlueHP;

	private float totalRedHP;

	/// <summary>
	/// Match lifecycle states.
	/// </summary>
	public enum GameState
	{
		ready,
		play,
		next,
		end,
		exit
	}

	/// <summary>
	/// The two sides. Rewards, revives and mission credit all treat blue as the player's side.
	/// </summary>
	public enum PlayerID
	{
		blue,
		red
	}
}
