/*
 * Tracks a repeating countdown to the next timed coin. The last coin time is kept in PlayerPrefs
 * under the timer's name, so the countdown continues across sessions. start, or an unpause,
 * reloads the stored time and computes the next due time. pause and quit save it, count returns
 * the seconds left, and reset restarts the countdown from now.
 */
using System;
using UnityEngine;

public class OfflineTimeCounter {

    /// <summary>
    /// Both values are seconds counted from TimeZeroPoint using the local DateTime.Now.
    /// </summary>
    private long lastCoinTimePoint;
    private long nextCointTimePoint;

    private DateTime TimeZeroPoint = new DateTime(1970, 1, 1, 0, 0, 0);

    private string timerName;

    private int coinTimeSpan;

    //  only use minutes
    public OfflineTimeCounter(string name, int timeSpanMinutes)
    {
        timerName =name;
        coinTimeSpan = timeSpanMinutes;
    }

    public void start()
	{
        readLastCoinTime();
	}

    /// <summary>
    /// true saves the last coin time. false reloads it so the countdown includes the time spent
    /// away.
    /// </summary>
    public void pause(bool pause)
    {
        if (pause)
        {
            saveTime();
        }
        else
        {
            readLastCoinTime();
        }
    }

    public void quit()
    {
        saveTime();
    }

    /// <summary>
    /// Returns the seconds left until the next coin, which reach zero and then go negative once
    /// that time passes. For example, a 900-second span with 1000 seconds elapsed gives -100.
    /// </summary>
    public long count()
    {
        long nowSeconds = Convert.ToInt64((DateTime.Now - TimeZeroPoint).TotalSeconds);

        return (nextCointTimePoint - nowSeconds);
    }

    public void reset()
    {
        // With a 15-minute span, the next coin falls 900 seconds after now.
        lastCoinTimePoint = Convert.ToInt64((DateTime.Now - TimeZeroPoint).TotalSeconds);
        saveTime();
        nextCointTimePoint = lastCoinTimePoint + coinTimeSpan * 60;

    }

     /// <summary>
     /// Loads the saved time, or uses now when no key exists, without saving it. Convert.ToInt64
     /// throws if the stored string is not a number.
     /// </summary>
     private void readLastCoinTime()
	{        if (PlayerPrefs.HasKey(timerName))
        {
            string lastTime = PlayerPrefs.GetString(timerName);
            lastCoinTimePoint = Convert.ToInt64(lastTime);
        }
        else
        {
            lastCoinTimePoint = Convert.ToInt64((DateTime.Now - TimeZeroPoint).TotalSeconds);
        }
        nextCointTimePoint = lastCoinTimePoint + coinTimeSpan * 60;
	}

    /**
     * save last recive coin time, not current game.
     */
    private void saveTime()
    {
        PlayerPrefs.SetString(timerName,lastCoinTimePoint.ToString());
    }
}
