/*
 * Keeps at most one stage object active out of two arrays and forwards play, stop and bounds
 * queries to its GameStage component. Each SelectStage variant deactivates all stages, picks one,
 * activates it and stops it. StartGame and EndGame therefore need a prior selection, and the bound
 * getters return 0 until then.
 */
using UnityEngine;

public class SC_StageManager : MonoBehaviourSingleton<SC_StageManager>
{    
    public GameObject[] Stage;
    public GameObject[] StageMultiBattle;
    private int Anim_Idle = 1;
    private int Anim_Working;    
    /// <summary>
    /// Null until a SelectStage call; the bound getters check for this, but StartGame and EndGame
    /// do not.
    /// </summary>
    private GameObject SelectedStage;

    // Use this for initialization
    void Start () {
               
    }
	
	// Update is called once per frame
	void Update () {
        
    }

    /// <summary>
    /// Hides every stage in both arrays, so the one chosen next is the only active stage.
    /// </summary>
    void ResetStage()
    {
        for (int i = 0; i < Stage.Length; i++)
        {
            Stage[i].SetActive(false);
        }

        for (int i = 0; i < StageMultiBattle.Length; i++)
        {
            StageMultiBattle[i].SetActive(false);
        }

        if (SelectedStage != null)
            SelectedStage.SetActive(false);
    }

    public void SelectStage()
    {
        ResetStage();

        // Integer Random.Range excludes its upper bound, so any index of Stage can come out; Stage
        // must not be empty.
        int stageIndex = Random.Range(0, Stage.Length);

        //튜토리얼일 경우 첫번째 스테이지로 설정
        if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
            stageIndex = 0;

        SelectedStage = Stage[stageIndex];        
        SelectedStage.SetActive(true);
        // A newly selected stage stays stopped until StartGame runs.
        SelectedStage.GetComponent<GameStage>().Stop();
    }

    public void SelectStage(int stageNo)
    {
        ResetStage();
        // stageNo is 1-based. A result below 0 becomes 0, and anything past the end becomes the
        // last index. So stageNo 1 maps to Stage[0].
        int stageIndex = stageNo - 1;
        if (stageIndex <= 0)
            stageIndex = 0;
        else if (stageIndex >= Stage.Length)
            stageIndex = Stage.Length - 1;


        //튜토리얼일 경우 첫번째 스테이지로 설정
        if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
            stageIndex = 0;

        SelectedStage = Stage[stageIndex];        
        SelectedStage.SetActive(true);
        SelectedStage.GetComponent<GameStage>().Stop();
    }

    public void SelectStageMultiBattle()
    {
        ResetStage();
        // Picks only from StageMultiBattle and has no tutorial override.
        int stageIndex = Random.Range(0, StageMultiBattle.Length);
        SelectedStage = StageMultiBattle[stageIndex];
        SelectedStage.SetActive(true);
        SelectedStage.GetComponent<GameStage>().Stop();
    }

    public void StartGame()
    {        
        // Nothing here assigns Anim_Working, so this passes its default of 0.
        SelectedStage.GetComponent<GameStage>().Play(Anim_Working);
    }

    public void EndGame()
    {
        SelectedStage.GetComponent<GameStage>().Stop();
    }

    public float GetTopPosition()
    {
        if (SelectedStage != null)
        {
            return SelectedStage.GetComponent<GameStage>().GetTopPosition();
        }
        // Without a selected stage every bound reads 0.
        return 0.0f;
    }

    public float GetLeftPosition()
    {
        if (SelectedStage != null)
        {
            return SelectedStage.GetComponent<GameStage>().GetLeftPosition();
        }
        return 0.0f;
    }

    public float GetRightPosition()
    {
        if (SelectedStage != null)
        {
            return SelectedStage.GetComponent<GameStage>().GetRightPosition();
        }
        return 0.0f;
    }

    public float GetBottomPosition()
    {
        if (SelectedStage != null)
        {
            return SelectedStage.GetComponent<GameStage>().GetBottomPosition();
        }
        return 0.0f;
    }
}
