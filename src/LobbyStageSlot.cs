/*
 * Builds the lobby's stage slots and passes updates to them. InitList creates one slot per
 * character table entry, and every later call reaches a slot by that same position. RefreshInfo
 * and the UpdateTrainingReward message go to every slot; positioning, reward lookup and the other
 * messages go to one slot by index. InitList must run first, since until then the list is empty
 * and any indexed call throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Server에게 정보주고 가져오고의 기능은 Manager들에게
public class LobbyStageSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject StageItem;
    [SerializeField]
    private GameObject ContentsBase;

    /// <summary>
    /// Slot i is the one built with InitInfo(i). The list is never cleared, so a second InitList
    /// appends another full set.
    /// </summary>
    private List<UIStageSlotInfo> stageSlotList = new List<UIStageSlotInfo>();

    void Start()
    {

    }
    void Update()
    {
    }

    public void InitList()
    {
        int characterCount = MonoBehaviourSingleton<TableManager>.instance.CharacterList.Count;

        for (int i = 0; i < characterCount; i++)
        {
            var slot = Instantiate(StageItem);
            // Setting parent this way keeps the world transform, so local position and scale are
            // reset next to place the slot at the container's origin at unit scale.
            slot.transform.parent = ContentsBase.transform;
            slot.transform.localPosition = Vector3.zero;
            slot.transform.localScale = Vector3.one;
            slot.GetComponent<UIStageSlotInfo>().InitInfo(i);
            stageSlotList.Add(slot.GetComponent<UIStageSlotInfo>());
        }
    }

    public void RefreshInfo()
    {
        for (int i = 0; i < stageSlotList.Count; i++)
        {
            stageSlotList[i].SetInfo();
        }
    }

    public void UpdateUI(int index, Vector3 pos)
    {
        // ScreenToWorldPoint uses pos.z as the distance from the UI camera; the result's z is then
        // forced to 0.
        Vector3 uiPos = MonoBehaviourSingleton<UIManager>.instance.GetUICamera.ScreenToWorldPoint(pos);
        uiPos.z = 0;

        stageSlotList[index].transform.position = uiPos;
    }

    // 리워드 보상 받기
    public Vector3 GetRewardStorageUIPOS(int index)
    {
        return stageSlotList[index].StoragePos();
    }
     
    /// <summary>
    /// Each branch returns once handled. param1 is a slot index wherever it is read, and a message
    /// ID that matches no branch does nothing.
    /// </summary>
    public void OnMessage(UIMessage message)
    {
        // 트레이닝 관련
        if (message.messageID == UIMessageDefine.SelectTrainingCharacter)
        {
            int index = message.param1;
            int characterNo = message.param2;
            stageSlotList[index].SetTraining(characterNo);
            return;
        }
        if (message.messageID == UIMessageDefine.AddTrainingReward)
        {
            int index = message.param1;
            int rewardType = message.param2;
            int amount = message.param3;

            // 보상추가
            stageSlotList[index].AddReward((RewardType)rewardType, amount);
            return;
        }
        if (message.messageID == UIMessageDefine.GetTrainingReward)
        {
            int index = message.param1;
            stageSlotList[index].RefreshAmount();
            return;
        }
        if (message.messageID == UIMessageDefine.UpdateTrainingReward)
        {
            for (int i = 0; i < stageSlotList.Count; i++)
            {
                stageSlotList[i].RefreshAmount();
            }
            return;
        }
    }

}
