using UnityEngine;
using System.Collections.Generic;

public class LanguageInfo
{
    public string Text;
    public int FontSize;
}

public class LanguageData
{
    /// <summary>
    /// ID is the text key that the int Name and Desc fields refer to.
    /// </summary>
    public int ID;
    /// <summary>
    /// One LanguageInfo per language, each with its own font size.
    /// </summary>
    public LanguageInfo[] Data;
}

public class GamePlayCharacterInfo
{
    //캐릭터 플레이 정보
    public int characterNo;          //캐릭터
    public int lv;
    public int weaponNo;             //무기
    public int weaponLv;
    public int skillNo;              //캐릭터 스킬
    public int skillLv;
    public int aiLv;

}
public class GameMatchInfo
{

    public GameManager.GameMode gameMode; //게임모드
    /// <summary>
    /// Outer list is rounds, inner list is the team's characters for that round.
    /// </summary>
    public List<List<GamePlayCharacterInfo>> characterListRed = new List<List<GamePlayCharacterInfo>>();  //캐릭터 플레이 정보
    public List<List<GamePlayCharacterInfo>> characterListBlue = new List<List<GamePlayCharacterInfo>>();  //캐릭터 플레이 정보
    public int winCount;              //승리 라운드
    public bool AIEnemy = false;         //AI or Player

    public int selectRound;
    /// <summary>
    /// 0 means no fixed stage was chosen.
    /// </summary>
    public int stageNo = 0;
}

/// <summary>
/// 상자 아이템 정보
/// </summary>
public class FindChestInfo
{
    public GameObjectType ItemType;
    public int Item;
    public int Amount;
    public int prob;
    /// <summary>
    /// probSum is the running total of prob up to and including this entry, used for a weighted
    /// roll.
    /// </summary>
    public int probSum;
    public int currentAmount;
    public bool isNewAcquire;
    public string goods;
    public int getAmount;
}

/// <summary>
/// 상자 한개에 들어있는 아이템 리스트
/// </summary>
public class FindChestResult
{
    /// <summary>
    /// findIndex is the index in chestList of the item that was drawn.
    /// </summary>
    public int findIndex;
    public List<FindChestInfo> chestList = new List<FindChestInfo>();
    public GameObject goods;
}

/// <summary>
/// 획득가능한 상자 정보
/// </summary>
public class FindChestList
{
    public List<FindChestInfo> list;
    public int pickCount = 0;
    public int adsPickCount = 0;

    public string goods;
}
