/*
 * Builds one LobbyCharacterStage per table character, stacked vertically under StageBase. It owns
 * the lobby camera and lets the player drag the stack up and down. Messages from UIMessageProcess
 * reach OnMessage to set a slot's character or harvest its reward. The listener is added in Awake
 * and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyCharacterStageList : MonoBehaviour
{
	[SerializeField] Camera camera;
	[SerializeField] GameObject StageBase;

	[SerializeField] GameObject CharacterStage;
	[SerializeField] Vector3 startPos;
	[SerializeField] float height;

	[SerializeField] float minPosY;
	[SerializeField] float maxPosY;

	/// <summary>
	/// x and y give an aspect range, and z and w the orthographic sizes at those two ends.
	/// </summary>
	[SerializeField] Vector4	cameraSize;

	[SerializeField] public GameObject rewardGemIcon01;
	[SerializeField] public GameObject rewardGoldIcon01;

	List<LobbyCharacterStage> stageList = new List<LobbyCharacterStage>();

	bool UISelectStageList;
	Vector3 prevStagePos;

	public Camera GetCamera { get { return camera; } }

	void Awake()
	{
		Immortal<UIMessageProcess>.instance.AddListener(OnMessage);

		float cameraAspect = (float)Screen.width / (float)Screen.height;
		float sizePerAspect = (cameraSize.w - cameraSize.z) / (cameraSize.y - cameraSize.x);
		// Interpolates linearly without clamping: with x 0.5, y 0.75, z 10, w 8 and aspect 0.5625,
		// the slope is -8 and the size is 10 - 0.5 = 9.5.
		camera.orthographicSize = cameraSize.z + ((cameraAspect - cameraSize.x) * sizePerAspect);
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		CheckSelectStage ();
	}

	#region Event
	void OnDisable()
	{
		UISelectStageList = false;
	}

	void OnDestroy()
	{
		if (Immortal<UIMessageProcess>.CheckInstance())
			Immortal<UIMessageProcess>.instance.RemoveListener(OnMessage);
	}
	#endregion

	#region public
	public void Show(bool enable)
	{
		StageBase.SetActive (enable);
	}

	public void InitStage()
	{
		// The iteration count serves as both stageIndex and the position in stageList, and slot i
		// sits at startPos.y + i * height.
		int slotNo = 0;
		foreach (KeyValuePair<int, TableCharacterInfo> pair in MonoBehaviourSingleton<TableManager>.instance.CharacterList) {
			GameObject slot = Instantiate(CharacterStage);;

			slot.transform.parent = transform;
			Vector3 localPos = startPos;
			localPos.y += slotNo * height;
			slot.transform.SetParent(StageBase.transform);
			slot.transform.localPosition = localPos;

			slot.GetComponent<LobbyCharacterStage>().InitInfo(slotNo);
			stageList.Add (slot.GetComponent<LobbyCharacterStage> ());

			slotNo++;
		}
	}

	public void CheckSelectStage()
	{
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			// A drag starts only when the press hits a collider on the LobbySelect layer, but
			// prevStagePos is reset on every press so the first delta is small.
			int mask = 1 << LayerMask.NameToLayer("LobbySelect");

			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, 1000f, mask);
			if (hit.collider != null) {
				UISelectStageList = true;
			}
			prevStagePos = camera.ScreenToWorldPoint (Input.mousePosition);
		}

		if (Input.GetMouseButtonUp (0)) {
			UISelectStageList = false;
		}

		if (UISelectStageList) {
			Vector3 pointerPos = camera.ScreenToWorldPoint (Input.mousePosition);

			Vector2 delta = pointerPos - prevStagePos;
			if (Mathf.Abs (delta.y) > 0f) {
				Vector3 basePos = StageBase.transform.position;
				// The move happens only when, after delta, the first stage stays below minPosY and
				// the last stays above maxPosY; a move that breaks either bound is dropped whole.
				if (stageList [0].transform.position.y + delta.y < minPosY &&
				   stageList [stageList.Count - 1].transform.position.y + delta.y > maxPosY) {
					basePos.y += delta.y;
					StageBase.transform.position = basePos;
				}
			}

			prevStagePos = pointerPos;
		}
	}
	#endregion

	public void OnMessage(UIMessage message)
	{
		// param1 is the slot index, used directly as a stageList index, and param2 is the
		// character number or the double flag.
		if (message.messageID == UIMessageDefine.SelectTrainingCharacter) {
			int slotIndex = message.param1;
			int characterNo = message.param2;

			stageList [slotIndex].SetCharacter (characterNo);
		} else if (message.messageID == UIMessageDefine.GetTrainingReward) {
			int slotIndex = message.param1;
			int isDouble = message.param2;

			stageList [slotIndex].HarvestReward (isDouble);
		}
	}
}
