/*
 * Serializable save records for the player. UserData is the root, holding currency lists,
 * characters, skills, chests, shop cards, timers and nested records; UserLobbyTrainingInfo and
 * UserDataInt are element types of its lists.
 */
using System.Collections.Generic;

using System;
using UnityEngine;

[System.Serializable]
public class UserLobbyTrainingInfo
{
    public int slotNo;
    public int characterNo;
    public int saveGoldAmount;
    public int saveGemAmount;
}

[System.Serializable]
public class UserDataInt
{
    public int value = 0;
    public int randValue = 0;
}

[System.Serializable]
public class UserData
{
    /// <summary>
    /// The defaults give a new player level 1, world tour round 1, the name "Player", empty lists
    /// and null nested records. Code that reads rotateAdInfo, dailyMissionInfo or achieveRecord
    /// must create or null-check them first.
    /// </summary>
    public string UserKey = "";
    public string nickName = "Player";

    public int lv = 1;
    public UserRotateAdInfo rotateAdInfo = null;
    public UserDailyMissionInfo dailyMissionInfo = null;
    public int shopChestRefreshTime = 0;
    public int shopCardRefreshTime = 0;
    public int openFreeChestState = 0;
    public int tagMatchRefreshTime = 0;

    public List<UserDataInt> goldList = new List<UserDataInt>();
    public List<UserDataInt> gemList = new List<UserDataInt>();

    public UserAchieveRecord achieveRecord = null;

    public List<UserCharacterInfo> characterList = new List<UserCharacterInfo>();
    public List<UserSkillInfo> skillList = new List<UserSkillInfo>();
    public List<UserChestInfo> chestList = new List<UserChestInfo>();
    public List<UserShopCardInfo> shopCardList = new List<UserShopCardInfo>();
    public int currentWorldTourRoundNo = 1;
    public bool tutorialFinish = false;
    public List<UserLobbyTrainingInfo> lobbyTrainingInfo = new List<UserLobbyTrainingInfo>();
    public int loginoutTime = 0;
}
