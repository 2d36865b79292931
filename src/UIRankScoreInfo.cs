/*
 * Fills the rank score labels with the points each game mode awards, read from GameConfig and
 * shown with a leading plus sign.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRankScoreInfo : MonoBehaviour
{
	[SerializeField] private Text BattleModeScore;
	[SerializeField] private Text WorldBattleModeScore;
	[SerializeField] private GameObject TagMatchScore;

	private List<Text> tagMatchScoreList = new List<Text>();

	// Use this for initialization
	void Awake()
	{
		// Each row under TagMatchScore needs at least two children, with the second one holding
		// the Text for that row's score.
		for (int i = 0; i < TagMatchScore.transform.childCount; ++i)
			tagMatchScoreList.Add(TagMatchScore.transform.GetChild(i).GetChild(1).gameObject.GetComponent<Text>());
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetInfo()
	{
		BattleModeScore.text = "+" + MonoBehaviourSingleton<GameConfig>.instance.GetRankScore(GameManager.GameMode.Mode_Battle, 0).ToString();
		WorldBattleModeScore.text = "+" + MonoBehaviourSingleton<GameConfig>.instance.GetRankScore(GameManager.GameMode.Mode_WorldTour, 0).ToString();

		// Row i reads the tag match score with argument i + 2, so the first row uses 2 and the
		// second uses 3; the other two modes use 0.
		for (int i = 0; i < tagMatchScoreList.Count; ++i)
		{
			tagMatchScoreList[i].text = "+" + MonoBehaviourSingleton<GameConfig>.instance.GetRankScore(GameManager.GameMode.Mode_TagMatch, i + 2).ToString();
		}
	}
}
