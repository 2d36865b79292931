/*
 * Runs a fixed tutorial of fifteen numbered steps over the lobby, battle and chest screens. For
 * each step it dims a full-screen Blocker, puts one target button under ButtonParent, points an
 * arrow at it and shows a localized description. The step field drives everything: NextStep builds
 * the screen for the current step, mostly after a one-second WaitStep delay. OnClickButtonCallback
 * then tears the screen down and, when runNext is set, moves on to the next step. Steps 4, 6, 7,
 * 8, 9 and 10 do not set runNext, so the game must call StartBattle, EndBattle, OpenChest,
 * OpenChest2, SelectChestReward and ReturnLobby to jump to steps 5, 7, 8, 9, 10 and 11.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITutorialManager : MonoBehaviour
{
    /// <summary>
    /// Full-screen dimmer whose Image alpha switches between 0 and 128 (about half of 255). It is
    /// active from StartTutorial until step 15 finishes.
    /// </summary>
    [SerializeField] GameObject Blocker;

    /// <summary>
    /// Holder that each step's target is moved under or cloned into.
    /// </summary>
    [SerializeField] GameObject ButtonParent;
    /// <summary>
    /// Arrow01 is shown over the target in steps 1 to 5 and 8 to 13, and step 14 uses Arrow02
    /// instead. Every click hides both arrows.
    /// </summary>
    [SerializeField] GameObject Arrow01;
    [SerializeField] GameObject Arrow02;
    [SerializeField] GameObject Description;
    [SerializeField] Text DescText;

    // step1. battle button
    [SerializeField] GameObject ButtonBattle;

    // step2. selcect round
    [SerializeField] UIScrollView_WorldTourRound WorldTourRound;

    // step3.
    [SerializeField] GameObject ButtonCharacterSelect;

    /// <summary>
    /// Targets of steps 12, 13 and 4, in that order. Each is moved under ButtonParent and put back
    /// on click.
    /// </summary>
    [SerializeField] GameObject ButtonUpgrade;
    [SerializeField] GameObject ButtonSkillEquip;
    [SerializeField] GameObject ButtonPlay;

    /// <summary>
    /// A click on ButtonAttack also fires GamePlayManager's attack for the blue player.
    /// ButtonAttack2 is only lifted in step 6 and put back in step 7, and it never gets a listener.
    /// </summary>
    [SerializeField] GameObject ButtonAttack;
    [SerializeField] GameObject ButtonAttack2;

    /// <summary>
    /// Templates for steps 8 and 9. They are cloned, never moved, and the clones are destroyed on
    /// click.
    /// </summary>
    [SerializeField] GameObject ButtonOpenChest;
    [SerializeField] GameObject ButtonOpenChest2;

    [SerializeField] GameObject ButtonBack;

    /// <summary>
    /// Language-table codes indexed by step - 1, so step 3 reads DescCode[2]. Step 15 reads index
    /// 14, so the array needs at least 15 entries.
    /// </summary>
    [SerializeField] int[] DescCode;

    /// <summary>
    /// Target of the current step. The click handler uses it to restore or destroy that target, and
    /// it is null after a cloned target has been destroyed.
    /// </summary>
    UnityEngine.UI.Button currentSelectButton;

    /// <summary>
    /// A single slot for the original parent and sibling index of the one moved target. Each step
    /// that moves a button overwrites it, so the previous target has to be restored before the next
    /// step saves its own.
    /// </summary>
    Transform TransformParent;
    int SiblingIndex;

    /// <summary>
    /// Stays 0 until StartTutorial. Lambdas queued through WaitStep read this field when they run
    /// one second later, not when they are queued. An outside jump during the wait therefore
    /// changes which DescCode entry is shown.
    /// </summary>
    int step = 0;

    /// <summary>
    /// Set by the steps that advance on click (1, 2, 3, 5, 11, 12, 13, 14) and cleared by the click
    /// that uses it.
    /// </summary>
    bool runNext = false;

    /// <summary>
    /// Hides every tutorial visual but keeps this object active, because the StartCoroutine calls
    /// in NextStep need an active GameObject.
    /// </summary>
    void Awake()
    {
        Blocker.SetActive(false);
        Arrow01.SetActive(false);
        Arrow02.SetActive(false);
        Description.SetActive(false);
        this.gameObject.SetActive(true);
    }

    void Update()
    {

    }

    /// <summary>
    /// Step 1 highlights ButtonBattle. The Blocker is activated before NextStep so it is present,
    /// though transparent, during the first wait.
    /// </summary>
    public void StartTutorial()
    {
        step = 1;
        this.gameObject.SetActive(true);
        Blocker.SetActive(true);
        NextStep();
    }

    /// <summary>
    /// Jumps to step 5 whatever the current step is. Step 5 runs without a delay and pauses the
    /// game.
    /// </summary>
    public void StartBattle()
    {
        step = 5;
        NextStep();
    }
    /// <summary>
    /// Returns false only while step is 4, after the Play step is shown and before StartBattle.
    /// Every other value, including 0 before the tutorial starts, returns true.
    /// </summary>
    public bool IsAttackTutorialFinish()
    {
        if(step == 4)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Step 7 only returns ButtonAttack2 to its saved place and shows nothing new.
    /// </summary>
    public void EndBattle()
    {
        step = 7;
        NextStep();
    }

    /// <summary>
    /// Step 8 shows a clone of ButtonOpenChest.
    /// </summary>
    public void OpenChest()
    {
        step = 8;
        NextStep();
    }

    /// <summary>
    /// Step 9 does the same with ButtonOpenChest2.
    /// </summary>
    public void OpenChest2()
    {
        step = 9;
        NextStep();
    }
    /// <summary>
    /// Step 10 moves the real reward item out of the chest popup.
    /// </summary>
    public void SelectChestReward()
    {
        step = 10;
        NextStep();
    }

    /// <summary>
    /// Step 11 shows a round built from WorldTourList[2], and clicks then chain through steps 12 to
    /// 15.
    /// </summary>
    public void ReturnLobby()
    {
        step = 11;
        NextStep();
    }

    /// <summary>
    /// Builds the screen for the current step. Most branches first make the Blocker transparent.
    /// After WaitStep's one second they show the description, dim the Blocker to 128, move or clone
    /// the target under ButtonParent, hook OnClickButtonCallback and place the arrow on the target.
    /// Steps 5, 6, 7 and 15 do their main work at once.
    /// </summary>
    void NextStep()
    {
        if(step == 1)
        {
            // Color32 is a struct, so the copy read here is edited and written back. Alpha 0
            // leaves the Blocker active but invisible during the wait.
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            // The lambda captures color, so setting alpha 128 later keeps the Blocker's RGB
            // unchanged.
            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                // If the entry is missing, the literal "no data" is shown and the previous font
                // size stays.
                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // ButtonBattle's place is saved before the move so the click handler can restore
                // it with SetParent and SetSiblingIndex.
                SiblingIndex = ButtonBattle.transform.GetSiblingIndex();
                TransformParent = ButtonBattle.transform.parent;
                ButtonBattle.transform.SetParent(ButtonParent.transform);

                currentSelectButton = ButtonBattle.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);


                Arrow01.SetActive(true);
                // SetParent keeps world position by default, so the arrow lands on the button
                // where it already was.
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

                // Clicking the battle button advances to step 2.
                runNext = true;
            }, 1.0f));
        }
        else if(step == 2)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // The real round item is not moved. A copy of it is placed over it, set up from
                // WorldTourList[1] and selected, and the copy is destroyed on click.
                GameObject startRound = WorldTourRound.GetStartEnableRound();

                GameObject newRoundItem = GameObject.Instantiate(startRound);
                TableWorldTourInfo worldTourInfo = TableManager.instance.WorldTourList[1];
                newRoundItem.GetComponent<UIScrollItem_WorldTourRound>().InitItem(worldTourInfo);
                newRoundItem.GetComponent<UIScrollItem_WorldTourRound>().SetSelect(true);

                newRoundItem.transform.SetParent(ButtonParent.transform);

                newRoundItem.transform.position = startRound.transform.position;
                // The scale is set to 0.8 on each axis on the copy only.
                newRoundItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                currentSelectButton = newRoundItem.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

                runNext = true;
            }, 1.0f));
        }
        else if(step == 3)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // Same move, hook and arrow pattern as step 1, applied to the character select
                // button.
                SiblingIndex = ButtonCharacterSelect.transform.GetSiblingIndex();
                TransformParent = ButtonCharacterSelect.transform.parent;
                ButtonCharacterSelect.transform.SetParent(ButtonParent.transform);

                currentSelectButton = ButtonCharacterSelect.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

                runNext = true;
            }, 1.0f));
        }
        else if (step == 4)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                SiblingIndex = ButtonPlay.transform.GetSiblingIndex();
                TransformParent = ButtonPlay.transform.parent;
                ButtonPlay.transform.SetParent(ButtonParent.transform);

                currentSelectButton = ButtonPlay.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                // Step 4 sets no runNext. Clicking Play restores the button and clears the
                // Blocker, and the tutorial then waits for StartBattle.
                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;
            }, 1.0f));
        }
        else if(step == 5)
        {
            // Reached by StartBattle and run without WaitStep. It ends with Time.timeScale at 0,
            // and WaitForSeconds uses scaled time.
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            Description.SetActive(true);

            LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

            if (Info != null)
            {
                DescText.text = Info.Text;
                DescText.fontSize = Info.FontSize;
            }
            else
            {
                DescText.text = "no data";
            }

            // The alpha goes from 0 to 128 in the same frame, so only 128 is ever seen here.
            color.a = 128;
            Blocker.GetComponent<Image>().color = color;

            SiblingIndex = ButtonAttack.transform.GetSiblingIndex();
            TransformParent = ButtonAttack.transform.parent;
            ButtonAttack.transform.SetParent(ButtonParent.transform);

            currentSelectButton = ButtonAttack.GetComponent<Button>();
            // ButtonAttack's Image is a raycast target only during this step, and step 6 turns it
            // off again.
            ButtonAttack.GetComponent<Image>().raycastTarget = true;
            currentSelectButton.onClick.AddListener(OnClickButtonCallback);

            Arrow01.SetActive(true);
            Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

            // The ButtonAttack click fires Attack in the click handler and advances to step 6.
            runNext = true;

            Time.timeScale = 0;
        }
        else if(step == 6)
        {
            // Reached by the ButtonAttack click. Time resumes and ButtonAttack2 is lifted with no
            // listener, arrow or description, while the Blocker stays transparent. Step 7 puts it
            // back.
            ButtonAttack.GetComponent<Image>().raycastTarget = false;
            Time.timeScale = 1;
            SiblingIndex = ButtonAttack2.transform.GetSiblingIndex();
            TransformParent = ButtonAttack2.transform.parent;
            ButtonAttack2.transform.SetParent(ButtonParent.transform);

            currentSelectButton = ButtonAttack2.GetComponent<Button>();

            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;
        }
        else if(step == 7)
        {
            // Uses TransformParent and SiblingIndex, which still hold ButtonAttack2's place saved
            // in step 6.
            ButtonAttack2.gameObject.transform.SetParent(TransformParent);
            ButtonAttack2.gameObject.transform.SetSiblingIndex(SiblingIndex);
        }
        else if(step == 8)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // The chest button is cloned so the real one stays where it is. The clone copies
                // its world position and local scale.
                GameObject chestButton = GameObject.Instantiate(ButtonOpenChest);
                chestButton.transform.SetParent(ButtonParent.transform);

                chestButton.transform.position = ButtonOpenChest.transform.position;
                chestButton.transform.localScale = ButtonOpenChest.transform.localScale;

                currentSelectButton = chestButton.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                // Step 8 sets no runNext. The click clears the Blocker and OpenChest2 has to move
                // to step 9.
                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;
            }, 1.0f));
        }
        else if(step == 9)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // Same as step 8, using ButtonOpenChest2. SelectChestReward moves on to step 10.
                GameObject chestButton = GameObject.Instantiate(ButtonOpenChest2);
                chestButton.transform.SetParent(ButtonParent.transform);

                chestButton.transform.position = ButtonOpenChest2.transform.position;
                chestButton.transform.localScale = ButtonOpenChest2.transform.localScale;

                currentSelectButton = chestButton.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;


            }, 1.0f));
        }
        else if(step == 10)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // The reward item itself is moved, not cloned; its parent and place are saved so
                // the click callback can put it back.
                GameObject rewardItem = UIManager.instance.GetPopup.GetChestOpen2RewardItem();
                SiblingIndex = rewardItem.transform.GetSiblingIndex();
                TransformParent = rewardItem.transform.parent;
                rewardItem.transform.SetParent(ButtonParent.transform);

                // Step 10 sets no runNext either, so ReturnLobby moves to step 11 after this
                // click.
                currentSelectButton = rewardItem.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = rewardItem.gameObject.transform.position;


            }, 1.0f));
        }
        else if(step == 11)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                GameObject startRound = WorldTourRound.GetStartEnableRound();

                // Same cloned-round setup as step 2, but with WorldTourList[2]. Its click advances
                // to step 12.
                GameObject newRoundItem = GameObject.Instantiate(startRound);
                TableWorldTourInfo worldTourInfo = TableManager.instance.WorldTourList[2];
                newRoundItem.GetComponent<UIScrollItem_WorldTourRound>().InitItem(worldTourInfo);
                newRoundItem.GetComponent<UIScrollItem_WorldTourRound>().SetSelect(true);

                newRoundItem.transform.SetParent(ButtonParent.transform);

                newRoundItem.transform.position = startRound.transform.position;
                newRoundItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                currentSelectButton = newRoundItem.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

                runNext = true;
            }, 1.0f));

        }
        else if (step == 12)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                // Steps 12, 13 and 14 lift ButtonUpgrade, ButtonSkillEquip and ButtonBack in turn,
                // and each click advances to the next step.
                SiblingIndex = ButtonUpgrade.transform.GetSiblingIndex();
                TransformParent = ButtonUpgrade.transform.parent;
                ButtonUpgrade.transform.SetParent(ButtonParent.transform);

                currentSelectButton = ButtonUpgrade.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

                runNext = true;
            }, 1.0f));
        }
        else if(step == 13)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                SiblingIndex = ButtonSkillEquip.transform.GetSiblingIndex();
                TransformParent = ButtonSkillEquip.transform.parent;
                ButtonSkillEquip.transform.SetParent(ButtonParent.transform);

                currentSelectButton = ButtonSkillEquip.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                Arrow01.SetActive(true);
                Arrow01.transform.position = currentSelectButton.gameObject.transform.position;

                runNext = true;
            }, 1.0f));
        }
        else if(step == 14)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(true);

                LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

                if (Info != null)
                {
                    DescText.text = Info.Text;
                    DescText.fontSize = Info.FontSize;
                }
                else
                {
                    DescText.text = "no data";
                }

                color.a = 128;
                Blocker.GetComponent<Image>().color = color;

                SiblingIndex = ButtonBack.transform.GetSiblingIndex();
                TransformParent = ButtonBack.transform.parent;
                ButtonBack.transform.SetParent(ButtonParent.transform);

                currentSelectButton = ButtonBack.GetComponent<Button>();
                currentSelectButton.onClick.AddListener(OnClickButtonCallback);

                // Step 14 is the only step that uses Arrow02.
                Arrow02.SetActive(true);
                Arrow02.transform.position = currentSelectButton.gameObject.transform.position;

                runNext = true;
            }, 1.0f));
        }
        else if(step == 15)
        {
            // Shows the last description at once with the Blocker transparent and no button
            // hooked, so only the three-second timer ends the tutorial.
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;

            Description.SetActive(true);

            LanguageInfo Info = TableManager.instance.GetLanguageWord(DescCode[step - 1], GameManager.instance.GetLanguageType);

            if (Info != null)
            {
                DescText.text = Info.Text;
                DescText.fontSize = Info.FontSize;
            }
            else
            {
                DescText.text = "no data";
            }

            StartCoroutine(WaitStep(() =>
            {
                Description.SetActive(false);
                Blocker.SetActive(false);
                GameManager.instance.EndTutorial();
                // Deactivating this object also stops any coroutines still running on it.
                this.gameObject.SetActive(false);
            }, 3.0f));
        }
    }

    /// <summary>
    /// Waits defaultTime seconds of scaled time and then runs next. While Time.timeScale is 0, the
    /// wait does not elapse.
    /// </summary>
    IEnumerator WaitStep(System.Action next, float defaultTime = 1.0f)
    {
        yield return new WaitForSeconds(defaultTime);

        next.Invoke();
    }

    /// <summary>
    /// Hooked on every target except ButtonAttack2. It hides the description and both arrows, gets
    /// rid of the target, then advances if runNext is set.
    /// </summary>
    void OnClickButtonCallback()
    {
        Description.SetActive(false);
        Arrow01.SetActive(false);
        Arrow02.SetActive(false);

        // Steps 2, 8, 9 and 11 used clones, which are destroyed, and the reference is cleared. The
        // other steps moved a real button, which goes back to its saved parent and index and loses
        // this listener.
        if (step == 2 || step == 8 || step == 9 || step == 11)
        {
            Destroy(currentSelectButton.gameObject);
            currentSelectButton = null;
        }
        else
        {
            currentSelectButton.gameObject.transform.SetParent(TransformParent);
            currentSelectButton.gameObject.transform.SetSiblingIndex(SiblingIndex);
            currentSelectButton.onClick.RemoveListener(OnClickButtonCallback);
        }
        
        // Steps 4, 8, 9 and 10 do not chain, so the Blocker is left transparent until the next
        // outside call.
        if(step == 4 || step == 8 || step == 9 || step == 10)
        {
            Color32 color;
            color = Blocker.GetComponent<Image>().color;
            color.a = 0;
            Blocker.GetComponent<Image>().color = color;
        }

        // The null check covers the destroyed-clone case. Only the step 5 click matches, and
        // Attack runs while Time.timeScale is still 0, before step 6 resets it.
        if(currentSelectButton != null && currentSelectButton.gameObject == ButtonAttack)
        {
            GamePlayManager.instance.Attack(GamePlayManager.PlayerID.blue);
        }

        if(runNext)
        {
            // runNext is cleared before NextStep so the new step decides whether its own click
            // chains. For example, step 1 goes to 2 and step 14 goes to 15.
            runNext = false;

            this.step += 1;

            NextStep();
        }
    }
}
