using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Match screen: countdown, both teams' HP bars, scores and line-ups, round and match results, the
/// revive offer, and the attack and skill buttons. Red's buttons show only in 1on1, where two
/// players share the device.
/// </summary>
public class UIPlay : MonoBehaviour
{
    [SerializeField]
    Text StartCount;
    [SerializeField]
    Image BlueHP;
    [SerializeField]
    Image RedHP;
    [SerializeField]
    Text BlueScore;
    [SerializeField]
    Text RedScore;
    [SerializeField]
    Text BlueCharacter;
    [SerializeField]
    Text RedCharacter;
    [SerializeField]
    Text BlueLineup;
    [SerializeField]
    Text RedLineup;
    [SerializeField]
    Text Result;
    [SerializeField]
    GameObject RedButtons;
    [SerializeField]
    UIPopup_Revive PopupRevive;

    public void Init()
    {
        StartCount.text = "";
        Result.text = "";
        PopupRevive.gameObject.SetActive(false);
        RedButtons.SetActive(MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1);
    }

    public void InitPlay(int winCount, List<GamePlayCharacterInfo> blue, List<GamePlayCharacterInfo> red)
    {
        BlueScore.text = "0";
        RedScore.text = "0";
        SetNextPlayCharacter(GamePlayManager.PlayerID.blue, 0, blue);
        SetNextPlayCharacter(GamePlayManager.PlayerID.red, 0, red);
    }

    public void SetCharacterInfo(GamePlayManager.PlayerID team, int characterNo, int lv, int weaponNo, int weaponLv, int skillNo, int skillLv)
    {
        LanguageInfo name = MonoBehaviourSingleton<TableManager>.instance.GetCharacterName(characterNo);
        (team == GamePlayManager.PlayerID.blue ? BlueCharacter : RedCharacter).text = (name != null ? name.Text : "no data") + " Lv." + lv;
    }

    public void ReadyGame()
    {
        Result.text = "";
    }

    public void SetStartCount(string count)
    {
        StartCount.text = count;
    }

    public void SetPlayerHP(GamePlayManager.PlayerID team, float percent)
    {
        (team == GamePlayManager.PlayerID.blue ? BlueHP : RedHP).fillAmount = percent / 100f;
    }

    /// <summary>
    /// Offer 0 is the rewarded ad, later offers ask for gems.
    /// </summary>
    public void OpenPopupRevive(int offerIndex, System.Action<int> result)
    {
        PopupRevive.gameObject.SetActive(true);
        PopupRevive.SetInfo(offerIndex, result);
    }

    public void EndGame(GamePlayManager.PlayerID defeatSide, int blueScore, int redScore)
    {
        BlueScore.text = blueScore.ToString();
        RedScore.text = redScore.ToString();
        Result.text = defeatSide == GamePlayManager.PlayerID.red ? "WIN" : "LOSE";
    }

    public void ReadyNextGame(GamePlayManager.PlayerID defeatSide, int blueScore, int redScore)
    {
        BlueScore.text = blueScore.ToString();
        RedScore.text = redScore.ToString();
        ReadyNextGame(defeatSide);
    }

    /// <summary>
    /// Also called after EndGame in the last round, when the match result stays on screen.
    /// </summary>
    public void ReadyNextGame(GamePlayManager.PlayerID defeatSide)
    {
        if (MonoBehaviourSingleton<GamePlayManager>.instance.GetCurrentGameState != GamePlayManager.GameState.end)
        {
            Result.text = defeatSide == GamePlayManager.PlayerID.red ? "ROUND WIN" : "ROUND LOSE";
        }
    }

    /// <summary>
    /// usedCount is the index of the character now fighting in the team's tag order.
    /// </summary>
    public void SetNextPlayCharacter(GamePlayManager.PlayerID team, int usedCount, List<GamePlayCharacterInfo> lineup)
    {
        (team == GamePlayManager.PlayerID.blue ? BlueLineup : RedLineup).text = (usedCount + 1) + "/" + lineup.Count;
    }

    public void DisableGameResult()
    {
        Result.text = "";
    }

    /// <summary>
    /// Button handlers; team is the PlayerID, 1 only on red's 1on1 buttons.
    /// </summary>
    public void OnAttack(int team)
    {
        MonoBehaviourSingleton<GamePlayManager>.instance.Attack((GamePlayManager.PlayerID)team);
    }

    public void OnSkill(int team)
    {
        if (MonoBehaviourSingleton<GamePlayManager>.instance.IsSkillEnable((GamePlayManager.PlayerID)team))
        {
            MonoBehaviourSingleton<GamePlayManager>.instance.UseSkill((GamePlayManager.PlayerID)team);
        }
    }
}
