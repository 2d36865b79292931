/*
 * Generic message box: Open looks up a text by string code in the current language, shows either
 * an OK-only or an OK/Cancel button set, and keeps an optional callback. OK reports 1 and Cancel
 * reports 0, each after the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopup_Notice : UIPopup
{
    [SerializeField]
    private Text notice;
    [SerializeField]
    private GameObject OKOnly;
    [SerializeField]
    private GameObject OKCancel;

    private System.Action<int> callbackResult;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// A missing text shows "no data" and keeps the old font size; a type other than the two
    /// handled leaves both button sets unchanged. Each call replaces the stored callback, clearing
    /// it when none is passed.
    /// </summary>
    public void Open(UIPopupOKStype type, int stringCode, System.Action<int> callback = null)
    {
        LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(stringCode, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (word != null)
        {
            notice.text = word.Text;
            notice.fontSize = word.FontSize;
        }
        else
        {
            notice.text = "no data";
        }


        if (type == UIPopupOKStype.OKOnly)
        {
            OKOnly.SetActive(true);
            OKCancel.SetActive(false);
        }
        else if (type == UIPopupOKStype.OKCancel)
        {
            OKOnly.SetActive(false);
            OKCancel.SetActive(true);
        }

        callbackResult = callback;
    }

    /// <summary>
    /// The popup closes before the callback runs, so the callback sees it already closed.
    /// </summary>
    public void OnOK()
    {
        OnClosePopup();
        if (callbackResult != null)
        {
            callbackResult(1);
        }
    }

    public void OnCancel()
    {
        OnClosePopup();
        if (callbackResult != null)
        {
            callbackResult(0);
        }
    }
}
