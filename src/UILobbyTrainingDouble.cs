/*
 * Shows a countdown on one text label as HH:MM:SS. StartWait is a coroutine taking whole seconds:
 * it draws the starting value, then after each roughly one-frame wait subtracts the game time
 * elapsed on TimeManager and redraws when the whole second changes. OnEnable calls SetInfo only
 * after GameManager reports InitReady.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;

public class UILobbyTrainingDouble : MonoBehaviour
{
    [SerializeField]
    Text RemainTime;

    float waitTimesecond = 0;

    Coroutine timer = null;

    void Start()
    {
        RemainTime.gameObject.SetActive(true);
    }
    void Update()
    {
              
    }

    void OnEnable()
    {
        if (MonoBehaviourSingleton<GameManager>.instance.InitReady)
            SetInfo();
    }

    public void SetInfo()
    {
    }

    public void OnGetDouble()
    {
    }

    IEnumerator StartWait(int waitTime)
    {
        waitTimesecond = waitTime;

        // For example 3725 seconds gives hour 1, minute 125 / 60 = 2 and second 5, drawn as
        // 01:02:05.
        int hour = (int)(waitTimesecond / 3600.0f);
        int minute = (int)((waitTimesecond % 3600.0f) / 60.0f);
        int second = (int)(waitTimesecond % 60.0f);

        RemainTime.text = string.Format("{0:D2}", hour)
            + ":" + string.Format("{0:D2}", minute)
            + ":" + string.Format("{0:D2}", second);

        int currentTime = waitTime;

        float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

        do
        {
            yield return new WaitForSeconds(0.0166666f);

            float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
            time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            waitTimesecond -= deltaTime;

            if ((int)waitTimesecond != currentTime)
            {
                hour = (int)(waitTimesecond / 3600.0f);
                minute = (int)((waitTimesecond % 3600.0f) / 60.0f);
                second = (int)(waitTimesecond % 60.0f);

                RemainTime.text = string.Format("{0:D2}", hour)
                    + ":" + string.Format("{0:D2}", minute)
                    + ":" + string.Format("{0:D2}", second);
            }

            // The loop ends once this truncated value is 0 or less, i.e. after less than one
            // second remains; for example 0.99 truncates to 0.
            currentTime = (int)waitTimesecond;
        }
        while (currentTime > 0);
 
        yield return new WaitForSeconds(0.1f);

    }
}
