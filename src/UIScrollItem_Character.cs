/*
 * Drives one cell in a character selection scroll list. InitItem binds the cell to a table
 * character and slot index and hides every overlay. RefreshItem chooses the icon material from
 * game mode and ownership and shows the equipped skill icon. The remaining methods toggle
 * selection, scale, emptiness and the player-one/player-two markers as the owning list calls them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_Character : MonoBehaviour
{
    [SerializeField]
    GameObject select;
    [SerializeField]
    Image character;
    [SerializeField]
    GameObject skill;
    [SerializeField]
    Image skill_Icon;
    [SerializeField]
    GameObject upperSelectNo;
    [SerializeField]
    Text upperSelectNoText;
    [SerializeField]
    GameObject bottomSelectNo;

    TableCharacterInfo info;
    int slotIndex;

	// Use this for initialization
	void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Returns the table number of the character bound by InitItem, so InitItem must have run
    /// first.
    /// </summary>
    public int GetCharacterIndex()
    {
        return info.No;
    }

    public int GetSlotIndex()
    {
        return slotIndex;
    }

    public void InitItem(int slotIdx, TableCharacterInfo info)
    {
        slotIndex = slotIdx;
        this.info = info;
        character.gameObject.SetActive(true);
        character.sprite = Resources.Load<Sprite>(info.UI);
        select.SetActive(false);
        skill.SetActive(false);
        upperSelectNo.SetActive(false);
        bottomSelectNo.SetActive(false);
    }

    /// <summary>
    /// In 1-on-1 mode every character uses the first UI material. Otherwise owned characters use
    /// the first material and show their skill01 icon when it is greater than 0, and characters the
    /// user does not own use the second.
    /// </summary>
    public void RefreshItem()
    {
        gameObject.transform.localScale = Vector3.one;
        select.SetActive(false);
        skill.SetActive(false);

        if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
        {
            character.material = MonoBehaviourSingleton<UIManager>.instance.GetUIMaterial(0);
        }
        else
        {
            UserCharacterInfo userInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(this.info.No);
            if (userInfo != null)
            {
                character.material = MonoBehaviourSingleton<UIManager>.instance.GetUIMaterial(0);

                if (userInfo.skill01 > 0)
                {
                    skill.SetActive(true);
                    skill_Icon.sprite = Resources.Load<Sprite>(MonoBehaviourSingleton<TableManager>.instance.GetSkillUI(userInfo.skill01));
                }
            }
            else
            {
                character.material = MonoBehaviourSingleton<UIManager>.instance.GetUIMaterial(1);
            }
        }        
    }

    /// <summary>
    /// Enabling multiplies the current scale, so repeated true calls compound (1.4, then 1.96).
    /// Disabling resets the scale to one.
    /// </summary>
    public void SetScale(bool enable)
    {
        if (enable == true)
        {
            gameObject.transform.localScale *= 1.4f;
        }
        else
        {
            gameObject.transform.localScale = Vector3.one;
        }
    }

    public void SetSelect(bool enable)
    {
        select.SetActive(enable);
    }

    /// <summary>
    /// Hides the visuals but keeps the bound info and slot index, so GetCharacterIndex still
    /// returns the last bound character.
    /// </summary>
    public void SetEmpty()
    {
        select.SetActive(false);
        character.gameObject.SetActive(false);
        skill.SetActive(false);
        upperSelectNo.SetActive(false);
        bottomSelectNo.SetActive(false);
    }

    /// <summary>
    /// The number text is written even when the marker is being hidden.
    /// </summary>
    public void SelectItemP1(bool enable, string no)
    {
        upperSelectNo.SetActive(enable);
        upperSelectNoText.text = no.ToString();
    }

    public void SelectItemP2(bool enable)
    {
        bottomSelectNo.SetActive(enable);
    }

    /// <summary>
    /// Uses the same material pair as RefreshItem: the first for enabled, the second otherwise.
    /// </summary>
    public void SetIconState(bool enable)
    {
        if(enable == true)
        {
            character.material = MonoBehaviourSingleton<UIManager>.instance.GetUIMaterial(0);
        }
        else
        {
            character.material = MonoBehaviourSingleton<UIManager>.instance.GetUIMaterial(1);
        }
    }
}
