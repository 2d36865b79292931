/*
 * Applies a localized word to the Text on this GameObject. Awake registers the component with
 * LocalizeManager. Start applies GameManager's current language. SetLanguage looks up WordCode for
 * that language and copies the word's text and font size.
 */
using UnityEngine;
using UnityEngine.UI;


public class UILocalize : MonoBehaviour
{
    public int WordCode;      // NOTE : WordData ID

    void Awake()
    {
        MonoBehaviourSingleton<LocalizeManager>.instance.AddItem(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        SetLanguage(MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetLanguage(LanguageType language)
    {
        LanguageInfo data = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(WordCode, language);
        // If the table has no row, the current text and size stay as they are.
        if (data != null)
        {
            if (GetComponent<Text>() != null)
            {
                GetComponent<Text>().text = data.Text;
                GetComponent<Text>().fontSize = data.FontSize;
            }
            else
            {
                Debug.LogError("SetLanguage Get Text is Null");
            }
        }
    }
}
