/*
 * Accumulates unscaled and scaled play time each frame, and offers wall-clock helpers in whole
 * seconds or whole days since a fixed reference date. OnApplicationPause records how long the last
 * pause lasted.
 */
using System;
using UnityEngine;

public class TimeManager : MonoBehaviourSingleton<TimeManager>
{
    float gameTime = 0.0f;
    float scaledGameTime = 0.0f;
    double pauseTime = 0.0f;
    double pausedTime = 0.0f;

    void Start()
    {
    }
	
	void Update()
    {
        gameTime += Time.unscaledDeltaTime;
        // This total follows Time.timeScale and stops growing while it is 0.
        scaledGameTime += Time.deltaTime;
    }

    public int GetCurrentDay()
    {
        // Integer division turns whole seconds into whole days.
        return (int)(DateTime.Now.Subtract(new DateTime(2019, 1, 1))).TotalSeconds / 86400;
    }

    public int GetCurrentDayUTC()
    {
        return (int)(DateTime.UtcNow.Subtract(new DateTime(2019, 1, 1))).TotalSeconds / 86400;
    }

    public int GetCurrentTime()
    {
        return (int)(DateTime.Now.Subtract(new DateTime(2019, 1, 1))).TotalSeconds;
    }

    public DayOfWeek GetCurrentDayofWeek()
    {
        return DateTime.Now.DayOfWeek;
    }

    public float GetGameTime()
    {
        return gameTime;
    }

    public float GetScaledGameTime()
    {
        return scaledGameTime;
    }

    public double GetPausedTime()
    {
        return pausedTime;
    }

    public int GetNextDayRemainTime()
    {
        DateTime current = DateTime.Now;
        int currentTime = (int)(current.Subtract(new DateTime(2019, 1, 1))).TotalSeconds;

        current = DateTime.Now;
        current = current.AddDays(1);
        int nextTime = (int)(current.Subtract(new DateTime(2019, 1, 1))).TotalSeconds;

        // Rounding down to a multiple of 86400 gives the next local midnight. At 10:00, nextTime
        // drops 10 hours and the method returns 50400 seconds.
        nextTime -= nextTime % 86400;
        return nextTime - currentTime;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            // Only the most recent pause length is kept, in seconds.
            pausedTime = GetCurrentTime() - pauseTime;
        }
        else
        {
            pauseTime = GetCurrentTime();
        }
    }
}
