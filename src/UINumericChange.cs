/*
 * Animates a Text label from its shown integer to a new one over about 0.2 seconds. SetNumber
 * parses the current label, returns if it already matches, stops any running count and starts
 * CountNumber, which lerps in 1/60 s steps and writes the exact target at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINumericChange : MonoBehaviour
{
    Text textField;
    Coroutine countCoroutine;

    void Awake()
    {
        textField = GetComponent<Text>();
        textField.text = "0";
    }

    public void SetNumber(int number)
    {
        if (textField == null)
        {
            textField = GetComponent<Text>();
            textField.text = "0";
        }

        // The label has to hold a plain integer here, since int.Parse throws on anything else.
        int current = int.Parse(textField.text);
        if (current == number)
            return;

        if (countCoroutine != null)
            StopCoroutine(countCoroutine);

        countCoroutine = StartCoroutine(CountNumber(current, number));
    }

    IEnumerator CountNumber(int current, int number)
    {
        float time = 0.0f;

        while (true)
        {
            int showNumber = (int)Mathf.Lerp(current, number, time / 0.2f);
            textField.text = showNumber.ToString();

            time += 0.016666f;

            if (time > 0.2f)
                break;

            yield return new WaitForSeconds(0.016666f);
        }

        textField.text = number.ToString();
    }
}
